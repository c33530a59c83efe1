/*
 * Profile screen panel that fills its user and statistics sub-panels from a profile. It shows the
 * bottom ad banner while open and hides the banner again on Hide.
 */
using QuizMaker.Server;
using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker
{
	public class ProfileController : Panel
	{

		[SerializeField]
		UserPanelController userPanelController;
		[SerializeField]
		StatisticPanelController statisticController;
		
		// Use this for initialization
		void Start ()
		{
			
		}
		
		// Update is called once per frame
		void Update ()
		{
			
		}

		public override void Show()
		{
			base.Show();
			UserProfile userProfile = GameSystem.Instance().userProfile;
			if (userProfile != null) {
				userPanelController.initialize(userProfile);
				statisticController.initialize(userProfile);

			}

			if(AdManager.instance == null){
				Debug.Log("Null !");
			}
			else
				AdManager.instance.ShowBottomBanner(true);

		}
		/// <summary>
		/// Shows another user's profile, such as a clicked ranking row. Unlike Show, it fills the
		/// sub-panels before base.Show and never reads the signed-in profile.
		/// </summary>
		public void ShowWithCustom(UserProfile profile)
		{
			userPanelController.initialize(profile);
			statisticController.initialize(profile);
			base.Show();
			if(AdManager.instance != null)
				AdManager.instance.ShowBottomBanner(true);

		}

		public override void Hide()
		{
			base.Hide();

			if(AdManager.instance != null)
				AdManager.instance.ShowBottomBanner(false);

		}
	}
}
