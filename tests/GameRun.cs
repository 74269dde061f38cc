using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the player does: its scenes and prefabs, scene 0 first, against a server
/// stand-in on a free local port. The engine and the game's statics are reset for each start.
/// The console is kept in log; a test fails when the game logged an error during it.
/// </summary>
public class GameRun : IDisposable {
	public readonly string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	public readonly StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;
	public GameServer server;
	int port;

	public GameRun() {
		Console.SetOut(log);
		Directory.CreateDirectory(dir);
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		Global.URL = "http://127.0.0.1:" + port + "/";
	}

	public GameServer StartServer() {
		if (server != null) server.Stop();
		server = new GameServer(port, Path.Combine(dir, "users.json"));
		server.Start();
		return server;
	}

	/// <summary>
	/// Loads scene 0 in a fresh engine; the plain singletons and Locale's table are emptied, as a
	/// new process would have them.
	/// </summary>
	public void Start(SystemLanguage language = SystemLanguage.English, string device = "device-1") {
		EngineHost.Reset();
		EngineHost.playerPrefsPath = Path.Combine(dir, "prefs.txt");
		EngineHost.systemLanguage = language;
		EngineHost.deviceUniqueIdentifier = device;
		typeof(Singleton<DataManager>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Locale.dict.Clear();
		Util.isShowSystemPopup = false;
		Scenes.Register();
		EngineHost.LoadScene(0);
	}

	/// <summary>
	/// A new player's game against a new server, up to the main scene.
	/// </summary>
	public void StartGame(SystemLanguage language = SystemLanguage.English) {
		StartServer();
		Start(language);
		Xunit.Assert.True(ReachMainScene());
	}

	public static T Find<T>() where T : UnityEngine.Object {
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	/// <summary>
	/// Runs frames until scene 1's GameManager has started with the loaded data.
	/// </summary>
	public bool ReachMainScene(float seconds = 30) {
		return EngineHost.RunUntil(() => Find<GameManager>() != null && Find<GameManager>().loadDataComplete, seconds);
	}

	public static DataManager Data { get { return Singleton<DataManager>.Instance; } }

	public static UserData User { get { return Singleton<DataManager>.Instance.userData; } }

	public static bool Shown(string path) {
		return GameObject.Find(path).activeInHierarchy;
	}

	public static void Click(string path) {
		UICamera.Notify(GameObject.Find(path), "OnClick", null);
		EngineHost.Frame(0.05f);
	}

	public static string Text(string path) {
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	public void Dispose() {
		EngineHost.Reset();
		if (server != null) server.Stop();
		Directory.Delete(dir, true);
		Console.SetOut(console);
		Xunit.Assert.Empty(Array.FindAll(log.ToString().Split('\n'), line => line.StartsWith("Error: ")));
	}
}
