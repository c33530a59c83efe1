/*
 * On Awake, gives its inspector-assigned trobber to the shared DataManager, but only when that
 * manager exists and has none yet. Start and Update are empty.
 */
using UnityEngine;

public class TrobberResolver : MonoBehaviour
{
    public QuizMaker.Trobber trobber;

    void Awake()
    {
        QuizMaker.DataManager dataManager = GameSystem.Instance().dataManager;
        if (dataManager != null && dataManager.trobber == null)
        {
            dataManager.trobber = trobber;
            Debug.Log("Re-asssign trobber to DataManager!!");
        }
    }

    void Start()
    {
        
    }


    void Update()
    {
        
    }
}
