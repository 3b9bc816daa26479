using System;
using System.IO;
using System.Net;
using System.Net.Http;
using ContentServer;
using NorlaRioPlayer;

namespace NorlaRio.Tests
{
	/**
	 * Starts the app as the Player does, against the content server started in-process on 127.0.0.1 (one for the run,
	 * on a copy of its content that a test may change), with the app's data in a folder emptied for each test.
	 **/
	public sealed class AppHarness : IDisposable
	{
		private static readonly object s_Lock = new object();
		private static ContentServerInstance s_Server;
		private static StringWriter s_ServerLog;
		public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "norlario-tests-" + Environment.ProcessId, "data");
		public static readonly string ContentPath = Path.Combine(Path.GetTempPath(), "norlario-tests-" + Environment.ProcessId, "content");

		public readonly PlayerSession Session = new PlayerSession();

		public AppHarness()
		{
			lock (s_Lock)
			{
				if (s_Server == null)
				{
					copy(ContentServerHost.FindDefaultContentRoot(), ContentPath);
					s_ServerLog = new StringWriter();
					s_Server = ContentServerHost.Start(ContentServerHost.DefaultTestUrl, ContentPath, TextWriter.Synchronized(s_ServerLog));
					HttpClient.DefaultProxy = new WebProxy(s_Server.Address);
				}
			}
			if (Directory.Exists(DataPath))
			{
				Directory.Delete(DataPath, true);
			}
		}

		/** The requests the content server answered since the last call. */
		public static string TakeServerLog()
		{
			lock (s_Lock)
			{
				string log = s_ServerLog.ToString();
				s_ServerLog.GetStringBuilder().Clear();
				return log;
			}
		}

		public string Start()
		{
			TakeServerLog();
			return Session.Start(DataPath);
		}

		public string Run(string _command)
		{
			return Session.Run(_command);
		}

		/** Starts with one change in the content server's getPayload.json, put back once the app has read it. */
		public string StartWithPayloadChange(string _old, string _new)
		{
			string payload = Path.Combine(ContentPath, "getPayload.json");
			string original = File.ReadAllText(payload);
			File.WriteAllText(payload, original.Replace(_old, _new));
			try
			{
				return Start();
			}
			finally
			{
				File.WriteAllText(payload, original);
			}
		}

		/** First run: unlocks the selected book by scanning its marker, then through the confirmed modal and the portrait notice into the AR view. */
		public string UnlockAndPlay(string _marker)
		{
			Start();
			Run("tap Yes");
			Run("track " + _marker);
			Run("tap OK");
			return Run("tap OK");
		}

		private static void copy(string _from, string _to)
		{
			foreach (string file in Directory.GetFiles(_from, "*", SearchOption.AllDirectories))
			{
				string target = Path.Combine(_to, Path.GetRelativePath(_from, file));
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(file, target, true);
			}
		}

		public void Dispose()
		{
			Session.Offline = false;
		}
	}
}
