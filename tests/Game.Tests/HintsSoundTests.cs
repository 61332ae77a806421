/*
 * Each test boots a level through the host, feeds it clicks and waits, and polls the game's state
 * frame by frame with RunUntil. UseResources copies the shipped Resources to a fresh temporary
 * folder, writes a sound XML and blank clips into it and points Resources.root there; Dispose
 * points it back and deletes the copy. Bubble and ManualSource return null when nothing matches,
 * so they can be polled for something appearing or going away.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// Dream hints, speech and thought bubbles, the sound system, sound-design mode and achievements.
public class HintsSoundTests : GameTest, IDisposable
{
	readonly string shippedResources = Resources.root;
	string madeResources;

	/// <summary>
	/// Because this class lists IDisposable again, the interface maps to this hiding method rather
	/// than the base one. It restores the root first and calls base.Dispose last, which unhooks the
	/// log and deletes the prefs file.
	/// </summary>
	public new void Dispose()
	{
		Resources.root = shippedResources;
		if (madeResources != null) Directory.Delete(madeResources, true);
		// Runs after every test; File.Delete gives no error when no test made the file.
		File.Delete("sdm");
		base.Dispose();
	}

	/// The shipped Resources with this level's sound XML in their place and these blank sound files added.
	void UseResources(string level, string soundXml, params string[] blankFiles)
	{
		madeResources = Path.Combine(Path.GetTempPath(), "resources-" + Guid.NewGuid().ToString("N"));
		foreach (string file in Directory.GetFiles(shippedResources, "*", SearchOption.AllDirectories))
		{
			// GetRelativePath keeps the subfolders, so shipped/Sounds/Common/a.wav is copied to
			// copy/Sounds/Common/a.wav.
			string copy = Path.Combine(madeResources, Path.GetRelativePath(shippedResources, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		// Written after the copy, so it overwrites the shipped XML of that name; without a copied
		// Sounds folder this throws DirectoryNotFoundException.
		File.WriteAllText(Path.Combine(madeResources, "Sounds", level + ".xml"), soundXml);
		foreach (string blank in blankFiles)
		{
			string file = Path.Combine(madeResources, blank);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllBytes(file, new byte[0]);
		}
		Resources.root = madeResources;
	}

	/// The bubble showing that picture, or null.
	static GameObject Bubble(string picture)
	{
		// All three checks must hold; the root is returned so callers read the bubble's own
		// position.
		foreach (SpriteRenderer r in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>())
			if (r.name == "hint" && r.sprite != null && r.sprite.name == picture && r.transform.root.name == "Bubble(Clone)")
				return r.transform.root.gameObject;
		return null;
	}

	/// The source playing that clip among the manual sounds.
	static AudioSource ManualSource(string clip)
	{
		foreach (AudioSource a in SoundSystem.manualsObject.GetComponentsInChildren<AudioSource>())
			if (a.clip != null && a.clip.name == clip) return a;
		return null;
	}

	static DreamHintManager Dreams
	{
		get { return Globals.bulbBoy.dreamHints; }
	}

	[Fact]
	public void DreamShowsTheFirstHintNotDoneAndTheDoneOnesStaySaved()
	{
		// The second Boot of the level, on the same PlayerPrefs file, checks that the broom step
		// saved in the first run still counts.
		Boot("1_01_BulbRoom2");
		// Taking the broom is its hint's step; the level saves then.
		Do("wait 8", "click Broom");
		Assert.True(RunUntil(() => Globals.lastSaveName == "CollectBroom", 10f));
		Boot("1_01_BulbRoom2");
		// Reaching the door is the first hint's step.
		Do("wait 8", "click Door");
		// With the door and broom steps done, the hint expected is the third one.
		Assert.True(RunUntil(() => Dreams.CurrentDreamName() == "image_1_01_hint03_look_bed" && CursorManager.showCursor, 20f));
		Do("click DreamHint");
		Assert.True(RunUntil(() => Bubble("image_1_01_hint03_look_bed") != null, 3f));
		Do("click 960 300");
		Assert.True(RunUntil(() => !Dreams.IsDreaming() && Bubble("image_1_01_hint03_look_bed") == null, 3f));
	}

	[Fact]
	public void ThoughtBubbleShowsItsPictureAtTheHerosHeadForItsTime()
	{
		Boot("1_01_BulbRoom2");
		Assert.True(RunUntil(() => Bubble("image_1_01_thought_bubble_where_are_youl") != null, 6f));
		Vector3 bubble = Bubble("image_1_01_thought_bubble_where_are_youl").transform.position;
		Vector3 head = Globals.bulbBoy.GetHeadHelper().transform.position;
		Vector3 scale = Globals.bulbBoy.transform.localScale;
		// Abs on the difference lets the bubble sit on either side of the head. For example, head
		// (2, 3) and scale (-1.2, 1.2) pass with a bubble at x 0.8 or 3.2 and y 4.2, to three
		// decimals.
		Assert.Equal(Mathf.Abs(scale.x), Mathf.Abs(bubble.x - head.x), 3);
		Assert.Equal(head.y + Mathf.Abs(scale.y), bubble.y, 3);
		Assert.True(RunUntil(() => Bubble("image_1_01_thought_bubble_where_are_youl") == null, 5f));
	}

	[Fact]
	public void SubRoomPlaysItsMusicAndAmbienceAndManualSoundsFallBackToCommon()
	{
		// The theme lies in the level's own folder, and rain and creak only in Common.
		UseResources("1_01_BulbRoom2",
			"<Sound_Hierarchy><Subrooms_List>" +
			"<Subroom name='Subroom_Main' music='theme.wav' music_volume='0.7'><Enviroment_List><Enviroment file='rain.wav' volume='0.6' /></Enviroment_List></Subroom>" +
			"<Subroom name='Subroom_Drawer' />" +
			"</Subrooms_List><Manuals_List>" +
			"<Manual name='drawer_open'><Clips_List><Clip file='creak.wav' loop='true' volume='1 1' pitch='1 1' distance='2 20' /></Clips_List></Manual>" +
			"</Manuals_List></Sound_Hierarchy>",
			"Sounds/1_01_BulbRoom2/theme.wav", "Sounds/Common/rain.wav", "Sounds/Common/creak.wav");
		PlayerPrefs.SetFloat("GameSettingsVolume", 0.8f);
		Boot("1_01_BulbRoom2");
		Assert.True(RunUntil(() => SoundSystem.music != null && SoundSystem.music.isPlaying && SoundSystem.music.volume == 0.7f, 8f));
		Assert.Equal("theme", SoundSystem.music.clip.name);
		Assert.DoesNotContain("music theme.wav", Globals.soundSystem.loadReferenceDictionary);
		Assert.Equal(0.8f, AudioListener.volume, 3);
		// Array.Find gives null when no source holds rain, and the next line then fails with a
		// NullReferenceException.
		AudioSource rain = Array.Find(Globals.musicObject.GetComponents<AudioSource>(), delegate(AudioSource a) { return a.clip != null && a.clip.name == "rain"; });
		Assert.True(rain.isPlaying);
		Assert.Equal(0.6f, rain.volume, 3);
		Do("wait 8", "click Drawer");
		Assert.True(RunUntil(() => Room == "Subroom_Drawer" && ManualSource("creak") != null && ManualSource("creak").isPlaying, 8f));
		Assert.True(RunUntil(() => !rain.isPlaying, 2f));
	}

	[Fact]
	public void SoundDesignModeShowsTheNoticesAndTheAnimationAndClipLabels()
	{
		// The empty file named sdm in the working directory turns sound-design mode on.
		// ClearInformations empties the notices before this boot.
		File.WriteAllBytes("sdm", new byte[0]);
		SDM_InformationsText.ClearInformations();
		// The XML lacks walk_floor (the hero's steps) and names a clip no folder has.
		UseResources("1_01_BulbRoom2",
			"<Sound_Hierarchy><Subrooms_List>" +
			"<Subroom name='Subroom_Main'><Object_List><Object name='BulbBoy'><Animations_List><Animation name='door_reach'><Clips_List>" +
			"<Clip file='knock.wav' volume='1 1' pitch='1 1' distance='2 20' /></Clips_List></Animation></Animations_List></Object></Object_List></Subroom>" +
			"</Subrooms_List><Manuals_List>" +
			"<Manual name='Item_pick'><Clips_List><Clip file='nowhere.wav' volume='1 1' pitch='1 1' distance='2 20' /></Clips_List></Manual>" +
			"</Manuals_List></Sound_Hierarchy>",
			"Sounds/1_01_BulbRoom2/knock.wav");
		Boot("1_01_BulbRoom2");
		Do("wait 8", "click Door");
		Assert.True(RunUntil(() => GUI.labels.Contains("BulbBoy: 'knock'"), 10f));
		Assert.Contains(GUI.labels, delegate(string l) { return l.StartsWith("<BulbBoy>") && l.Contains("door_reach'"); });
		Assert.Contains("PlayManual: Manual sound doesn't exist: 'walk_floor'", GUI.labels);
		Assert.Contains("File 'nowhere' doesn't exist", GUI.labels);
	}

	[Fact]
	public void TheEpilogueKissRecordsItsAchievementOnce()
	{
		Boot("6_01_Epilog");
		Assert.True(RunUntil(() => PlayerPrefs.GetInt("Achievement_ACHIEVEMENT_4_ETERNAL_LIGHT", 0) == 1, 10f));
		Boot("6_01_Epilog");
		RunUntil(() => Room == "Subroom_Main", 15f);
		// The log holds both runs, so a single line shows the second run did not record it again.
		Assert.Single(log.FindAll(delegate(string l) { return l == "Log: Achievement: ACHIEVEMENT_4_ETERNAL_LIGHT"; }));
	}
}
