/*
 * Drives a snowboard runner by passing touch and direction input to the player state on top of a
 * state stack. Each living fixed step it scores forward distance and sweeps the path moved since
 * the last step for skipped triggers and walls. It then runs the top state's fixed update and
 * clamps the sideways position. Ground probing pushes run or jump states, and public methods that
 * other objects call push fly, rocket, line-run and effector jumps. Most input and state-change
 * methods check one shared isDead flag. Initialize must run first because it builds the state
 * stack and finds the collider, animator, head text and particles the other methods use.
 */
using System;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using MiveVex;
using MiveVex.State;
using MovementEffects;
using TMPro;

public class SnowBoardPlayer : PlayableCharacter
{
    /// <summary>
    /// Grades for a landing, passed by LandingTrick to the skill info display; OPPS is 0 and the
    /// others follow as 1 to 3 in declaration order.
    /// </summary>
    public enum TrickType
    {
        OPPS = 0, GOOD, GREAT, PERFECT
    };

    #region VARIABLE
    //STATE STACK MANAGER
    MiveVex.State.StateStackManager _stateStackManager;

    public float distanceToTheGroundRaycastLength = 0.5f;

    public float onHitSameColorObstacle
    {
        get { return 10f; }
        protected set { onHitSameColorObstacle = value; }
    }

    [Space(10)]
    [Header("Upgradable Properties")]
    public float onPerfectLandingAddHealth = 12.5f;
    public float onHitNotSameColorObstacleDamage = -50f;

    [Space(10)]
    [Header("Running Motion Parameters")]
    public float turnSpeedPerFixedTime = 10f;

    [Header("S Running Motion Parameters")]
    [Space(10)]
    public float durationOfTurnCalibration = 0.5f;
    /// <summary>
    /// Minimum seconds between accepted direction flips in the Left, Right, Up and Down start
    /// handlers; a press inside this window still reaches the state but leaves IsRightMoving
    /// unchanged.
    /// </summary>
    public float delay = 0.1f;
    [HideInInspector]
    public float maxTurnInclinedAngleByUp = 60f;


    [Space(10)]
    [Header("Jump Motion Parameters")]
    public Transform rotateCenter;

    [HideInInspector]
    public float JumpMotionSpeed
    {
        get { return 5.5f; }
    }


    [Space(10)]
    [Header("Fly Motion Parameters")]
    public float flyMotionInertia = 0.1f;
    public float flyDuration = 4f;
    public float flyPrepareDuration = 0.5f;
    public float flyMaxZVelocityMagnification = 1.2f;
    public float maxFlyTurnInclinedAngleByForward = 5f;
    public float maxFlyTurnInclinedAngleByUp = 5f;
    public float durationOfFlyTurnCalibration = 1f;

    [HideInInspector]
    public GameObject jumpTrail;

    [Header("Rocket Motion Params")]
    [Space(10)]
    public float rocketSpeed = 4f;
    public float rocketDuration = 2.5f;
    public float rocketPrepareDuration = 0.2f;
    public float rocketYPosition = 8f;
    public float forwardForce = 20f;

    [Space(10)]
    public GameObject AlbatrossBody;
    public GameObject RocketBody;
    public GameObject BoardParentGO;
    public GameObject CharacterBody;

    public GameObject centerGO;

    public CharacterData characterData;
    public BoardData boardData;

    //Limits
    [Header("Limits")]
    [Space(10)]
    float minXPosition = -3.8f;
    float maxXPosition = 3.8f;

    public float MinXPosition
    {
        get { return minXPosition; }
    }

    public float MaxXPosition
    {
        get { return maxXPosition; }
    }

    public float maxZAxisSpeed = 10f;
    public float maxAddableVelocity = 20f;
    public float rightOnAddableVelocity = 1f;
    public float maxFlyVelocity = 11f;
    public float maxRocketVelocity = 20f;

    public float velocityMaintenanceFactor = 0.3f;
    public float velocityMaintenanceFactorInterval = 0.3f;
    public float accelFactor = 10f;

    /// <summary>
    /// Base value for calculatedMaxVelocity: character index 4 gets 10 and every other index gets
    /// 9.
    /// </summary>
    public float maxVelocity
    {
        get
        {
            if (characterData.index == 4)
            {
                return 10f;
            }
            return 9f;
        }
    }

    /// <summary>
    /// Value passed to ChangeToJump by ground probing. The fever status picks the base:
    /// NORMAL_FEVER and FLY_FEVER use maxAddableVelocity, and the others use maxVelocity. Combo
    /// then adds up to 4.5, or up to 3.5 for character index 4, with the full bonus reached at a
    /// combo of 30. Example: no fever, index 0, combo 15 gives 15/30 = 0.5, times 4.5 = 2.25, so 9
    /// + 2.25 = 11.25; combo 60 clamps to 1 and gives 13.5.
    /// </summary>
    public float calculatedMaxVelocity
    {
        get
        {
            float result;
            switch (FeverComponent.CurrentFeverStatus)
            {
                case FeverComponent.FeverType.NONE:
                    result = maxVelocity;
                    break;
                case FeverComponent.FeverType.NORMAL_FEVER:
                    result = maxAddableVelocity;
                    break;
                case FeverComponent.FeverType.FLY_FEVER:
                    result = maxAddableVelocity;
                    break;
                case FeverComponent.FeverType.RIGHT_ON_FEVER:
                    result = maxVelocity;
                    break;
                default:
                    result = maxVelocity;
                    break;
            }

            // Without a color component the combo bonus is skipped and the fever base is returned
            // unchanged.
            if (colorComponent != null)
            {
                float value = colorComponent.ComboValue / 30f;
                if (characterData.index == 4)
                {
                    value = Mathf.Clamp(value, 0f, 1f);
                    value = value * 3.5f;
                    result += value;
                }
                else
                {
                    value = Mathf.Clamp(value, 0f, 1f);
                    value = value * 4.5f;
                    result += value;
                }
            }

            return result;
        }
    }


