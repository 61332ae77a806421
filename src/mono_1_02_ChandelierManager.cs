/*
 * Coordinates the six chandeliers and the headless knight with the body's movement. OnStartMove is
 * hooked into the body's start-move event, rebuilds twistedIn from the bulbBoyTwisted flags on
 * each call, and returns whether the move may go ahead. While the head sits in a chandelier,
 * clicking another chandelier turns into a one-step jump toward it. Clicking any other item first
 * detaches the head through PostponeMoveSequenceCoroutine and then resumes the walk to that item.
 */
using UnityEngine;

public class mono_1_02_ChandelierManager : MonoBehaviour
{
    /// <summary>
    /// Slots 0–5 hold Chandelier1–Chandelier6, found among the child objects in Awake.
    /// </summary>
    item_1_02_Chandelier_A[] chandeliers = new item_1_02_Chandelier_A[6];

    item_1_02_HeadlessKnight headlessKnight;

    /// <summary>
    /// Set when a move is postponed and cleared when PostponeMoveSequenceCoroutine ends. While it
    /// is set, OnStartMove does not postpone again.
    /// </summary>
    public bool postponeMove = false;
    AItem postponedTargetItem;
    Vector3 postponedTargetPosition;


    /// <summary>
    /// The chandelier or knight holding the head, or null. OnStartMove overwrites it on every call.
    /// </summary>
    public AItem twistedIn;

    void Awake()
    {
        chandeliers[0] = transform.FindChild("Chandelier1").GetComponent<item_1_02_Chandelier_A>();
        chandeliers[1] = transform.FindChild("Chandelier2").GetComponent<item_1_02_Chandelier_A>();
        chandeliers[2] = transform.FindChild("Chandelier3").GetComponent<item_1_02_Chandelier_A>();
        chandeliers[3] = transform.FindChild("Chandelier4").GetComponent<item_1_02_Chandelier_A>();
        chandeliers[4] = transform.FindChild("Chandelier5").GetComponent<item_1_02_Chandelier_A>();
        chandeliers[5] = transform.FindChild("Chandelier6").GetComponent<item_1_02_Chandelier_A>();

        headlessKnight = transform.FindChild("HeadlessKnight").GetComponent<item_1_02_HeadlessKnight>();
    }

	void Start ()
    {		
        Globals.bulbBoy.onStartMove += OnStartMove;
    }

    public bool IsBulbBoyTwisted()
    {
        return twistedIn != null;
    }

    /// <summary>
    /// Plays hide_head on the chandelier that Chandelier5 last jumped to, read from its
    /// chandelierNext field.
    /// </summary>
    public void HideHeadFromChandelierBeforeKill()
    {
        if (twistedIn != null && twistedIn.name == "Chandelier5")
        {
            twistedIn.GetComponent<item_1_02_Chandelier_A>().chandelierNext.animations.StartAnimation("hide_head", false, 3, true);
        }
    }

    /// <summary>
    /// Returns true only when nothing holds the head and no jump is running. Every case where the
    /// head is held returns false.
    /// </summary>
    public bool OnStartMove()
    {
        twistedIn = null;

        // If several flags are set, the last one in array order wins. The knight is checked only
        // when no chandelier holds the head.
        for (int i = 0; i < chandeliers.Length; i++)
        {
            if (chandeliers[i].bulbBoyTwisted)
            {
                twistedIn = chandeliers[i];
            }
        }

        if (twistedIn == null && headlessKnight.bulbBoyTwisted)
        {
            twistedIn = headlessKnight;
        }


        if (twistedIn != null && !postponeMove && !item_1_02_Chandelier_A.jumpInProgress && !postponeMoveInProgress)
        {
            if (Globals.bulbBoy.moveSystem.targetItem == this || twistedIn == Globals.bulbBoy.moveSystem.targetItem)
            {
                return false;
            }

            // Chandelier names are 11 characters long with the number at index 10. The jump goes
            // one step toward the clicked chandelier: twisted in Chandelier2, a click on
            // Chandelier5 starts a 2→3 jump.
            if (Globals.bulbBoy.moveSystem.targetItem != null && 
                Globals.bulbBoy.moveSystem.targetItem.name.Length == 11 &&
                twistedIn.GetComponent<item_1_02_Chandelier_A>() != null)
            {
                int chandelierIndex = (int)char.GetNumericValue(twistedIn.name[10]);
                int chandelierNextIndex = (int)char.GetNumericValue(Globals.bulbBoy.moveSystem.targetItem.name[10]);

                if (chandelierNextIndex > chandelierIndex)
                {
                    chandelierNextIndex = chandelierIndex + 1;
                    Globals.StartCoroutineWithCursorManagement(
                        this, twistedIn.GetComponent<item_1_02_Chandelier_A>().ChangeChandelierSequenceCoroutine(chandelierIndex, chandelierNextIndex));
                    return false;
                }
                else if (chandelierNextIndex < chandelierIndex)
                {
                    chandelierNextIndex = chandelierIndex - 1;
                    Globals.StartCoroutineWithCursorManagement(
                        this, twistedIn.GetComponent<item_1_02_Chandelier_A>().ChangeChandelierSequenceCoroutine(chandelierIndex, chandelierNextIndex));
                    return false;
                }
            }

            // try move to item before using chandelier
            if (Globals.bulbBoy.moveSystem.targetItem != null)
            {
                postponeMove = true;
				// A ground target is stored as null, so after detaching, the walk is not resumed.
				if (Globals.bulbBoy.moveSystem.targetItem.GetComponent<item_1_02_Ground>() == null)
				{
					postponedTargetItem = Globals.bulbBoy.moveSystem.targetItem;
				}
				else
				{
					postponedTargetItem = null;
				}
                postponedTargetPosition = Globals.bulbBoy.moveSystem.targetPosition;
                Globals.bulbBoy.moveSystem.targetItem = null;
                Globals.StartCoroutineWithCursorManagement(this, PostponeMoveSequenceCoroutine());
            }

            return false;
        }
        else if (twistedIn == null && item_1_02_Chandelier_A.jumpInProgress == false)
        {
            return true;
        }

        return false;
    }

