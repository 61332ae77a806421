/*
 * Keeps the camera's horizontal follow offset tracking the hero's head, clamped between leftMargin
 * and rightMargin. Awake widens or narrows that range to fit the screen's aspect ratio. Start
 * snaps the offset once. After that, each UpdateCameraFollowing call eases the offset toward the
 * clamped head-to-camera distance, unless DisableFollowing has blocked it.
 */
using UnityEngine;

[DoNotSerializePublic]
public class CameraFollowingX : MonoBehaviour
{
    public float offsetX;
    public float leftMargin = -12f;

    public float rightMargin = 12f;

    public float followingSpeedX = 0.025f;

    public float followingLeverX = 1f;

    bool blockFollowing = false;

    Vector3 bbPositionOld = Vector3.zero;

    SubGameScene scene;

    void Awake()
    {
        scene = GetComponent<SubGameScene>();

        // 16:9 is the reference. On a 4:3 screen the ratio is about 1.333, so (1.333 - 1) * 7.68 =
        // 2.56 widens the range to -14.56..14.56. Screens wider than 16:9 narrow it.
        float aspectRatioDiff = (1.7777778f / ((float)Screen.width / (float)Screen.height));
        leftMargin -= (aspectRatioDiff - 1f) * 7.68f;
        rightMargin += (aspectRatioDiff - 1f) * 7.68f;

        // In the epilog, on screens narrower than 16:9, the right limit is pinned to 0 and the
        // left limit depends on aspect. From an aspect of 1.61 up to 16:9, the widened left limit
        // from above stays.
        if (Application.loadedLevelName == "6_01_Epilog" && aspectRatioDiff > 1)
        {
            float aspect = (float)Screen.width / (float)Screen.height;
            if (aspect < 1.4f)
            {
                leftMargin = -3f;
            }
            else if (aspect < 1.61f)
            {
                leftMargin = -1f;
            }
            rightMargin = 0;
        }

    }

    void Start()
    {
        ResetFollowing();
    }

    public void ResetFollowing()
    {
        scene.cameraMovement.cameraOffsetFollowing.x = NarrowPositionX(Globals.bulbBoy.GetHeadHelper().transform.position.x - scene.cameraPosition.x + offsetX);
    }

    public void EnableFollowing()
    {
        blockFollowing = false;
    }

    public void DisableFollowing()
    {
        blockFollowing = true;
    }

    /// <summary>
    /// Scales by followingLeverX, adds offsetX, then clamps. With the defaults, 20 becomes 12 and 5
    /// stays 5.
    /// </summary>
    public float NarrowPositionX(float px)
    {
        px = px * followingLeverX + offsetX;
        if (px < leftMargin)
            px = leftMargin;

        if (px > rightMargin)
            px = rightMargin;
        return px;
    }

    public void UpdateCameraFollowing()
    {
        if (!blockFollowing)
        {
            float targetOfOffsetFollowing = NarrowPositionX(Globals.bulbBoy.GetHeadHelper().transform.position.x - scene.cameraPosition.x);

            scene.cameraMovement.cameraOffsetFollowing.x = Globals.FloatInterpolation(scene.cameraMovement.cameraOffsetFollowing.x, targetOfOffsetFollowing, followingSpeedX);

            bbPositionOld = Globals.bulbBoy.GetHeadHelper().transform.position;
        }
    }
}
