/*
 * Well subscene. On fade-in it sets up the rope and ball from the two saved flags and forgets a
 * dream hint.
 */
using UnityEngine;

/// <summary> Rope subscene. </summary>
public class scene_1_04F_Well : SubGameScene
{
  [SerializeThis]
  public bool startWithBasket = false;

  [SerializeThis]
  public bool startWithBall = false;

  private void Start() { }

  public override void Logic() { }
  
  public override void BeginToFadeIn() 
  { 
    base.BeginToFadeIn();
    items["Rope"].GetComponent<item_1_04FA_Rope>().StartScene(startWithBasket);
		items["Ball"].GetComponent<item_1_04FA_Ball>().StartScene(startWithBall);
		// The basket is attached only once. startWithBall is cleared by the rope when the ball
		// leaves.
		if (startWithBasket)
			startWithBasket = false;
		
    Globals.bulbBoy.dreamHints.ForgetDream("image_1_04F_hint09_look_well");
  }
}
