// Stand-in for Unity's WWW and WWWForm: real HTTP through HttpClient (so HttpClient.DefaultProxy / http_proxy apply), file:// and local paths read from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient s_Client = new HttpClient();
		private static int s_Pending;

		private readonly string m_Url;
		private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		private readonly Task m_Task;
		private volatile bool m_IsDone;
		private string m_Error;
		private byte[] m_Bytes = new byte[0];
		private Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();

		public WWW(string url)
			: this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form)
			: this(url, form == null ? null : form.data, form == null ? null : form.headers)
		{
		}

		public WWW(string url, byte[] postData)
			: this(url, postData, null)
		{
		}

		/** A POST when postData is not null, else a GET. */
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			Dictionary<string, string> headersCopy = headers == null ? new Dictionary<string, string>() : new Dictionary<string, string>(headers);
			byte[] body = postData == null ? null : (byte[])postData.Clone();
			Interlocked.Increment(ref s_Pending);
			m_Task = Task.Run(() => Fetch(body, headersCopy));
		}

		/** Stand-in: requests still running (the Player and tests wait for these; frames do not). */
		public static int PendingCount { get { return Volatile.Read(ref s_Pending); } }

		/** Stand-in: blocks until no request is running or the timeout passes; true when none is left. */
		public static bool WaitForPending(TimeSpan timeout)
		{
			DateTime end = DateTime.UtcNow + timeout;
			while (PendingCount > 0)
			{
				if (DateTime.UtcNow >= end)
				{
					return false;
				}
				Thread.Sleep(2);
			}
			return true;
		}

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_IsDone; } }
		public override bool keepWaiting { get { return !m_IsDone; } }

		/** Null while running and on success; "404 Not Found" or the failure's message otherwise. */
		public string error { get { return m_IsDone ? m_Error : null; } }

		/// <summary>
		/// progress and uploadProgress jump from 0 to 1 when the request ends, and bytesDownloaded
		/// stays 0 until then, whereas Unity's WWW reports partial progress during the transfer.
		/// </summary>
		public float progress { get { return m_IsDone ? 1f : 0f; } }
		public float uploadProgress { get { return m_IsDone ? 1f : 0f; } }
		public int bytesDownloaded { get { return m_IsDone ? m_Bytes.Length : 0; } }
		public byte[] bytes { get { return m_IsDone ? m_Bytes : new byte[0]; } }

		public string text
		{
			get
			{
				if (!m_IsDone)
				{
					return string.Empty;
				}
				string s = Encoding.UTF8.GetString(m_Bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		/** Upper-case names, and "STATUS" ("HTTP/1.1 200 OK") for HTTP answers. */
		public Dictionary<string, string> responseHeaders
		{
			get { return m_IsDone ? m_ResponseHeaders : new Dictionary<string, string>(); }
		}

		public void Dispose()
		{
			m_Cancel.Cancel();
		}

		private async Task Fetch(byte[] body, Dictionary<string, string> headers)
		{
			try
			{
				string localPath = LocalPath(m_Url);
				if (localPath != null)
				{
					if (File.Exists(localPath))
					{
						m_Bytes = File.ReadAllBytes(localPath);
					}
					else
					{
						m_Error = "Couldn't open file " + localPath;
					}
					return;
				}
				using (HttpRequestMessage request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, m_Url))
				{
					if (body != null)
					{
						request.Content = new ByteArrayContent(body);
					}
					bool hasContentType = false;
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
						{
							hasContentType = true;
							if (request.Content != null)
							{
								request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
							}
						}
						else if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
						{
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
					if (request.Content != null && !hasContentType)
					{
						request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
					}
					using (HttpResponseMessage response = await s_Client.SendAsync(request, m_Cancel.Token).ConfigureAwait(false))
					{
						byte[] data = await response.Content.ReadAsByteArrayAsync(m_Cancel.Token).ConfigureAwait(false);
						int code = (int)response.StatusCode;
						string reason = string.IsNullOrEmpty(response.ReasonPhrase) ? response.StatusCode.ToString() : response.ReasonPhrase;
						Dictionary<string, string> result = new Dictionary<string, string>();
						result["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + code + " " + reason;
						foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
						{
							result[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						}
						foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
						{
							result[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						}
						m_ResponseHeaders = result;
						m_Bytes = data;
						if (code < 200 || code > 299)
						{
							m_Error = code + " " + reason;
						}
					}
				}
			}
			catch (OperationCanceledException)
			{
				m_Error = "Request aborted";
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
			finally
			{
				m_IsDone = true;
				Interlocked.Decrement(ref s_Pending);
			}
		}

		/** A file:// URL or a rooted path without a scheme reads from disk; null for network URLs. */
		private static string LocalPath(string url)
		{
			if (url == null)
			{
				return null;
			}
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				return Uri.UnescapeDataString(url.Substring("file://".Length));
			}
			if (!url.Contains("://") && Path.IsPathRooted(url))
			{
				return url;
			}
			return null;
		}
	}

	public class WWWForm
	{
		/// <summary>
		/// Every form uses this same fixed boundary, whereas Unity's WWWForm generates a random
		/// one.
		/// </summary>
		private const string Boundary = "NorlaRioFormBoundary";

		private class Part
		{
			public string Name;
			public byte[] Data;
			public string FileName;
			public string MimeType;
		}

		private readonly List<Part> m_Parts = new List<Part>();
		private bool m_Multipart;

		public void AddField(string fieldName, string value)
		{
			m_Parts.Add(new Part { Name = fieldName, Data = Encoding.UTF8.GetBytes(value ?? string.Empty) });
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		public void AddBinaryData(string fieldName, byte[] contents)
		{
			AddBinaryData(fieldName, contents, null, null);
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
			AddBinaryData(fieldName, contents, fileName, null);
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_Multipart = true;
			m_Parts.Add(new Part
			{
				Name = fieldName,
				Data = contents ?? new byte[0],
				FileName = fileName ?? fieldName + ".dat",
				MimeType = mimeType ?? "application/octet-stream",
			});
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + Boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		/** URL-encoded fields, or multipart/form-data once binary data was added. */
		public byte[] data
		{
			get
			{
				if (!m_Multipart)
				{
					List<string> pairs = new List<string>();
					foreach (Part p in m_Parts)
					{
						// Uri.EscapeDataString writes a space as %20, whereas Unity's form
						// encoding writes it as a plus sign.
						pairs.Add(Uri.EscapeDataString(p.Name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(p.Data)));
					}
					return Encoding.UTF8.GetBytes(string.Join("&", pairs));
				}
				using (MemoryStream ms = new MemoryStream())
				{
					foreach (Part p in m_Parts)
					{
						StringBuilder head = new StringBuilder();
						head.Append("--").Append(Boundary).Append("\r\n");
						head.Append("Content-Disposition: form-data; name=\"").Append(p.Name).Append('"');
						if (p.FileName != null)
						{
							head.Append("; filename=\"").Append(p.FileName).Append('"');
						}
						head.Append("\r\n");
						head.Append("Content-Type: ").Append(p.MimeType ?? "text/plain; charset=utf-8").Append("\r\n\r\n");
						Write(ms, head.ToString());
						ms.Write(p.Data, 0, p.Data.Length);
						Write(ms, "\r\n");
					}
					Write(ms, "--" + Boundary + "--\r\n");
					return ms.ToArray();
				}
			}
		}

		private static void Write(Stream s, string text)
		{
			byte[] b = Encoding.UTF8.GetBytes(text);
			s.Write(b, 0, b.Length);
		}
	}
}
