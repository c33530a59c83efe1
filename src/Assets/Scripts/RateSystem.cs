/*
 * Decides when to show an app-rating popup, using counters and a day stamp kept in PlayerPrefs.
 * Each LogCount call reloads that state, counts calls up to the fifth, then shows the popup and
 * switches to a date rule. Under that rule it asks again after 7 days, or after 20 days once the
 * user has chosen to rate. ShowRate and the rate-us listener both record today's date, so each
 * wait starts from the last prompt or rating. ShowRateWhenClick shows a similar popup on demand
 * without recording the date.
 */
using UnityEngine;
using System;

public class RateSystem : MonoBehaviour {
	
	/// <summary>
	/// Becomes true when the count reaches five and is saved, so later sessions use the date rule
	/// instead of counting.
	/// </summary>
	private bool is_show_first_rate = false;
	private bool is_rate_ready = false;
	/// <summary>
	/// Calls made before the first prompt; it is only loaded and saved while is_show_first_rate is
	/// false.
	/// </summary>
	private int un_rate_time_count = 0;
	/// <summary>
	/// An OLE Automation date for a midnight, so it holds a whole number of days and differences
	/// between values are day counts.
	/// </summary>
	private double date_rated;
	
	[SerializeField] private string title = "សួរស្តី";
	[SerializeField] private string ios_app_id_rate_link = "https://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=IOS_APP_ID_PLACEHOLDER&pageNumber=0&sortOrdering=1&type=Purple+Software&mt=8";
	[SerializeField] private string android_app_rate_link = "https://play.google.com/store/apps/details?id=com.example.wordquizmillionaire";
	
	void Start () {
	}
	
	public void LogCount()
	{
		// Reloading first makes the fields match the saved prefs. Example: a saved count of 4
		// becomes 5, the flag is set and saved, the popup shows, and the count of 5 is then saved
		// as well.
		LoadRateData();
		if (!is_show_first_rate)
		{
			this.un_rate_time_count++;
			if(this.un_rate_time_count >= 5)
			{
				is_show_first_rate = true;
				SaveFirstRate();
				ShowRate();
			}
			SaveUnRateLogCount();
		}
		else
		{
			// Today's OA value minus date_rated gives the days elapsed, e.g. 45010 - 45003 = 7,
			// which is enough for the 7-day prompt.
			double date_passed = DateTime.Today.ToOADate();
			
			if (!is_rate_ready)
			{
				if(date_passed - date_rated >= 7) ShowRate();
			}
			else
			{
				if(date_passed - date_rated >= 20) ShowRate();
			}
		}
	}
	
	private void ShowRate()
	{
		// Recording the date before showing the popup restarts the wait, so a declined or
		// dismissed popup waits a full interval before it appears again.
		SaveDateRate();
		MNRateUsPopup popup = new MNRateUsPopup(title, "សូមជួយវាយតម្លៃកម្មវិធីនេះផង", "វាយតម្លៃ", "អត់ទេ អគុណ", "ពេលក្រោយ");

		popup.SetAppleId(ios_app_id_rate_link);
		popup.SetAndroidAppUrl(android_app_rate_link);

		popup.AddDeclineListener (()=> {
			Debug.Log ("rate us declined");
		});

		popup.AddRemindListener (()=> {
			Debug.Log ("remind me later");
		});

		popup.AddRateUsListener (()=> {
			Debug.Log ("rate us!!!");
			Choice(true);
		});

		popup.AddDismissListener (()=> {
			Debug.Log ("rate us dialog dismissed :(");
		});

		popup.Show();
	}

	public void ShowRateWhenClick()
	{
		MNRateUsPopup popup = new MNRateUsPopup(title, "Please help to rate it?", "Rate", "No, Thank", "Next time");

		popup.SetAppleId(ios_app_id_rate_link);
		popup.SetAndroidAppUrl(android_app_rate_link);

		popup.AddDeclineListener (()=> {
			Debug.Log ("rate us declined");
		});

		popup.AddRemindListener (()=> {
			Debug.Log ("remind me later");
		});

		popup.AddRateUsListener (()=> {
			Debug.Log ("rate us!!!");
			Choice(true);
		});

		popup.AddDismissListener (()=> {
			Debug.Log ("rate us dialog dismissed :(");
		});

		popup.Show();
	}

	void OnDialogClose (MNDialogResult result) 
	{
		switch (result) 
		{
		case MNDialogResult.YES_PRESSED:
			Debug.Log ("Yes button pressed");
			Choice(true);
			break;
		case MNDialogResult.NO_PRESSED:
			Debug.Log ("No button pressed");
			break;
		}
	}
	
	/// <summary>
	/// Only true changes any state: it marks rating done and records today, so LogCount then waits
	/// 20 days.
	/// </summary>
	private void Choice(bool result)
	{
		if(result)
		{
			is_rate_ready = true;
			SaveRateComplete();
			SaveDateRate();
		}
	}
	
	private void SaveUnRateLogCount()
	{
		PlayerPrefs.SetInt("ELVOVEX_Rate_Log_Count", un_rate_time_count);
	}
	
	private void SaveRateComplete()
	{
		PlayerPrefs.SetInt("ELVOVEX_Rate_Ready", is_rate_ready ? 1 : 0);
	}
	
	private void SaveDateRate()
	{
		date_rated = DateTime.Today.ToOADate();
		PlayerPrefs.SetString("ELVOVEX_Date_Rated", date_rated.ToString());
	}
	
	private void SaveFirstRate()
	{
		PlayerPrefs.SetInt("ELVOVEX_First_Rate", is_show_first_rate ? 1 : 0);
	}
	
	private void LoadRateData()
	{
		is_show_first_rate = PlayerPrefs.GetInt("ELVOVEX_First_Rate") == 1 ? true : false;
		if(is_show_first_rate)
		{
			is_rate_ready = PlayerPrefs.GetInt("ELVOVEX_Rate_Ready") == 1 ? true : false;
			string date = PlayerPrefs.GetString("ELVOVEX_Date_Rated");
			
			// A missing key reads back as an empty string, and falling back to today starts the
			// interval now.
			if(date != string.Empty){
				// SaveDateRate writes a whole-day OA value, so the saved string holds an integer.
				date_rated = long.Parse( date );
			} else {
				date_rated = DateTime.Today.ToOADate();
			}
		}
		else
		{
			un_rate_time_count = PlayerPrefs.GetInt("ELVOVEX_Rate_Log_Count");
		}
	}
	
	
}
