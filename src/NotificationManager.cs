/*
 * Bridges to Android plugins for local notifications and toast messages. Initialization takes the
 * current activity, gets the toast plugin's shared instance and hands it that activity, then
 * creates the notification object. The ready flag is set last, so startup waits until all three
 * steps have run. Scheduling picks a random title and text pair and posts it with a delay, and
 * disposal releases the Java references.
 */
using UnityEngine;
using System;

public class NotificationManager : Manager
{
    private AndroidJavaObject m_notifPluginAndroidObject;
    private AndroidJavaObject m_toastPluginAndroidObject;
    private AndroidJavaObject m_unityPlayerContext;
	
	private bool m_hasInitialized = false;

	// singleton
	private static NotificationManager s_instance = null;
	public static NotificationManager Instance { get { return s_instance; } }
	
	// Initialize
	protected override void _Initialize(params object[] param)
	{
        s_instance = this;

        // create an object from the Android UnityPlayer class so we can get the context as a java object
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            // The activity reference is kept for the life of the manager; the using block releases
            // only the class handle.
            m_unityPlayerContext = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }

        // create the android object from the toast plugin
        using (AndroidJavaClass toastPluginAndroidClass = new AndroidJavaClass("com.almeria.notiftoasts.Toasts")) {
            if (toastPluginAndroidClass != null) {
                m_toastPluginAndroidObject = toastPluginAndroidClass.CallStatic<AndroidJavaObject>("instance");

                // Set the context object so that toasty can build from the current activity context.
                m_toastPluginAndroidObject.Call("setContext", m_unityPlayerContext);
            }
        }

        m_notifPluginAndroidObject = new AndroidJavaObject("com.almeria.notiftoasts.Notifications");
		
		m_hasInitialized = true;
	}

	protected override bool _HasInitialized()
	{
		return m_hasInitialized;
	}

	protected override void _Dispose () 
	{
		s_instance = null;
		// The static instance is cleared first, so callers that check Instance for null stop
		// reaching this manager.
		if (m_notifPluginAndroidObject != null) { m_notifPluginAndroidObject.Dispose(); m_notifPluginAndroidObject = null; }
		if (m_toastPluginAndroidObject != null) { m_toastPluginAndroidObject.Dispose(); m_toastPluginAndroidObject = null; }
		if (m_unityPlayerContext != null) { m_unityPlayerContext.Dispose(); m_unityPlayerContext = null; }
	}

	public void ShowToast(string message)
    {
        if (m_unityPlayerContext != null && m_toastPluginAndroidObject != null) {
            // The toast call is posted to the Android UI thread through the activity instead of
            // running on the game thread.
            m_unityPlayerContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
		    {
				m_toastPluginAndroidObject.Call("showMessage", message);
            }));
        }
    }
	
	public void CancelScheduledNotification() {
		CancelNotification();
	}
	
	public void ScheduleNotification() {
		// Send a notification On Pause
		
		int randomIndex = UnityEngine.Random.Range(0, NotificationText.TITLE.Length);
		
		// Random.Range with int bounds excludes the upper bound, so with five titles the index is
		// 0 to 4. The same index picks the message from TEXT, so both arrays need the same length.
		// The delay of 10800 seconds is three hours.
		ShowNotification(
			NotificationText.TITLE[randomIndex],
			NotificationText.TITLE[randomIndex],
			NotificationText.TEXT[randomIndex],
			"icon",
			10800); // In seconds 
	}

    
    public void ShowNotification(string title, string ticker, string message, string iconName, int delayInSeconds)
    {
        if ( m_notifPluginAndroidObject != null ) {
	        m_notifPluginAndroidObject.CallStatic("sendNotification", title, ticker, message, iconName, delayInSeconds, "com.solrario.NoticeMeSenpai", false);
        }
    }

    public void CancelNotification()
    {
		if ( m_notifPluginAndroidObject != null ) {
        	m_notifPluginAndroidObject.CallStatic("cancelNotification");
		}
    }

    /// <summary>
    /// Only logs; nothing is cleared on Android.
    /// </summary>
    public void ClearNotification()
    {
        // For iOS only
        Debug.Log("iOS only");
    }
}
