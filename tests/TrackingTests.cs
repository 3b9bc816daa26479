using Xunit;

namespace NorlaRio.Tests
{
	public class TrackingTests
	{
		[Fact]
		public void APageTrackedBeforeTheCameraRunsIsNotRememberedAndUnlocksWhenTrackedInTheUnlockView()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				Assert.StartsWith("no trackable", app.Run("track Unlock_OlafRhymingBday"));
				Assert.DoesNotContain("AR: Unlock_OlafRhymingBday", app.Run("tap Yes"));

				Assert.Contains("\"Olaf Wants a Birthday is unlocked!\"", app.Run("track Unlock_OlafRhymingBday"));
			}
		}
	}
}
