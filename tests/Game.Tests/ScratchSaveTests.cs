using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using GameHost;

public class ScratchSaveTests : GameTest
{
	readonly ITestOutputHelper o;
	public ScratchSaveTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Scratch()
	{
		Boot("6_01_Epilog");
		Do("wait 1");
		GameSceneManager.StartSceneWithName("Subroom_Main");
		Do("wait 20");
		Do("click 960 540", "wait 3");
		Do("click Grandpa", "wait 5");
		o.WriteLine("effort " + Globals.bulbBoy.effort + " " + Globals.bulbBoy.effortValue + " cursor " + CursorManager.effortCursor);
		for (int i = 0; i < 16; i++) { Do("click 960 540"); o.WriteLine("v " + Globals.bulbBoy.effortValue + " c " + Globals.bulbBoy.clickCounter + " " + Globals.bulbBoy.effort); }
		Do("wait 3");
		npc_6_01_Grandpa g = GameSceneManager.mainScene.npcs["Grandpa"].GetComponent<npc_6_01_Grandpa>();
		o.WriteLine("happy " + g.standHappy + " save " + Globals.lastSaveName + " status " + Host.Status());
		Do("click Drawer", "wait 5");
		o.WriteLine("room " + Room);
		foreach (string l in log) o.WriteLine(l);
		foreach (string m in LevelBuilder.missing) o.WriteLine("missing " + m);
	}
}
