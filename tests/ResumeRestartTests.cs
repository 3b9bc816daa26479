using Xunit;

namespace NorlaRio.Tests
{
	public class ResumeRestartTests
	{
		[Fact]
		public void APauseOverTwoHoursInTheARViewRestartsToTheMainViewWithOrWithoutATrackedPage()
		{
			using (AppHarness app = new AppHarness())
			{
				app.Start();
				app.Run("tap Yes");
				app.Run("track Unlock_OlafRhymingBday");
				app.Run("tap OK");
				app.Run("tap OK");

				// the restart closes the scanning instructions, whose book HUD is still loading when the asset manager goes
				string screen = app.Run("pause 3");
				Assert.Contains("VIEW: MainView", screen);
				Assert.DoesNotContain("\n! ", screen);

				app.Run("tap Play");
				app.Run("track Game_OlafBday_Cover");
				screen = app.Run("pause 3");
				Assert.Contains("VIEW: MainView", screen);
				Assert.DoesNotContain("\n! ", screen);
			}
		}
	}
}
