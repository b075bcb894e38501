// Stand-in for the GCM push plug-in (not its code): the global GCM class with the calls the game
// makes. No push service runs here, so no registration token ever arrives and the registered
// callback is not called.
using System;

public static class GCM
{
	private static Action<string> s_OnRegistered;

	public static void Initialize()
	{
	}

	public static void Register(string[] senderIds)
	{
	}

	public static void SetRegisteredCallback(Action<string> callback)
	{
		s_OnRegistered = callback;
	}
}
