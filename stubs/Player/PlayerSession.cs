// Stands in for the Unity player's run loop and input: starts the app as Unity would (SceneVuforiaInit), runs frames
// until the app is idle, turns the Player's commands into input and prints the screen. The tests use it too.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Altetia.IAP;
using DG.Tweening;
using TelsaTia.NorlaRio.Core;
using TelsaTia.NorlaRio.Data.Content;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vuforia;

namespace NorlaRioPlayer
{
	public class PlayerSession
	{
		/** Frames in a row without a visible change (screen, device lines, exceptions) that make the app idle. */
		public const int IdleFrames = 45;

		/** At most this many frames per command (100 s of app time), then "(still busy)". */
		public const int MaxFrames = 3000;

		public const float FrameSeconds = 1f / 30f;

		private static readonly TimeSpan NetworkWait = TimeSpan.FromSeconds(30);

		private int m_ExceptionsPrinted;

		/** The device has no internet connection (setting NORLARIO_OFFLINE=1 for the Player). */
		public bool Offline { get; set; }

		/** Starts the app with its data in that folder (Player.log there too), runs until idle, returns the screen. */
		public string Start(string persistentDataPath)
		{
			ConsoleCapture.Install();
			Directory.CreateDirectory(persistentDataPath);
			ConsoleCapture.Instance.OpenLog(Path.Combine(persistentDataPath, "Player.log"));
			Application.persistentDataPath = persistentDataPath;
			Application.temporaryCachePath = Path.Combine(persistentDataPath, "cache");
			if (NorlaRioApplication.Instance != null)
			{
				// A second start in one process (tests): first the app's own teardown, as RestartApplicationCommand does.
				AppContent.Instance.Dispose();
				NorlaRioApplication.Instance.Dispose();
				IAPProductManager.DeInitialize();
				DOTween.Clear(true);
			}
			EngineLoop.Reset();
			if (Offline)
			{
				Application.internetReachability = NetworkReachability.NotReachable;
			}
			ConsoleCapture.Instance.Take();
			m_ExceptionsPrinted = 0;
			Scenes.Register();
			try
			{
				SceneTable.Load("SceneVuforiaInit", false);
			}
			catch (Exception e)
			{
				EngineLoop.Exceptions.Add(e);
			}
			return Busy(RunUntilIdle()) + Screen();
		}

		/** Runs one command, then frames until idle; returns the screen, or one line when the command can't be done. */
		public string Run(string command)
		{
			string line = (command ?? "").Trim();
			int space = line.IndexOf(' ');
			string verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
			string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
			if (verb == "screen")
			{
				return Screen();
			}
			if (verb == "" || verb == "quit")
			{
				return "";
			}
			string error;
			try
			{
				error = Execute(verb, rest);
			}
			catch (Exception e)
			{
				error = "the Player failed on '" + line + "': " + e.GetType().Name + ": " + e.Message;
			}
			return error != null ? error + "\n" : Busy(RunUntilIdle()) + Screen();
		}

		/** Runs frames until nothing visible changes for IdleFrames frames with no request pending; false at MaxFrames. */
		public bool RunUntilIdle()
		{
			string last = null;
			int same = 0;
			for (int frame = 0; frame < MaxFrames; frame++)
			{
				Frame();
				string now = ScreenPrinter.Visible() + ConsoleCapture.Instance.Count + "/" + EngineLoop.Exceptions.Count;
				if (now == last && WWW.PendingCount == 0)
				{
					if (++same >= IdleFrames)
					{
						return true;
					}
				}
				else
				{
					last = now;
					same = 0;
				}
			}
			return false;
		}

		/** The printout: the views and tracked pages, then the device lines and exceptions since the last printout. */
		public string Screen()
		{
			StringBuilder sb = new StringBuilder(ScreenPrinter.Visible());
			foreach (string line in ConsoleCapture.Instance.Take())
			{
				sb.Append(line).Append('\n');
			}
			List<Exception> exceptions = EngineLoop.Exceptions;
			m_ExceptionsPrinted = Math.Min(m_ExceptionsPrinted, exceptions.Count);
			for (; m_ExceptionsPrinted < exceptions.Count; m_ExceptionsPrinted++)
			{
				Exception e = exceptions[m_ExceptionsPrinted];
				StackTrace trace = new StackTrace(e);
				MethodBase where = trace.FrameCount > 0 ? trace.GetFrame(0).GetMethod() : null;
				sb.Append("! ").Append(e.GetType().Name).Append(": ").Append(e.Message.Split('\n')[0].Trim());
				sb.Append(where == null || where.DeclaringType == null ? "" : " (at " + where.DeclaringType.Name + "." + where.Name + ")").Append('\n');
			}
			return sb.ToString();
		}

		private static string Busy(bool idle)
		{
			return idle ? "" : "(still busy)\n";
		}

		/** One frame; requests still running are waited for first, so fake time doesn't outrun the network. */
		private static void Frame()
		{
			WWW.WaitForPending(NetworkWait);
			EngineLoop.RunFrame();
		}

