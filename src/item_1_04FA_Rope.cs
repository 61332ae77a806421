/*
 * Models a rope lowered into a well with a fixed set of RopeState values. Each value names an idle
 * animation, a sequence of transition animations and the next state. Turning the handle calls
 * StartRolling. If the rope is extended with a basket and the visible ball lies within
 * basketRadius of the basket centre, the ball is redirected into the basket. Otherwise the current
 * state's transition animations play and the rope advances to NextState. The ball's arrival sends
 * catchBall, which switches to ExtendedWithBasketAndBall, plays that sequence and hides the ball.
 * An "add_inventory_ball" animation event then returns to the main subscene with the ball marked
 * as carried. manageFloatingBasket shows the floating basket only in ExtendedWithBasket.
 */
using System.Collections;

using UnityEngine;

public class item_1_04FA_Rope : AItem, IClickable, ILogic
{
    /// <summary>
    /// XY distance limit for a catch. For example, a ball 0.4 units from the basket centre is
    /// caught with the default radius of 0.5.
    /// </summary>
    public float basketRadius = 0.5f;
    /// <summary>
    /// The code compares this field against the shared static instances below. The CurrentState
    /// setter maps any value back onto one of them.
    /// </summary>
    public RopeState currentState = RopeState.Short;

    private SphereCollider basketCollider;

    [DoNotSerializePublic]
    public class RopeState : AExtendedEnum
    {
        /// <summary>
        /// Integer codes for the states. Each state stores its next state as one of these codes.
        /// </summary>
        public class Enum { public const int Unknown = -1, Short = 1, ShortWithBasket = 2, Extended = 3, ExtendedWithBasket = 4, ExtendedWithBasketAndBall = 5; }
        public static readonly RopeState Unknown                     = new RopeState(Enum.Unknown,                     Enum.Unknown                                        , "Unknown");
        /// <summary>
        /// Short uses "rope_idle" while idle, plays "rope_extension" on action and then becomes
        /// Extended.
        /// </summary>
        public static readonly RopeState Short                       = new RopeState(Enum.Short,                       Enum.Extended                                       , "rope_idle"                      , "rope_extension");
        public static readonly RopeState Extended                    = new RopeState(Enum.Extended,                    Enum.Short                                          , "rope_extension_idle"            , "rope_shorten"                                                       );
        public static readonly RopeState ShortWithBasket             = new RopeState(Enum.ShortWithBasket,             Enum.ExtendedWithBasket                             , "rope_basket_idle"               , "rope_basket_extension"                                              );
        public static readonly RopeState ExtendedWithBasket          = new RopeState(Enum.ExtendedWithBasket,          Enum.ShortWithBasket                                , "rope_basket_extension_idle(only rope)", "rope_basket_shorten"                                          );
        public static readonly RopeState ExtendedWithBasketAndBall   = new RopeState(Enum.ExtendedWithBasketAndBall,   Enum.ShortWithBasket                                , "rope_basket_shorten"            , "rope_basket_shorten_ball"                                           );
        
        private readonly string[] _animationsSequence;
        public string[] AnimationsSequence { get { return _animationsSequence; } }
        
        private readonly int _nextState;
        /// <summary>
        /// The next state is stored as a code and resolved here, so it does not depend on
        /// declaration order: Short's next state, Extended, is declared after Short. Unknown, and
        /// any unlisted code, resolves to Unknown.
        /// </summary>
        public RopeState NextState
        {
          get
          {
            switch (_nextState)
            {
              case Enum.Short: return Short;
              case Enum.Extended: return Extended;
              case Enum.ShortWithBasket: return ShortWithBasket;
              case Enum.ExtendedWithBasket: return ExtendedWithBasket;
              case Enum.ExtendedWithBasketAndBall: return ExtendedWithBasketAndBall;
              default: return Unknown;
            }
          }
        }
        public string IdleAnimation  { get { return Name; } }
        public int ZValue            { get { return Value; } }

        /// <summary>
        /// The trailing params array collects the transition animation names. Unknown passes none,
        /// so its sequence is empty.
        /// </summary>
        private RopeState(int value, int nextState = Enum.Unknown, string idleAnimation = "Unknown", params string[] onActionAnimationsSequence) : base(value, idleAnimation) 
        {
          _nextState = nextState;
          _animationsSequence = onActionAnimationsSequence;
        }

        public RopeState()
        {
        }
    }
    
    [SerializeThis]
    public RopeState CurrentState
    {
        get
        {
            return currentState;
        }
        // Maps the incoming Value onto the matching shared instance, so the field never holds a
        // separate copy. A value not listed in the switch leaves currentState unchanged.
        set
        {
            switch (value.Value)
            {
                case RopeState.Enum.Unknown: currentState = RopeState.Unknown; break;
                case RopeState.Enum.Short: currentState = RopeState.Short; break;
                case RopeState.Enum.ShortWithBasket: currentState = RopeState.ShortWithBasket; break;
                case RopeState.Enum.Extended: currentState = RopeState.Extended; break;
                case RopeState.Enum.ExtendedWithBasket: currentState = RopeState.ExtendedWithBasket; break;
                case RopeState.Enum.ExtendedWithBasketAndBall: currentState = RopeState.ExtendedWithBasketAndBall; break;
            }
        }
    }

    public void OnClick()
    {
        // Clicking the rope runs the same rotation sequence as clicking the handle.
        Globals.StartCoroutineWithCursorManagement(this, scene.items["Handle"].GetComponent<item_1_04FA_Handle>().StartRotationCoroutine());
    }

