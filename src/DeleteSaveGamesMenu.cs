/*
 * Draws a centred 400x600 IMGUI box with one button that deletes every saved-game group and one
 * button per group. Each removal is written back to PlayerPrefs at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeleteSaveGamesMenu : MonoBehaviour 
{
    UnityEngine.GUITexture pausedGUI;
    string gameName = "BulbBoy";

    // Use this for initialization
    void Start () 
    {
	
    }

    void OnGUI()
    {
        GUIStyle containerStyle = "box";
        GUILayout.BeginArea(new Rect(Screen.width / 2 - 200, Screen.height / 2 - 300, 400, 600), containerStyle);

        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();
         
        if (GUILayout.Button("Delete All Saved Games"))
        {
            // Iterates over a copied list because removing keys from SavedGames while enumerating
            // it directly would throw.
            foreach (KeyValuePair<string, List<LevelSerializer.SaveEntry>> k in new List<KeyValuePair<string, List<LevelSerializer.SaveEntry>>>(LevelSerializer.SavedGames))
            {
                LevelSerializer.SavedGames[k.Key].Clear();
                LevelSerializer.SavedGames.Remove(k.Key);

                // Saved after each group is removed, so every removal up to that point is
                // persisted.
                LevelSerializer.SaveDataToPlayerPrefs();
                
                PlayerPrefs.Save();
            }
        }

        GUILayout.Space(60);


        // Rebuilt from a copy on each OnGUI call, so a group deleted by its button drops out of
        // the list on the next GUI pass.
        foreach (KeyValuePair<string, List<LevelSerializer.SaveEntry>> k in new List<KeyValuePair<string, List<LevelSerializer.SaveEntry>>>(LevelSerializer.SavedGames))
        {
            if(GUILayout.Button("Delete " + k.Key))
            {
                    LevelSerializer.SavedGames[k.Key].Clear();
                    LevelSerializer.SavedGames.Remove(k.Key);

                    LevelSerializer.SaveDataToPlayerPrefs();

                    PlayerPrefs.Save();
            }
        }

        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();

        GUILayout.EndArea();
    }
}
