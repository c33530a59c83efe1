/*
 * Drives the mode selection menu. It counts menu visits through GameSystem's shared counter, asks
 * for quit confirmation on Escape, and loads the data-loading scene after setting single or
 * multiplayer mode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using QuizMaker;


public class ModeSelectionController : MonoBehaviour
{
    [SerializeField] private GameObject imageTitle;
    private int _isFirstLoad = 1;

    void Start()
    {
        // The counter lives on GameSystem, so it survives scene reloads. LogCount is skipped while
        // it reads 1, and the increment below means the next Start logs.
        _isFirstLoad = GameSystem.Instance()._isFirstLoad;

        if (_isFirstLoad != 1){
            GameSystem.Instance().rateSystem.LogCount();
        }

        GameSystem.Instance()._isFirstLoad++;
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
           ConfirmExit();
        }
    }
    private void ConfirmExit()
    {
        MNPopup popup = new MNPopup("Confirm", "Are you sure you want to quit?");
        // Application.Quit does nothing in the editor, so the log after it still runs there.
        popup.AddAction("Yes sure!", () => {
            Application.Quit();
            Debug.Log("action 1 action callback");
        });

        popup.AddAction("No", () => {
            Debug.Log("action 2 action callback");
        });

        popup.AddDismissListener(() => {
            Debug.Log("dismiss listener");
        });


        popup.Show();
    }
    void OnDialogClose(MNDialogResult result) {
        switch(result) {
            case MNDialogResult.YES:
                Debug.Log ("Yes button pressed");
                Application.Quit();
            break;

            case MNDialogResult.NO:
                Debug.Log ("No button pressed");
            break;
        }
    }

    public void SelectModeTrain() {
        AppConfig.Instance.gameMode = GameMode.Single;

        // LoadScene switches scenes on the next frame, so the state reset and forced reload below
        // still run within this call.
        SceneManager.LoadScene("_LoadGeneralData");

        if(GameSystem.Instance().dataManager != null){
            GameSystem.Instance().stateMachine.ResetState();
            GameSystem.Instance().dataManager.ForeceReloadData();
        }
    }

    public void FacebookLogin()
    {
        AppConfig.Instance.gameMode = GameMode.Multiplayer;
        SceneManager.LoadScene("_LoadGeneralData");
        if(GameSystem.Instance().dataManager != null){
            GameSystem.Instance().stateMachine.ResetState();
            GameSystem.Instance().dataManager.ForeceReloadData();
        }
    }

    public void ShowRate()
    {
        GameSystem.Instance().rateSystem.ShowRateWhenClick();
    }
}
