using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartParsesTheDataAndShowsTheProfileScreen()
	{
		using var game = new GameRun();
		string output = game.Play("screen");
		Assert.Contains("data: goods 50, loot lists 4, start items 13, ships 4", output);
		Assert.Contains("shop offers 5", output);
		Assert.Contains("Profile/", output);
		Assert.DoesNotContain("H_Menu/Menu/", output);
	}

	[Fact]
	public void ProfileNameIsSavedShownAndTheNextStartOpensTheMenu()
	{
		using var game = new GameRun();
		string first = game.Play("call H_profile.SetName Anne;screen");
		Assert.Contains("UI_InfoBar/label: Anne", first);
		string second = game.Play("screen");
		Assert.DoesNotContain("Profile/", second);
		Assert.Contains("H_Menu/Menu/", second);
	}
}
