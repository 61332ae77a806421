/*
 * Starts two looping animations, idle on track 1 and laces_mix on track 2, and does nothing per
 * frame.
 */
using UnityEngine;

public class mono_3_00C_Shoe : MonoBehaviour
{
  private AnimationsFramework animations;

  private void Start()
  {
    animations = GetComponent<AnimationsFramework>();
    animations.StartAnimation("idle", true, 1);
    animations.StartAnimation("laces_mix", true, 2);
  }

  private void Update()
  {
  }
}
