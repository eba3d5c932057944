// Stand-in for the Google Analytics plug-in for Unity, which is not here. It sits on the
// analytics prefab like the real component, and writes each session, event and screen it is
// given to standard output instead of sending it.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public static GoogleAnalyticsV3 instance;

	public string androidTrackingCode;
	public string IOSTrackingCode;
	public string productName;
	public string bundleIdentifier;
	public string bundleVersion;
	public bool UncaughtExceptionReporting;

	private void Awake()
	{
		instance = this;
	}

	public void StartSession()
	{
		Debug.Log("Analytics: session started for " + productName + " " + bundleVersion);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("Analytics: event " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
	}

	public void LogScreen(string title)
	{
		Debug.Log("Analytics: screen " + title);
	}
}
