// Stand-in for the app's content server (the CMS that answers getPayload, and the CDN that serves the
// asset bundles). The app reaches it through the http_proxy setting; tests start it in-process with
// ContentServerHost.Start() and point HttpClient.DefaultProxy at ContentServerInstance.Address.
//
// Routes (any host name, by the request path only; of the query, only getPayload's language is read):
//   GET .../getPayload   content/getPayload.json (getPayload.<language>.json where the request's language has
//                        one), read on every request, with the MD5 and BytesTotal of
//                        every external bundle of every "AssetManifest_*" key of data.Config filled in
//                        from the bundle file this server serves for it.
//   GET /any/path        the file content/any/path as it is (application/octet-stream), or 404.
// One line per request is written to the log (stdout by default): method, full URL, status.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace ContentServer
{
	/// <summary>Builds, starts and stops the content server.</summary>
	public static class ContentServerHost
	{
		/// <summary>Address used by the command line when neither --urls nor ASPNETCORE_URLS is given.</summary>
		public const string DefaultUrl = "http://127.0.0.1:8765";

		/// <summary>Address used in-process by default: a free port on 127.0.0.1.</summary>
		public const string DefaultTestUrl = "http://127.0.0.1:0";

		/// <summary>
		/// Builds and starts the server on 127.0.0.1 (only the port of <paramref name="url"/> is used; 0 picks a
		/// free one). <paramref name="contentRoot"/> defaults to <see cref="FindDefaultContentRoot"/>;
		/// <paramref name="log"/> to stdout. Returns once the server listens; read the address from the result.
		/// </summary>
		public static ContentServerInstance Start(string url = DefaultTestUrl, string contentRoot = null, TextWriter log = null)
		{
			// Task.Run: no synchronization context of the caller (xunit) is captured while blocking.
			return Task.Run(() => StartAsync(url, contentRoot, log)).GetAwaiter().GetResult();
		}

		/// <summary>Stops a server started with <see cref="Start"/>.</summary>
		public static void Stop(ContentServerInstance server)
		{
			if (server != null)
			{
				server.Stop();
			}
		}

		public static async Task<ContentServerInstance> StartAsync(string url = DefaultTestUrl, string contentRoot = null, TextWriter log = null)
		{
			int port = ParsePort(url);
			string root = Path.GetFullPath(contentRoot ?? FindDefaultContentRoot());
			TextWriter writer = TextWriter.Synchronized(log ?? Console.Out);

			// The empty builder reads no appsettings, environment or command line: what is passed here is all.
			var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions { ContentRootPath = root });
			builder.WebHost.UseKestrelCore();
			builder.WebHost.ConfigureKestrel(options =>
			{
				// Clients that use the server as an HTTP proxy send absolute-form targets
				// ("GET http://content-cdn.example/live/... HTTP/1.1"); Kestrel routes them by their path. Let a
				// Host header that differs from the target's authority be replaced instead of rejected.
				options.AllowHostHeaderOverride = true;
				options.AddServerHeader = false;
				options.Listen(IPAddress.Loopback, port);
			});
			// No console lifetime: in-process the test runner owns Ctrl+C and SIGTERM; Program.cs handles them itself.
			builder.Services.AddSingleton<IHostLifetime, PassiveLifetime>();

			var app = builder.Build();
			app.Run(context => ContentServerHandler.HandleAsync(context, root, writer));
			await app.StartAsync().ConfigureAwait(false);

			var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>();
			string address = addresses.Addresses.First().TrimEnd('/');
			return new ContentServerInstance(app, address, root);
		}

		/// <summary>
		/// The content folder: the project's source folder stubs/ContentServer/content (recorded at build time,
		/// or found by walking up from the application's folder), so edits take effect at once; otherwise the
		/// copy beside the assembly.
		/// </summary>
		public static string FindDefaultContentRoot()
		{
			string recorded = typeof(ContentServerHost).Assembly
				.GetCustomAttributes<AssemblyMetadataAttribute>()
				.Where(a => a.Key == "ContentServer.SourceContentRoot")
				.Select(a => a.Value)
				.FirstOrDefault();
			if (!string.IsNullOrEmpty(recorded) && Directory.Exists(recorded))
			{
				return recorded;
			}

			for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				string candidate = Path.Combine(dir.FullName, "stubs", "ContentServer", "content");
				if (Directory.Exists(candidate))
				{
					return candidate;
				}
			}

			string copied = Path.Combine(AppContext.BaseDirectory, "content");
			if (Directory.Exists(copied))
			{
				return copied;
			}
			throw new DirectoryNotFoundException("ContentServer: no content folder found (looked for stubs/ContentServer/content above "
				+ AppContext.BaseDirectory + " and for " + copied + ").");
		}

		private static int ParsePort(string url)
		{
			if (string.IsNullOrWhiteSpace(url))
			{
				url = DefaultTestUrl;
			}
			url = url.Split(';')[0].Trim();
			// "http://*:8765" and "http://+:8765" are not valid URIs; the host is ignored anyway.
			string forParsing = url.Replace("://*", "://0.0.0.0").Replace("://+", "://0.0.0.0");
			if (!Uri.TryCreate(forParsing, UriKind.Absolute, out Uri uri) || uri.Scheme != Uri.UriSchemeHttp)
			{
				throw new ArgumentException("ContentServer: expected an address like http://127.0.0.1:8765, got '" + url + "'.", nameof(url));
			}
			if (!uri.IsLoopback)
			{
				Console.Error.WriteLine("ContentServer: listening on 127.0.0.1 only; the host of '" + url + "' is ignored.");
			}
			return uri.Port;
		}

		/// <summary>A host lifetime that neither waits for nor reacts to console signals.</summary>
		private sealed class PassiveLifetime : IHostLifetime
		{
			public Task WaitForStartAsync(CancellationToken cancellationToken) { return Task.CompletedTask; }
			public Task StopAsync(CancellationToken cancellationToken) { return Task.CompletedTask; }
		}
	}

	/// <summary>A running content server.</summary>
	public sealed class ContentServerInstance : IDisposable, IAsyncDisposable
	{
		private int m_Stopped;

		internal ContentServerInstance(WebApplication app, string address, string contentRoot)
		{
			App = app;
			Address = address;
			Uri = new Uri(address);
			Port = Uri.Port;
			ContentRoot = contentRoot;
		}

		public WebApplication App { get; }

		/// <summary>The bound address, e.g. "http://127.0.0.1:41234" (no trailing slash); also the proxy address.</summary>
		public string Address { get; }

		public Uri Uri { get; }

		public int Port { get; }

		/// <summary>The folder whose files are served.</summary>
		public string ContentRoot { get; }

		public void Stop()
		{
			if (Interlocked.Exchange(ref m_Stopped, 1) == 0)
			{
				Task.Run(async () =>
				{
					await App.StopAsync().ConfigureAwait(false);
					await App.DisposeAsync().ConfigureAwait(false);
				}).GetAwaiter().GetResult();
			}
		}

		public async ValueTask DisposeAsync()
		{
			if (Interlocked.Exchange(ref m_Stopped, 1) == 0)
			{
				await App.StopAsync().ConfigureAwait(false);
				await App.DisposeAsync().ConfigureAwait(false);
			}
		}

		public void Dispose()
		{
			Stop();
		}
	}

	/// <summary>The one request handler: getPayload, or a file of the content folder.</summary>
	internal static class ContentServerHandler
	{
		private const string PayloadFile = "getPayload.json";

		private static readonly JsonSerializerOptions s_WriteOptions = new JsonSerializerOptions
		{
			WriteIndented = true,
			// Keep '&', '<' and non-ASCII text as they are (the app's MiniJSON reads either form).
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
		};

		private static readonly JsonDocumentOptions s_ReadOptions = new JsonDocumentOptions
		{
			AllowTrailingCommas = true,
			CommentHandling = JsonCommentHandling.Skip,
		};

		public static async Task HandleAsync(HttpContext context, string root, TextWriter log)
		{
			HttpRequest request = context.Request;
			try
			{
				bool isHead = HttpMethods.IsHead(request.Method);
				if (!HttpMethods.IsGet(request.Method) && !isHead)
				{
					await WriteTextAsync(context, StatusCodes.Status405MethodNotAllowed, "Only GET is served.\n", isHead).ConfigureAwait(false);
				}
				else if ((request.Path.Value ?? string.Empty).EndsWith("/getPayload", StringComparison.Ordinal))
				{
					await ServePayloadAsync(context, root, log, isHead).ConfigureAwait(false);
				}
				else
				{
					await ServeFileAsync(context, root, request.Path.Value, isHead).ConfigureAwait(false);
				}
			}
			catch (Exception e)
			{
				log.WriteLine("ContentServer: error answering " + FullUrl(request) + ": " + e);
				if (!context.Response.HasStarted)
				{
					context.Response.Clear();
					await WriteTextAsync(context, StatusCodes.Status500InternalServerError, "ContentServer error: " + e.Message + "\n", false).ConfigureAwait(false);
				}
			}
			finally
			{
				log.WriteLine(request.Method + " " + FullUrl(request) + " " + context.Response.StatusCode);
			}
		}

		// ---------------------------------------------------------------- files

		private static async Task ServeFileAsync(HttpContext context, string root, string urlPath, bool isHead)
		{
			string file = ResolveContentFile(root, urlPath);
			if (file == null)
			{
				await WriteTextAsync(context, StatusCodes.Status404NotFound, "Not found: content" + urlPath + "\n", isHead).ConfigureAwait(false);
				return;
			}
			byte[] bytes = await File.ReadAllBytesAsync(file).ConfigureAwait(false);
			await WriteBytesAsync(context, StatusCodes.Status200OK, "application/octet-stream", bytes, isHead).ConfigureAwait(false);
		}

		/// <summary>The existing file content/&lt;path&gt; for a URL path, or null (missing, a folder, or outside the root).</summary>
		internal static string ResolveContentFile(string root, string urlPath)
		{
			if (string.IsNullOrEmpty(urlPath))
			{
				return null;
			}
			string[] segments = urlPath.Split('/', StringSplitOptions.RemoveEmptyEntries);
			if (segments.Length == 0 || segments.Any(s => s == "." || s == ".." || s.IndexOf('\\') >= 0 || s.IndexOf('\0') >= 0))
			{
				return null;
			}
			string rootFull = Path.GetFullPath(root);
			string full = Path.GetFullPath(Path.Combine(new[] { rootFull }.Concat(segments).ToArray()));
			if (!full.StartsWith(rootFull.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
			{
				return null;
			}
			return File.Exists(full) ? full : null;
		}

		/// <summary>The path of a URL as the app would request it ("http://host/a/b.unity3d" gives "/a/b.unity3d").</summary>
		internal static string UrlPath(string url)
		{
			if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
			{
				return Uri.UnescapeDataString(uri.AbsolutePath);
			}
			int cut = url.IndexOfAny(new[] { '?', '#' });
			return cut >= 0 ? url.Substring(0, cut) : url;
		}

		// ---------------------------------------------------------------- getPayload

		private static async Task ServePayloadAsync(HttpContext context, string root, TextWriter log, bool isHead)
		{
			// The device's language has a payload of its own where the content differs by language (getPayload.fr.json).
			string language = context.Request.Query["language"].ToString();
			string payloadPath = Path.Combine(root, "getPayload." + language + ".json");
			if (!File.Exists(payloadPath))
			{
				payloadPath = Path.Combine(root, PayloadFile);
			}
			if (!File.Exists(payloadPath))
			{
				await WriteTextAsync(context, StatusCodes.Status404NotFound, "Not found: content/" + PayloadFile + "\n", isHead).ConfigureAwait(false);
				return;
			}

			string text = await File.ReadAllTextAsync(payloadPath).ConfigureAwait(false);
			JsonNode payload;
			try
			{
				payload = JsonNode.Parse(text, null, s_ReadOptions);
			}
			catch (JsonException e)
			{
				await WriteTextAsync(context, StatusCodes.Status500InternalServerError, "content/" + PayloadFile + " is not valid JSON: " + e.Message + "\n", isHead).ConfigureAwait(false);
				return;
			}

			FillInBundles(payload, root, log);

			byte[] body = Encoding.UTF8.GetBytes(payload.ToJsonString(s_WriteOptions));
			await WriteBytesAsync(context, StatusCodes.Status200OK, "application/json; charset=utf-8", body, isHead).ConfigureAwait(false);
		}

		/// <summary>
		/// For each data.Config["AssetManifest_{Platform}_{ver}"]: every external package's AssetBundles[P] gets the
		/// MD5 (lowercase hex) and BytesTotal of the file served at
		/// {AssetBaseURL}/{RootAssetBundleURL_{ver}}/{P}/{Library.Key}_{Package.Key}_{P}_{Version}.unity3d,
		/// the URL AssetPackage builds (file name from AssetManager.GetAssetBundleFileName: the AssetPackageVO's
		/// own "Key", not its dictionary key). Internal and streaming packages are not downloaded from here and
		/// stay as written; so does a bundle whose file is missing.
		/// </summary>
		internal static void FillInBundles(JsonNode payload, string root, TextWriter log)
		{
			JsonObject config = (payload as JsonObject)?["data"]?["Config"] as JsonObject;
			if (config == null)
			{
				return;
			}

			string assetBaseUrl = AsString(config["AssetBaseURL"]) ?? string.Empty;
			foreach (KeyValuePair<string, JsonNode> entry in config.ToList())
			{
				if (!entry.Key.StartsWith("AssetManifest_", StringComparison.Ordinal) || !(entry.Value is JsonObject manifest))
				{
					continue;
				}
				// "AssetManifest_Android_1.0.0" -> platform "Android", version "1.0.0" -> "RootAssetBundleURL_1.0.0".
				string rest = entry.Key.Substring("AssetManifest_".Length);
				int underscore = rest.IndexOf('_');
				string version = underscore >= 0 ? rest.Substring(underscore + 1) : rest;
				string rootBundleUrl = AsString(config["RootAssetBundleURL_" + version]) ?? string.Empty;
				// InitCMSDataCommand: DefaultExternalBundleURL = AssetBaseURL + '/' + RootAssetBundleURL.
				string bundleFolderUrl = assetBaseUrl + "/" + rootBundleUrl;

				if (!(manifest["AssetLibraries"] is JsonArray libraries))
				{
					continue;
				}
				foreach (JsonNode libraryNode in libraries)
				{
					if (!(libraryNode is JsonObject library) || !(library["Packages"] is JsonObject packages))
					{
						continue;
					}
					string libraryKey = AsString(library["Key"]) ?? string.Empty;
					foreach (KeyValuePair<string, JsonNode> packageEntry in packages)
					{
						if (!(packageEntry.Value is JsonObject package) || AsBool(package["IsInternal"]) || AsBool(package["IsStreaming"])
							|| !(package["AssetBundles"] is JsonObject bundles))
						{
							continue;
						}
						string packageKey = AsString(package["Key"]) ?? string.Empty;
						foreach (KeyValuePair<string, JsonNode> bundleEntry in bundles)
						{
							if (!(bundleEntry.Value is JsonObject bundle))
							{
								continue;
							}
							string platform = bundleEntry.Key;
							string fileName = libraryKey + "_" + packageKey + "_" + platform + "_" + AsInt(bundle["Version"]) + ".unity3d";
							string bundleUrl = bundleFolderUrl + "/" + platform + "/" + fileName;
							string file = ResolveContentFile(root, UrlPath(bundleUrl));
							if (file == null)
							{
								log.WriteLine("ContentServer: " + entry.Key + ": no file for " + bundleUrl + "; MD5/BytesTotal left as written.");
								continue;
							}
							byte[] bytes = File.ReadAllBytes(file);
							bundle["MD5"] = Convert.ToHexStringLower(MD5.HashData(bytes));
							bundle["BytesTotal"] = (long)bytes.Length;
						}
					}
				}
			}
		}

		// Values are read the way the app's VOSerialization (Convert.ChangeType) would read them.

		private static string AsString(JsonNode node)
		{
			if (node is JsonValue value)
			{
				if (value.TryGetValue(out string s))
				{
					return s;
				}
				return value.ToJsonString();
			}
			return null;
		}

		private static bool AsBool(JsonNode node)
		{
			if (node is JsonValue value)
			{
				if (value.TryGetValue(out bool b))
				{
					return b;
				}
				if (value.TryGetValue(out string s))
				{
					return bool.TryParse(s, out b) && b;
				}
				if (value.TryGetValue(out double d))
				{
					return d != 0;
				}
			}
			return false;
		}

		private static int AsInt(JsonNode node)
		{
			if (node is JsonValue value)
			{
				if (value.TryGetValue(out int i))
				{
					return i;
				}
				if (value.TryGetValue(out double d))
				{
					return Convert.ToInt32(d);
				}
				if (value.TryGetValue(out string s) && int.TryParse(s, out i))
				{
					return i;
				}
			}
			return 0;
		}

		// ---------------------------------------------------------------- responses

		private static string FullUrl(HttpRequest request)
		{
			// Absolute-form (proxy) requests keep their target as sent; origin-form ones get scheme and Host.
			string rawTarget = request.HttpContext.Features.Get<IHttpRequestFeature>()?.RawTarget;
			if (!string.IsNullOrEmpty(rawTarget)
				&& (rawTarget.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || rawTarget.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
			{
				return rawTarget;
			}
			return request.Scheme + "://" + request.Host.Value + (rawTarget ?? (request.PathBase.Value + request.Path.Value + request.QueryString.Value));
		}

		private static Task WriteTextAsync(HttpContext context, int status, string text, bool isHead)
		{
			return WriteBytesAsync(context, status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text), isHead);
		}

		private static async Task WriteBytesAsync(HttpContext context, int status, string contentType, byte[] bytes, bool isHead)
		{
			HttpResponse response = context.Response;
			response.StatusCode = status;
			response.ContentType = contentType;
			response.ContentLength = bytes.Length;
			response.Headers.CacheControl = "no-cache";
			if (!isHead)
			{
				await response.Body.WriteAsync(bytes, 0, bytes.Length).ConfigureAwait(false);
			}
		}
	}
}
