/*
 * Runs the asset manager inside a started app harness: loads queued through a command sequence,
 * two libraries that share an asset key, a managed asset looked up before and after its library is
 * loaded with the flag set to true, and a cached bundle whose content no longer matches its stored
 * MD5. Each test queues work and then drains it with Session.RunUntilIdle before asserting, so
 * every load has settled. Assets are looked up through the AssetManager.Instance singleton, global
 * state that the tests reach one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Altetia.AssetManagement;
using Altetia.Command;
using Altetia.UGUI.AssetManagement;
using Altetia.Util;
using TelsaTia.NorlaRio.Core;
using Xunit;

namespace NorlaRio.Tests
{
	public class AssetTests
	{
		[Fact]
		public void LoadLibrariesSequenceLoadsInternalAndDownloadedLibrariesInOrder()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				List<string> heard = new List<string>();
				LoadLibrariesSequence sequence = new LoadLibrariesSequence();
				// One command per library, appended in turn; foreach gives each iteration its own
				// library variable, so each start handler records its own name.
				foreach (string library in new[] { "LibraryShellCommonAssets", "LibrarySketchBgAssets" })
				{
					LoadLibrariesCommand command = new LoadLibrariesCommand(new[] { library }, true, false);
					command.OnStart += (sender, e) => heard.Add("start " + library);
					sequence.AppendCommand(command);
				}
				// Progress is read when the event fires, so with two commands the expected values
				// are 0.5 after the first and 1 after the second.
				sequence.OnProgress += (sender, e) => heard.Add("progress " + sequence.Progress);
				sequence.OnComplete += (sender, e) => heard.Add("complete");

				sequence.Start();
				app.Session.RunUntilIdle();

				Assert.Equal(CommandState.Complete, sequence.CurrentState);
				Assert.Equal("start LibraryShellCommonAssets", heard[0]);
				// The second command must start only after half progress was reported, which shows
				// the commands ran one after the other.
				Assert.True(heard.IndexOf("start LibrarySketchBgAssets") > heard.IndexOf("progress 0.5"));
				Assert.Equal(new[] { "progress 1", "complete" }, heard.Skip(heard.Count - 2));
				Assert.Equal("Button_Bg", AssetManager.Instance.GetNewAssetComponent<SpriteAtlasLookup>("UICommon_KUSpriteLookup.prefab").GetSpriteByName("Button_Bg").name);
				Assert.Equal("SketchBg", AssetManager.Instance.GetNewAssetComponent<SpriteAtlasLookup>("SketchBg_KUSpriteLookup.prefab").GetSpriteByName("SketchBg").name);
			}
		}

		[Fact]
		public void UnloadingALibraryLeavesTheAssetThatAnotherLibraryOverwroteInTheLookup()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				// Both libraries declare Shared.prefab, and the second is merged with OVERWRITE;
				// only the first loader is kept, so it alone is unloaded.
				AssetLibraryLoader first = AssetManager.Instance.LoadLibrary(internalLibrary("LibraryFirst"), true);
				AssetManager.Instance.LoadLibrary(internalLibrary("LibrarySecond"), true, AssetLibraryMergeEnum.OVERWRITE);
				app.Session.RunUntilIdle();

				first.Unload(true);
				Assert.NotNull(AssetManager.Instance.GetNewAsset<UnityEngine.Object>("Shared.prefab"));
			}
		}

		/// <summary>
		/// Every library built here has the same internal package key, no bundles and the single
		/// asset Shared.prefab, which is what makes two of them collide.
		/// </summary>
		private static AssetLibraryVO internalLibrary(string _key)
		{
			AssetPackageVO package = new AssetPackageVO { Key = "PackageKInternal", IsInternal = true, AssetBundles = new Dictionary<string, AssetBundleVO>() };
			package.Assets = new Dictionary<string, AssetVO> { { "Shared.prefab", new AssetVO { Key = "Shared.prefab", Path = "Views/ViewError" } } };
			return new AssetLibraryVO { Key = _key, Packages = new Dictionary<string, AssetPackageVO> { { package.Key, package } } };
		}

		[Fact]
		public void AManagedAssetAskedForBeforeItsBundleIsInMemoryIsFoundOnceItIs()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				AssetManager.Instance.LoadLibrary("LibraryOlafBdayCommonAssets", false);
				app.Session.RunUntilIdle();
				// With the false flag the library is loaded, but the managed asset must not yet be
				// found.
				Assert.Null(AssetManager.Instance.GetManagedAsset<UnityEngine.Object>("OlafBdayCommonAudioLibrary.prefab"));

				AssetManager.Instance.LoadLibrary("LibraryOlafBdayCommonAssets", true);
				app.Session.RunUntilIdle();

				Assert.NotNull(AssetManager.Instance.GetManagedAsset<UnityEngine.Object>("OlafBdayCommonAudioLibrary.prefab"));
			}
		}

		[Fact]
		public void CachedBundleThatNoLongerMatchesItsMD5FailsToLoadUntilARestartDownloadsItAgain()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				string cached = Path.Combine(AppHarness.DataPath, "LibraryMainViewAssets_SD_Android.unity3d");
				string served = Path.Combine(AppHarness.ContentPath, "bundles/1.0.0/Android/LibraryMainViewAssets_SD_Android_1.unity3d");
				// Cache and stored hash must agree with the served bundle first, so the failure
				// that follows comes only from the overwrite.
				Assert.Equal(MD5Util.MD5HashToHexString(File.ReadAllBytes(served)), File.ReadAllText(Path.Combine(AppHarness.DataPath, "BMD5_LibraryMainViewAssets_SD_Android.md5txt")));
				File.WriteAllText(cached, "{}");

				string screen = app.Start();

				Assert.Contains("ERROR: ErrorModal", screen);
				Assert.Contains("\"There was an error loading assets. Please restart the app.\"", screen);
				Assert.Contains("[Restart]", screen);
				// Draining the log here leaves only the restart's requests for the check below.
				AppHarness.TakeServerLog();

				Assert.Contains("VIEW: MainView", app.Run("tap Restart"));
				// A 200 for the served bundle shows the restart downloaded it again.
				Assert.Contains("LibraryMainViewAssets_SD_Android_1.unity3d 200", AppHarness.TakeServerLog());
			}
		}
	}
}
