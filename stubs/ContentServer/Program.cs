// Stand-in for the app's content server (CMS + asset-bundle CDN): answers
// http://content-cdn.example/live/api/v1/content/getPayload from content/getPayload.json (with each external
// bundle's MD5 and BytesTotal filled in from the file it serves) and serves the files under content/
// (e.g. http://content-cdn.example/bundles/1.0.0/Android/X.unity3d -> content/bundles/1.0.0/Android/X.unity3d).
// It listens on 127.0.0.1 only and accepts any host name, so the app reaches it as its HTTP proxy.
//
// Command line:
//   dotnet run --project stubs/ContentServer [-- --urls http://127.0.0.1:PORT] [--content DIR]
//   Address: --urls, else ASPNETCORE_URLS, else http://127.0.0.1:8765 (only the port is used; the host is
//   always 127.0.0.1). Content: --content, else stubs/ContentServer/content. Stops on Ctrl+C or SIGTERM.
//   Then run the app with http_proxy=http://127.0.0.1:8765, or try it:
//     curl -x http://127.0.0.1:8765 'http://content-cdn.example/live/api/v1/content/getPayload?cb=1&appVersion=1.0.0.1'
//     curl http://127.0.0.1:8765/live/api/v1/content/getPayload
//
// In-process (tests reference ContentServer.csproj):
//   var server = ContentServer.ContentServerHost.Start();          // free port on 127.0.0.1, default content
//   HttpClient.DefaultProxy = new WebProxy(server.Address);        // e.g. "http://127.0.0.1:41234"
//   ... server.Stop();                                             // or ContentServerHost.Stop(server) / Dispose
//   Start(url, contentRoot, log) takes another address, content folder (e.g. a test's copy) or log writer.
//
// Every request prints one line to stdout: method, full URL, status.
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace ContentServer
{
	public static class Program
	{
		public static async Task<int> Main(string[] args)
		{
			string url = null;
			string contentRoot = null;
			for (int i = 0; i < args.Length; i++)
			{
				string arg = args[i];
				if (arg.StartsWith("--urls=", StringComparison.Ordinal)) { url = arg.Substring("--urls=".Length); }
				else if (arg == "--urls" && i + 1 < args.Length) { url = args[++i]; }
				else if (arg.StartsWith("--content=", StringComparison.Ordinal)) { contentRoot = arg.Substring("--content=".Length); }
				else if (arg == "--content" && i + 1 < args.Length) { contentRoot = args[++i]; }
				else
				{
					Console.Error.WriteLine("usage: ContentServer [--urls http://127.0.0.1:PORT] [--content DIR]");
					return 2;
				}
			}
			if (string.IsNullOrWhiteSpace(url))
			{
				url = Environment.GetEnvironmentVariable("ASPNETCORE_URLS");
			}
			if (string.IsNullOrWhiteSpace(url))
			{
				url = ContentServerHost.DefaultUrl;
			}

			var stopped = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopped.TrySetResult(); };
			using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, context => { context.Cancel = true; stopped.TrySetResult(); });

			ContentServerInstance server = await ContentServerHost.StartAsync(url, contentRoot);
			Console.WriteLine("ContentServer listening on " + server.Address + ", serving " + server.ContentRoot);
			await stopped.Task;
			await server.DisposeAsync();
			return 0;
		}
	}
}
