// Plain stand-in for the game's servers: the program. It loads the state file, opens the web ports and
// the game server on 127.0.0.1, and lets each area register what it answers.
//   dotnet run --project stubs/Server/Server.csproj [-- --state FILE] [--data DIR] [--clock 2026-12-13T21:14:00Z]
using System;
using System.Threading;

public class Server : IDisposable
{
	public static ServerState State { get; private set; }
	static Server running;

	/// <summary>
	/// Seconds the stand-in's clock runs ahead of the wall clock (--clock TIME sets it: the clock
	/// starts at that UTC date and time).
	/// </summary>
	public static long ClockOffset;

	public static long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ClockOffset;

	public static void Log(string text) => Console.WriteLine(DateTime.Now.ToString("HH:mm:ss ") + text);

	/// <summary>
	/// Starts the stand-in in this process with the state kept in stateFile; dispose to stop it.
	/// </summary>
	public static Server Start(string stateFile)
	{
		Stop();
		State = ServerState.Load(stateFile);
		Platform.Register();
		Login.Register();
		Lobby.Register();
		Guild.Register();
		Shop.Register();
		TimeBoxes.Register();
		Craft.Register();
		Match.Register();
		Story.Register();
		Social.Register();
		Chat.Register();
		Rewards.Register();
		Events.Register();
		Profile.Register();
		Inventory.Register();
		Tournament.Register();
		Middleware.Register();
		Web.Start();
		Game.Start();
		Chat.Start();
		Log("server stand-in on 127.0.0.1: web " + string.Join(",", Web.Ports) + ", game " + Game.Port + ", chat " + Chat.WorldPort + "," + Chat.GuildPort + ", observer " + Chat.ObserverPort + ", state " + stateFile);
		return running = new Server();
	}

	public static void Stop()
	{
		if (running == null)
			return;
		running = null;
		Web.Stop();
		Game.Stop();
		Chat.Stop();
	}

	public void Dispose() => Stop();

	public static void Main(string[] args)
	{
		int option = Array.IndexOf(args, "--state");
		string stateFile = option >= 0 && option + 1 < args.Length ? args[option + 1] : "server-state.json";
		option = Array.IndexOf(args, "--data");
		if (option >= 0 && option + 1 < args.Length)
			Tables.DataDir = args[option + 1];
		option = Array.IndexOf(args, "--clock");
		if (option >= 0 && option + 1 < args.Length)
			ClockOffset = DateTimeOffset.Parse(args[option + 1]).ToUnixTimeSeconds() - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		using (Start(stateFile))
		{
			var quit = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit.Set(); };
			quit.WaitOne();
		}
	}
}
