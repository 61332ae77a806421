using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void TitleClickWithoutSaveStartsThePrologueIntro()
	{
		Boot("Titlescreen");
		// A key the engine's KeyCode lacks is warned about, as any unknown input, and the run goes on.
		Do("key F12", "wait 2", "click 960 540");
		Assert.Contains("Warning: Unknown input: key F12", log);
		Assert.True(RunUntil(() => Level == "0_00C_PrologueIntro" && Room == "Subroom_Main_0_00", 15f));
	}
}
