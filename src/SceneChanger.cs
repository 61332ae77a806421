/*
 * Loads the scene named by the static changeScene. Awake starts unloading unused assets and forces
 * a collection. The Start coroutine waits for that unload to finish and then loads the scene
 * asynchronously.
 */
using UnityEngine;
using System.Collections;

public class SceneChanger : MonoBehaviour 
{
	/// <summary>
	/// Must be set before this component starts.
	/// </summary>
	public static string changeScene = null;
	
	private AsyncOperation asyncUnload;
	
	// Implementation of MonoBehaviour ------------------------------
	void Awake()
	{
		asyncUnload = Resources.UnloadUnusedAssets();
		
		System.GC.Collect();
	}
	
	void Start() 
	{
		StartCoroutine(LoadSceneCoroutine());
	}
	
	// Private functions ---------------------------------------------
	private IEnumerator LoadSceneCoroutine()
	{
		yield return asyncUnload;
		
		AsyncOperation async = Application.LoadLevelAsync(changeScene);
		
		async.allowSceneActivation = true;
		
		yield return async;
	}
}
