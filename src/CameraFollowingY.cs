/*
 * Eases the camera's vertical follow offset toward the hero's head height, clamped between
 * topMargin and bottomMargin. A second blend lets SetTargetFollowingOffsetY shift the added
 * followingOffsetY gradually. Each UpdateCameraFollowing call advances that blend before
 * following, so the shift and the tracking move together.
 */
using UnityEngine;

public class CameraFollowingY : MonoBehaviour {

    public float followingOffsetY;
    float startFollowingOffsetY;
    /// <summary>
    /// A value of 1 means no offset blend is running; SetTargetFollowingOffsetY restarts it from 0.
    /// </summary>
    float progressFollowingOffsetY = 1f;
    float targetFollowingOffsetY;
    public float topMargin = -1000;

    public float bottomMargin = 1000;

    public float followingSpeedY = 0.025f;

    public float followingLeverY = 1f;

    bool blockFollowing = false;

    Vector3 bbPositionOld = Vector3.zero;

    SubGameScene scene;

    void Awake()
    {
        scene = GetComponent<SubGameScene>();
        startFollowingOffsetY = targetFollowingOffsetY = followingOffsetY;
    }

    void Start()
    {
        ResetFollowing();
    }

    public void ResetFollowing()
    {
        // Unlike the horizontal follower, this uses the head's absolute y rather than its distance
        // from the camera.
        scene.cameraMovement.cameraOffsetFollowing.y = NarrowPositionY(Globals.bulbBoy.GetHeadHelper().transform.position.y);
    }

    public void EnableFollowing()
    {
        blockFollowing = false;
    }

    public void DisableFollowing()
    {
        blockFollowing = true;
    }

    public void SetTargetFollowingOffsetY(float target)
    {
        progressFollowingOffsetY = 0f;
        startFollowingOffsetY = followingOffsetY;
        targetFollowingOffsetY = target;
    }

    /// <summary>
    /// topMargin is the lower bound and bottomMargin the upper bound. With the defaults, only
    /// values beyond ±1000 are clamped.
    /// </summary>
    public float NarrowPositionY(float py)
    {
        py = py * followingLeverY + followingOffsetY;
        if (py < topMargin)
            py = topMargin;

        if (py > bottomMargin)
            py = bottomMargin;
        return py;
    }

    public void UpdateCameraFollowing()
    {
        // Progress grows by followingSpeedY per call, so at 0.025 a shift takes 40 calls. It keeps
        // advancing even while following is blocked.
        if (progressFollowingOffsetY < 1f)
        {
            progressFollowingOffsetY = Mathf.Min(1f, progressFollowingOffsetY + followingSpeedY);
            followingOffsetY = Mathf.Lerp(startFollowingOffsetY, targetFollowingOffsetY, progressFollowingOffsetY);
        }
        if (!blockFollowing)
        {
            float pY = NarrowPositionY(Globals.bulbBoy.GetHeadHelper().transform.position.y);
            scene.cameraMovement.cameraOffsetFollowing.y = Globals.FloatInterpolation(scene.cameraMovement.cameraOffsetFollowing.y, pY, followingSpeedY);

            bbPositionOld = Globals.bulbBoy.GetHeadHelper().transform.position;
        }
    }
}
