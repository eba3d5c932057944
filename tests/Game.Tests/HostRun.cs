using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

/// <summary>
/// Starts the host as its own process, as a player would, feeds it a command script and returns
/// what it printed. Every run gets fresh statics, like a real start of the app.
/// </summary>
public static class HostRun
{
	/// <summary>The data folders of this test run, deleted when the test process exits.</summary>
	private static readonly string s_root = Directory.CreateTempSubdirectory("game-test-").FullName;

	/// <summary>
	/// A local port that is bound but not listening, so each connection to it is refused: the
	/// host's http_proxy unless a test gives its own, so no run reaches this machine's network.
	/// </summary>
	private static readonly Socket s_noInternet = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

	static HostRun()
	{
		s_noInternet.Bind(new IPEndPoint(IPAddress.Loopback, 0));
		// By its own process: the test runner ends this one a moment after the last test.
		AppDomain.CurrentDomain.ProcessExit += delegate { Process.Start("rm", new[] { "-rf", s_root }); };
	}

	public static string NewDataFolder()
	{
		return Directory.CreateDirectory(Path.Combine(s_root, Guid.NewGuid().ToString("N"))).FullName;
	}

	public static string Run(string dataDir, params string[] commands)
	{
		return Run(dataDir, null, commands);
	}

	/// <summary>As Run, with these environment variables set for the host (e.g. http_proxy).</summary>
	public static string Run(string dataDir, IDictionary<string, string> environment, params string[] commands)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet");
		info.Environment["http_proxy"] = "http://" + s_noInternet.LocalEndPoint;
		if (environment != null)
			foreach (KeyValuePair<string, string> variable in environment)
				info.Environment[variable.Key] = variable.Value;
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
		info.ArgumentList.Add("--data");
		info.ArgumentList.Add(dataDir);
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.UseShellExecute = false;
		using (Process process = Process.Start(info))
		{
			var output = process.StandardOutput.ReadToEndAsync();
			process.StandardInput.Write(string.Join("\n", commands) + "\n");
			process.StandardInput.Close();
			if (!process.WaitForExit(300000))
				process.Kill();
			return output.Result;
		}
	}

	/// <summary>The lines printed by the last `screen` command of the output.</summary>
	public static string LastScreen(string output)
	{
		int start = output.LastIndexOf("> screen", StringComparison.Ordinal);
		if (start < 0)
			return "";
		int end = output.IndexOf("\n> ", start + 1, StringComparison.Ordinal);
		return end < 0 ? output.Substring(start) : output.Substring(start, end - start);
	}
}
