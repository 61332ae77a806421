using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Static hub shared by every script: the hero and manager references, saving and loading, level
/// changes, the cursor-managed coroutine wrapper, tween and vector helpers, camera tint and
/// achievements.
/// </summary>
public static class Globals
{
	// Shared references, set by InitManagers on every level start ------------------------------

	public static BulbBoy bulbBoy;
	public static BulbBoy mothdog;
	public static SoundSystem soundSystem;
	public static BubbleManager bubblesManager;
	public static GameObject musicObject;
	public static GameObject ambientObject;
	public static GameObject managers;

	public static CC_BrightnessContrastGamma bcg;

	// The camera's starting look, restored by SetCameraGreen.
	public static float greenBrightness;
	public static float greenContrast;
	public static float greenGreenCoeff;
	public static float greenRedCoeff;
	public static float greenBlueCoeff;

	/// <summary>
	/// While true, SaveGameWithBlocker waits before saving.
	/// </summary>
	public static bool blockSave;

	/// <summary>
	/// Name of the last save written or loaded; InitManagers clears it on every level start.
	/// </summary>
	public static string lastSaveName;

	public const float PI = 3.14159265358979f;

	/// <summary>
	/// Hue of the red tint; rotating by -120 degrees turns the camera's green look red.
	/// </summary>
	const float redHue = -120.0f;

	/// <summary>
	/// Seconds the saving icon stays on screen after a save.
	/// </summary>
	const float savingIconTime = 2.0f;

	static float savingIconHideTime = 0.0f;

	const string savedLevelNameKey = "SavedLevelName";

	// Listener volume ----------------------------------------------------------------------------

	private static float audioVolumeValue = 0.0f;

	/// <summary>
	/// Fades write a value relative to the user setting (0..1); the stored value includes the
	/// setting, so SoundSystem divides by it to get the relative volume back. Every write goes
	/// straight to the listener. It starts at 0, so the first fade-in rises from silence.
	/// </summary>
	public static float audioVolume
	{
		get
		{
			return audioVolumeValue;
		}
		set
		{
			audioVolumeValue = value * PlayerPrefs.GetFloat("GameSettingsVolume", 0.5f);
			AudioListener.volume = audioVolumeValue;
		}
	}

	// Coroutines ---------------------------------------------------------------------------------

	/// <summary>
	/// Runs routine on owner while holding one cursor hide request, released when the routine
	/// ends. A stopped wrapper never releases; the reset calls in the code base cover that.
	/// </summary>
	public static Coroutine StartCoroutineWithCursorManagement(MonoBehaviour owner, IEnumerator routine)
	{
		return owner.StartCoroutine(CursorManagedCoroutine(owner, routine));
	}

	static IEnumerator CursorManagedCoroutine(MonoBehaviour owner, IEnumerator routine)
	{
		CursorManager.showCursor = false;

		yield return owner.StartCoroutine(routine);

		CursorManager.showCursor = true;
	}

