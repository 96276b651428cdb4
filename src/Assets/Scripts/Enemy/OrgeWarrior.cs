using Spine;
using Spine.Unity;
using UnityEngine;
using OrgeWarriorStatus;
using Random = UnityEngine.Random;

/// <summary>
/// 大食人战士
/// </summary>
public class OrgeWarrior : Actor
{
    [Header("Animation")]
    [SpineAnimation] public string m_Idle;
    [SpineAnimation] public string m_Walk;
    [SpineAnimation] public string m_Attack;
    [SpineAnimation] public string m_BaseballAttackShoot;
    [SpineAnimation] public string m_Dead;

    [Header("Event")]
    [SpineEvent] public string m_AttackEvent;
    [SpineEvent] public string m_BaseballEvent;

    [SerializeField, Header("音效")] private AudioClip m_AtkHitClip;

    [Header("特有属性")]
    [SerializeField] private Transform m_ShootStartTrsf;

    [HideInInspector]
    public Transform TargetTransf;

    //全垒打触发几率
    float mBaseballTriggerRate;

    public bool BaseballAttacked { get; set; }
    public GotHitData HitData { get; set; }
    public AudioClip AtkHitClip { get { return m_AtkHitClip; } }
    public Transform ShootStartTrsf { get { return m_ShootStartTrsf; } }

    private OrgeWarriorStatus.OrgeWarriorStatus currStatus;

    private CreateStatus createStatus;
    private IdleStatus idleStatus;
    private WalkStatus walkStatus;
    private AttackStatus attackStatus;
    private BaseballShootStatus baseballShootStatus;
    private GotHitStatus gothitStatus;
    private DeadStatus deadStatus;
    private GoBackStatus goBackStatus;

    SkeletonAnimation skeletonAnimation;
    public SkeletonAnimation SkeletonAnimation { get { return skeletonAnimation; } }
    EventData atkEventData;
    EventData baseballEventData;

    /// <summary>
    /// All status objects must exist before ChangeStatus(Create) below, because Enter runs
    /// immediately.
    /// </summary>
    void Start()
    {
        InitializeActor(mSide);

        skeletonAnimation = GetComponent<SkeletonAnimation>();

        createStatus = new CreateStatus(this);
        idleStatus = new IdleStatus(this);
        walkStatus = new WalkStatus(this);
        attackStatus = new AttackStatus(this);
        baseballShootStatus = new BaseballShootStatus(this);
        gothitStatus = new GotHitStatus(this);
        deadStatus = new DeadStatus(this);
        goBackStatus = new GoBackStatus(this);

        // Looked up once. Incoming events are matched against these by reference in
        // HandleAnimationStateEvent.
        atkEventData = skeletonAnimation.Skeleton.Data.FindEvent(m_AttackEvent);
        baseballEventData = skeletonAnimation.Skeleton.Data.FindEvent(m_BaseballEvent);

        skeletonAnimation.AnimationState.Event += HandleAnimationStateEvent;
        skeletonAnimation.AnimationState.Complete += HandleAnimationComplete;

        ChangeStatus(OrgeWarriorState.Create, null);

        // The int overload excludes 255, so the grey shade lies between 200/255 ≈ 0.784 and
        // 254/255 ≈ 0.996.
        float color = Random.Range(200, 255) / 255f;
        skeletonAnimation.Skeleton.SetColor(new Color(color, color, color));
    }

    void Update()
    {
        base.Update();
        currStatus.Update();
    }

    /// <summary>
    /// Swaps the current status and calls its Enter. Once dead is set, every request is dropped, so
    /// no status can follow Dead.
    /// </summary>
    public void ChangeStatus(OrgeWarriorState states, object param)
    {
        if (dead)
        {
            return;
        }

        switch (states)
        {
            case OrgeWarriorState.Create:
                currStatus = createStatus;
                break;
            case OrgeWarriorState.Idle:
                currStatus = idleStatus;
                break;
            case OrgeWarriorState.Walk:
                currStatus = walkStatus;
                break;
            case OrgeWarriorState.Attack:
                currStatus = attackStatus;
                break;
            case OrgeWarriorState.BaseballAttackShoot:
                currStatus = baseballShootStatus;
                break;
            case OrgeWarriorState.GotHit:
                currStatus = gothitStatus;
                break;
            case OrgeWarriorState.Dead:
                currStatus = deadStatus;
                break;
            case OrgeWarriorState.GoBack:
                currStatus = goBackStatus;
                break;
        }

        // Every status starts at time scale 1 with track 1 cleared; statuses that need another
        // speed set it in their own Enter.
        skeletonAnimation.timeScale = 1f;
        SkeletonAnimation.AnimationState.ClearTrack(1);

        // After game over a Walk request becomes Idle, after the switch above; other states pass
        // through unchanged.
        if (IsGameOver && states == OrgeWarriorState.Walk)
        {
            currStatus = idleStatus;
        }

        currStatus.Enter(param);
    }

    private void HandleAnimationStateEvent(TrackEntry trackEntry, Spine.Event e)
    {
        if (atkEventData == e.Data)
        {
            attackStatus.Attacking();
        }
        else if (baseballEventData == e.Data)
        {
            baseballShootStatus.Shooting();
        }
    }

    /// <summary>
    /// Completion is matched by animation name, so the attack and baseball clips must have
    /// different names.
    /// </summary>
    private void HandleAnimationComplete(TrackEntry state)
    {
        if (state.Animation.Name == m_Attack)
        {
            attackStatus.AttackOver();
        }
        else if (state.Animation.Name == m_BaseballAttackShoot)
        {
            baseballShootStatus.ShootOver();
        }
    }

    public override void ApplyDamage(uint damage, AttackableObject source, float _force)
    {
        base.ApplyDamage(damage, source, _force);
        GotHit(GetApplyHitData(_force));
    }

    public override void ExplodeDamage(uint damage, float _force, Vector3 explosionPoint)
    {
        base.ExplodeDamage(damage, _force, explosionPoint);
        GotHit(GetExplodeHitData(_force, explosionPoint));
    }

    /// <summary>
    /// Null data causes no status change at all.
    /// </summary>
    void GotHit(GotHitData data)
    {
        if (data == null) return;//点击反弹，不会传入有害信息

        // Stored before the change because DeadStatus.Enter reads HitData.
        HitData = data;
        //体力减到0会死亡
        ChangeStatus(CurrentHp <= 0 ? OrgeWarriorState.Dead : OrgeWarriorState.GotHit, null);
    }

    public override void ActorGoBack(bool _isAction)
    {
        // Requests that arrive during GoBack or GotHit are ignored. Player actors retreat with
        // _isAction as the Enter parameter; Evil actors just idle.
        if (currStatus.States != OrgeWarriorState.GoBack && currStatus.States != OrgeWarriorState.GotHit)
        {
            if (mSide == Side.Player)
            {
                ChangeStatus(OrgeWarriorState.GoBack, _isAction);
            }
            else if (mSide == Side.Evil)
            {
                ChangeStatus(OrgeWarriorState.Idle, null);
            }
        }
    }

    public bool IsBaseballAttack()
    {
        return IsTriggering(mBaseballTriggerRate);
    }

    public override void SetAttribute(int _cfgId, double _value)
    {
        switch (_cfgId)
        {
            // Every other id falls through to the base handler.
            case 1117://全垒打触发几率
                mBaseballTriggerRate = (float)_value;
                break;
            default:
                base.SetAttribute(_cfgId, _value);
                break;
        }
    }
}