    /// <summary>
    /// Returns the top of the state stack; only valid after Initialize has created the stack.
    /// </summary>
    public PlayerState CurrentState()
    {
        return _stateStackManager.CurrentState();

    }

    #region State Machine


    private float skinWidth = 0.2f;
    private float moveToPosibbleMinDistance = 0.35f;
    private float dontGoThroughCheckDelay = 0.1f;

    [Space(20)]
    [Header("Don't Go Through Params")]
    public bool debugDontgoThrough = false;


    public float groundCheckRadius = 0.42f;
    /// <summary>
    /// Set in Initialize from the collider's world-space bounds; extents.magnitude is the distance
    /// to a box corner, so a sphere of radius 0.5 at unit scale gives about 0.866 rather than 0.5.
    /// </summary>
    private float sphereColliderRadius;
    /// <summary>
    /// 1.1 times sphereColliderRadius; in the shown code it is used only in the debug log of the
    /// pullback point in DontGoThroughThings.
    /// </summary>
    private float partialExtent;
    /// <summary>
    /// Shared hit buffer for both sweeps in DontGoThroughThings. RaycastNonAlloc fills at most
    /// these 10 entries and drops further hits, and the buffer is cleared after each sweep.
    /// </summary>
    private RaycastHit[] hitInfos = new RaycastHit[10];
    private float lineRunEnterInterval = 0.1f;

    /// <summary>
    /// Length of the downward ground ray and radius of the overlap sphere, and also the gap
    /// DontGoThroughThings leaves in front of a solid hit; with the 0.866 example it is 0.866 + 0.1
    /// = 0.966.
    /// </summary>
    public float GroundCollisionCheckRadius
    {
        get { return sphereColliderRadius + 0.1f; }
    }


    //Player Dead?
    public bool isDead { get; private set; }

    /// <summary>
    /// Position at the end of the last physics step. DontGoThroughThings sweeps from here to the
    /// current position, and FixedUpdate compares its z with the current z to detect a newly
    /// crossed whole unit. Vector3.zero is treated as not yet recorded.
    /// </summary>
    private Vector3 previousPosition;

    [HideInInspector]
     public SphereCollider myCollider;

    [Space(20)]
    [Header("Debug")]
    public Transform raycastStart;
    public bool DebugSphere;


    /// <summary>
    /// Time of the last accepted direction flip; the input start handlers compare it against delay
    /// before changing IsRightMoving.
    /// </summary>
    private float lastChangeDirectionTime;  
    public float LastChangeDirectionTime
    {
        get { return lastChangeDirectionTime; }
    }

    #endregion
    #region Properties

    [Space(10)]
    [Header("How Long Left or Right On Going : Just Debug use")]
    public float leftOnGoingFactor;
    public float rightOnGoingFactor;

    /// <summary>
    /// Fixed time of the last accepted line-run entry; 0 means none yet, which lets the first entry
    /// through at once.
    /// </summary>
    private float lastLineRunEnterTime;
    private float _buttonFactor;
    /// <summary>
    /// Side pressed most recently; it picks which hold factor UpdateAllMecanimAnimators copies into
    /// _buttonFactor.
    /// </summary>
    private bool lastEnterDirectionIsRight;

    [Space(10)]
    [Header("Auto Z axis Force")]
    public bool hasForwardForce = false;

    public bool debugVelocity = true;

    //player head text
    private TextMeshPro playerHeadText;


    #region IR MOVE
    bool leftButtonOn;
    bool rightButtonOn;

    /// <summary>
    /// Side used for steering while Down is held: DownOngoing forwards RightOngoing when true and
    /// LeftOngoing when false. Left and Right starts set it, and Up and Down starts toggle it, all
    /// behind the delay gate.
    /// </summary>
    private bool isRightMove;
    public bool IsRightMoving
    {
        get
        {
            return isRightMove;
        }
        set
        {
            isRightMove = value;
        }
    }
    #endregion

    #region physics
    /// <summary>
    /// Player rigidbody proxy
    /// </summary>
    public RigidbodyInterface rigidbodyInterface { get { return _rigidbodyInterface; } }

    /// <summary>
    /// Is Player on the Ground? True or False?
    /// </summary>

    public bool isGround { get { return _grounded; } }

    /// <summary>
    /// Receives distance score updates from FixedUpdate; chosen in Awake.
    /// </summary>
    protected MiveVex.DataManagerBase dataManager;

    #endregion

    #region Flip Trick
    /// <summary>
    /// 한번의 공중 동작에서 몇 번의 동작을 수행했는지.
    /// </summary>
    public int FlipTrickCount { get; private set; }

    /// <summary>
    /// 한번의 공중 동작에서 획득한 점수
    /// </summary>
    public int FlipTrickScore { get; private set; }
    #endregion

    #region Component
    public FeverComponent feverComponent { get; private set; }
    public ColorPlayerComp colorComponent { get; private set; }
    public HealthBarComponent healthComponent { get; private set; }
    public PlayerEffectComp playerEffectComp { get; private set; }
    public CollectorComponent collectorComponent { get; private set; }
    #endregion

    #region Effect
    [HideInInspector]
    public ParticleSystem LeftSideSnowParticle;
    public ParticleSystem RightSideSnowParticle;

