/*
 * A beetle in the drawer that idles and blinks until the candy or the hole is clicked, then walks
 * a path of helper waypoints. At each waypoint it checks whether the matches, scissors or
 * measuring tape block the next gate; a block turns it around. Arriving back at the first waypoint
 * resets it to blinking and re-enables the candy and hole. Arriving at the last waypoint leaves it
 * stuck and clickable. Collecting it adds it to the inventory, returns to the main subroom and
 * saves. OnLogic, registered on onLogic, moves it each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class npc_1_01A_Beetle : AItem, ICollectable, ILogic
{
    /// <summary>
    /// Pose captured in AwakeItem; while blinking, OnLogic pins the beetle back to it every frame.
    /// </summary>
    Vector3 beetleOrginalPosition;
    Quaternion beetleOrginalRotation;

    Vector3 startPosition;
    Vector3 endPosition;

    /// <summary>
    /// Headings in degrees about the z axis; angle eases toward angleTarget each frame.
    /// </summary>
    float angleTarget;
    float angle;
    
    /// <summary>
    /// Indices into pathObjects of the segment being walked. direction is 1 toward the last
    /// waypoint and -1 back toward the first.
    /// </summary>
    int startIdx;
    int endIdx;
    
    int direction = 1;
    
    float length;
    float walkProgress;

    public enum State
    {
        Blink,
        Walk,
        StopInGum
    }

    State state;

    List<GameObject> pathObjects = new List<GameObject>();

    GameObject mesh;
    
    /// <summary>
    /// Orders objects by the number in their names, so "2" sorts before "10", unlike a string
    /// comparison. A name that is not a number makes float.Parse throw.
    /// </summary>
    static int compare(GameObject x, GameObject y)
    {
        float x1 = float.Parse(x.name),
              x2 = float.Parse(y.name);

        if (x1 == x2) return 0;
        if (x1 > x2) return 1;
        return -1;
    }

    void RecalculateLength()
    {
        length = Vector3.Distance(startPosition, endPosition);
    }
    
    /// <summary>
    /// Reads the waypoint name as a number. Walking backward it subtracts one, so the gate at 2
    /// also guards the step from 3 down to 2. Only whole-numbered points, with a fraction under
    /// 0.1, are gates: 2 for the matches, 4 for the scissors and 6 for the measuring tape, each
    /// blocking while its open flag is false. A point named 2.5 is never blocked.
    /// </summary>
    bool IsWayBlocked(int d, GameObject point)
    {
        double i = System.Convert.ToDouble(point.name);
        
        if(d == -1)
            i -= 1;
        
        if((i - (int)i) < 0.1)
        switch((int)i)
        {   

            case 2:
            if(scene.items["Matches"].GetComponent<item_1_01A_Matches>().open == false)
                return true;
            break;

            case 4:
            if(scene.items["Scissors"].GetComponent<item_1_01A_Scissors>().open == false)
                return true;
            break;

            case 6:
            if(scene.items["MeasureTape"].GetComponent<item_1_01A_MeasureTape>().open == false)	
                return true;
            break;
        }

        return false;
    }

    /// <summary>
    /// Used from the inventory on the spider, it runs the spider's throw sequence with cursor
    /// handling and reports success. Any other target returns false.
    /// </summary>
    public bool OnUse(AItem targetItem)
    {
        if(targetItem is npc_1_01_Spider)
        {
            Globals.StartCoroutineWithCursorManagement(this, (targetItem as npc_1_01_Spider).ThrowBugBeetleSequenceCoroutine());

            // forget hint
            Globals.bulbBoy.dreamHints.ForgetDream("image_1_01_hint08_feed_spider");
            return true;
        }
        
        return false;
    }


  
    public void StartBlinking()
    {
        StartCoroutine(BlinkingSequenceCoroutine());
    }

    /// <summary>
    /// Runs for the item's lifetime. While walking, it keeps rerolling the drawer's timeInScene to
    /// between 3 and 12. While blinking, it shows the blink mesh once timeInScene passes 5 and
    /// plays one blink. Past 15 it also resets the counter, shows the candy thought bubble and
    /// loops the blink for 3 s. Each blink ends by waiting out the animation, hiding the mesh and
    /// pausing a random 4 to 8 s.
    /// </summary>
    IEnumerator BlinkingSequenceCoroutine()
    {
        var bodyBlinking = meshes["spine_1_01_A_bug_blinking"];
        yield return new WaitForSeconds(1.0f);

        bodyBlinking.SetActive(false);
        mesh.SetActive(false);

        while(true)
        {   
            if(state == State.Walk)
                scene_1_01A_Drawer.timeInScene = Random.Range(3.0f, 12.0f);
            if(state == State.Blink && scene_1_01A_Drawer.timeInScene > 5.0f)
            {
                bodyBlinking.SetActive(true);
                // 0 to 2
                var rr = Random.Range(0, 3);
                var animator = "blink";
                
                if(rr > 0)
                    animator += rr;
                
                bodyBlinking.GetComponent<AnimationsFramework>().StartAnimation("blink", false);

                if(scene_1_01A_Drawer.timeInScene > 15.0f)
                {
                    scene_1_01A_Drawer.timeInScene = 0.0f;

                    Globals.bubblesManager.StartBubble("source_1_01_dream_hints_candy", gameObject, BubbleManager.BubbleType.Thought, 3.0f);

                    bodyBlinking.GetComponent<AnimationsFramework>().StartAnimation("blink", true);
                    yield return new WaitForSeconds(3.0f);
                    bodyBlinking.GetComponent<AnimationsFramework>().StartAnimation("blink", false);
                }

                yield return new WaitForSeconds(bodyBlinking.GetComponent<AnimationsFramework>().DurationToAnimationEnd());

                bodyBlinking.SetActive(false);
                yield return new WaitForSeconds(Random.Range(4.0f, 8.0f));
            }
            yield return null;
        }
    }


    /// <summary>
    /// Called when a segment is finished. Forward: arriving at the last waypoint sticks the beetle
    /// and enables it for collecting, and a blocked gate reverses it. Backward: arriving at index 0
    /// resets it to blinking on the first segment and re-enables the candy and hole, and a blocked
    /// gate swaps the indices to walk forward again. Otherwise the segment shifts by one in the
    /// current direction.
    /// </summary>
    void NextWaypoint()
    {
        walkProgress = 0;
        if(direction == 1)
        {
            if(endIdx == pathObjects.Count-1)
            {
                state = State.StopInGum;
                animations.StartAnimation("stuck", true);
                Enable();

                Globals.bulbBoy.dreamHints.ForgetDream("image_1_01_hint07_way_for_bug");
                return;
            }

            if(endIdx == pathObjects.Count-1 || IsWayBlocked(direction, pathObjects[endIdx]))
            {
                direction = -1;
                startIdx = endIdx;
                // Reversing at endIdx k gives the segment k to k-1. startPosition takes the old
                // endPosition below, so the walk turns back from where it stopped.
                endIdx = startIdx-1;
            }
            else
            {
                ++startIdx;
                ++endIdx;
            }
        }
        else
        {
            if(endIdx == 0)
            {
                state = State.Blink;

                direction = 1;
                startIdx = 0;
                endIdx = 1;

                Hide();
                Show(null);

                mesh.SetActive(false);

                scene.items["Candy"].GetComponent<item_1_01A_Candy>().Enable();
                scene.items["Hole"].GetComponent<item_1_01A_Hole>().Enable();

                // The reset uses the exact waypoint positions, without jitter, so the next walk
                // starts on the path itself.
                startPosition =  pathObjects[startIdx].transform.position;
                endPosition =  pathObjects[endIdx].transform.position;

                angleTarget = 90.0f + 180.0f * Mathf.Atan2(endPosition.y - startPosition.y, endPosition.x - startPosition.x) / Mathf.PI;

                return;
            }

            if(IsWayBlocked(direction, pathObjects[endIdx]))
            {
                direction = 1;
                var temp = startIdx;
                startIdx = endIdx;
                endIdx = temp;
            }
            else
            {
                --startIdx;
                --endIdx;
            }
            
        }

        // Every waypoint but the last gets a random offset of up to 0.8 on x and y, so the route
        // wobbles while the final stop stays exact. startPosition reuses the previous jittered
        // end, so consecutive segments join without a jump.
        const float jumpval = 0.8f;
        startPosition = endPosition;
        endPosition =  pathObjects[endIdx].transform.position;

        if(endIdx != pathObjects.Count-1)
            endPosition += new Vector3(Random.Range(-1.0f*jumpval, jumpval), Random.Range(-1.0f*jumpval, jumpval), 0.0f);

        RecalculateLength();

        // Atan2 gives the segment direction in radians, which is then converted to degrees and
        // shifted by 90. For example, a segment pointing straight up (dx 0, dy 1) gives 90 + 90 =
        // 180.
        angleTarget = 90.0f + 180.0f * Mathf.Atan2(endPosition.y - startPosition.y, endPosition.x - startPosition.x) / Mathf.PI;
        
    }

    public void StartBug()
    {
        // The segment fields are left as RegisterItem or the last return set them, with startIdx 0
        // and endIdx 1. Both angles are zeroed, so the beetle turns toward 0 degrees until the
        // first waypoint sets a new heading.
        walkProgress = 0;
        
        Globals.bubblesManager.StopBubble("source_1_01_dream_hints_candy");

        state = State.Walk;
        angle = angleTarget = 0.0f;
        mesh.SetActive(true);
        meshes["spine_1_01_A_bug_blinking"].SetActive(false);
        animations.StartAnimation("walk", true);

        Show(null);

        transform.position = pathObjects[0].transform.position;

    }
    
    public void OnLogic()
    {
        switch(state)
        {
            case State.Blink:
            transform.position = beetleOrginalPosition;
            transform.localRotation = beetleOrginalRotation;
            break;

            case State.Walk:
            // Progress gains dt / (length × 0.11) per frame, so a segment takes about 0.11 s per
            // unit of length; a 5-unit segment lasts about 0.55 s.
            walkProgress += Time.deltaTime / length / 0.11f;
            
            walkProgress = Mathf.Clamp01(walkProgress);
            transform.position = startPosition + (endPosition - startPosition) * walkProgress;

            // Each frame closes 7 × dt of the remaining angle gap, about 12% per frame at 60 fps,
            // so turns ease in rather than snap.
            angle += (angleTarget - angle) * Time.deltaTime * 7.0f;
            transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
            
            if(walkProgress >= 1.0f)
                NextWaypoint();
            break;

            case State.StopInGum:
            break;
        }
    }

    public void OnTargetCollect()
    {
        Globals.StartCoroutineWithCursorManagement(this, CollectSequenceCoroutine());
    }

    /// <summary>
    /// The beetle is hidden and added to the inventory first. After 1.25 s the main subroom starts
    /// with drawer_reach_reverse, its drawer is disabled, and the game saves under CollectBeetle.
    /// </summary>
    private IEnumerator CollectSequenceCoroutine()
    {
        HideAndDisable();

        AddToInventory();
		
		Globals.soundSystem.PlayManual("beetle_stick_off", gameObject, 1.0f, false);

        yield return new WaitForSeconds(1.25f);

        var mainScene = GameSceneManager.GetSceneWithName("Subroom_Main");
        GameSceneManager.StartScene(mainScene, "drawer_reach_reverse");
        mainScene.items["Drawer"].GetComponent<item_1_01_Drawer>().Disable();

        Globals.SaveGame("CollectBeetle");
        yield return null;
    }
    
    public override void AwakeItem()
    {
        mesh = meshes["spine_1_01_A_bug"];

        beetleOrginalPosition = transform.position;
        beetleOrginalRotation = transform.localRotation;
    }

    public override void RegisterItem()
    {
        // The beetle starts disabled, so it can't be clicked until NextWaypoint enables it at the
        // last waypoint.
        Disable();

        StartBlinking();
		
        // Waypoints are the scene's global helpers whose names are shorter than five characters,
        // taken in the order Values enumerates them. At least two are needed for the first segment
        // below.
        foreach(var go in scene.globalHelpers.Values)
            if(go.name.Length < 5)
                pathObjects.Add(go);

        startIdx = 0;
        endIdx = 1;

        startPosition = pathObjects[startIdx].transform.position;
        endPosition = pathObjects[endIdx].transform.position;
        RecalculateLength();

        angle = 90.0f + 180.0f * Mathf.Atan2(endPosition.y - startPosition.y, endPosition.x - startPosition.x) / Mathf.PI;
        angleTarget = angle;
        
        onLogic += OnLogic;
        onClick += OnTargetCollect;

        inventoryItemData.onUse = OnUse;
    }
}
