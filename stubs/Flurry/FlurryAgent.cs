// Stand-in for the Flurry analytics plug-in: sessions are only logged to standard error.
using System;

public class FlurryAgent {
	public static readonly FlurryAgent Instance = new FlurryAgent();

	public void onStartSession(string apiKey) { Console.Error.WriteLine("[flurry] session start"); }

	public void onEndSession() { Console.Error.WriteLine("[flurry] session end"); }
}