    bool postponeMoveInProgress = false;
    /// <summary>
    /// Detaches the head from the current holder, resets the body to normal walking, then walks to
    /// the saved item. postponeMoveInProgress prevents a second run from overlapping.
    /// </summary>
    System.Collections.IEnumerator PostponeMoveSequenceCoroutine()
    {
        if (postponeMoveInProgress)
		{
            yield break;
		}
		postponeMoveInProgress = true;

        if (twistedIn is item_1_02_Chandelier_A)
        {
            do
            {
                yield return null;
            } while (Globals.bulbBoy.moveSystem.moving);
        }

        Globals.bulbBoy.StopMove(false);

        if (twistedIn.GetComponent<item_1_02_Chandelier_A>() != null)
        {
            CursorManager.showCursor = false;
            twistedIn.animations.StartAnimation("hide_head", false, 0, true);
            twistedIn.animations.StartAnimation("idle", true, 0, true);
            twistedIn.GetComponent<item_1_02_Chandelier_A>().bulbBoyTwisted = false;
            twistedIn.GetComponent<item_1_02_Chandelier_A>().ground.ChangeState(item_1_02_Ground.State.Transparent);
            Globals.bulbBoy.animations.SetStartPose();
            Globals.bulbBoy.animations.StartAnimation("chandelier_catch", false, 0, true);

            yield return null;

            Globals.bulbBoy.UpdateHeadHelper(null);
            Globals.soundSystem.SetAudioListenerToFollowBulbBoy();
            Globals.bulbBoy.animations.meshRenderer.gameObject.layer = 0;
			if (Globals.bulbBoy.fakeLightManager)
			{
                Globals.bulbBoy.fakeLightManager.StartFadeOut(0.2f);
            }

            yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd((int)AnimationsFramework.AnimationLayer.Base));

            Globals.bulbBoy.dreamHints.SetBodyToStandardBulbBoy(true, string.Empty);

            // Because bulbBoyTwisted was cleared above and OnStartMove rebuilds twistedIn from the
            // flags, a move started during the wait leaves twistedIn null here.
            if (twistedIn == null)
            {
                Globals.bulbBoy.StopMove();
                Globals.bulbBoy.moveSystem.ResetMovingMode();
            }
            else
            {
                twistedIn.GetComponent<item_1_02_Chandelier_A>().Enable();
            }

            yield return new WaitForEndOfFrame();
            CursorManager.showCursor = true;
        }
        else
        {
            // For the knight, its own catch coroutine runs to completion instead.
            yield return StartCoroutine(twistedIn.GetComponent<item_1_02_HeadlessKnight>().CatchHeadFallingFromKnight());
        }

        // Cleanup shared by both holders, after which OnStartMove again sees nothing twisted.
        twistedIn = null;

        Globals.bulbBoy.moveSystem.SetSpeed(Globals.bulbBoy.moveSystem.defaultSpeed);
        Globals.bulbBoy.moveSystem.ChangeMovingMode("walk");
        
        Globals.bulbBoy.UpdateHeadHelper(null);
        Globals.soundSystem.SetAudioListenerToFollowBulbBoy();
        Globals.bulbBoy.animations.meshRenderer.gameObject.layer = 0;
        Globals.bulbBoy.StopMove();

        yield return null;

        // Resumes the walk to the item that was clicked before the head was detached.
        if (postponedTargetItem != null)
        {
            Globals.bulbBoy.StartMoveSystem(postponedTargetItem);
        }

        yield return new WaitForEndOfFrame();
        postponeMoveInProgress = false;
        CursorManager.showCursor = true;
        postponeMove = false;
    }
}