    public void OnLogic()
    {
    }

    public override void AwakeItem()
    {
    }

    public override void RegisterItem()
    {
        // The child "Collider" serves as the basket's collider. It stays off until
        // UseRopeSequenceCoroutine attaches the basket.
        basketCollider = transform.FindChild("Collider").GetComponent<SphereCollider>();
        basketCollider.enabled = false;

        // This clip event ends the scene once the ball has been taken.
        animations.AddEventCallback("add_inventory_ball", ExitWithBallSequence);

        onClick += OnClick;
    }

    public void StartScene(bool withBasket)
    {
        animations.SetStartPose();
        if( withBasket )
        {
            Globals.StartCoroutineWithCursorManagement(this, UseRopeSequenceCoroutine());
        }
        // Syncs the floating basket and the idle loop with the current state.
        manageFloatingBasket();
        animations.StartAnimation(currentState.IdleAnimation, true);
    }

    /// <summary>
    /// If the rope is extended, this first runs the full handle rotation, which calls StartRolling
    /// partway through. It then forces ShortWithBasket, resets the pose, loops that idle and turns
    /// on the basket collider.
    /// </summary>
    private IEnumerator UseRopeSequenceCoroutine()
    {
        if (currentState == RopeState.Extended)
        {
            yield return StartCoroutine(scene.items["Handle"].GetComponent<item_1_04FA_Handle>().StartRotationCoroutine());
            yield return null;
        }

        currentState = RopeState.ShortWithBasket;
        manageFloatingBasket();
        animations.SetStartPose();
        animations.StartAnimation(currentState.IdleAnimation, true);
        basketCollider.enabled = true;
    }

    public void StartRolling()
    {
        var ball = scene.items["Ball"].GetComponent<item_1_04FA_Ball>();

        // A catch is possible only in ExtendedWithBasket and only while the ball is visible.
        if ((currentState == RopeState.ExtendedWithBasket) && ball.IsItemVisible())
        {
            var rBasketPosition = helpers["BasketCenterHelper"].transform.position;
            var vBasketPosition = new Vector2(rBasketPosition.x, rBasketPosition.y);

            var vBallPosition = ball.getPosition();

            float distanceB2L = Vector2.Distance(vBasketPosition, vBallPosition);

            if (distanceB2L < basketRadius)
            {
                Vector3 target = helpers["BasketBallPositionHelper"].transform.position;
                // Passes this object and "catchBall", so the ball's arrival calls catchBall by
                // message. The return skips the rope animation.
                ball.MoveToPosition(target, gameObject, "catchBall");

                return;
            }
        }
        Globals.StartCoroutineWithCursorManagement(this, AnimationSequenceCoroutine());
    }

    private IEnumerator AnimationSequenceCoroutine()
    {
        animations.StopAnimations();

        // Plays each transition animation in turn and waits its full length. The sequence is read
        // from currentState on every iteration.
        for (int i = 0; i < currentState.AnimationsSequence.Length; ++i)
        {
            animations.StartAnimation(currentState.AnimationsSequence[i]);

            yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        }

        // For example, Short plays "rope_extension", becomes Extended and then loops
        // "rope_extension_idle".
        currentState = currentState.NextState;
        manageFloatingBasket();
        animations.StartAnimation(currentState.IdleAnimation, true);

        yield return null;
    }

    private IEnumerator ExitWithBallSequenceCoroutine()
    {
        yield return new WaitForSeconds(1);

        // Deserialization.
        var wellScene = (scene_1_04F_Well)scene;
        // Clears the well scene's flag, so the ball is not shown the next time the well opens.
        wellScene.startWithBall = false;
        
        // Marks the main subscene as entered with the ball before switching to it.
        GameSceneManager.mainScene.GetComponent<scene_1_04F_Main>().withBall = true;

        GameSceneManager.StartScene(GameSceneManager.mainScene, "reach_reverse");
        // Disables the well item in the main scene once the ball has been taken.
        GameSceneManager.mainScene.items["Well"].GetComponent<item_1_04F_Well>().Disable();
        yield return null;
    }

    private IEnumerator HideBallSequenceCoroutine()
    {
        // Set before the sequence starts, so "rope_basket_shorten_ball" plays and the rope ends in
        // ShortWithBasket.
        currentState = RopeState.ExtendedWithBasketAndBall;

        Globals.StartCoroutineWithCursorManagement(this, AnimationSequenceCoroutine());
        // The ball is hidden 0.1 s after the sequence starts rather than waiting for it to finish.
        yield return new WaitForSeconds(0.1f);
        var ball = scene.items["Ball"].GetComponent<item_1_04FA_Ball>();
        ball.HideAndDisable();
        yield return null;
    }

    public void manageFloatingBasket()
    {
        if (currentState == RopeState.ExtendedWithBasket)
        {
            // The basket is a sibling object named "FloatingBasket" under the rope's parent.
            transform.parent.FindChild("FloatingBasket").gameObject.SetActive(true);
        }
        else
        {
            transform.parent.FindChild("FloatingBasket").gameObject.SetActive(false);
        }
    }

    public void ExitWithBallSequence()
    {
        Globals.StartCoroutineWithCursorManagement(this, ExitWithBallSequenceCoroutine());
    }

    public void catchBall()
    {
        Globals.StartCoroutineWithCursorManagement(this, HideBallSequenceCoroutine());
    }
}
