// The start: sets up the host, loads the first scene and runs the player loop in real time (~30 fps).
// Typed commands on standard input stand in for the touch screen and the display; they are read on
// another thread and run between frames: click PATH, type PATH TEXT, wait SECONDS, show, quit.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int key = 1001;
		string root = Host.RepositoryRoot();
		string resources = Path.Combine(root, "Resources");
		string data = null;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--key") key = int.Parse(args[i + 1]);
			else if (args[i] == "--resources") resources = args[i + 1];
			else if (args[i] == "--data") data = args[i + 1];
			// --platform IPhonePlayer: a phone build, whose lobby asks the platform for the terms'
			// agreement (LobbySceneMessage) and then runs its startup: popups, day buffs, event buttons.
			else if (args[i] == "--platform") Application.platform = Enum.Parse<RuntimePlatform>(args[i + 1]);
		}
		data = data ?? Path.Combine(Path.GetTempPath(), "dice-client-start", "key" + key);

		// The game's own log goes to standard error; standard output keeps the commands and what they show.
		TextWriter output = Console.Out;
		Console.SetOut(Console.Error);
		Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception) Console.Error.WriteLine(stack); };
		Host.Configure(resources, data, key);
		Host.RegisterScenes();
		Host.Boot();

		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.In.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		Commands commands = new Commands(output);
		const float frame = 1f / 30f;
		Stopwatch clock = Stopwatch.StartNew();
		double last = 0, waitUntil = 0;
		while (!Application.QuitRequested)
		{
			double now = clock.Elapsed.TotalSeconds;
			Engine.Tick((float)Math.Min(now - last, 0.25));
			last = now;
			while (now >= waitUntil && !Application.QuitRequested)
			{
				string line;
				if (!lines.TryTake(out line))
				{
					if (lines.IsCompleted) Engine.Quit();
					break;
				}
				waitUntil = now + commands.Run(line);
			}
			int sleep = (int)((last + frame - clock.Elapsed.TotalSeconds) * 1000);
			if (sleep > 0) Thread.Sleep(sleep);
		}
		Engine.Quit();
		return 0;
	}
}
