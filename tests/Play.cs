// Runs the example as a player would: `dotnet Example.dll` with a command script on standard input,
// its own PERSISTENT_DATA_PATH and, when asked, the asset server stand-in (python3's http.server
// serving stubs/assets on a free port of 127.0.0.1).
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

public static class Play
{
	static readonly object gate = new object();
	static string server;

	// A new empty folder for the saved preferences, downloads and snapshots of one or more launches.
	public static string NewDataDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	// One launch of the example: the commands (one a line), then end of input, with the extra environment
	// variables given. Returns its output.
	public static string Run(string commands, string dataDir = null, bool assets = false, params (string name, string value)[] env)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "Example.dll") {
			WorkingDirectory = AppContext.BaseDirectory,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		start.Environment["PERSISTENT_DATA_PATH"] = dataDir ?? NewDataDir();
		// Without the asset server, downloads go to a closed port.
		start.Environment["ASSET_SERVER"] = assets ? AssetServer() : "http://127.0.0.1:9";
		foreach (var (name, value) in env)
			start.Environment[name] = value;
		using Process p = Process.Start(start);
		var error = p.StandardError.ReadToEndAsync();
		var output = p.StandardOutput.ReadToEndAsync();
		p.StandardInput.Write(commands.Replace("\r", "") + "\n");
		p.StandardInput.Close();
		if (!p.WaitForExit(180000)) {
			p.Kill();
			throw new TimeoutException("the example did not end:\n" + output.Result);
		}
		if (p.ExitCode != 0)
			throw new Exception("the example failed (" + p.ExitCode + "):\n" + error.Result + output.Result);
		return output.Result;
	}

	// The asset server stand-in's address, started on first use.
	public static string AssetServer()
	{
		lock (gate) {
			if (server != null)
				return server;
			string root = AppContext.BaseDirectory;
			while (!Directory.Exists(Path.Combine(root, "stubs", "assets")))
				root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			Process http = Process.Start(new ProcessStartInfo("python3", "-m http.server " + port + " --bind 127.0.0.1 --directory " + Path.Combine(root, "stubs", "assets")) {
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			});
			http.OutputDataReceived += (s, e) => { };
			http.ErrorDataReceived += (s, e) => { };
			http.BeginOutputReadLine();
			http.BeginErrorReadLine();
			AppDomain.CurrentDomain.ProcessExit += (s, e) => http.Kill();
			for (int i = 0; i < 100; i++) {
				try {
					new TcpClient("127.0.0.1", port).Dispose();
					break;
				} catch (SocketException) {
					System.Threading.Thread.Sleep(100);
				}
			}
			server = "http://127.0.0.1:" + port;
			return server;
		}
	}

	// The parts appear in this order in the output.
	public static void InOrder(string output, params string[] parts)
	{
		int at = 0;
		foreach (string part in parts) {
			int i = output.IndexOf(part, at, StringComparison.Ordinal);
			Xunit.Assert.True(i >= 0, "missing \"" + part + "\" after position " + at + " in:\n" + output);
			at = i + part.Length;
		}
	}
}
