/*
 * Places the main camera, whenever UpdateMovement runs, at a fixed start position plus three
 * offsets that are simply added together. Only cameraOffsetMoving is animated here.
 * cameraOffsetThrilling is written by CameraThrilling, and ResetFollowing hands resetting off to
 * CameraFollowingX and CameraFollowingY when they are present. MoveToSequenceCoroutine eases the
 * moving offset by a relative distance and queues behind any move already running. It can also
 * start and stop the sub-scene's audio listener following the camera. While hideUntilFirstShow is
 * set, the camera is parked far away; afterwards shouldUpdateing decides whether the summed
 * position is applied.
 */
using UnityEngine;
using System.Collections;

[DoNotSerializePublic()]
public class CameraMovement : MonoBehaviour
{
    SubGameScene scene;
    
    public Vector3 cameraStartPosition;
    public Vector3 cameraOffsetMoving;
    public Vector3 cameraOffsetFollowing;
    public Vector3 cameraOffsetThrilling;

    /// <summary>
    /// Held true for the whole of MoveToSequenceCoroutine, so later calls wait on it. Moves
    /// therefore run one after another, and each starts from where the previous one ended.
    /// </summary>
    public bool cameraMoveInProgress = false;

    public bool shouldUpdateing = true;
    public bool hideUntilFirstShow = true;
    
    float t1;
    float t2;

    bool once1 = true;
    bool once2 = true;

    void Awake() 
    {
        scene = GetComponent<SubGameScene>();
    }

    void Start() 
    {
        // Captured once, with z forced to -10 whatever the transform's z is; every offset is added
        // to this base.
        cameraStartPosition = Globals.Vector3WithZ(transform.position, -10.0f);
    }

    public void ResetMoving() 
    {
        cameraOffsetMoving = Vector3.zero;
    }

    public void ResetFollowing()
    {
        CameraFollowingX cameraFollowingX = GetComponent<CameraFollowingX>();
        CameraFollowingY cameraFollowingY = GetComponent<CameraFollowingY>();
        
        if (cameraFollowingX)
        {
            cameraFollowingX.ResetFollowing();
        }
        if (cameraFollowingY)
        {
            cameraFollowingY.ResetFollowing();
        }
    }


    /// <summary>
    /// Advances progress through Globals.IncrementProgress with the move's duration, eases it into
    /// 0..1 and scales dist by the result. Only x and y of offset are written, so its z keeps the
    /// caller's value. An ease type not listed logs an error and leaves val at 0, which gives a
    /// zero offset for that step.
    /// </summary>
    void CameraMove(ref float progress, ref Vector3 offset, Vector3 dist, iTween.EaseType ease, float time)
    {
        Globals.IncrementProgress(ref progress, time);
        
        float val = 0.0f;

        switch (ease) 
        {
            case iTween.EaseType.easeInSine:
                {
                    val = iTween.easeInSine(0.0f, 1.0f, progress);
                    break;
                }
            case iTween.EaseType.easeOutSine:
                {
                    val = iTween.easeOutSine(0.0f, 1.0f, progress);
                    break;
                }
            case iTween.EaseType.easeInOutSine:
                {
                    val = iTween.easeInOutSine(0.0f, 1.0f, progress);
                    break;
                }
            case iTween.EaseType.easeOutCubic:
                {
                    val = iTween.easeOutCubic(0.0f, 1.0f, progress);
                    break;
                }
            case iTween.EaseType.linear:
                {
                    val = iTween.linear(0.0f, 1.0f, progress);
                    break;
                }
                        
            default:
                {
                    Debug.Log("MoveSequenceCoroutine Error: wrong easeType");
                    break;
                }
        }

        offset.x = val * dist.x;
        offset.y = val * dist.y;
    }

    /// <summary>
    /// Moves relative to the current cameraOffsetMoving, not to an absolute point. Example with
    /// linear ease: start offset (2,0,0) and dist (4,1,0); when progress reaches 0.5 the offset is
    /// (2,0.5) and cameraOffsetMoving becomes (4,0.5,0). With time 0 the full dist, z included, is
    /// added at once, with no yield after the wait.
    /// </summary>
    public IEnumerator MoveToSequenceCoroutine(Vector3 dist, iTween.EaseType ease = iTween.EaseType.linear, float time = 0, bool startAudioListenerFollowing = false, bool stopAudioListenerFollowing = false)
    {
        if (cameraMoveInProgress)
        {
            while (cameraMoveInProgress)
            {
                yield return null;
            }
        }

        cameraMoveInProgress = true;

        Vector3 offset = Vector3.zero;
        
        Vector3 startOff = cameraOffsetMoving;
        
        // inicia audio
        if (startAudioListenerFollowing || (!startAudioListenerFollowing && !stopAudioListenerFollowing && GameSceneManager.actualSubScene.movingScene && !GameSceneManager.actualSubScene.cameraMoved))
        {
            // Explicit flags decide. With neither flag set, following starts only for a moving
            // scene whose camera has not moved yet, and the matching test after the move stops it.
            GameSceneManager.actualSubScene.StartAudioListenerFollowingCamera();
        }


        if (time != 0)
        {
            float progress = 0.0f;
            
            do
            {
                CameraMove(ref progress, ref offset, dist, ease, time);
                
                cameraOffsetMoving = startOff + offset;
                
                yield return null;
            }
            while (progress < 1.0f);
            
        }
        else
        {
            cameraOffsetMoving = startOff + dist;
        }

        // para audio
        if (stopAudioListenerFollowing || (!stopAudioListenerFollowing && !startAudioListenerFollowing && GameSceneManager.actualSubScene.movingScene && !GameSceneManager.actualSubScene.cameraMoved))
        {
            GameSceneManager.actualSubScene.StopAudioListenerFollowingCamera();
        }
        

        cameraMoveInProgress = false;
    }

    public void UpdateMovement() 
    {
        if (hideUntilFirstShow) 
        {
            if (once1) 
            {
                once1 = false;
                t1 = Time.time;
            }
            
            // Re-parked far outside the scene on every call while hidden, so nothing shows until
            // the first show.
            Camera.main.transform.position = new Vector3(-1000, -1000, -1000);

            if (CursorManager.dontTouchSpriteRenderer)
            {
                CursorManager.dontTouchSpriteRenderer.enabled = false;
            }
        } 
        else 
        {
            if (shouldUpdateing) 
            {
                Camera.main.transform.position = cameraStartPosition + cameraOffsetMoving + cameraOffsetFollowing + cameraOffsetThrilling;

                if (once2) 
                {
                    once2 = false;
                    t2 = Time.time;
                }
            }
        }
    }    
    
}
