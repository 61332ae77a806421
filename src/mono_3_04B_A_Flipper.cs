/*
 * While Subroom_Pilot is the active sub-scene, tilts this object around Z toward a target set by
 * the mouse's X offset from the scene. It eases toward the target and clamps the angle to ±0.5,
 * which Quaternion.EulerAngles reads as radians.
 */
using UnityEngine;

public class mono_3_04B_A_Flipper : MonoBehaviour
{
    GameObject hand;
    SubGameScene scene;
    int first = 0;

    Vector3 rotate = Vector3.zero;
    Vector3 rotateTarget = Vector3.zero;

    void Start()
    {
        scene = GameSceneManager.GetSceneWithName("Subroom_Pilot");
        hand = gameObject;
        GetComponent<AnimationsFramework>().StartAnimation("idle", true, 1, true);
    }

    void Update()
    {
        if (GameSceneManager.actualSubScene == scene)
        {
            // Example: a mouse 6 units right of the scene gives a target of −0.2.
            rotateTarget.z = (InputManager.mousePosition3D.x - scene.transform.position.x) / -30.0f;

            rotate.z += (rotateTarget.z - rotate.z) * Time.deltaTime * 8.0f;
            rotate.z = Mathf.Clamp(rotate.z, -0.5f, 0.5f);

            // For the first five frames after entering the scene, the angle snaps straight to the
            // target after the clamp, so it is not eased in.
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
