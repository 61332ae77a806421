/*
 * Intro subscene. On fade-in it starts the head animation and switches to Subroom_Main after
 * introTime seconds.
 */
using System.Collections;

using UnityEngine;

public class scene_1_04F_Intro : SubGameScene
{
  /// <summary>
  /// The 4 s default matches the head's "cape_mix" wait before its happy animation.
  /// </summary>
  public float introTime = 4.0f; 

  private void Start() { }

  public override void Logic() { }

  public override void BeginToFadeIn()
  {  
    base.BeginToFadeIn();
    items["BulbBoyHead"].GetComponent<item_1_04FB_BulbboyHead>().StartIntroAnimation();
    
    Globals.StartCoroutineWithCursorManagement(this, NextSubSceneCoroutine());      
  }
  
  protected override void FadeInCompleted()
  {
    base.FadeInCompleted();
  }

  private IEnumerator NextSubSceneCoroutine()
  {
    yield return new WaitForSeconds(introTime);
    GameSceneManager.StartSceneWithName("Subroom_Main");
    yield return null;
  }
}
