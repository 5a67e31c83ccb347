/*
 * Replaces all pending Android local notifications with a fixed series of ten reminders each time
 * this component starts. The text is picked by the language index in PlayerPrefs: the first two
 * reminders use txtnotif1 and txtnotif2, and then txtnotif3 and txtnotif4 alternate.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using SA.Pattern;


public class managenotification : MonoBehaviour {

	int lg;
	public string[] txtnotif1;
	public string[] txtnotif2;
	public string[] txtnotif3;
	public string[] txtnotif4;
	
	/// <summary>
	/// Running delay in seconds, starting at 12 hours. The values passed are 43200, 86400 and then
	/// 24 hours more each time, ending at 777600 s, which is 9 days.
	/// </summary>
	int sec=43200;
	
	void Awake() {
	}
	
	// Use this for initialization
	void Start () 
	{
		lg=PlayerPrefs.GetInt("quizitlg");
		
		// Cancelling first keeps reminders from piling up over repeated launches.
		Singleton<AndroidNotificationManager>.instance.CancelAllLocalNotifications();
		
		
		Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("QUIZ IT", txtnotif1[lg], sec);
		sec=sec+12*60*60;
		Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("QUIZ IT", txtnotif2[lg], sec);
		sec=sec+24*60*60;
		Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("QUIZ IT", txtnotif3[lg], sec);
		sec=sec+24*60*60;
		Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("QUIZ IT", txtnotif4[lg], sec);
		sec=sec+24*60*60;
		Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("QUIZ IT", txtnotif3[lg], sec);
		sec=sec+24*60*60;
		Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("QUIZ IT", txtnotif4[lg], sec);
		sec=sec+24*60*60;
		Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("QUIZ IT", txtnotif3[lg], sec);
	    sec=sec+24*60*60;
		Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("QUIZ IT", txtnotif4[lg], sec);
		sec=sec+24*60*60;
		Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("QUIZ IT", txtnotif3[lg], sec);
		sec=sec+24*60*60;
		Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("QUIZ IT", txtnotif4[lg], sec);
	}
  
}