	/// <summary>
	/// Moves go linearly to local position zero over time seconds.
	/// </summary>
	public static IEnumerator ChangeLocalPositionToZero(GameObject go, float time)
	{
		Vector3 start = go.transform.localPosition;
		float progress = 0.0f;

		while (!IncrementProgress(ref progress, time))
		{
			go.transform.localPosition = start * (1.0f - progress);
			yield return null;
		}

		go.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Fades source linearly to targetVolume over time seconds; a missing source ends at once.
	/// </summary>
	public static IEnumerator MusicChangeVolume(AudioSource source, float targetVolume, float time)
	{
		if (source == null)
		{
			yield break;
		}

		float startVolume = source.volume;
		float progress = 0.0f;

		while (!IncrementProgress(ref progress, time))
		{
			source.volume = Mathf.Lerp(startVolume, targetVolume, progress);
			yield return null;
		}

		source.volume = targetVolume;
	}

	// Vector and math helpers --------------------------------------------------------------------

	public static float Vector3DistanceXY(Vector3 a, Vector3 b)
	{
		return Vector2.Distance(new Vector2(a.x, a.y), new Vector2(b.x, b.y));
	}

	public static Vector3 Vector3WithX(Vector3 v, float x)
	{
		return new Vector3(x, v.y, v.z);
	}

	public static Vector3 Vector3WithY(Vector3 v, float y)
	{
		return new Vector3(v.x, y, v.z);
	}

	public static Vector3 Vector3WithZ(Vector3 v, float z)
	{
		return new Vector3(v.x, v.y, z);
	}

	public static Vector3 Vector3WithXY(Vector3 v, float x, float y)
	{
		return new Vector3(x, y, v.z);
	}

	public static Vector2 Vector3ToVector2(Vector3 v)
	{
		return new Vector2(v.x, v.y);
	}

	public static Vector3 FlipVectorX(Vector3 v)
	{
		return new Vector3(-v.x, v.y, v.z);
	}

	/// <summary>
	/// Moves a fixed fraction of the remaining gap per call, at most all of it (the dead fish's factor 3 snaps).
	/// </summary>
	public static float FloatInterpolation(float current, float target, float factor)
	{
		return Mathf.Lerp(current, target, factor);
	}

	/// <summary>
	/// Vertical offset of dir units between standing and hanging from the pivot; -dir undoes it.
	/// </summary>
	public static Vector3 RelativeToPivotOffset(float dir)
	{
		return new Vector3(0.0f, dir, 0.0f);
	}

	// Progress (tween) helpers -------------------------------------------------------------------

	/// <summary>
	/// Advances progress towards 1 by deltaTime / time, time being the duration in seconds. A
	/// negative deltaTime means Time.deltaTime; a time of zero or less finishes at once. Returns
	/// true once progress is exactly 1.
	/// </summary>
	public static bool IncrementProgress(ref float progress, float time, float deltaTime = -1.0f)
	{
		if (deltaTime < 0.0f)
		{
			deltaTime = Time.deltaTime;
		}

		if (time <= 0.0f)
		{
			progress = 1.0f;
		}
		else
		{
			progress += deltaTime / time;
		}

		if (progress >= 1.0f)
		{
			progress = 1.0f;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Mirror of IncrementProgress: moves progress towards 0 and returns true once it is 0.
	/// </summary>
	public static bool DecrementProgress(ref float progress, float time, float deltaTime = -1.0f)
	{
		if (deltaTime < 0.0f)
		{
			deltaTime = Time.deltaTime;
		}

		if (time <= 0.0f)
		{
			progress = 0.0f;
		}
		else
		{
			progress -= deltaTime / time;
		}

		if (progress <= 0.0f)
		{
			progress = 0.0f;
			return true;
		}

		return false;
	}

	// Saving and loading -------------------------------------------------------------------------

	/// <summary>
	/// Saves the level under its lower-case name; the new entry is index 0 and becomes the one
	/// LoadGame picks. Shows the saving icon where the level has one.
	/// </summary>
	public static void SaveGame(string name)
	{
		string level = Application.loadedLevelName.ToLower();

		LevelSerializer.PlayerName = level;
		LevelSerializer.SaveGame(name);
		lastSaveName = name;

		PlayerPrefs.SetInt(level + "_SavedGame", 0);
		LevelSerializer.SaveDataToPlayerPrefs();
		PlayerPrefs.Save();

		ShowSavingIcon();
	}

	/// <summary>
	/// Saves once blockSave is lifted; the wait runs on owner.
	/// </summary>
	public static void SaveGameWithBlocker(AItem owner, string name)
	{
		owner.StartCoroutine(SaveGameWithBlockerCoroutine(name));
	}

	static IEnumerator SaveGameWithBlockerCoroutine(string name)
	{
		while (blockSave)
		{
			yield return null;
		}

		SaveGame(name);
	}

	/// <summary>
	/// Levels without inventory have no saving icon.
	/// </summary>
	static void ShowSavingIcon()
	{
		GameObject icon = InventoryManager.savingIcon;

		if (!icon)
		{
			return;
		}

		icon.SetActive(true);

		// The prefab's default animation is restarted on every save.
		AnimationsFramework af = icon.GetComponent<AnimationsFramework>();
		if (af.skeletonAnimation != null && af.skeletonAnimation.AnimationName != null && af.skeletonAnimation.AnimationName != string.Empty)
		{
			af.StartAnimation(af.skeletonAnimation.AnimationName, af.skeletonAnimation.loop);
		}

		// A later save pushes the hiding time on, so one icon stays up across quick saves.
		savingIconHideTime = Time.realtimeSinceStartup + savingIconTime;
		managers.GetComponent<InitManagers>().StartCoroutine(HideSavingIconCoroutine(icon));
	}

	static IEnumerator HideSavingIconCoroutine(GameObject icon)
	{
		while (Time.realtimeSinceStartup < savingIconHideTime)
		{
			yield return null;
		}

		icon.SetActive(false);
	}

	/// <summary>
	/// Restores, in place, the save of this level chosen by "<level>_SavedGame" (default 0, the
	/// newest). Returns false for -1 or when there is no such entry. The serializer sends
	/// OnDeserialized when done.
	/// </summary>
	public static bool LoadGame()
	{
		string level = Application.loadedLevelName.ToLower();
		int index = PlayerPrefs.GetInt(level + "_SavedGame", 0);
		List<LevelSerializer.SaveEntry> entries = LevelSerializer.SavedGames[level];

		if (index < 0 || index >= entries.Count)
		{
			return false;
		}

		LevelSerializer.SaveEntry entry = entries[index];
		lastSaveName = entry.Name;
		LevelSerializer.LoadNow(entry.Data);

		return true;
	}

	/// <summary>
	/// An empty name means the current level.
	/// </summary>
	public static void DeleteSaveGamesFromLevel(string levelName)
	{
		string level = (levelName == string.Empty ? Application.loadedLevelName : levelName).ToLower();

		LevelSerializer.SavedGames[level].Clear();
		LevelSerializer.SavedGames.Remove(level);

		LevelSerializer.SaveDataToPlayerPrefs();
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Removes the saves of every level. Settings and the saved level name stay.
	/// </summary>
	public static void DeleteSaveGames()
	{
		foreach (string level in new List<string>(LevelSerializer.SavedGames.Keys))
		{
			LevelSerializer.SavedGames[level].Clear();
			LevelSerializer.SavedGames.Remove(level);
		}

		LevelSerializer.SaveDataToPlayerPrefs();
		PlayerPrefs.Save();
	}

	// Levels -------------------------------------------------------------------------------------

	/// <summary>
	/// Loads the level directly (any letter case). Hide requests of coroutines cut off by the
	/// load are cleared first. The name is also kept in SceneChanger.changeScene, the loader's
	/// input.
	/// </summary>
	public static void LoadLevel(string levelName)
	{
		CursorManager.ResetCursorReferenceCount();
		CursorManager.effortCursor = false;

		SceneChanger.changeScene = levelName;
		Application.LoadLevel(levelName);
	}

	/// <summary>
	/// Remembers the current level for the title screen's continue; the title and gamma screens
	/// are never stored.
	/// </summary>
	public static void SaveCurrentLevelName()
	{
		string level = Application.loadedLevelName;
		string lower = level.ToLower();

		if (lower == "titlescreen" || lower == "gammascreen")
		{
			return;
		}

		if (PlayerPrefs.GetString(savedLevelNameKey) != level)
		{
			PlayerPrefs.SetString(savedLevelNameKey, level);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// The stored level name, or an empty string when none was stored.
	/// </summary>
	public static string GetSavedLevelName()
	{
		return PlayerPrefs.GetString(savedLevelNameKey);
	}

	// Scene-graph helpers ------------------------------------------------------------------------

	/// <summary>
	/// Direct children of parent by name (a later duplicate name wins); null when parent is null.
	/// </summary>
	public static Dictionary<string, GameObject> GetChildrenFrom(Transform parent)
	{
		if (parent == null)
		{
			return null;
		}

		Dictionary<string, GameObject> children = new Dictionary<string, GameObject>();

		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			children[child.name] = child.gameObject;
		}

		return children;
	}

	/// <summary>
	/// Attaches go's BoneFollower (added if missing) to the named bone of the named skeleton
	/// object. Enabling it is left to the caller.
	/// </summary>
	public static BoneFollower UpdateBoneFollower(GameObject go, string skeletonGameObjectName, string boneName)
	{
		BoneFollower boneFollower = go.GetComponent<BoneFollower>();

		if (boneFollower == null)
		{
			boneFollower = go.AddComponent<BoneFollower>();
		}

		boneFollower.SkeletonRenderGameObjectName = skeletonGameObjectName;
		boneFollower.boneName = boneName;
		boneFollower.Reset();

		return boneFollower;
	}

	// Camera colour --------------------------------------------------------------------------------

	/// <summary>
	/// The hue effect of the game camera that InitManagers instantiated.
	/// </summary>
	public static CC_HueSaturationValue GetCameraHSV()
	{
		return InitManagers.cameraMain.GetComponent<CC_HueSaturationValue>();
	}

	/// <summary>
	/// Instant red tint (a non-zero hue); without an argument the game camera is used.
	/// </summary>
	public static void SetCameraRed(CC_HueSaturationValue hsv = null)
	{
		if (hsv == null)
		{
			hsv = GetCameraHSV();
		}

		hsv.hue = redHue;
	}

	/// <summary>
	/// Instant return to the normal look: hue 0 and the camera's starting brightness, contrast and
	/// colour coefficients. Without an argument the game camera is used.
	/// </summary>
	public static void SetCameraGreen(CC_HueSaturationValue hsv = null)
	{
		if (hsv == null)
		{
			hsv = GetCameraHSV();
		}

		hsv.hue = 0.0f;

		bcg.brightness = greenBrightness;
		bcg.contrast = greenContrast;
		bcg.greenCoeff = greenGreenCoeff;
		bcg.redCoeff = greenRedCoeff;
		bcg.blueCoeff = greenBlueCoeff;
	}

	/// <summary>
	/// The normal look for the demo splash, on the game camera (an _IOS prefab on every platform).
	/// </summary>
	public static void SetCameraGreen_IOS()
	{
		SetCameraGreen(GetCameraHSV());
	}

	/// <summary>
	/// Brightness that goes with a gamma value: 0 at the neutral gamma 1, 50 brightness steps per
	/// gamma unit, clamped to the effect's range of -100..100.
	/// </summary>
	public static float CalculateBrightnessIOS(float gamma)
	{
		return Mathf.Clamp((gamma - 1.0f) * 50.0f, -100.0f, 100.0f);
	}

	// Platform and achievements --------------------------------------------------------------------

	/// <summary>
	/// Records an achievement once; later calls for the same id do nothing.
	/// </summary>
	public static void SetAchievement(string id)
	{
		if (PlayerPrefs.GetInt("Achievement_" + id, 0) == 1)
		{
			return;
		}

		PlayerPrefs.SetInt("Achievement_" + id, 1);
		PlayerPrefs.Save();

		Debug.Log("Achievement: " + id);
	}

	/// <summary>
	/// Counts killed larvae across runs.
	/// </summary>
	public static void AchievementLarvaKilledCounterIncrease()
	{
		int count = PlayerPrefs.GetInt("AchievementLarvaKilledCounter", 0) + 1;

		PlayerPrefs.SetInt("AchievementLarvaKilledCounter", count);
		PlayerPrefs.Save();

		Debug.Log("Achievement: larvae killed " + count);
	}

	/// <summary>
	/// Counts distinct deaths (by death animation name) across runs.
	/// </summary>
	public static void AchievementDeathRegister(string deathAnimationName)
	{
		if (PlayerPrefs.GetInt("AchievementDeath_" + deathAnimationName, 0) == 1)
		{
			return;
		}

		int count = PlayerPrefs.GetInt("AchievementDeathCounter", 0) + 1;

		PlayerPrefs.SetInt("AchievementDeath_" + deathAnimationName, 1);
		PlayerPrefs.SetInt("AchievementDeathCounter", count);
		PlayerPrefs.Save();

		Debug.Log("Achievement: death '" + deathAnimationName + "' registered, " + count + " distinct");
	}

	/// <summary>
	/// No Game Center off iOS.
	/// </summary>
	public static void LoginToGameCenter(bool flag)
	{
		Debug.Log("LoginToGameCenter(" + flag + "): no Game Center on this platform");
	}

	/// <summary>
	/// This is the full game.
	/// </summary>
	public static bool IsDemo()
	{
		return false;
	}
}