		private static void Frames(float seconds)
		{
			for (int i = (int)Math.Round(seconds / FrameSeconds); i > 0; i--)
			{
				Frame();
			}
		}

		/** Does the command; null when done, else the line that says why not. */
		private string Execute(string verb, string rest)
		{
			float a, b;
			string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			string allButLast = words.Length < 2 ? null : rest.Substring(0, rest.LastIndexOf(' ')).Trim();
			switch (verb)
			{
				case "tap":
					return rest.Length == 0 ? "usage: tap PATH|TEXT" : Tap(rest, 0f, false);
				case "hold":
					return allButLast == null || !Number(words[words.Length - 1], out a) ? "usage: hold PATH SECONDS" : Tap(allButLast, a, true);
				case "type":
					return words.Length < 2 ? "usage: type PATH TEXT" : Type(words[0], rest.Substring(words[0].Length).Trim());
				case "track":
				case "lose":
					if (rest.Length == 0)
					{
						return "usage: " + verb + " NAME";
					}
					TrackableBehaviour.Status status = verb == "track" ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NOT_FOUND;
					return VuforiaStandIn.SetTrackableStatus(rest, status) > 0 ? null
						: verb == "track" ? "no trackable " + rest + " in view (unknown, or the camera or its data set is off)" : "no trackable " + rest;
				case "pinch":
					if (words.Length != 1 || !Number(words[0], out a))
					{
						return "usage: pinch D";
					}
					return FingerGestures.RaisePinch(a) > 0 ? null : "nothing on screen listens for a pinch";
				case "drag":
					if (words.Length != 2 || !Number(words[0], out a) || !Number(words[1], out b))
					{
						return "usage: drag DX DY";
					}
					return FingerGestures.RaiseDrag(a, b) > 0 ? null : "nothing on screen listens for a drag";
				case "key":
					if (!rest.Equals("escape", StringComparison.OrdinalIgnoreCase))
					{
						return "usage: key escape";
					}
					Input.SetKey(KeyCode.Escape, true);
					Frame();
					Input.SetKey(KeyCode.Escape, false);
					return null;
				case "wait":
					if (words.Length != 1 || !Number(words[0], out a))
					{
						return "usage: wait SECONDS";
					}
					Frames(a);
					return null;
				case "pause":
					if (words.Length != 1 || !Number(words[0], out a))
					{
						return "usage: pause HOURS";
					}
					EngineLoop.SendApplicationPause(true);
					EngineLoop.SkipTime(a * 3600.0);
					EngineLoop.SendApplicationPause(false);
					return null;
				default:
					return "unknown command '" + verb + "' (tap, hold, type, track, lose, pinch, drag, key, wait, pause, screen, quit)";
			}
		}

		private static bool Number(string word, out float value)
		{
			return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value) && value >= -1e6f && value <= 1e6f;
		}

