// STAND-IN for the Flurry analytics SDK (a service, not rebuilt): nothing is sent. Both bindings
// share one session here; its state and every event logged (with its data) are kept in
// FlurryAndroid and printed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FlurryBinding
{
	public static bool reportsOnClose { get; private set; }
	public static bool reportsOnPause { get; private set; }

	public static void startSession(string apiKey) { FlurryAndroid.onStartSession(apiKey, false, false); }
	public static void setSessionReportsOnCloseEnabled(bool enabled) { reportsOnClose = enabled; }
	public static void setSessionReportsOnPauseEnabled(bool enabled) { reportsOnPause = enabled; }
}

public static class FlurryAndroid
{
	public static bool sessionActive { get; private set; }
	public static readonly List<string> events = new List<string>();

	public static void onStartSession(string apiKey, bool enableLogging, bool captureUncaughtExceptions)
	{
		sessionActive = true;
		Debug.Log("Flurry: session started");
	}

	public static void onEndSession()
	{
		sessionActive = false;
		Debug.Log("Flurry: session ended");
	}

	public static void logEvent(string eventName) { Record(eventName); }

	public static void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		Record(eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
	}

	static void Record(string entry)
	{
		events.Add(entry);
		Debug.Log("Flurry: event " + entry + (sessionActive ? "" : " (no session)"));
	}

	internal static void ResetState()
	{
		sessionActive = false;
		events.Clear();
	}
}
