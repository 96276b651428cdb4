/*
 * Runs a javelin-throwing troll actor as a state machine with one preallocated status object per
 * state. Start builds the statuses, hooks Spine animation events and enters Create. Update then
 * forwards each frame to the current status. Statuses move the actor between states by calling
 * ChangeStatus. Spine callbacks end Throw and Take, and damage or a go-back order can interrupt
 * any state. Only one status is current at a time, and every transition passes through
 * ChangeStatus.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class TrollJavelin : Actor
{
    [Header("Animation")]
    [SpineAnimation]
    public string m_Idle;
    [SpineAnimation]
    public string m_Walk;
    [SpineAnimation]
    public string m_Run;
    [SpineAnimation]
    public string m_RunUp;
    [SpineAnimation]
    public string m_Throw;
    [SpineAnimation]
    public string m_Take;
    [SpineAnimation]
    public string m_Dead;

    [Header("Event")]
    [SpineEvent]
    public string m_AttackEvent;

    /// <summary>
    /// Designer-set values that belong to this actor type only; m_Accuracy can also be overwritten
    /// at runtime through SetAttribute.
    /// </summary>
    [Header("特有属性")]
    [SerializeField]
    private Transform m_ShootStartTrsf;
    [SerializeField]
    private float m_Accuracy;//射击准确度

    [HideInInspector]
    public float runTime;
    [HideInInspector]
    public float beginRunTime;
    /// <summary>
    /// Chance value handed to IsTriggering when RunStatus decides whether to raise its top speed;
    /// it is set only through attribute id 1226.
    /// </summary>
    private float mAddMoveSpeedRate;

    /// <summary>
    /// The status that receives every Update; it is null until Start enters Create.
    /// </summary>
    private TrollJavelinStatus.TrollJavelinStatus currStatus;

    private TrollJavelinStatus.CreateStatus createStatus;
    private TrollJavelinStatus.IdleStatus idleStatus;
    private TrollJavelinStatus.WalkStatus walkStatus;
    private TrollJavelinStatus.RunStatus runStatus;
    private TrollJavelinStatus.RunUpStatus runUpStatus;
    private TrollJavelinStatus.ThrowStatus throwStatus;
    private TrollJavelinStatus.TakeStatus takeStatus;
    private TrollJavelinStatus.GotHitStatus gotHitStatus;
    private TrollJavelinStatus.DeadStatus deadStatus;
    private TrollJavelinStatus.GoBackStatus goBackStatus;

    private SkeletonAnimation skeletonAnimation;
    /// <summary>
    /// Cached data for the Spine attack event, so HandleAnimationStateEvent can match events by
    /// reference instead of comparing names each time.
    /// </summary>
    private EventData atkEventData;

    public TrollJavelinStatus.TrollJavelinStates States => currStatus.States;
    public SkeletonAnimation SkeletonAnimation => skeletonAnimation;
    public Transform ShootStartTrsf => m_ShootStartTrsf;
    public float Accuracy => m_Accuracy;

    void Start()
    {
        // Must run before the statuses are built and Create is entered, because they read actor
        // state such as Side.
        InitializeActor(mSide);

        skeletonAnimation = GetComponent<SkeletonAnimation>();
        // A short cooldown with no previous attack timestamp, so IsAttackTime reports ready on the
        // first check.
        AtkCD = 0.1f;
        AtkTimeOut = 0;

        createStatus = new TrollJavelinStatus.CreateStatus(this);
        idleStatus = new TrollJavelinStatus.IdleStatus(this);
        walkStatus = new TrollJavelinStatus.WalkStatus(this);
        runStatus = new TrollJavelinStatus.RunStatus(this);
        runUpStatus = new TrollJavelinStatus.RunUpStatus(this);
        deadStatus = new TrollJavelinStatus.DeadStatus(this);
        throwStatus = new TrollJavelinStatus.ThrowStatus(this);
        takeStatus = new TrollJavelinStatus.TakeStatus(this);
        goBackStatus = new TrollJavelinStatus.GoBackStatus(this);
        gotHitStatus = new TrollJavelinStatus.GotHitStatus(this);
        atkEventData = skeletonAnimation.Skeleton.Data.FindEvent(m_AttackEvent);

        skeletonAnimation.AnimationState.Event += HandleAnimationStateEvent;
        skeletonAnimation.AnimationState.Complete += HandleAnimationComplete;

        // Create must be entered last: its Enter uses skeletonAnimation, and the event handlers
        // above must already be attached.
        ChangeStatus(TrollJavelinStatus.TrollJavelinStates.Create, null);

        // Random.Range with int arguments excludes the upper bound, so gray is 200..254 divided by
        // 255, about 0.78 to 0.996. This slightly darkens each troll by a random amount.
        var gray = UnityEngine.Random.Range(200, 255) / 255.0f;
        skeletonAnimation.Skeleton.SetColor(new Color(gray, gray, gray));
    }

    void Update()
    {
        base.Update();

        // The status Update runs after the base actor update, so it sees this frame's shared
        // state.
        currStatus.Update();
    }

    public void ChangeStatus(TrollJavelinStatus.TrollJavelinStates states, object param)
    {
        // Once the actor is dead, every request is ignored, including further GotHit or GoBack
        // changes.
        if (dead) 
            return;

        switch (states)
        {
            case TrollJavelinStatus.TrollJavelinStates.Create:
                currStatus = createStatus;
                break;
            case TrollJavelinStatus.TrollJavelinStates.Idle:
                currStatus = idleStatus;
                break;
            case TrollJavelinStatus.TrollJavelinStates.Walk:
                currStatus = walkStatus;
                break;
            case TrollJavelinStatus.TrollJavelinStates.Run:
                currStatus = runStatus;
                break;
            case TrollJavelinStatus.TrollJavelinStates.RunUp:
                currStatus = runUpStatus;
                break;
            case TrollJavelinStatus.TrollJavelinStates.Throw:
                currStatus = throwStatus;
                break;
            case TrollJavelinStatus.TrollJavelinStates.Take:
                currStatus = takeStatus;
                break;
            case TrollJavelinStatus.TrollJavelinStates.GotHit:
                currStatus = gotHitStatus;
                break;
            case TrollJavelinStatus.TrollJavelinStates.Dead:
                currStatus = deadStatus;
                break;
            case TrollJavelinStatus.TrollJavelinStates.GoBack:
                currStatus = goBackStatus;
                break;
        }

        // Resets the playback speed before Enter, because Run and other states set their own
        // timeScale. It also clears track 1, so no overlay animation carries into the new state.
        skeletonAnimation.timeScale = 1;
        SkeletonAnimation.AnimationState.ClearTrack(1);
        // After game over, movement requests fall back to Idle, whose Update then returns early.
        // The actor stands still instead of walking or running.
        if (IsGameOver && (states == TrollJavelinStatus.TrollJavelinStates.Walk || states == TrollJavelinStatus.TrollJavelinStates.Run))
        {
            currStatus = idleStatus;
        }

        currStatus.Enter(param);
    }


    private void HandleAnimationStateEvent(TrackEntry trackEntry, Spine.Event e)
    {
        // The throw status releases the javelin on this animation frame, not when the throw
        // animation starts.
        if (atkEventData == e.Data)
        {
            throwStatus.Throwing();
        }
    }

    /// <summary>
    /// Completion is matched by animation name, and only Throw and Take end their states this way.
    /// Completion of looping or other animations is ignored.
    /// </summary>
    private void HandleAnimationComplete(TrackEntry state)
    {
        if (state.Animation.Name == m_Throw)
        {
            throwStatus.ThrowOver();
            return;
        }

        if (state.Animation.Name == m_Take)
        {
            takeStatus.TakeOver();
            return;
        }
    }

    public bool IsAddMoveSpeed()
    {
        return IsTriggering(mAddMoveSpeedRate);
    }

    #region ManualOperation
    public override void ApplyDamage(uint damage, AttackableObject source, float _force)
    {
        // The base class applies the damage first. A null hit data means no hit reaction, and the
        // actor keeps its current state.
        base.ApplyDamage(damage, source, _force);

        var hitData = GetApplyHitData(_force);
        if (hitData == null)
        {
            return;
        }

        ChangeStatus(TrollJavelinStatus.TrollJavelinStates.GotHit, hitData);
    }
    public override void ExplodeDamage(uint damage, float _force, Vector3 explosionPoint)
    {
        base.ExplodeDamage(damage, _force, explosionPoint);

        var hitData = GetExplodeHitData(_force, explosionPoint);
        if (hitData == null)
        {
            return;
        }

        ChangeStatus(TrollJavelinStatus.TrollJavelinStates.GotHit, hitData);
    }
    #endregion

    public override void ActorGoBack(bool _isAction)
    {
        // A retreat that is already running, or a hit reaction, is not interrupted by another
        // go-back order.
        if (currStatus.States == TrollJavelinStatus.TrollJavelinStates.GoBack || currStatus.States == TrollJavelinStatus.TrollJavelinStates.GotHit)
        {
            return;
        }

        if (Side == Side.Player)
        {
            // The player side clears target slot 0 and retreats with false, so GoBack does not
            // look for targets on the way. The enemy side only stops in Idle.
            SetTarget(0, null);
            ChangeStatus(TrollJavelinStatus.TrollJavelinStates.GoBack, false);
        }
        else if (Side == Side.Evil)
        {
            ChangeStatus(TrollJavelinStatus.TrollJavelinStates.Idle, null);
        }
    }

    public override bool PositionIsTrue(AttackableObject _target, Side _side)
    {
        // A target counts only if it lies in front: an Evil actor needs target x ≤ own x, and a
        // Player actor needs target x ≥ own x.
        if (_side == Side.Evil)
        {
            if (_target.transform.position.x > transform.position.x)
            {
                return false;
            }
        }

        if (_side == Side.Player)
        {
            if (_target.transform.position.x < transform.position.x)
            {
                return false;
            }
        }
        // Rejects targets whose near edge is past the right half-screen. For example, with camera
        // x 0, half width 10, and a target at x 12 with radius 1: 12 − 1 − 0 = 11 > 10, so false.
        if (_target.transform.position.x - _target.Radius - StageManager.CameraController.transform.position.x > Cfg.HalfScreenUnitsWidth)
        {
            return false;
        }

        return true;
    }

    public override void SetAttribute(int _cfgId, double _value)
    {
        // Ids 1226 and 1227 map to this actor's own fields; every other id goes to the base actor.
        switch (_cfgId)
        {
            case 1226:
                mAddMoveSpeedRate = (float)_value;
                break;
            case 1227:
                m_Accuracy = (float)_value;
                break;
            default:
                base.SetAttribute(_cfgId, _value);
                break;
        }
    }
}
