using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void TitleClickWithoutSaveStartsThePrologueIntro()
	{
		Boot("Titlescreen");
		Do("wait 2", "click 960 540");
		Assert.True(RunUntil(() => Level == "0_00C_PrologueIntro" && Room == "Subroom_Main_0_00", 15f));
	}
}
