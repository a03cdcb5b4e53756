// Starts the host and reads its commands from standard input, one a line.
using System;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		if (args.Length > 0) {
			platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[0], true);
		}
		Host host = new Host(platform, true);
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null) {
			host.Run(line);
		}
	}
}