    #endregion
    #endregion
    #endregion
    #region Unity Override
    /// <summary>
    /// Uses the GameDataManager singleton when one exists, and otherwise falls back to the
    /// SceneTestGameDataManager instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        if (Singleton<GameDataManager>.IsExist())
        {
            dataManager = GameDataManager.Instance;
        }
        else
        {
            dataManager = SceneTestGameDataManager.Instance;
        }
    }

    /// <summary>
    /// Counts one trick in the current airborne sequence, adds its score, shows the coin animation
    /// with the trick name, and returns the running count; the color argument is not read.
    /// </summary>
    public int FlipTrick(int trickScore, string trickName, Color? color = null)
    {
        FlipTrickCount++;
        FlipTrickScore += trickScore;
        Singleton<CoinCollectEffect>.Instance.ShowFlipCoinAnimation(trickScore, trickName);
        return FlipTrickCount;
    }

    /// <summary>
    /// Only a rightOn landing counts as a trick and adds to the totals. Skill info is shown on
    /// every call, and the coin animation only when landingScore is positive. The returned count
    /// stays unchanged when rightOn is false.
    /// </summary>
    public int LandingTrick(int landingScore, TrickType trickType, bool rightOn, Color? color = null)
    {
        if (rightOn)
        {
            FlipTrickCount++;
            FlipTrickScore += landingScore;
        }
        Singleton<InGameUICanvasComp>.Instance.ShowSkillInfo(trickType);
        if (landingScore > 0)
            Singleton<CoinCollectEffect>.Instance.ShowFlipCoinAnimation(landingScore, null);

        return FlipTrickCount;
    }

    /// <summary>
    /// Sets the head text, yellow when no color is given, and restarts the one-second show and hide
    /// animation. A running animation is killed first so two coroutines never scale the text at the
    /// same time.
    /// </summary>
    public void ShowHeadText(string text, Color? color = null)
    {
        playerHeadText.text = text;

        if (color == null) playerHeadText.color = Color.yellow;
        else
        {
            playerHeadText.color = color.Value;
        }
        if (_handlerHeadTextCo.IsRunning == true)
        {
            Timing.KillCoroutines(_handlerHeadTextCo);
        }
        _handlerHeadTextCo = Timing.RunCoroutine(ShowHeadTextUI(1f), "HeadTextUI");
    }

    private MovementEffects.CoroutineHandle _handlerHeadTextCo;

    /// <summary>
    /// Coins shown during the current head text animation; ShowCoinText adds to it while the
    /// animation runs, and ShowHeadTextUI resets it to 0 when the animation ends.
    /// </summary>
    private int prevEarnCoinAmount;

    /// <summary>
    /// Pickups within one animation add up: 3 coins and then 2 coins before the first animation
    /// ends shows "+ 5", and the one-second animation restarts. Sprite index 5 is used when isCoin
    /// is true, and 6 otherwise.
    /// </summary>
    public void ShowCoinText(int coin, bool isCoin = true)
    {
        playerHeadText.color = Color.yellow;

        if (_handlerHeadTextCo.IsRunning == true)
        {
            var earnCoin = prevEarnCoinAmount + coin;
            playerHeadText.text = string.Format("+ {0} <sprite={1}>", earnCoin, isCoin == true ? 5 : 6);
            prevEarnCoinAmount = earnCoin;
            Timing.KillCoroutines(_handlerHeadTextCo);
        }
        else
        {
            playerHeadText.text = string.Format("+ {0} <sprite={1}>", coin, isCoin == true ? 5 : 6);
            prevEarnCoinAmount = coin;
        }

        _handlerHeadTextCo = Timing.RunCoroutine(ShowHeadTextUI(1f), "HeadTextUI");
    }

    /// <summary>
    /// Runs over showTime seconds of frame time. The first half eases the scale toward 1 with
    /// easeOutBack, and the second half shrinks it from 1 to 0 with easeInBack. Example with
    /// showTime 1: at t = 0.25 the grow input is 0.5, and at t = 0.75 the shrink input is 0.5.
    /// Afterwards the text is forced to zero scale, hidden, and the coin sum is reset.
    /// </summary>
    private IEnumerator<float> ShowHeadTextUI(float showTime)
    {
        playerHeadText.gameObject.SetActive(true);
        for (float t = 0f; t < showTime; t += Time.deltaTime)
        {
            if (t <= showTime / 2f)
            {
                playerHeadText.transform.localScale = Vector3.Lerp(playerHeadText.transform.localScale, 
                    new Vector3(1, 1, 1), LeanTween.easeOutBack(0f, 1f, t / (showTime / 2f), 1f));
            }
            else
            {
                playerHeadText.transform.localScale = Vector3.Lerp(new Vector3(1, 1, 1),
                     Vector3.zero, LeanTween.easeInBack(0f, 1f, (t - showTime / 2f) / (showTime / 2f), 1f));
            }
            
            yield return Timing.WaitForOneFrame;
        }

        playerHeadText.transform.localScale = Vector3.zero;
        playerHeadText.gameObject.SetActive(false);

        prevEarnCoinAmount = 0;
    }


    /// <summary>
    /// Must run before the state and physics callbacks. It takes the animator from CharacterBody,
    /// the optional components, the "Velocity Text" child and the effect children by path, and
    /// those child paths must exist or the lookups throw. It starts the body at 5 units/s along z,
    /// measures the collider and builds the state stack with a FreeRunState.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        
        _animator = CharacterBody.GetComponent<Animator>();

        _distanceToTheGroundRaycastLength = distanceToTheGroundRaycastLength;

        feverComponent = GetComponent<FeverComponent>();
        colorComponent = GetComponent<ColorPlayerComp>();
        healthComponent = GetComponent<HealthBarComponent>();
        playerEffectComp = GetComponent<PlayerEffectComp>();
        collectorComponent = GetComponent<CollectorComponent>();

        playerHeadText = this.transform.Find("Velocity Text").GetComponent<TextMeshPro>();

        if (healthComponent != null)
        {
            healthComponent.Init();
        }

        // Starting the flip timer now means a direction press within delay of startup does not
        // flip IsRightMoving.
        lastChangeDirectionTime = Time.time;
        _rigidbodyInterface.Velocity = new Vector3(0, 0, 5f);
        myCollider = GetComponent<SphereCollider>();
        // Seeds the sweep start so the first DontGoThroughThings call has a point to sweep from.
        previousPosition = rigidbodyInterface.position;

        sphereColliderRadius = myCollider.bounds.extents.magnitude;
        partialExtent = sphereColliderRadius * 1.1f;

        jumpTrail = transform.Find("Model Parent/Effect/Jump trail").gameObject;
        LeftSideSnowParticle = transform.Find("Model Parent/Effect/Drift_left/Drift_Particle").GetComponent<ParticleSystem>();
        RightSideSnowParticle = transform.Find("Model Parent/Effect/Drift_right/Drift_Particle").GetComponent<ParticleSystem>();

        _stateStackManager = new StateStackManager(new FreeRunState(this));

        FlipTrickCount = 0;
        FlipTrickScore = 0;

        playerHeadText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets health and color and replaces the state stack with a new FreeRunState.
    /// previousPosition is set to the current spot so the next sweep and distance check do not span
    /// the move from the old position.
    /// </summary>
    public override void StartChapter()
    {
        previousPosition = this.transform.position;
        healthComponent.Restart();
        colorComponent.OnLive();
        _stateStackManager.Init(new FreeRunState(this));
        isDead = false;
    }

    /// <summary>
    /// Same reset as StartChapter, plus a right-on fever started with an argument of 2.
    /// </summary>
    public override void Revive()
    {
        previousPosition = this.transform.position;
        feverComponent.StartRightOnFever(2);
        healthComponent.Restart();
        colorComponent.OnLive();
        _stateStackManager.Init(new FreeRunState(this));
        isDead = false;
    }

    /// <summary>
    /// Skips all base per-frame logic once dead.
    /// </summary>
    protected override void Update()
    {
        if (isDead == true)
        {
            return;
        }

        base.Update();
    }

    // GUI calls work only inside OnGUI.
    void OnGUI()
    {
        if (debugVelocity)
        {
            GUIStyle st = new GUIStyle();
            st.normal.textColor = Color.white;
            st.fontSize = 20;

            GUI.Label(new Rect(10, Screen.height - 30, 300, 50), "Current Velocity : " + _rigidbodyInterface.Velocity.magnitude.ToString(), st);
        }
    }

    /// <summary>
    /// Holding a button pins its factor at 1. After release the factor moves 5 times fixedDeltaTime
    /// of the way to 0 on each call, so with a 0.02 s fixed step it keeps 90% per step: 1, then
    /// 0.9, then 0.81.
    /// </summary>
    protected virtual void UpdateDirectionFactor()
    {
        if (leftButtonOn)
            leftOnGoingFactor = 1;
        else
            leftOnGoingFactor = Mathf.Lerp(leftOnGoingFactor, 0, Time.fixedDeltaTime * 5f);

        if (rightButtonOn)
            rightOnGoingFactor = 1;
        else
            rightOnGoingFactor = Mathf.Lerp(rightOnGoingFactor, 0, Time.fixedDeltaTime * 5f);
    }

    /// <summary>
    /// Eases the animator's "Direction" float toward the absolute horizontal axis times 10, clamped
    /// to 0..1. An axis of 0.05 or more targets 1, and 0.03 targets 0.3. Each call closes only
    /// fixedDeltaTime of the gap, so the blend changes slowly.
    /// </summary>
    protected override void UpdateAllMecanimAnimators()
    {
        if (lastEnterDirectionIsRight)
        {
            _buttonFactor = rightOnGoingFactor;
        }
        else
        {
            _buttonFactor = leftOnGoingFactor;
        }

       
        float direction = 0f;
        direction = Mathf.Lerp(_animator.GetFloat("Direction"),
            Mathf.Clamp(Mathf.Abs(FreeRunState.CalcuratedHorizontalAxis) * 10f, 0f, 1f), Time.fixedDeltaTime);

        MMAnimator.UpdateAnimatorFloat(_animator, "Direction", direction);
    }

    /// <summary>
    /// Casts a ray along the path moved since the last step, ignoring the "player" layer, to catch
    /// what fast movement skipped. Trigger colliders on that path receive OnTriggerEnter by
    /// message. A solid hit snaps the player back along the path, to GroundCollisionCheckRadius
    /// short of the hit point, with the body made kinematic.
    /// </summary>
    protected void DontGoThroughThings()
    {
        // Clears the kinematic mode that a snap-back on the previous call may have set, so physics
        // moves the body again.
        if (rigidbodyInterface.InternalRigidBody.isKinematic == true)
        {
            rigidbodyInterface.InternalRigidBody.isKinematic = false;
        }

        PlayerState s = CurrentState();
        // Fly and rocket only refresh the previous point, so the next sweep after them starts from
        // where they left the player.
        if (s is FlyState || s is RocketState) //Dont Stop this routine when flying and rocket.
        {
            previousPosition = transform.position;
            return;
        }

        // Zero means not yet recorded: store the position and skip this sweep.
        if(previousPosition == Vector3.zero)
        {
            previousPosition = transform.position;
            return;
        }


        // At 10 units/s of z speed or more, triggers on the path get OnTriggerEnter by message;
        // with a 0.02 s step that is 0.2 units or more per step.
        if (Mathf.Abs(rigidbodyInterface.Velocity.z) >= 10)
        {
            Vector3 movementThisStep = transform.position - previousPosition;
            float movementMagnitude = movementThisStep.magnitude;

            int resultCount = Physics.RaycastNonAlloc(previousPosition, movementThisStep, hitInfos, movementMagnitude, ~(1 << LayerMask.NameToLayer("player")));
            for (int i = 0; i < resultCount; i++)
            {
                if (hitInfos[i].collider != null && hitInfos[i].collider.isTrigger == true)
                {
                    if (debugDontgoThrough == true)
                    {
                        Debug.Log(hitInfos[i].point + " => Passing by Trigger : Z velocity detected");
                    }

                    hitInfos[i].collider.SendMessage("OnTriggerEnter", this.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
                }
            }
            // Clears this sweep's hits before the second sweep reuses the buffer.
            Array.Clear(hitInfos, 0, hitInfos.Length);
        }

        if (Mathf.Abs(rigidbodyInterface.Velocity.y) >= 0)
        {
            Vector3 movementThisStep = transform.position - previousPosition;

            // Movement under 0.1 units (0.01 squared) skips the sweep and only records the new
            // position.
            if (movementThisStep.sqrMagnitude <= 0.01f)
            {
                previousPosition = transform.position;
                return;
            }

            float movementMagnitude = movementThisStep.magnitude;
            int resultCount = Physics.RaycastNonAlloc(previousPosition, movementThisStep, hitInfos, movementMagnitude, ~(1 << LayerMask.NameToLayer("player")));
            for (int i = 0; i < resultCount; i++)
            {
                if (hitInfos[i].collider != null)
                {
                    if (hitInfos[i].collider.isTrigger == true)
                    {
                        if (debugDontgoThrough == true)
                        {
                            Debug.Log(hitInfos[i].point + " => Passing by Trigger : Y velocity detected");
                        }

                        hitInfos[i].collider.SendMessage("OnTriggerEnter", this.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {
                        

                        if (debugDontgoThrough == true)
                        {
                            Debug.Log("Dont Go Through Detected!");
                            Debug.Log(transform.position + " => " + (hitInfos[i].point - (movementThisStep / movementMagnitude) * partialExtent));
                        }

                        // The snap is skipped when the previous point already lay inside the hit
                        // collider's bounds.
                        if (hitInfos[i].collider.bounds.Contains(previousPosition) == false)
                        {
                            rigidbodyInterface.IsKinematic(true);
                            // Example: a 1 unit step along +z with a 0.966 radius and a hit at z =
                            // 10 places the player at about z = 9.034.
                            transform.position = hitInfos[i].point - (movementThisStep / movementMagnitude) * GroundCollisionCheckRadius;
                            rigidbodyInterface.InternalRigidBody.WakeUp();
                        }
                    }
                }
            }
            Array.Clear(hitInfos, 0, hitInfos.Length);
        }
        
        // Recorded last so the next call and FixedUpdate's distance scoring see where this step
        // ended.
        previousPosition = transform.position;
    }

    /// <summary>
    /// Order matters. Distance scoring reads previousPosition before DontGoThroughThings overwrites
    /// it, and the sweep runs before the top state's update. The sideways clamp runs after that
    /// update, so the state's movement is corrected in the same step.
    /// </summary>
    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (isDead == true)
        {
            // Dead branch: velocity lerps toward zero by 2 times fixedDeltaTime per step. The body
            // turns to face -z with its up axis matching the ground normal found within 5 units
            // below, and a zero normal falls back to world up. The model's parent rotation eases
            // back to identity.
            Vector3 velocity = Vector3.Lerp(_rigidbodyInterface.Velocity, Vector3.zero, Time.fixedDeltaTime * 2f);
            _rigidbodyInterface.Velocity = velocity;

            RaycastHit hit = MMDebug.Raycast3D(raycastStart.transform.position, -Vector3.up,
                5f, ~(1 << LayerMask.NameToLayer("player")), Color.green, true);

            Quaternion targetRotation;
            if(hit.normal == Vector3.zero)
            {
                targetRotation = Quaternion.LookRotation(-Vector3.forward, Vector3.up);
            }
            else
            {
                targetRotation = Quaternion.LookRotation(-Vector3.forward, hit.normal);
            }
            Quaternion rotation = Quaternion.Lerp(this.transform.rotation, targetRotation, Time.fixedDeltaTime * 2f);
            rigidbodyInterface.InternalRigidBody.MoveRotation(rotation);

            CharacterBody.transform.parent.localRotation = Quaternion.Lerp(CharacterBody.transform.parent.localRotation,
                 Quaternion.identity, Time.fixedDeltaTime * 2f);
            return;
        }

        var nextZPos = transform.position.z;
        // Scores once per whole unit of z crossed: a previous z of 12.8 and a current z of 13.1
        // floor to 12 and 13, so the score becomes 13.
        if(Mathf.FloorToInt(previousPosition.z) < Mathf.FloorToInt(nextZPos))
        {
            Singleton<InGameUICanvasComp>.Instance.UpdateScore((int)nextZPos);
            dataManager.UpdateScore((int)nextZPos);
        }

        DontGoThroughThings();

        UpdateDirectionFactor();

        PlayerState currentState = _stateStackManager.CurrentState();

        // A finished first fly is popped and replaced by a jump with YAxis rotation. Any other
        // finished state is popped, and the state beneath runs this step.
        if (currentState.isStateEnd() == true)
        {
            if (currentState is FlyState && ((FlyState)currentState).IsFirstFly == true)
            {
                _stateStackManager.ExitCurrentState();
                _stateStackManager.ChangeToJump(this, Vector3.zero, null,
                    true, 0.2f, false, JumpState.JumpRotateType.YAxis);
            }
            else
            {
                _stateStackManager.ExitCurrentState();
                currentState = _stateStackManager.CurrentState();
            }
        }

        currentState.FixedUpdate();


        if (transform.position.x < minXPosition)
        {
            _rigidbodyInterface.MovePosition(new Vector3(minXPosition, transform.position.y, transform.position.z));
        }
        if (transform.position.x > maxXPosition)
        {
            _rigidbodyInterface.MovePosition(new Vector3(maxXPosition, transform.position.y, transform.position.z));
        }

        // Forward push runs after the clamp, so it adds to velocity without changing this step's
        // corrected position.
        if(hasForwardForce == true)
        {
            _rigidbodyInterface.AddForce(Vector3.forward * forwardForce, ForceMode.Force);
        }
    }

    /// <summary>
    /// Adds a health check to the base conditions: health at zero or below asks LevelManager to
    /// kill this character.
    /// </summary>
    protected override void CheckDeathConditions()
    {
        base.CheckDeathConditions();

        if (healthComponent != null && healthComponent.GetCurrentHealth() <= 0)
        {
            Singleton<LevelManager>.Instance.KillCharacter(this, false);
        }
    }


    /// <summary>
    /// Ground normal from the last ray hit; zero after a steep change, which makes the next
    /// steep-angle test pass.
    /// </summary>
    private Vector3 prevGroundNormal;
    private Collider[] groundCheckCollider = new Collider[10];
    /// <summary>
    /// Determines is there a ground in the minimum ray length,
    /// </summary>
    protected override void ComputeDistanceToTheGround()
    {
        // Three probes pick run or jump on each call. First, a ray along -transform.up within
        // GroundCollisionCheckRadius on the Ground layer means grounded. The exception is a normal
        // that turned more than 70 degrees from the previous one, which starts a YAxis jump
        // instead.
        RaycastHit hitInfo;

        if(Physics.Raycast(raycastStart.transform.position, -transform.up, out hitInfo, GroundCollisionCheckRadius,
            1 << LayerMask.NameToLayer("Ground")))
        {
            if(prevGroundNormal != Vector3.zero && Vector3.Angle(prevGroundNormal, hitInfo.normal) > 70f)
            {
                _grounded = false;
                _stateStackManager.ChangeToJump(this, Vector3.zero, calculatedMaxVelocity,
                    true, 0.2f, false, JumpState.JumpRotateType.YAxis);
                prevGroundNormal = Vector3.zero;
                return;
            }

            _grounded = true;
            _stateStackManager.ChangeToRun(this);
            prevGroundNormal = hitInfo.normal;
            return;
        }

        // With no ray hit, an overlap sphere looks for ground beside or above the ray start.
        int colliderCount =
            Physics.OverlapSphereNonAlloc(raycastStart.transform.position, GroundCollisionCheckRadius, groundCheckCollider,
                1 << LayerMask.NameToLayer("Ground"));

        if(colliderCount > 0)
        {
            bool isUpside = false;
            for(int i = 0; i < colliderCount; i++)
            {
                // Ground whose closest point lies above the ray start starts an XAxis jump, and
                // ground only at or below the ray start counts as grounded.
                if(groundCheckCollider[i].ClosestPoint(raycastStart.transform.position).y >
                    raycastStart.transform.position.y)
                {
                    isUpside = true;
                }
            }

            if (isUpside)
            {
                _grounded = false;
                _stateStackManager.ChangeToJump(this, Vector3.zero, calculatedMaxVelocity,
                    true, 0.2f , false, JumpState.JumpRotateType.XAxis);
            }
            else
            {
                _grounded = true;
                _stateStackManager.ChangeToRun(this);
            }
            Array.Clear(groundCheckCollider, 0, groundCheckCollider.Length);
        }
        else
        {
            // Nothing nearby means airborne. A last normal more than 70 degrees from world up
            // picks YAxis rotation, and any other case picks XAxis.
            _grounded = false;
            if(Vector3.Angle(prevGroundNormal, Vector3.up) > 70f)
            {
                _stateStackManager.ChangeToJump(this, Vector3.zero, calculatedMaxVelocity,
                    true, 0.2f, false, JumpState.JumpRotateType.YAxis);
                return;
            }
            _stateStackManager.ChangeToJump(this, Vector3.zero, calculatedMaxVelocity,
                true, 0.2f, false, JumpState.JumpRotateType.XAxis);
        }
    }

    #endregion

    #region control motion

    public override void FeverButtonDown()
    {
        if (feverComponent != null)
        {
            feverComponent.StartFever();
        }
    }

    /// <summary>
    /// A left press always reaches the state, but it sets IsRightMoving to false only if more than
    /// delay has passed since the last accepted flip. Example with delay 0.1: a right press at 2.00
    /// and a left press at 2.05 leave IsRightMoving true.
    /// </summary>
    public override void LeftStart()
    {
        if (isDead == true)
        {
            return;
        }

        lastEnterDirectionIsRight = false;

        _stateStackManager.CurrentState().LeftStart();

        if (Time.time - lastChangeDirectionTime > delay)
        {
            lastChangeDirectionTime = Time.time;
            isRightMove = false;
        }
    }

    public override void LeftOngoing()
    {
        if (isDead == true)
        {
            return;
        }
        // The held flag is set even past the left bound, so the hold factor stays at 1 while input
        // is no longer forwarded.
        leftButtonOn = true;
        if (transform.position.x < minXPosition)
        {
            return;
        }

        _stateStackManager.CurrentState().LeftOngoing();
    }

    public override void LeftEnd()
    {
        if (isDead == true)
        {
            return;
        }

        leftButtonOn = false;
        _stateStackManager.CurrentState().LeftEnd();
    }

    public override void RightStart()
    {
        if (isDead == true)
        {
            return;
        }

        lastEnterDirectionIsRight = true;

        _stateStackManager.CurrentState().RightStart();

        if (Time.time - lastChangeDirectionTime > delay)
        {
            lastChangeDirectionTime = Time.time;
            isRightMove = true;
        }
    }

    public override void RightOngoing()
    {
        if (isDead == true)
        {
            return;
        }
        // Mirrors LeftOngoing: the held flag is set even past the right bound, where input stops
        // reaching the state.
        rightButtonOn = true;
        if (transform.position.x > maxXPosition)
        {
            return;
        }
        _stateStackManager.CurrentState().RightOngoing();

    }

    public override void RightEnd()
    {
        if (isDead == true)
        {
            return;
        }

        rightButtonOn = false;
        _stateStackManager.CurrentState().RightEnd();
    }

    /// <summary>
    /// Up and Down presses toggle the side that DownOngoing steers toward, behind the same delay
    /// gate.
    /// </summary>
    public override void UpStart()
    {
        if (isDead == true)
        {
            return;
        }

        _stateStackManager.CurrentState().UpStart();

        if (Time.time - lastChangeDirectionTime > delay)
        {
            lastChangeDirectionTime = Time.time;
            isRightMove = !isRightMove;
        }
    }

    public override void UpOngoing()
    {
        if (isDead == true)
        {
            return;
        }

        _stateStackManager.CurrentState().UpOngoing();
    }

    public override void UpEnd()
    {
        if (isDead == true)
        {
            return;
        }

        _stateStackManager.CurrentState().UpEnd();
    }

    public override void DownStart()
    {
        if (isDead == true)
        {
            return;
        }

        _stateStackManager.CurrentState().DownStart();

        if (Time.time - lastChangeDirectionTime > delay)
        {
            lastChangeDirectionTime = Time.time;
            isRightMove = !isRightMove;
        }
    }

    /// <summary>
    /// Forwards DownOngoing and then steers toward the current side on each call, so holding Down
    /// keeps turning one way until a new press flips it.
    /// </summary>
    public override void DownOngoing()
    {
        if (isDead == true)
        {
            return;
        }

        _stateStackManager.CurrentState().DownOngoing();
        if(isRightMove == true)
        {
            _stateStackManager.CurrentState().RightOngoing();
        }
        else
        {
            _stateStackManager.CurrentState().LeftOngoing();
        }
    }

    public override void DownEnd()
    {
        if (isDead == true)
        {
            return;
        }
        _stateStackManager.CurrentState().DownEnd();
    }

    public override void OnTouchStart()
    {
        if (isDead == true)
        {
            return;
        }

        _stateStackManager.CurrentState().OnTouchStart();
    }

    public override void OnTouchEnd()
    {
        if (isDead == true)
        {
            return;
        }

        _stateStackManager.CurrentState().OnTouchEnd();
    }

    public void OnFlyAnimation()
    {
        if (isDead == true)
            return;

        MMAnimator.SetAnimatorTrigger(_animator, "Fly");
    }

    public void OnRocketAnimation()
    {
        if (isDead == true)
            return;

        MMAnimator.SetAnimatorTrigger(_animator, "Rocket");
    }

    public void OnFlyCenterAnimation()
    {
        if (isDead == true)
            return;

        MMAnimator.SetAnimatorTrigger(_animator, "Fly In Center");
    }

    public void OnRunAnimation()
    {
        if (isDead == true)
            return;

        MMAnimator.SetAnimatorTrigger(_animator, "Run");
    }

    /// <summary>
    /// Picks one of four jump triggers at random; the integer Random.Range excludes 4, which gives
    /// values 0 to 3.
    /// </summary>
    public void OnJumpAnimation()
    {
        if (isDead == true)
            return;

        switch (UnityEngine.Random.Range(0, 4))
        {
            case 0:
                MMAnimator.SetAnimatorTrigger(_animator, "Jump");
                break;
            case 1:
                MMAnimator.SetAnimatorTrigger(_animator, "Jump2");
                break;
            case 2:
                MMAnimator.SetAnimatorTrigger(_animator, "Jump3");
                break;
            case 3:
                MMAnimator.SetAnimatorTrigger(_animator, "Jump4");
                break;
        }
    }

    /// <summary>
    /// Queues another random jump only when the current state on animator layer 0 has played at
    /// least 98% of its length.
    /// </summary>
    public void OnJumpAnimationCheckAndNextPlay()
    {
        if (isDead == true)
            return;

        if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.98f)
        {
            switch (UnityEngine.Random.Range(0, 4))
            {
                case 0:
                    MMAnimator.SetAnimatorTrigger(_animator, "Jump");
                    break;
                case 1:
                    MMAnimator.SetAnimatorTrigger(_animator, "Jump2");
                    break;
                case 2:
                    MMAnimator.SetAnimatorTrigger(_animator, "Jump3");
                    break;
                case 3:
                    MMAnimator.SetAnimatorTrigger(_animator, "Jump4");
                    break;
            }
        }
    }

    public void OnLineRunAnimation()
    {
        if (isDead == true)
            return;

        MMAnimator.SetAnimatorTrigger(_animator, "LineRun");
    }


    public void OnAcrobaticLeftAnimation()
    {
        if (isDead == true)
            return;

        MMAnimator.SetAnimatorTrigger(_animator, "Acrobatic Left");
    }


    public void OnAcrobaticRightAnimation()
    {
        if (isDead == true)
            return;

        MMAnimator.SetAnimatorTrigger(_animator, "Acrobatic Right");
    }

    public void OnAcrobaticUpAnimation()
    {
        if (isDead == true)
            return;

        MMAnimator.SetAnimatorTrigger(_animator, "Acrobatic Up");
    }

    public void OnAcrobaticDownAnimation()
    {
        if (isDead == true)
            return;

        MMAnimator.SetAnimatorTrigger(_animator, "Acrobatic Down");
    }


    /// <summary>
    /// Reacts only in FreeRunState. A same-color hit picks one of two hit animations at random and
    /// notifies the state, and any other color plays "Hitted".
    /// </summary>
    public void OnHittedByColorObstacle(bool isSameColor)
    {
        if (isDead == true)
            return;

        var state = CurrentState();
        if (state is FreeRunState)
        {
            if (isSameColor == true)
            {
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    MMAnimator.SetAnimatorTrigger(_animator, "Same Color Hitted");
                }
                else
                {
                    MMAnimator.SetAnimatorTrigger(_animator, "Same Color Hitted 2");
                }
                ((FreeRunState)state).OnSameColorHitted();
            }
            else
                MMAnimator.SetAnimatorTrigger(_animator, "Hitted");
        }
    }


    /// <summary>
    /// Shakes the camera and plays the hit animation, with no isDead check.
    /// </summary>
    public void OnOppsLandingAnimation()
    {
        CameraBehavior.Instance.Shake(new Vector3(0.2f, 0.5f, 1f));
        MMAnimator.SetAnimatorTrigger(_animator, "Hitted");
    }

    /// <summary>
    /// When Player is Colliding with somehting
    /// </summary>
    /// <param name="collidingObject"></param>
    protected override void TriggerEnter(GameObject collidingObject)
    {
        // Neon obstacles cost health only when a health component exists, and a line-run layer
        // object hands its transform to OnLineRunEnter. These checks are independent, so one
        // object can trigger several of them.
        if (collidingObject.CompareTag("NeonObstacles"))
        {
            if (healthComponent != null)
            {
                healthComponent.OnHitNotSameColorObstacle();
            }
        }
        else if (collidingObject.CompareTag("DeadObstacle"))
        {
            healthComponent.OnHitDeadObstacle();
        }

        if (collidingObject.layer == LayerMask.NameToLayer("Line Run"))
        {
            OnLineRunEnter(collidingObject.transform);
        }

        // At the finish an ongoing fly becomes the last fly. In any other case the stack returns
        // to its initial state and a 10-second last fly starts.
        if (collidingObject.CompareTag("Game Finish") && isDead == false)
        {
            Singleton<LevelManager>.Instance.GameFinish();

            if (CurrentState() is FlyState)
            {
                (CurrentState() as FlyState).SetLastFly();
            }
            else
            {
                _stateStackManager.GoBackInitialState();
                StartFly(10f, false, true);
            }
        }

        // In tutorial levels each section object reports its index and the rigidbody to the
        // tutorial manager.
        if (Singleton<LevelManager>.Instance.IsTutorial && collidingObject.CompareTag("Tutorial Section"))
        {
            var tutorialLevel = collidingObject.GetComponent<TutorialLevel>();
            Singleton<TutorialManager>.Instance.OnTriggerLevel(tutorialLevel.index, rigidbodyInterface);
        }
    }

    public void PlayDancing()
    {
        MMAnimator.SetAnimatorTrigger(_animator, "UI Dancing");
    }

    /// <summary>
    /// Pops states until FreeRunState is on top, so death plays out from the run state. It then
    /// marks the player dead, clears color and fever, stops the drift particles, and plays the
    /// death animation and sound.
    /// </summary>
    public override void Die()
    {
        while (!(CurrentState() is FreeRunState))
        {
            _stateStackManager.ExitCurrentState();
        }

        isDead = true;
        colorComponent.OnDead();
        feverComponent.InitFeverGuageAmount();

        LeftSideSnowParticle.Stop();
        RightSideSnowParticle.Stop();

        MMAnimator.SetAnimatorTrigger(_animator, "Die");
        Singleton<SoundManager>.Instance.PlaySoundOneTime(Singleton<SoundManager>.Instance.Die, transform.position);
        if (CurrentState() is FreeRunState)
        {
            (CurrentState() as FreeRunState).StopSounds();
        }
    }

    /// <summary>
    /// Same as Die, with the base out-of-bound handling first and the camera switched to IDLE.
    /// </summary>
    public override void OutOfBoundDie()
    {
        base.OutOfBoundDie();

        while (!(CurrentState() is FreeRunState))
        {
            _stateStackManager.ExitCurrentState();
        }

        isDead = true;
        colorComponent.OnDead();
        feverComponent.InitFeverGuageAmount();

        LeftSideSnowParticle.Stop();
        RightSideSnowParticle.Stop();

        CameraBehavior.Instance.ChangeState(CameraBehavior.CameraState.IDLE);

        MMAnimator.SetAnimatorTrigger(_animator, "Die");
        Singleton<SoundManager>.Instance.PlaySoundOneTime(Singleton<SoundManager>.Instance.Die, transform.position);
        if (CurrentState() is FreeRunState)
        {
            (CurrentState() as FreeRunState).StopSounds();
        }
    }

    /// <summary>
    /// Starts fly fever for the given number of seconds and pushes a fly state; the overload below
    /// uses flyDuration instead.
    /// </summary>
    public void StartFly(float durationTime,  bool isFirstFly = false, bool isLastFly = false)
    {
        if (isDead == true)
        {
            return;
        }

        feverComponent.StartFlyFever(durationTime);
        _stateStackManager.ChangeToFly(this, isFirstFly: isFirstFly, isLastFly: isLastFly);
    }

    public void StartFly( bool isFirstFly = false, bool isLastFly = false)
    {
        if (isDead == true)
        {
            return;
        }

        feverComponent.StartFlyFever(flyDuration);
        _stateStackManager.ChangeToFly(this, isFirstFly: isFirstFly, isLastFly: isLastFly);
    }

    /// <summary>
    /// Center fly also uses flyDuration for its fever.
    /// </summary>
    public void StartCenterFly()
    {
        if (isDead == true)
        {
            return;
        }

        feverComponent.StartFlyFever(flyDuration);
        _stateStackManager.ChangeToCenterFly(this);
    }

    /// <summary>
    /// Rocket fever lasts rocketDuration, and 0.2 is passed on to ChangeToRocket.
    /// </summary>
    public void StartRocket()
    {
        if (isDead == true)
        {
            return;
        }

        feverComponent.StartFlyFever(rocketDuration);
        _stateStackManager.ChangeToRocket(this, 0.2f);
    }

    /// <summary>
    /// Pushes a jump with the given velocity from an area effector; by default it keeps x velocity
    /// fixed, is not acrobatic and rotates on the X axis.
    /// </summary>
    public void JumpByAreaEffector(Vector3 jumpVelocity, bool fixXVelocity = true, 
        bool isAcrobatic = false, JumpState.JumpRotateType jumpRotateType = JumpState.JumpRotateType.XAxis)
    {
        if (isDead == true)
        {
            return;
        }

        _stateStackManager.ChangeToJumpByEffector(this, jumpVelocity, fixXVelocity: fixXVelocity, isAcrobatic : isAcrobatic,
            jumpRotateType: jumpRotateType);
    }

    /// <summary>
    /// Allows one entry per lineRunEnterInterval of fixed time: after an entry at 5.00, a touch at
    /// 5.05 is ignored and one at 5.10 is accepted.
    /// </summary>
    public void OnLineRunEnter(Transform line)
    {
        if (isDead == true)
        {
            return;
        }

        if (lastLineRunEnterTime == 0f ||
            lastLineRunEnterTime + lineRunEnterInterval <= Time.fixedTime)
        {
            _stateStackManager.ChangeToLineRun(this, line);
            lastLineRunEnterTime = Time.fixedTime;
        }
    }

    /// <summary>
    /// Turns the line run into a jump through the stack, with no isDead check.
    /// </summary>
    public void OnLineRunExit()
    {
        _stateStackManager.LineRunToJump(this);
    }
    #endregion
}
