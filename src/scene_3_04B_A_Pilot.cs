/*
 * Pins the Collider2D child onto the BoneToFollow child on each Logic call. This happens only
 * between a fade-in start and fade-out completion, and only once the timer passes 0.25 s.
 * BeginToFadeIn resets the timer so the delay applies on every entry, and FadeOutCompleted stops
 * the pinning.
 */
using UnityEngine;

public class scene_3_04B_A_Pilot : SubGameScene
{
    GameObject boneToFollowObject;
    GameObject objectToPin;
    float timer;
    bool followingInProgress = false;

    void Start()
    {
        boneToFollowObject = gameObject.transform.FindChild("BoneToFollow").gameObject;
        objectToPin = gameObject.transform.FindChild("Collider2D").gameObject;
    }

    public override void BeginToFadeIn()
    {
        base.BeginToFadeIn();
        followingInProgress = true;
        timer = 0.0f;
    }

    protected override void FadeInCompleted()
    {
        base.FadeInCompleted();
    }

    protected override void FadeOutCompleted(SubGameScene nextScene)
    {
        base.FadeOutCompleted(nextScene);
        followingInProgress = false;
    }

    public override void OnRestarted()
    {
    }

    public override void Logic()
    {
        timer += Time.deltaTime;
        if (followingInProgress && timer > 0.25f) // this delay is necessary after start game
        {
            objectToPin.transform.position = boneToFollowObject.transform.position;
        }
    }
}
