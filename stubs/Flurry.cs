// STAND-IN for the Flurry analytics SDK (a service, not rebuilt): nothing is sent. Each binding
// (FlurryBinding on iOS, FlurryAndroid on Android) keeps its own session state and every event
// logged through it (with its data), and prints them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FlurryBinding
{
	public static bool sessionActive { get; private set; }
	public static readonly List<string> events = new List<string>();

	public static void startSession(string apiKey)
	{
		sessionActive = true;
		Debug.Log("Flurry: iOS session started");
	}

	// Nothing is sent, so when a session reports makes no difference here.
	public static void setSessionReportsOnCloseEnabled(bool enabled) { }
	public static void setSessionReportsOnPauseEnabled(bool enabled) { }
	public static void logEvent(string eventName) { FlurryAndroid.Record(events, sessionActive, eventName); }

	public static void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		FlurryAndroid.Record(events, sessionActive, FlurryAndroid.Entry(eventName, parameters));
	}

	internal static void ResetState()
	{
		sessionActive = false;
		events.Clear();
	}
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

	public static void logEvent(string eventName) { Record(events, sessionActive, eventName); }

	public static void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		Record(events, sessionActive, Entry(eventName, parameters));
	}

	internal static string Entry(string eventName, Dictionary<string, string> parameters)
	{
		return eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
	}

	internal static void Record(List<string> log, bool inSession, string entry)
	{
		log.Add(entry);
		Debug.Log("Flurry: event " + entry + (inSession ? "" : " (no session)"));
	}

	internal static void ResetState()
	{
		sessionActive = false;
		events.Clear();
		FlurryBinding.ResetState();
	}
}
