/*
 * Awake walks a fixed chain of child transforms under the clammy hand spine skeleton and stores
 * three nested rotator bones, each found beneath the one before it. Any values assigned to the
 * public fields beforehand are overwritten.
 */
using UnityEngine;

public class mono_1_02_ClammyRotators : MonoBehaviour
{

    public GameObject rotator1;
    public GameObject rotator2;
    public GameObject rotator3;

    void Awake()
    {
        Transform clammyHandRoot = transform.FindChild("Mesh").FindChild("spine_1_02_clammy_hand")
            .FindChild("SkeletonUtility-Root").FindChild("root").FindChild("root_clammy");

        rotator1 = clammyHandRoot.FindChild("bone").FindChild("bone2").FindChild("clammy_rotator1").gameObject;
        rotator2 = rotator1.transform.FindChild("bone3").FindChild("clammy_rotator2").gameObject;
        rotator3 = rotator2.transform.FindChild("bone4").FindChild("clammy_rotator3").gameObject;
    }

}
