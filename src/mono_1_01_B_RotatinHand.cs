/*
 * While the under-bed subscene is shown, this tilts the bulbboy skeleton toward the pointer,
 * easing toward a target angle each frame.
 */
using UnityEngine;

public class mono_1_01_B_RotatinHand: MonoBehaviour
{
    GameObject hand;
    AnimationsFramework animations;
    SubGameScene scene;
    Vector3 rotate = Vector3.zero;
    Vector3 rotateTarget = Vector3.zero;

    int first = 0;



	void Start()
    {
        scene = GameSceneManager.GetSceneWithName("Subroom_UnderBed");
        hand = GameObject.Find("spine_1_01_B_bulbboy");
        animations = hand.GetComponent<AnimationsFramework>();
    }

    void Update()
    {
        if(GameSceneManager.actualSubScene == scene)
        {
            if (animations.skeletonAnimation.AnimationName != null && animations.skeletonAnimation.AnimationName == "broom_use")
            {
                rotateTarget.z = 0;
            }
            else
            {
                // The target is the pointer's x offset from the scene divided by -30, so 15 units
                // right gives -0.5. During "broom_use" the target is held at 0.
                rotateTarget.z = (InputManager.mousePosition3D.x - scene.transform.position.x) / -30;
            }
            rotate.z += (rotateTarget.z - rotate.z) * Time.deltaTime * 4;
            // The angle is clamped to ±0.5. Quaternion.EulerAngles reads these values as radians.
            rotate.z = Mathf.Clamp(rotate.z, -0.5f, 0.5f);

            // For the first five frames after entering, the angle jumps straight to the target
            // instead of easing.
            if (first < 5)
            {
                rotate.z = rotateTarget.z;
                first++;
            }

            hand.transform.localRotation = Quaternion.EulerAngles(rotate);
        }
        else
        {
            first = 0;
        }

    }
}
