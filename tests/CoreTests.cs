/*
 * Checks framework pieces that need no running app: AES with derived keys, JSON round-trips of
 * value objects, the result dispatcher and the global subscriber. The assembly attribute turns off
 * parallel runs for every test class in this assembly, so tests that touch singletons such as
 * AssetManager.Instance or Subscriber.Instance never overlap.
 */
using System.Collections.Generic;
using System.Text;
using Altetia.AssetManagement;
using Altetia.EventDispatch;
using Altetia.NetworkREST;
using Altetia.Security.Crypto;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorlaRio.Tests
{
	public class CoreTests
	{
		[Fact]
		public void AESHasherDecryptsWithTheSameKeyOnly()
		{
			byte[] key = AESHasher.GetHashKey("store key");
			byte[] encrypted = AESHasher.Encrypt(key, Encoding.UTF8.GetBytes("{\"Owned\":[\"MICKEY_RHYME_TIME\"]}"));

			Assert.DoesNotContain("MICKEY", Encoding.UTF8.GetString(encrypted));
			// NUL characters are trimmed from the decrypted text before comparing, so padding
			// after the plaintext doesn't count.
			Assert.Equal("{\"Owned\":[\"MICKEY_RHYME_TIME\"]}", Encoding.UTF8.GetString(AESHasher.Decrypt(key, encrypted)).TrimEnd('\0'));
			// A key from another phrase must not give back the plaintext.
			Assert.NotEqual("{\"Owned\":[\"MICKEY_RHYME_TIME\"]}", Encoding.UTF8.GetString(AESHasher.Decrypt(AESHasher.GetHashKey("other key"), encrypted)).TrimEnd('\0'));
		}

		[Fact]
		public void DataVOSurvivesAJsonRoundTrip()
		{
			AssetLibraryVO library = new AssetLibraryVO { Key = "LibraryMain" };
			AssetPackageVO package = new AssetPackageVO { Key = "SD", IsInternal = false };
			package.AssetBundles = new Dictionary<string, AssetBundleVO> { { "Android", new AssetBundleVO { AssetPlatform = "Android", BytesTotal = 1234f, MD5 = "abc", Version = 3 } } };
			package.Assets = new Dictionary<string, AssetVO> { { "ViewMain.prefab", new AssetVO { Key = "ViewMain.prefab", Path = "Assets/ViewMain.prefab" } } };
			library.Packages = new Dictionary<string, AssetPackageVO> { { "SD", package } };

			AssetLibraryVO copy = new AssetLibraryVO();
			// The copy is filled only from the JSON text, so the nested dictionaries, the float,
			// the int and the false bool must all survive serialization.
			copy.Serialization.DeserializeFromJSONString(library.Serialization.SerializeToJSONString());

			Assert.Equal("LibraryMain", copy.Key);
			AssetBundleVO bundle = copy.Packages["SD"].AssetBundles["Android"];
			Assert.Equal(1234f, bundle.BytesTotal);
			Assert.Equal(3, bundle.Version);
			Assert.Equal("abc", bundle.MD5);
			Assert.False(copy.Packages["SD"].IsInternal);
			Assert.Equal("Assets/ViewMain.prefab", copy.Packages["SD"].Assets["ViewMain.prefab"].Path);

			RESTResponseVO response = new RESTResponseVO { IsSuccess = true, ResponseBytePayload = new byte[] { 0x55, 0x6E, 0xFF, 0x00, 0x80 }, ResponseHeaders = new Dictionary<string, string>() };
			RESTResponseVO cached = new RESTResponseVO();
			// The raw byte payload must come back equal after the same round-trip.
			cached.Serialization.DeserializeFromJSONString(response.Serialization.SerializeToJSONString());
			Assert.Equal(response.ResponseBytePayload, cached.ResponseBytePayload);
		}

		[Fact]
		public void ResultDispatcherTellsItsSubscribers()
		{
			ResultDispatcher<string> dispatcher = new ResultDispatcher<string>();
			List<string> heard = new List<string>();
			// The handler reads Result through the sender, so the value set before Success must be
			// visible to subscribers.
			dispatcher.OnSuccess += (sender, e) => heard.Add("success:" + ((ResultDispatcher<string>)sender).Result);
			dispatcher.OnFail += (sender, e) => heard.Add("fail");

			dispatcher.SetResult("done");
			dispatcher.Success();
			dispatcher.Fail();
			dispatcher.Dispose();
			// Expected: each handler fires once, Success after Dispose adds nothing, and
			// IsComplete stays true.
			dispatcher.Success();

			Assert.Equal(new[] { "success:done", "fail" }, heard);
			Assert.True(dispatcher.IsComplete);
		}

		[Fact]
		public void SubscriberTellsEveryListenerWhenAOneShotListenerUnsubscribesItself()
		{
			List<string> heard = new List<string>();
			System.Action once = null;
			// The listener removes itself while Issue is delivering; the other listener must still
			// hear the first issue, and the removed one must miss the second.
			once = () => { heard.Add("once"); Subscriber.Instance.Unsubscribe("BookUnlocked", once); };
			Subscriber.Instance.Subscribe("BookUnlocked", once);
			Subscriber.Instance.Subscribe("BookUnlocked", () => heard.Add("always"));

			Subscriber.Instance.Issue("BookUnlocked");
			Subscriber.Instance.Issue("BookUnlocked");

			Assert.Equal(new[] { "once", "always", "always" }, heard);
		}
	}
}
