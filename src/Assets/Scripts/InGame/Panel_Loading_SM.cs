/*
 * On wake, starts trobber and pauses the normal background music after a 0.2-second delay.
 */
using UnityEngine;
using UnityEngine.UI;
using QuizMaker.Sound;

namespace QuizMaker.InGame
{
	public class Panel_Loading_SM : Panel
	{
	    [SerializeField] private Trobber trobber;

	    protected override void Awake()
	    {
	        base.Awake();
	        trobber.TurnOn();
            ExecWithDelay.Exec(0.2f, () => SoundManager.PauseNormalMusic());
        }
    }
}