		/** A tap (or a hold of that many seconds): a Button's Press (unless its GameObject has pointer handlers too), else the pointer handlers, and OnMouse* on a 3D object. */
		private static string Tap(string target, float seconds, bool hold)
		{
			bool is3D;
			GameObject go = Find(target, out is3D);
			if (go == null)
			{
				return "no '" + target + "' on screen";
			}
			Button button = go.GetComponent<Button>();
			if (!hold && button != null && ExecuteEvents.GetEventHandler<IPointerDownHandler>(go) != go)
			{
				return button.Press() ? null : "'" + target + "' is not interactable";
			}
			PointerEventData data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, clickCount = 1, pointerPress = go };
			bool any = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler) != null;
			any |= is3D && EngineLoop.SendMessage(go, "OnMouseDown");
			Frames(seconds);
			any |= ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler) != null;
			any |= is3D && EngineLoop.SendMessage(go, "OnMouseUp");
			any |= ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler) != null;
			any |= is3D && EngineLoop.SendMessage(go, "OnMouseUpAsButton");
			return any ? null : "nothing at '" + target + "' reacts to a tap";
		}

		/** Sets the text of the input field at (or under) the target, then calls its onEndEdit when it has one. */
		private static string Type(string target, string text)
		{
			bool is3D;
			GameObject go = Find(target, out is3D);
			if (go == null)
			{
				return "no '" + target + "' on screen";
			}
			foreach (Component field in go.GetComponentsInChildren<Component>())
			{
				if (field.GetType().Name.EndsWith("InputField", StringComparison.Ordinal))
				{
					field.GetType().GetProperty("text").SetValue(field, text);
					PropertyInfo endEdit = field.GetType().GetProperty("onEndEdit");
					object handler = endEdit == null ? null : endEdit.GetValue(field);
					MethodInfo invoke = handler == null ? null : handler.GetType().GetMethod("Invoke", new[] { typeof(string) });
					if (invoke != null)
					{
						invoke.Invoke(handler, new object[] { text });
					}
					return null;
				}
			}
			return "'" + target + "' has no input field";
		}

		/**
		 * The target among what is on screen, front to back (top layer first, 3D last): a path from a view or trackable
		 * ("ViewMain/BookDisplay/PlayBtn", or from below the view), else a button's label or a GameObject's name,
		 * case-insensitive; "NAME#2" takes the second match.
		 */
		private static GameObject Find(string target, out bool is3D)
		{
			int nth = 1;
			int hash = target.LastIndexOf('#');
			if (hash > 0 && int.TryParse(target.Substring(hash + 1), out nth) && nth > 0)
			{
				target = target.Substring(0, hash).Trim();
			}
			else
			{
				nth = 1;
			}
			List<ScreenPrinter.Root> roots = ScreenPrinter.Roots();
			List<ScreenPrinter.Root> views = roots.FindAll(r => !r.Is3D);
			views.Reverse();
			roots = views.Concat(roots.FindAll(r => r.Is3D)).ToList();
			string[] path = target.Split('/');
			foreach (ScreenPrinter.Root root in roots)
			{
				List<GameObject> found = new List<GameObject>();
				if (path.Length > 1)
				{
					bool named = Same(ScreenPrinter.Name(root.Object), path[0]) || (root.Is3D && Same(root.Object.GetComponent<TrackableBehaviour>().TrackableName, path[0]));
					ByPath(root.Object, path, named ? 1 : 0, root.Is3D, found);
				}
				else
				{
					ByName(root.Object, target, root.Is3D, found);
				}
				if (found.Count >= nth)
				{
					is3D = root.Is3D;
					return found[nth - 1];
				}
				nth -= found.Count;
			}
			is3D = false;
			return null;
		}

		private static void ByPath(GameObject go, string[] path, int index, bool is3D, List<GameObject> found)
		{
			if (index == path.Length)
			{
				found.Add(go);
				return;
			}
			foreach (Transform child in go.transform)
			{
				if ((is3D ? ScreenPrinter.Seen3D(child.gameObject) : child.gameObject.activeInHierarchy) && Same(ScreenPrinter.Name(child.gameObject), path[index]))
				{
					ByPath(child.gameObject, path, index + 1, is3D, found);
				}
			}
		}

		/** A 3D object scaled to nothing is not seen, so not found (as in the printout). */
		private static void ByName(GameObject go, string text, bool is3D, List<GameObject> found)
		{
			if (is3D ? !ScreenPrinter.Seen3D(go) : !go.activeInHierarchy)
			{
				return;
			}
			Button button = go.GetComponent<Button>();
			if (Same(ScreenPrinter.Name(go), text) || (button != null && Same(ScreenPrinter.Label(button), text)))
			{
				found.Add(go);
			}
			foreach (Transform child in go.transform)
			{
				ByName(child.gameObject, text, is3D, found);
			}
		}

		private static bool Same(string a, string b)
		{
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/**
		 * Console.Out while the Player runs: the device lines the stand-ins print ([Sound], [OpenURL], [WebView],
		 * [Movie]...) are kept, in order, for the next printout; everything else (the app's log) goes to Player.log.
		 */
		private sealed class ConsoleCapture : TextWriter
		{
			public static readonly ConsoleCapture Instance = new ConsoleCapture();
			private static readonly string[] DeviceTags = { "[Sound]", "[OpenURL]", "[WebView]", "[Movie]", "[Quit]", "[Android]", "[EtceteraAndroid]", "[GoogleIAB]" };
			private static TextWriter s_Installed;

			private readonly StringBuilder m_Line = new StringBuilder();
			private readonly List<string> m_Lines = new List<string>();
			private TextWriter m_Log = TextWriter.Null;

			public override Encoding Encoding { get { return Encoding.UTF8; } }

			public static void Install()
			{
				if (Console.Out != s_Installed)
				{
					Console.SetOut(Instance);
					s_Installed = Console.Out;
				}
			}

			public void OpenLog(string path)
			{
				lock (this)
				{
					m_Log.Dispose();
					m_Log = new StreamWriter(path, false, new UTF8Encoding(false)) { AutoFlush = true };
				}
			}

			public int Count
			{
				get { lock (this) { return m_Lines.Count; } }
			}

			/** The device lines since the last call. */
			public List<string> Take()
			{
				lock (this)
				{
					List<string> lines = new List<string>(m_Lines);
					m_Lines.Clear();
					return lines;
				}
			}

			public override void Write(char value)
			{
				lock (this)
				{
					if (value == '\n')
					{
						string line = m_Line.ToString();
						m_Line.Clear();
						try
						{
							m_Log.WriteLine(line);
						}
						catch (IOException)
						{
							// a full disk: the line that doesn't fit is dropped, as a device's log would
						}
						if (Array.Exists(DeviceTags, tag => line.StartsWith(tag, StringComparison.Ordinal)))
						{
							m_Lines.Add(line);
						}
					}
					else if (value != '\r')
					{
						m_Line.Append(value);
					}
				}
			}

			public override void Write(string value)
			{
				foreach (char c in value ?? "")
				{
					Write(c);
				}
			}
		}
	}
}
