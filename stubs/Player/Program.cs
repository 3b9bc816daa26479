// Stands in for the Unity player's executable: `dotnet run --project stubs/Player` starts the app (data in
// $NORLARIO_DATA, else ~/.norlario), then reads commands from standard input, one a line (`quit` or the end of input
// stops; a line starting with # is skipped), echoes each as "> command" and prints the screen after it.
// The app reaches the content server through http_proxy (see stubs/ContentServer/Program.cs).
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace NorlaRioPlayer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			TextWriter stdout = Console.Out;
			string data = Environment.GetEnvironmentVariable("NORLARIO_DATA");
			if (string.IsNullOrEmpty(data))
			{
				data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".norlario");
			}
			string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
			if (string.IsNullOrEmpty(proxy))
			{
				stdout.WriteLine("(http_proxy is unset: the app can't reach its content server; run stubs/ContentServer and set http_proxy=http://127.0.0.1:8765)");
			}
			else
			{
				WaitForProxy(proxy);
			}
			stdout.WriteLine("(NorlaRio Player: data in " + data + ", app log in " + Path.Combine(data, "Player.log") + ")");
			PlayerSession session = new PlayerSession { Offline = Environment.GetEnvironmentVariable("NORLARIO_OFFLINE") == "1" };
			stdout.Write(session.Start(data));
			string line;
			while (!Application.HasQuit && (line = Console.In.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
				{
					continue;
				}
				stdout.WriteLine("> " + line);
				if (line == "quit")
				{
					break;
				}
				stdout.Write(session.Run(line));
			}
			return 0;
		}

		/** Gives a proxy that is still starting (e.g. started on the same command line) up to 60 s to accept connections. */
		private static void WaitForProxy(string proxy)
		{
			Uri uri;
			if (!Uri.TryCreate(proxy.Contains("://") ? proxy : "http://" + proxy, UriKind.Absolute, out uri))
			{
				return;
			}
			for (DateTime end = DateTime.UtcNow.AddSeconds(60); DateTime.UtcNow < end; Thread.Sleep(250))
			{
				try
				{
					using (TcpClient client = new TcpClient())
					{
						client.Connect(uri.Host, uri.Port);
						return;
					}
				}
				catch (SocketException)
				{
				}
			}
		}
	}
}
