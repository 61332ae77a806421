using System;
using System.Globalization;
using UnityEngine;
using Xunit;

/// The hero's move modes other than walking, each brought on by the level's own code and then driven by a click:
/// swimming (the dead fish of 3_01), rolling and vomiting (the head inside Grandpa in 5_05B).
/// Flying and spider crawling are not here: no code sets Fly (the builder gives it where the code casts to it), and
/// the spider body of 4_04B is only reached by the rolling head falling onto the spider along the scene's floors.
public class MoveModeTests : GameTest
{
	static BulbBoy Hero
	{
		get { return Globals.bulbBoy; }
	}

	/// A click at a world point, through the camera as the host clicks a screen point.
	static void ClickAt(float x, float y)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
		Do("click " + p.x.ToString(CultureInfo.InvariantCulture) + " " + p.y.ToString(CultureInfo.InvariantCulture));
	}

	static AnimationsFramework Skeleton(string meshChild)
	{
		return Hero.transform.Find("Mesh/" + meshChild).GetComponent<AnimationsFramework>();
	}

	[Fact]
	public void TheDeadFishTurnsTheHeroIntoASwimmingFishThatKeepsItsSizeAndFacesItsWay()
	{
		Boot("3_01_SewersLabyrinth");
		Assert.True(RunUntil(() => Room == "Subroom_Main" && CursorManager.showCursor && !Hero.dead, 20f));

		Do("click DeadFish");
		// The pointer leaves the fish's place, where the exit comes under it as the camera follows (its hover pulls the
		// hero to it).
		Input.SetMousePosition(new Vector3(100f, 540f, 0f));
		Assert.True(RunUntil(() => Globals.lastSaveName == "CollectDeadFish" && CursorManager.showCursor, 10f));
		Assert.Equal(ABulbBoy.MoveTypeEnum.Swim, Hero.moveTypeEnum);
		Assert.True(Hero.transform.Find("Mesh/spine_3_01_bulbboy_fish2").gameObject.activeSelf);
		Assert.False(Hero.transform.Find("Mesh/spine_3_01_bulbboy_head").gameObject.activeSelf);

		// Up and to the left, clear of the exit.
		Vector3 from = Hero.transform.position;
		Vector3 to = from + new Vector3(-3f, 4f, 0f);
		ClickAt(to.x, to.y);
		Assert.True(Hero.moveSystem.moving);
		Assert.Equal("swim", Skeleton("spine_3_01_bulbboy_fish2").skeletonAnimation.AnimationName);
		Assert.True(RunUntil(() => !Hero.moveSystem.moving, 5f));
		Assert.True(Vector2.Distance(new Vector2(Hero.transform.position.x, Hero.transform.position.y), new Vector2(to.x, to.y)) < 0.2f);
		// Swimming keeps one size wherever he is (walking there would shrink him) and mirrors him the way he swam.
		Assert.Equal(new Vector3(-1f, 1f, 1f), Hero.transform.localScale);
		Assert.True(string.IsNullOrEmpty(Skeleton("spine_3_01_bulbboy_fish2").skeletonAnimation.AnimationName));
	}

	[Fact]
	public void InsideGrandpaTheHeadRollsTowardAClick_TheSausageMakesItVomitSideways()
	{
		// The head inside Grandpa rolls: the builder gives the body of room A the move the room's code casts it to.
		Boot("5_05B_PossessedGrandpa");
		Assert.True(RunUntil(() => Room == "Subroom_Main" && CursorManager.showCursor && GameObject.Find("polka").transform.position.z == -1f, 20f));
		Do("click GrandpaInside");
		Assert.True(RunUntil(() => Room == "Subroom_A_Inside" && CursorManager.showCursor, 40f));
		Assert.Equal("BulbBoyRollInside_A_5_05B", Hero.name);

		// Rolling: a click to the right (at y -2.7, between the host's rows of item colliders) turns the head clockwise,
		// rollSpeed / 2 degrees a second. With no floor to roll along (the scene's colliders) it does not get on, and the
		// roll gives up after 0.3 s of standing still.
		Vector3 at = Hero.transform.position;
		Rigidbody2D body = Hero.GetComponent<Rigidbody2D>();
		ClickAt(at.x + 3f, -2.7f);
		Assert.True(Hero.moveSystem.moving);
		float angle = body.rotation;
		PlayerLoop.Frame();
		Assert.Equal(angle - ((MoveRollComponent)Hero.moveSystem).rollSpeed * 0.5f * Time.fixedDeltaTime, body.rotation, 3);
		Assert.True(RunUntil(() => !Hero.moveSystem.moving, 1f));
		Assert.True(body.fixedAngle);

		// The ear's sub-room and its sausage: their clicks reach only the walking hero (the scene links these items to the
		// head) and the head cannot roll to the ear, so the ear's arrival and the sausage's click run as the clicks would.
		// The sausage's sequence ends where the vomit starts (the head collider's physics material is the scene's), so the
		// head keeps vomiting.
		GameSceneManager.actualSubScene.items["Ear"].GetComponent<AItem>().onTarget();
		Assert.True(RunUntil(() => Room == "Subroom_E_Ear" && CursorManager.showCursor, 10f));
		GameSceneManager.actualSubScene.items["Sausage"].GetComponent<AItem>().onClick();
		Assert.True(RunUntil(() => Room == "Subroom_A_Inside" && Hero.moveTypeEnum == ABulbBoy.MoveTypeEnum.Vomit && CursorManager.showCursor, 10f));
		Assert.Equal("vomit_loop", Hero.moveSystem.currentMovingAnimationName);

		// Vomiting: driven sideways at 4 a second toward the click, braked within 0.5 of it, stopping within 0.1; the
		// vomit pushes him up, fully with no layer-9 ground under him.
		at = Hero.transform.position;
		float targetX = at.x + 3f;
		ClickAt(targetX, -2.7f);
		Assert.True(Hero.moveSystem.moving);
		PlayerLoop.Frame();
		Assert.Equal(4f, body.velocity.x);
		Assert.True(body.velocity.y > 0f);
		Assert.True(Hero.transform.localScale.x > 0f);
		Assert.True(RunUntil(() => !Hero.moveSystem.moving, 2f));
		Assert.InRange(Hero.transform.position.x, targetX - 0.1f, targetX + 0.1f);
		Assert.True(body.velocity.x < 4f);
	}
}
