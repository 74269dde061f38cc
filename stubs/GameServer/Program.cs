// Stand-in for the game's server: runs GameServer with settings from the command line or the environment.
using System;
using System.Threading;

public static class Program {
	// --port 8080 --version 1.0.0 --iapkey KEY --users users.json --down "description"
	// or SERVER_PORT, SERVER_VERSION, SERVER_IAPKEY, SERVER_USERS, SERVER_DOWN.
	public static void Main(string[] args) {
		int port = int.Parse(Setting(args, "port", "8080"));
		GameServer server = new GameServer(port, Setting(args, "users", "users.json"));
		server.version = Setting(args, "version", "1.0.0");
		server.iapKey = Setting(args, "iapkey", string.Empty);
		server.downDescription = Setting(args, "down", null);
		server.serverDown = server.downDescription != null;
		server.Start();
		Console.WriteLine("Game server on http://127.0.0.1:" + port + "/" + (server.serverDown ? " (down)" : string.Empty));
		Thread.Sleep(Timeout.Infinite);
	}

	private static string Setting(string[] args, string name, string fallback) {
		int i = Array.IndexOf(args, "--" + name);
		if (i >= 0 && i + 1 < args.Length) return args[i + 1];
		return Environment.GetEnvironmentVariable("SERVER_" + name.ToUpper()) ?? fallback;
	}
}
