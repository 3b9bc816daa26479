/*
 * Builds controls, interaction and behaviours out of bare GameObjects and drives them with
 * simulated mouse input, one EngineLoop frame at a time. Make creates each object inactive, lets a
 * setup lambda fill its fields and then activates it. UseCamera disposes the InteractionManager
 * singleton and registers a camera at z -30 facing the origin. Tap and Drag turn world points into
 * screen points through that camera and take four frames for press, move, hold and release. Tests
 * that need the app running start an AppHarness first, and some compare EngineLoop.Exceptions
 * counts to check that an action raised nothing.
 */
using System.Collections.Generic;
using System.Reflection;
using Altetia.Data;
using Altetia.ExternalLink.Utils;
using Altetia.Interaction;
using Altetia.Net;
using Altetia.NetworkREST;
using Altetia.UI;
using Altetia.UIControl.Container;
using Altetia.UIControl.List;
using Altetia.UIControl.Text;
using Altetia.UIControl.ToggleSwitch;
using Altetia.Vision;
using TelsaTia.NorlaRio.Game.Core;
using TelsaTia.NorlaRio.ReadAlong.Builder.UI;
using TelsaTia.NorlaRio.ReadAlong.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace NorlaRio.Tests
{
	/** The framework's library parts and stand-alone behaviours, set up as a prefab would, on the running app's frame loop. */
	public class LibraryTests
	{
		[Fact]
		public void KListShowsItsDataAsCellsAndReportsTheTappedCell()
		{
			using AppHarness h = new AppHarness();
			h.Start();
			Camera cam = UseCamera();
			// Content spans y 0 to 1 and the visible window y 0 to 4, one unit wide.
			KList list = Make<KList>("List", null, Vector3.zero, l => Bounds(l, 1, 0, 1, 0, 4));
			// A tall collider one unit nearer the camera catches presses over the whole list for
			// its InteractionArea.
			Make<BoxCollider>("Area", list.transform, new Vector3(0, 0, -1)).size = new Vector3(4, 20, 0.1f);
			list.InteractionArea = list.transform.Find("Area").gameObject.AddComponent<InteractiveObject>();
			// The reference cell lives under Content; its Min and Max children give it a 2 by 1
			// extent, matching its collider.
			list.ReferenceCell = Make<KListCell>("Cell", list.Content, Vector3.zero, c =>
			{
				c.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 1, 0.1f);
				c.MinBounds = Make<Transform>("Min", c.transform, new Vector3(-1, -0.5f, 0));
				c.MaxBounds = Make<Transform>("Max", c.transform, new Vector3(1, 0.5f, 0));
			});
			EngineLoop.RunFrame();
			List<LangVO> words = new List<LangVO> { new LangVO { Key = "a", Value = "Cat" }, new LangVO { Key = "b", Value = "Hat" }, new LangVO { Key = "c", Value = "Bat" } };
			List<KListEventArgs> selected = new List<KListEventArgs>();
			list.OnCellSelected += (s, e) => selected.Add(e);

			list.SetListData(words);
			KListCell[] cells = list.Content.GetComponentsInChildren<KListCell>();
			// Tapping the middle cell must select index 1 and hand over the same LangVO instance.
			Tap(cam, cells[1].transform.position);

			Assert.Equal(3, cells.Length);
			// Cells are laid out downward in data order.
			Assert.True(cells[0].transform.position.y > cells[1].transform.position.y && cells[1].transform.position.y > cells[2].transform.position.y);
			KListEventArgs tapped = Assert.Single(selected);
			Assert.Equal(1, tapped.SelectedIndex);
			Assert.Same(words[1], tapped.SelectedData);
			Assert.True(cells[1].IsSelected);
		}

		[Fact]
		public void KListSnapsToItsLastCellAtTheEndAndIgnoresATapWhenEmpty()
		{
			using AppHarness h = new AppHarness();
			h.Start();
			Camera cam = UseCamera();
			// Here the visible window runs from y -0.5 to 0.5, exactly one cell high.
			KList list = Make<KList>("List", null, Vector3.zero, l => Bounds(l, 1, 0, 1, -0.5f, 0.5f));
			Make<BoxCollider>("Area", list.transform, new Vector3(0, 0, -1)).size = new Vector3(4, 20, 0.1f);
			list.InteractionArea = list.transform.Find("Area").gameObject.AddComponent<InteractiveObject>();
			list.ShouldSnapToCell = true;
			// Without inertia, the content's position after a tap comes only from snapping.
			list.HasInertia = false;
			list.ReferenceCell = Make<KListCell>("Cell", list.Content, Vector3.zero, c =>
			{
				c.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 1, 0.1f);
				c.MinBounds = Make<Transform>("Min", c.transform, new Vector3(-1, -0.5f, 0));
				c.MaxBounds = Make<Transform>("Max", c.transform, new Vector3(1, 0.5f, 0));
			});
			EngineLoop.RunFrame();
			List<int> selected = new List<int>();
			list.OnCellSelected += (s, e) => selected.Add(e.SelectedIndex);
			list.SetListData(new List<LangVO> { new LangVO { Key = "a", Value = "Cat" }, new LangVO { Key = "b", Value = "Hat" }, new LangVO { Key = "c", Value = "Bat" } });
			// Taken before any tap; the snap after the tap must bring the content back to this
			// height within three decimals.
			float end = list.Content.position.y;

			Tap(cam, Vector3.zero);
			float snapped = list.Content.position.y;
			// With the data emptied, a tap must select nothing and raise no exception; the count
			// is read after a frame so only the tap's own exceptions are compared.
			list.SetListData(new List<LangVO>());
			EngineLoop.RunFrame();
			int reported = EngineLoop.Exceptions.Count;
			Tap(cam, Vector3.zero);

			Assert.Equal(new[] { 0 }, selected);
			Assert.Equal(end, snapped, 3);
			Assert.Equal(reported, EngineLoop.Exceptions.Count);
		}

		[Fact]
		public void ScrollContainerDragsItsContentWithinBoundsAndToggleSwitchFlipsOnEachTap()
		{
			using AppHarness h = new AppHarness();
			h.Start();
			Camera cam = UseCamera();
			// Content spans y -6 to 2 and the window y -2 to 2, so content can rise at most 4
			// before its bottom meets the window's: -6 + 4 = -2.
			KScrollableContainer scroll = Make<KScrollableContainer>("Scroll", null, new Vector3(-4, 0, 0), s => Bounds(s, 2, -6, 2, -2, 2));
			Make<BoxCollider>("Area", scroll.transform, new Vector3(0, 0, -1)).size = new Vector3(4, 20, 0.1f);
			scroll.InteractionArea = scroll.transform.Find("Area").gameObject.AddComponent<InteractiveObject>();
			scroll.HasInertia = false;
			// The thumb is expected to sit on the On child (x 1) when on and on the Off child (x
			// -1) when off.
			KToggleSwitch toggle = Make<KToggleSwitch>("Toggle", null, new Vector3(4, 0, 0), t =>
			{
				t.gameObject.AddComponent<BoxCollider>();
				t.ThumbButton = Make<Transform>("Thumb", t.transform, Vector3.zero);
				t.OnStateTransform = Make<Transform>("On", t.transform, new Vector3(1, 0, 0));
				t.OffStateTransform = Make<Transform>("Off", t.transform, new Vector3(-1, 0, 0));
			});
			EngineLoop.RunFrame();
			float start = scroll.Content.position.y;

			// A one-unit drag moves the content by one; the next 14-unit drag is clamped, leaving
			// the content 4 above its start in all.
			Drag(cam, new Vector3(-4, 0, 0), new Vector3(-4, 1, 0));
			float moved = scroll.Content.position.y;
			Drag(cam, new Vector3(-4, -5, 0), new Vector3(-4, 9, 0));
			Tap(cam, toggle.transform.position);
			bool firstTap = toggle.IsOn;
			Vector3 thumbOn = toggle.ThumbButton.position;
			Tap(cam, toggle.transform.position);

			Assert.Equal(start + 1, moved, 3);
			Assert.Equal(start + 4, scroll.Content.position.y, 3);
			Assert.True(firstTap);
			Assert.Equal(toggle.OnStateTransform.position, thumbOn);
			Assert.False(toggle.IsOn);
			Assert.Equal(toggle.OffStateTransform.position, toggle.ThumbButton.position);
		}

		[Fact]
		public void TextInputForcesItsCaseOnWhatTheKeyboardTypes()
		{
			using AppHarness h = new AppHarness();
			h.Start();
			Camera cam = UseCamera();
			KTextInput input = Make<KTextInput>("Input", null, Vector3.zero, i =>
			{
				i.gameObject.AddComponent<BoxCollider>();
				i.Cursor = new GameObject("Cursor");
			});
			List<string> events = new List<string>();
			input.OnChange += (s, e) => events.Add("change:" + input.InputText);
			input.OnEnterPressed += (s, e) => events.Add("enter:" + input.InputText);
			EngineLoop.RunFrame();
			// Set after the first frame; the typed text must still come out upper case.
			input.ForceCase = TextCase.Upper;

			// Typing before the input is tapped must report that nothing took the text.
			Assert.False(TouchScreenKeyboard.Type("no keyboard yet", false));
			Tap(cam, input.transform.position);
			Assert.True(input.Cursor.activeSelf);
			// Sent once unconfirmed and once with true; the expected events end with an enter, and
			// the cursor is hidden.
			TouchScreenKeyboard.Type("Olaf", false);
			EngineLoop.RunFrame();
			TouchScreenKeyboard.Type("Olaf", true);
			EngineLoop.RunFrame();

			Assert.Equal("OLAF", input.InputText);
			Assert.Contains("change:OLAF", events);
			Assert.Equal("enter:OLAF", events[^1]);
			Assert.False(input.Cursor.activeSelf);
		}

		[Fact]
		public void InteractionManagerReportsATapOnA3DObjectAndARelease()
		{
			using AppHarness h = new AppHarness();
			h.Start();
			Camera cam = UseCamera();
			// A cube at z 5 with a unit collider, in front of the camera at z -30.
			InteractiveObject cube = Make<InteractiveObject>("Cube", null, new Vector3(0, 0, 5), c => c.gameObject.AddComponent<BoxCollider>());
			List<string> events = new List<string>();
			cube.OnDown += (s, e) => events.Add("down");
			cube.OnUp += (s, e) => events.Add("up");
			cube.OnPressed += (s, e) => events.Add("pressed");
			cube.OnUpOutside += (s, e) => events.Add("outside");

			Tap(cam, cube.transform.position);
			// Press on the cube and release off it, then tap empty space; the last tap must add no
			// events.
			Drag(cam, cube.transform.position, new Vector3(5, 0, 5));
			Tap(cam, new Vector3(5, 0, 5));

			Assert.Equal(new[] { "down", "up", "pressed", "down", "outside" }, events);
			Assert.False(cube.IsInFocus);
		}

		[Fact]
		public void ALayerShowsTheNextUIOverOneThatWaitsForItToLoad()
		{
			using AppHarness h = new AppHarness();
			h.Start();
			UILayer layer = UILayer.Create("Test", 0);
			WaitingUI first = Make<WaitingUI>("First", null, Vector3.zero, u => u.ShouldWaitForNextUIToLoad = true);
			// This first UI asks to wait for the next one to load before it goes.
			layer.Show(first);
			EngineLoop.RunFrame();
			WaitingUI second = Make<WaitingUI>("Second", null, Vector3.zero);

			// After one frame the second must be active and the first disposed.
			layer.Show(second, true);
			EngineLoop.RunFrame();

			Assert.Same(second, layer.ActiveUI);
			Assert.True(first.IsDisposed);
		}

		/** A UI that lets the next UI play in as it plays out. */
		private class WaitingUI : AbstractUI
		{
			public override void PlayOut()
			{
				// Play-out start, leave for the next UI and completion are signalled back to back,
				// so the whole swap can finish in the single frame the test runs.
				DispatchPlayOutStart();
				DispatchAllowNextUIPlayInStart();
				PlayOutComplete();
			}
		}

		[Fact]
		public void InteractionManagerPassesATapThroughStackedObjectsToEachOnce()
		{
			using AppHarness h = new AppHarness();
			h.Start();
			Camera cam = UseCamera();
			List<string> events = new List<string>();
			int calls = 0;
			// Counts every event on every cube and fails at 30, so a cast that kept repeating
			// fails the test rather than running on.
			System.EventHandler<InteractionEventArgs> runsOn = (s, e) => Assert.True(++calls < 30, "the cast runs on");
			foreach (int z in new[] { 5, 7, 9 })
			{
				InteractiveObject cube = Make<InteractiveObject>("Cube" + z, null, new Vector3(0, 0, z), c => c.gameObject.AddComponent<BoxCollider>());
				// Cubes at z 5 and 7 pass interaction through and the one at 9 stops it, so a tap
				// must reach all three, nearest first.
				cube.AllowInteractionPassthrough = z < 9;
				cube.OnDown += runsOn; cube.OnMove += runsOn; cube.OnUp += runsOn; cube.OnUpOutside += runsOn;
				cube.OnDown += (s, e) => events.Add("down" + z);
				cube.OnUp += (s, e) => events.Add("up" + z);
				cube.OnUpOutside += (s, e) => events.Add("outside" + z);
			}

			Tap(cam, Vector3.zero);

			Assert.Equal(new[] { "down5", "down7", "down9", "up5", "up7", "up9" }, events);
		}

		[Fact]
		public void ColourExtractorsReturnTheColoursPaintedIntoTheImage()
		{
			// The README's example.
			Color red = new Color(1, 0, 0), green = new Color(0, 1, 0), blue = new Color(0, 0, 1);
			Texture2D painted = new Texture2D(4, 4);
			// Quadrants: x < 2 and y < 2 red, x < 2 above that green, x ≥ 2 below blue, the rest
			// white.
			for (int x = 0; x < 4; x++) for (int y = 0; y < 4; y++) painted.SetPixel(x, y, x < 2 ? (y < 2 ? red : green) : (y < 2 ? blue : Color.white));
			RenderTexture image = new RenderTexture(4, 4, 0);
			Graphics.Blit(painted, image);

			ExtractTextureColorsOnGrid grid = new GameObject("Grid").AddComponent<ExtractTextureColorsOnGrid>();
			grid.GridWidth = 2; grid.GridHeight = 2; grid.TextureReadArea = new Rect(0, 0, 1, 1); grid.Strategy = ColorExtractStrategy.Average;
			grid.Texture = image;
			// A 2 by 2 grid over the whole image averages each quadrant, so cells[0,1] is the
			// green one at low x and high y.
			Color[,] cells = grid.ExtractCellColors();

			ExtractKeyColor key = new GameObject("Key").AddComponent<ExtractKeyColor>();
			key.TextureReadArea = new Rect(0.5f, 0.5f, 0.5f, 0.5f); key.Strategy = ColorExtractStrategy.Mode;
			key.Texture = image;
			// The read area (0.5, 0.5, 0.5, 0.5) is the top-right quadrant, all white, so the mode
			// is white.
			Color keyColor = key.ExtractColor();

			Assert.Equal(new Color32[] { red, green, blue, Color.white }, new Color32[] { Round(cells[0, 0]), Round(cells[0, 1]), Round(cells[1, 0]), Round(cells[1, 1]) });
			Assert.Equal(Color.white, keyColor);
			key.TextureReadArea = new Rect(0, 0, 1, 1); key.Strategy = ColorExtractStrategy.Average;
			key.Texture = image;
			// Averaging all four quadrants gives 0.5 per channel, for red (1 + 0 + 0 + 1) / 4, and
			// 0.5 × 255 = 127.5 rounds to 128.
			Assert.Equal(new Color32(128, 128, 128, 255), Round(key.ExtractColor()));
		}

		[Fact]
		public void ReadAlongBuilderJsonReadsBackAsTheCoupletsItTimed()
		{
			using AppHarness h = new AppHarness();
			h.Start();
			// The README's example.
			GameObject tool = new GameObject("ReadAlongBuilder", typeof(AudioSource));
			// The tool stays inactive while its fields are set and is activated once they are in
			// place.
			tool.SetActive(false);
			ReadAlongDataBuilder builder = tool.AddComponent<ReadAlongDataBuilder>();
			builder.RawAudio = new AudioClip("Narration", 10f);
			builder.RawCopy = "Olaf has a hat,\nthe hat is flat.\nOlaf has a cake,\nfor goodness sake!\nOlaf has a drum,\nhear it hum.";
			builder.HighlightColor = "yellow";
			builder.Source = tool.GetComponent<AudioSource>();
			builder.NextLineBtn = new GameObject("Next", typeof(Button)).GetComponent<Button>();
			tool.SetActive(true);

			builder.Play();
			for (int i = 0; i < 60; i++) EngineLoop.RunFrame();
			// After 60 frames the next-line button is pressed for the second couplet, and after 30
			// more Space is held for exactly one frame.
			builder.NextLineBtn.Press();
			for (int i = 0; i < 30; i++) EngineLoop.RunFrame();
			Input.SetKey(KeyCode.Space, true); EngineLoop.RunFrame(); Input.SetKey(KeyCode.Space, false);
			ReadAlongVO timing = new ReadAlongVO();
			timing.Serialization.DeserializeFromJSONString(builder.GetTimingDataJSON());

			// The six lines of copy come back as three couplets, each line's last word wrapped in
			// the highlight colour, with start times rounded to one decimal.
			Assert.Equal(new[] { "Olaf has a <color=yellow>hat</color>,\nthe hat is <color=yellow>flat</color>.", "Olaf has a <color=yellow>cake</color>,\nfor goodness <color=yellow>sake</color>!", "Olaf has a <color=yellow>drum</color>,\nhear it <color=yellow>hum</color>." },
				System.Linq.Enumerable.Select(timing.Lines, l => l.Text));
			Assert.Equal(new[] { 0f, 2f, 3f }, System.Linq.Enumerable.Select(timing.Lines, l => (float)System.Math.Round(l.StartTime, 1)));
			EngineLoop.RunFrame();
			// One more frame later the next-line button is disabled.
			Assert.False(builder.NextLineBtn.interactable);
		}

		[Fact]
		public void BehavioursScrollTexturesTweenPropsAndCrumbleTheSandFigureOnATapOfSelect()
		{
			using AppHarness h = new AppHarness();
			h.Start();
			Camera cam = UseCamera();
			AnimatedTexture water = Make<AnimatedTexture>("Water", null, Vector3.zero, a => Set(a, "m_ScrollSpeed", 0.3f));
			Animated_texture ripples = Make<Animated_texture>("Ripples", null, Vector3.zero, a => a.gameObject.AddComponent<MeshRenderer>());
			BalloonFloatAwayBehaviour balloon = Make<BalloonFloatAwayBehaviour>("Balloon", null, Vector3.zero, b =>
			{
				b.FloatDistance = 3;
				b.FloatDuration = 2;
				b.GetComponent<Animation>().AddClip(new AnimationClip("Bob", 5f), "Bob");
			});
			HandBehaviour hint = Make<HandBehaviour>("Hint", null, Vector3.zero, b => Set(b, "m_Hand", Make<Transform>("Hand", b.transform, Vector3.zero)));
			CakeCandleBehaviour cake = Make<CakeCandleBehaviour>("Cake", null, Vector3.zero, c => Set(c, "m_CandleContainer", Make<ParticleSystem>("Flame", c.transform, Vector3.zero).gameObject));
			sand figure = Make<sand>("SandMan", null, new Vector3(0, 0, 5), s =>
			{
				s.gameObject.AddComponent<BoxCollider>();
				s.gameObject.AddComponent<Animation>().AddClip(new AnimationClip("Sand_man_crumble", 2f), "Sand_man_crumble");
				s.SandExplosion = Make<ParticleSystem>("Burst1", s.transform, Vector3.zero);
				s.SandExplosion2 = Make<ParticleSystem>("Burst2", s.transform, Vector3.zero);
				s.SandExplosion3 = Make<ParticleSystem>("Burst3", s.transform, Vector3.zero);
				s.SandExplosion4 = Make<ParticleSystem>("Burst4", s.transform, Vector3.zero);
			});
			EngineLoop.RunFrame();
			balloon.GetComponent<Animation>().Play("Bob");
			for (int i = 0; i < 30; i++) EngineLoop.RunFrame();

			// Water scrolling at 0.3 is expected near 0.3 along y after 30 frames, checked to one
			// decimal.
			Assert.Equal(0.3f, water.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").y, 1);
			Assert.Equal(0.05f, ripples.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").x, 2);
			// Mid-float, the balloon must be partway up its 3-unit rise; after 45 more frames its
			// bob has stopped and it has scaled to zero.
			Assert.InRange(balloon.transform.localPosition.y, 0.3f, 2.7f);
			Assert.InRange(hint.transform.Find("Hand").localPosition.y, -0.1f, 0.3f);
			for (int i = 0; i < 45; i++) EngineLoop.RunFrame();
			Assert.False(balloon.GetComponent<Animation>().isPlaying);
			Assert.Equal(Vector3.zero, balloon.transform.localScale);

			cake.HideCandles();
			Assert.False(cake.GetComponentInChildren<ParticleSystem>().enableEmission);
			// Without the Select tag the tap must leave the figure still; tagged Select, it must
			// play the crumble clip and the fourth burst.
			TapWithMouseOver(cam, figure.gameObject);
			Assert.False(figure.GetComponent<Animation>().isPlaying);
			figure.gameObject.tag = "Select";
			TapWithMouseOver(cam, figure.gameObject);
			Assert.True(figure.GetComponent<Animation>().IsPlaying("Sand_man_crumble"));
			Assert.True(figure.SandExplosion4.isPlaying);
		}

		[Fact]
		public void ConnectionMonitorTellsOfLossAndReturnAndShowAppFallsBackToTheWebPageUnlessTheAppOpens()
		{
			using AppHarness h = new AppHarness();
			h.Start();
			List<string> heard = new List<string>();
			InternetConnectionManager.Instance.OnConnectionLost += (s, e) => heard.Add("lost");
			InternetConnectionManager.Instance.OnConnectionRestored += (s, e) => heard.Add("restored");
			InternetConnectionManager.Instance.StartMonitoringConnection();
			// Reachability goes lost, then restored, with a frame after each for the monitor to
			// notice.
			Application.internetReachability = NetworkReachability.NotReachable;
			EngineLoop.RunFrame();
			Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
			EngineLoop.RunFrame();
			InternetConnectionManager.Instance.StopMonitoringConnection();

			ExternalLinkUtils.ShowApp("olaf://book", "http://example.com/olaf", true);
			// With no pause after ShowApp, the web page must open after the app link; a short
			// pause right after the call stands for the app opening and must stop the web page.
			string noApp = h.Run("wait 2");
			ExternalLinkUtils.ShowApp("olaf://book", "http://example.com/olaf", true);
			string appOpened = h.Run("pause 0.001") + h.Run("wait 2");

			Assert.Equal(new[] { "lost", "restored" }, heard);
			Assert.Contains("[OpenURL] olaf://book\n[WebView] http://example.com/olaf", noApp);
			Assert.Contains("[OpenURL] olaf://book", appOpened);
			Assert.DoesNotContain("[WebView]", appOpened);
		}

		[Fact]
		public void RESTServiceCalledAgainAfterAFailureSendsItsAuthenticationAndCachesTheNewAnswer()
		{
			using AppHarness h = new AppHarness();
			h.Start();
			List<string> heard = new List<string>();
			// One attempt only, so the missing file fails at once; falling back to the cache is
			// enabled.
			RESTService service = new RESTService { URL = "http://content-cdn.example/bundles/missing.unity3d", MaxAttempts = 1, WillFallBackToCacheOnFail = true };
			service.SetAuthentication(RESTAuthenticationType.BASIC, "parent", "secret");
			service.AddSuccessCallback((s, e) => heard.Add("success " + e.Service.ServerMessage)).AddFailureCallback((s, e) => heard.Add("failure " + e.Service.ServerMessage));
			service.Call();
			h.Session.RunUntilIdle();
			service.URL = "http://content-cdn.example/bundles/1.0.0/Android/LibraryMainViewAssets_SD_Android_1.unity3d";
			service.Call();
			h.Session.RunUntilIdle();

			// The failure reports the 404 message; the later success must leave its answer in
			// RESTResponseCache under the new URL.
			Assert.Equal(new[] { "failure Not Found 404 Not Found", "success OK " }, heard);
			RESTResponseVO cached;
			Assert.True(RESTResponseCache.Get(service.URL, out cached));
		}

		[Fact]
		public void RESTManagerRunsQueuedServicesOneAtATimeBesideABypassAndAForcedFailureFails()
		{
			using AppHarness h = new AppHarness();
			h.Start();
			List<string> heard = new List<string>();
			RESTManager manager = new RESTManager();
			foreach (string name in new[] { "queued", "next", "bypass" })
			{
				RESTService service = new RESTService { OverrideBehaviour = name == "queued" ? RESTResponseOverrideBehaviour.FORCE_FAILURE : RESTResponseOverrideBehaviour.FORCE_SUCCESS, MaxAttempts = 2, RetryTimeoutSeconds = 1f };
				// The bypass flag is true only for the third service, so it runs outside the queue
				// while the other two wait their turn.
				manager.CallService(service, name == "bypass").AddSuccessCallback((s, e) => heard.Add(name + " success")).AddFailureCallback((s, e) => heard.Add(name + " failure"));
			}
			h.Run("wait 3");

			// Expected: bypass succeeds first, the forced failure fails after its two attempts,
			// and only then does the next queued service succeed.
			Assert.Equal(new[] { "bypass success", "queued failure", "next success" }, heard);
		}

		/** A tap as the Player gives a 3D object, with the mouse down over it while OnMouseOver is sent. */
		private static void TapWithMouseOver(Camera _cam, GameObject _target)
		{
			Input.SetMouse(_cam.WorldToScreenPoint(_target.transform.position), true);
			// Sent while the button is held and before the frame runs.
			EngineLoop.SendMessage(_target, "OnMouseOver");
			EngineLoop.RunFrame();
			Input.SetMouse(_cam.WorldToScreenPoint(_target.transform.position), false);
			EngineLoop.RunFrame();
		}

		/** A private serialized field, as the prefab sets it. */
		private static void Set(object _target, string _field, object _value)
		{
			_target.GetType().GetField(_field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_target, _value);
		}

		/// <summary>
		/// Alpha is forced to 255 so only RGB is compared; Math.Round rounds halves to even, so
		/// 127.5 becomes 128.
		/// </summary>
		private static Color32 Round(Color _c)
		{
			return new Color32((byte)System.Math.Round(_c.r * 255), (byte)System.Math.Round(_c.g * 255), (byte)System.Math.Round(_c.b * 255), 255);
		}

		/** Puts a camera 30 units before the origin, registered with a fresh InteractionManager (an earlier app run's listens no more). */
		private static Camera UseCamera()
		{
			InteractionManager.Instance.Dispose();
			Camera cam = Make<Camera>("TestCamera", null, new Vector3(0, 0, -30));
			// Tagged so that Camera.main finds it.
			cam.gameObject.tag = "MainCamera";
			InteractionManager.Instance.AddCamera(cam, CameraRayCastType.TYPE_3D, -1);
			return cam;
		}

		/** A new GameObject with that component; setUp fills its fields before it awakes, as a prefab's would be. */
		private static T Make<T>(string _name, Transform _parent, Vector3 _localPosition, System.Action<T> _setUp = null) where T : Component
		{
			GameObject go = new GameObject(_name);
			// An inactive object holds back its components' Awake until SetActive(true), which is
			// what lets setUp run first.
			go.SetActive(false);
			go.transform.SetParent(_parent, false);
			go.transform.localPosition = _localPosition;
			// A GameObject always has exactly one Transform, so for Transform the existing one is
			// returned instead of a new one being added.
			T component = typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
			_setUp?.Invoke(component);
			go.SetActive(true);
			return component;
		}

		/** A vertical container: content from contentMin to contentMax (y, under Content), visible from visibleMin to visibleMax. */
		private static void Bounds(KScrollableContainer _c, float _contentMax, float _contentMin, float _width, float _visibleMin, float _visibleMax)
		{
			_c.ScrollDirection = Altetia.UIControl.Data.Enums.ScrollDirectionEnum.VERTICAL;
			_c.Content = Make<Transform>("Content", _c.transform, Vector3.zero);
			// Content bounds are children of Content and move with it; visible bounds are children
			// of the container and stay put; width is split evenly about x 0.
			_c.ContentMinBounds = Make<Transform>("ContentMin", _c.Content, new Vector3(-_width / 2, _contentMin, 0));
			_c.ContentMaxBounds = Make<Transform>("ContentMax", _c.Content, new Vector3(_width / 2, _contentMax, 0));
			_c.VisibleMinBounds = Make<Transform>("VisibleMin", _c.transform, new Vector3(-_width / 2, _visibleMin, 0));
			_c.VisibleMaxBounds = Make<Transform>("VisibleMax", _c.transform, new Vector3(_width / 2, _visibleMax, 0));
		}

		private static void Tap(Camera _cam, Vector3 _world)
		{
			// A tap is a drag that doesn't move, so it takes the same four frames.
			Drag(_cam, _world, _world);
		}

		/** Presses at one world point, moves to the other over a few frames and releases there. */
		private static void Drag(Camera _cam, Vector3 _from, Vector3 _to)
		{
			Input.SetMouse(_cam.WorldToScreenPoint(_from), true);
			EngineLoop.RunFrame();
			Input.SetMouse(_cam.WorldToScreenPoint(_to), true);
			EngineLoop.RunFrame();
			// The extra frame holds the press at the end point before the release.
			EngineLoop.RunFrame();
			Input.SetMouse(_cam.WorldToScreenPoint(_to), false);
			EngineLoop.RunFrame();
		}
	}
}
