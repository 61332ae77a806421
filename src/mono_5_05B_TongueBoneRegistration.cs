/*
 * Awake stores this object in a static field so static calls can switch its SkeletonUtilityBone
 * between Override and Follow; Start sets Follow. A later instance replaces it.
 */
using UnityEngine;

public class mono_5_05B_TongueBoneRegistration : MonoBehaviour
{
    public static GameObject tongueBone;

    public mono_5_05B_TongueBoneRegistration ()
    {
    }

    void Start()
    {
        StopOverride();
    }

    public static void StartOverride()
    {
        tongueBone.GetComponent<SkeletonUtilityBone>().mode = SkeletonUtilityBone.Mode.Override;
    }

    public static void StopOverride()
    {
        tongueBone.GetComponent<SkeletonUtilityBone>().mode = SkeletonUtilityBone.Mode.Follow;
    }

    void Awake()
    {
        tongueBone = gameObject;
    }
}
