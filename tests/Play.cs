// Starts the example's host afresh for a test, with its own PlayerPrefs file, and keeps what the
// game writes. The game's static state is put back as a new start would find it.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play : IDisposable {
	public Host host;
	private readonly StringWriter _out = new StringWriter();
	private readonly TextWriter _console = Console.Out;

	// prefs: saved values as "key int 3;key float 4.5".
	public Play(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, string prefs = "") {
		Console.SetOut(_out);
		PlayerPrefs.path = Path.GetTempFileName();
		File.WriteAllText(PlayerPrefs.path, prefs.Replace(';', '\n').Replace(' ', '\t'));
		Restart(platform);
	}

	// A new start of the game, which reads the saved values back.
	public void Restart(RuntimePlatform platform = RuntimePlatform.LinuxPlayer) {
		PlayerPrefs.path = PlayerPrefs.path; // drops the values held, so the file is read again
		GameController.gameLevel = 0;
		GameController.levelUnlocked = 1;
		GameController.isPaused = GameController.gameComplete = GameController.bossLevel = GameController.levelShared = false;
		GameController.score = GameController.scoreHigh = 0;
		GirlDeathControl.exists = false;
		GameServices.ForceSignOut();
		SoundAmbiance.stopInGameBg();
		SoundManager.stopAllSFX();
		host = new Host(platform);
		Run("frames 2");
	}

	public string output { get { return _out.ToString(); } }

	public GameController gc { get { return GameObject.FindWithTag("GameController").GetComponent<GameController>(); } }
	public Generator gen { get { return gc.GetComponent<Generator>(); } }

	// Runs the commands and returns what they wrote.
	public string Run(params string[] lines) {
		int from = _out.GetStringBuilder().Length;
		foreach (string line in lines) {
			host.Run(line);
		}
		return _out.ToString().Substring(from);
	}

	public GameObject Find(string name) {
		return GameObject.Find(name);
	}

	// Starts a level as the level buttons do, through the transition.
	public void Level(int level) {
		Run("add lvl_" + level + " 1 2", "frames 1", "click lvl_" + level, "frames 32");
		Assert.Equal(gc.IN_GAME, gc.state);
	}

	public void Dispose() {
		Console.SetOut(_console);
		File.Delete(PlayerPrefs.path);
	}

	// Frames go on in real time until the condition holds (for downloads).
	public void Until(Func<bool> condition, int tries = 200) {
		for (int i = 0; i < tries && !condition(); i++) {
			Thread.Sleep(20);
			Run("frames 1");
		}
	}
}

// A proxy on this machine: answers requests for addresses holding `path` with one fixed reply,
// any other with 404.
public class Proxy : IDisposable {
	private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
	private readonly IWebProxy _was = HttpClient.DefaultProxy;
	public string requested;

	public Proxy(string path, int status, byte[] body) {
		_listener.Start();
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port);
		new Thread(() => {
			try {
				while (true) {
					using (TcpClient client = _listener.AcceptTcpClient()) {
						NetworkStream stream = client.GetStream();
						byte[] buffer = new byte[4096];
						string request = Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
						bool ours = request.Split('\n')[0].Contains(path);
						byte[] reply = ours ? body : new byte[0];
						byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + (ours ? status : 404) + " X\r\nContent-Length: " + reply.Length + "\r\nConnection: close\r\n\r\n");
						stream.Write(head, 0, head.Length);
						stream.Write(reply, 0, reply.Length);
						if (ours) {
							requested = request.Split('\n')[0];
						}
					}
				}
			} catch (SocketException) { }
		}) { IsBackground = true }.Start();
	}

	public void Dispose() {
		HttpClient.DefaultProxy = _was;
		_listener.Stop();
	}
}
