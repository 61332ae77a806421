using UnityEngine;

[DoNotSerializePublic]
public class mono_5_05B_Checkpoint : MonoBehaviour
{
    //can be saved multiple times
    public bool allowMultipleSave;
    //name under which it should be saved
    public string title = string.Empty;

    void Start()
    {

    }

    void Update()
    {
        //hit checkpoint
        if (Globals.Vector3DistanceXY(transform.position, Globals.bulbBoy.transform.position) < transform.localScale.x)
        {
            GameSceneManager.GetSceneWithName("Subroom_Main").GetComponent<scene_5_05B_Main>().insideBulbBoyPosition = transform.position;
            bool firstTimeInside = GameSceneManager.GetSceneWithName("Subroom_A_Inside").GetComponent<scene_5_05B_A_Inside>().firstTimeInsideShowHeart;
            //if its a multiple save, save the data to its title or do not save if bulbBoy is within the inside because he would get dizziness again

            if (allowMultipleSave)
            {
                // Multi-save checkpoints skip saving while the first-time-inside heart is still
                // pending.
                if(!firstTimeInside)
                    Globals.SaveGame(title);
            }
            else
                Globals.SaveGame(gameObject.name);
            
        }

    }
}
