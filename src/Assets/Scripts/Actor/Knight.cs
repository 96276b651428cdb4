/*
 * Runs a charging knight. Start builds one object per KnightStatus state, sets facing and tint,
 * subscribes to Spine animation events and enters Create; each frame, Actor.Update runs before the
 * current state's Update. The states call back into this class to change state and find targets,
 * and they read shared data such as HitData, AttackedObjects and the audio clips. Animation
 * completion drives part of the cycle: finishing m_Ready starts Charge, and finishing m_Hit after
 * the charge has stopped moving leads to Breath. Both damage paths write launch data into HitData
 * before the Dead state reads it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Spine;
using Spine.Unity;

public class Knight : Actor
{
    #region Inspector
    [Header("Animation")]
    [SpineAnimation]
    public string m_Idle;
    [SpineAnimation]
    public string m_Ready;
    [SpineAnimation]
    public string m_Hit;
    [SpineAnimation]
    public string m_Charge;
    [SpineAnimation]
    public string m_Dead;
    [SpineAnimation]
    public string m_Walk;
    [Header("尾部粒子效果")]
    public GameObject m_SmokeParticle;

    [HideInInspector]
    public ParticleSystem SmokeParticle;                    // 尾部使用的粒子效果组件    
    #endregion

    #region Attributes
    [Header("特有属性")]

    [SerializeField]
    // Audio
    [Header("音效")]
    private AudioClip m_AtkHitClip;                         // 攻击的音效   
    [SerializeField]
    private AudioClip m_DeadClip;                           // 死亡的音效

    [HideInInspector]
    public SkeletonAnimation SkeletonAnimation;             // 角色身上的骨骼动画
    /// <summary>
    /// Targets already struck during the current charge; ChargeStatus clears the list on Enter, so
    /// each target is hit at most once per charge.
    /// </summary>
    [HideInInspector]
    public List<AttackableObject> AttackedObjects;          // 被攻击的对象
    /// <summary>
    /// Launch data written by ApplyDamage, ExplodeDamage and ChargeStatus, and read by DeadStatus
    /// and GotHitStatus; a radian of 0 means no angle was given.
    /// </summary>
    [HideInInspector]
    public GotHitData HitData;                              // 被撞飞的数据


    /// <summary>
    /// Set through SetAttribute and passed to IsTriggering by IsEndurance.
    /// </summary>
    private float EnduranceTriggerRate;                     // 耐久恢复触发概率
    /// <summary>
    /// Extra multiplier on charge knock-back: ChargeStatus scales the force by (1 + this value).
    /// </summary>
    private float mAdditionalForceRate;                     // 额外冲撞力系数    

    private EventData launchEventData;

    #region KnightStatus
    private KnightStatus.KnightStatus currStatus;
    private KnightStatus.CreateStatus createStatus;
    private KnightStatus.IdleStatus idleStatus;
    private KnightStatus.ReadyStatus readyStatus;
    private KnightStatus.ChargeStatus chargeStatus;
    private KnightStatus.ChargeOverStatus chargeOverStatus;
    private KnightStatus.DeadStatus deadStatus;
    private KnightStatus.GoBackStatus goBackStatus;
    private KnightStatus.WalkStatus walkStatus;
    private KnightStatus.GotHitStatus gotHitStatus;
    private KnightStatus.BreathStatus breathStatus;
    #endregion
    #endregion

    #region Properties

    public float AdditionalForceRate
    {
        get { return mAdditionalForceRate; }
    }

    public AudioClip AtkHitClip
    {
        get { return m_AtkHitClip; }
    }

    public AudioClip DeadClip
    {
        get { return m_DeadClip; }
    }
    #endregion

    #region Mono
    void Start()
    {
        AtkCD = 0f;
        SkillCD = 15;
        HitData = new GotHitData();

        InitializeActor(mSide);

        SkeletonAnimation = GetComponent<SkeletonAnimation>();
        // The ParticleSystem sits on the first child of m_SmokeParticle. The object is activated
        // but the system is stopped, so smoke only shows once a charge calls PlaySmokeParticle.
        SmokeParticle = m_SmokeParticle.transform.GetChild(0).GetComponent<ParticleSystem>();
        m_SmokeParticle.SetActive(true);
        SmokeParticle.Stop();

        #region KnightStatus
        // All state objects must exist before ChangeStatus(Create) below, because ChangeStatus
        // only assigns references.
        createStatus = new KnightStatus.CreateStatus(this);
        idleStatus = new KnightStatus.IdleStatus(this);
        readyStatus = new KnightStatus.ReadyStatus(this);
        chargeStatus = new KnightStatus.ChargeStatus(this);
        chargeOverStatus = new KnightStatus.ChargeOverStatus(this);
        deadStatus = new KnightStatus.DeadStatus(this);
        goBackStatus = new KnightStatus.GoBackStatus(this);
        walkStatus = new KnightStatus.WalkStatus(this);
        gotHitStatus = new KnightStatus.GotHitStatus(this);
        breathStatus = new KnightStatus.BreathStatus(this);
        #endregion

        AttackedObjects = new List<AttackableObject>();

        // Evil-side knights are mirrored to face left; WalkStatus sets the same facing again on
        // entry.
        SkeletonAnimation.Skeleton.ScaleX = Side == Side.Evil ? -1 : 1;
        ChangeStatus(KnightStatus.KnightStates.Create);

        SkeletonAnimation.AnimationState.Complete += HandleAnimationComplete;
        SkeletonAnimation.AnimationState.Event += HandleAnimationStateEvent;

        // The int overload of Random.Range excludes 255, so the grey level runs from 200/255 ≈
        // 0.78 up to 254/255 ≈ 0.996, giving each knight a slightly different darker tint.
        float _color = UnityEngine.Random.Range(200, 255) / 255f;
        SkeletonAnimation.Skeleton.SetColor(new Color(_color, _color, _color));
    }

    void Update()
    {
        #region KnightStatus
        base.Update();
        currStatus.Update();
        #endregion
    }
    #endregion

    #region Methods
    /// <summary>
    /// Picks the preallocated object for state and calls its Enter with param. Every switch resets
    /// the animation time scale to 1 and clears track 1. A Walk request after IsGameOver becomes
    /// Idle. Unlike the enemy actors there is no dead guard, so each caller decides when Dead may
    /// be entered.
    /// </summary>
    public void ChangeStatus(KnightStatus.KnightStates state, object param = null)
    {
        switch (state)
        {
            case KnightStatus.KnightStates.Create:
                currStatus = createStatus;
                break;
            case KnightStatus.KnightStates.Idle:
                currStatus = idleStatus;
                break;
            case KnightStatus.KnightStates.Ready:
                currStatus = readyStatus;
                break;
            case KnightStatus.KnightStates.Charge:
                currStatus = chargeStatus;
                break;
            case KnightStatus.KnightStates.ChargeOver:
                currStatus = chargeOverStatus;
                break;
            case KnightStatus.KnightStates.Dead:
                currStatus = deadStatus;
                break;
            case KnightStatus.KnightStates.GoBack:
                currStatus = goBackStatus;
                break;
            case KnightStatus.KnightStates.Walk:
                currStatus = walkStatus;
                break;
            case KnightStatus.KnightStates.GotHit:
                currStatus = gotHitStatus;
                break;
            case KnightStatus.KnightStates.Breath:
                currStatus = breathStatus;
                break;
        }

        SkeletonAnimation.timeScale = 1f;
        SkeletonAnimation.AnimationState.ClearTrack(1);
        if (state == KnightStatus.KnightStates.Walk)
        {
            if (IsGameOver)
            {
                currStatus = idleStatus;
            }
        }
        currStatus.Enter(param);
    }

    public void PlaySmokeParticle()
    {
        SmokeParticle.Play();
    }

    public void StopSmokeParticle()
    {
        SmokeParticle.Stop();
    }

    /// <summary>
    /// Finishing m_Ready starts the charge. Finishing m_Hit moves to Breath only when
    /// chargeStatus.IsMoving is false, which the charge's Stop phase sets.
    /// </summary>
    void HandleAnimationComplete(TrackEntry entry)
    {
        if (entry.Animation.Name == m_Ready)
        {
            ChangeStatus(KnightStatus.KnightStates.Charge);
        }
        // 生气Over转喘气
        else if (entry.Animation.Name == m_Hit)
        {
            if (!chargeStatus.IsMoving)
            {
                ChangeStatus(KnightStatus.KnightStates.Breath);
            }
        }
    }

    void HandleAnimationStateEvent(TrackEntry entry, Spine.Event e)
    {

    }

    /// <summary>
    /// Called from WalkStatus every frame. It does nothing until IsSkillTime, and with no live
    /// target in range it calls IsCrossBorder instead of charging. Otherwise it enters Ready, whose
    /// animation leads into Charge.
    /// </summary>
    public void Engage()
    {
        if (!IsSkillTime)
            return;

        AttackableObject engageTarget = FindTarget();
        if (null == engageTarget || engageTarget.dead)
        {
            IsCrossBorder();
            return;
        }

        ChangeStatus(KnightStatus.KnightStates.Ready);
    }

    /// <summary>
    /// Returns the nearest living target within EngageRange that passes PositionIsTrue, or null.
    /// Player knights search StageManager.Enemies; others search ActorGroupManager.GetActorList().
    /// Distances stay squared to avoid a square root: with EngageRange 10 the limit is 100, so a
    /// target 8 units away (64) qualifies.
    /// </summary>
    public AttackableObject FindTarget()
    {
        AttackableObject engageTarget = null;
        List<AttackableObject> targetList = Side == Side.Player ? StageManager.Enemies : StageManager.ActorGroupManager.GetActorList();

        Vector3 knightPosition = transform.position;
        float closestDistance = 0;
        float engageRangeSqr = EngageRange * EngageRange;

        foreach (AttackableObject attackableObj in targetList)
        {
            if (attackableObj.dead)
                continue;

            if (!PositionIsTrue(attackableObj, mSide))
                continue;

            float dis = (knightPosition - attackableObj.transform.position).sqrMagnitude;
            if (dis > engageRangeSqr)
                continue;

            if (null == engageTarget || closestDistance > dis)
            {
                engageTarget = attackableObj;
                closestDistance = dis;
            }
        }

        return engageTarget;
    }

    /// <summary>
    /// The same nearest-target search over ActorGroupManager's list, with the squared range divided
    /// by 3: EngageRange 10 gives 33.3, a radius of about 5.77. Player knights always get null.
    /// </summary>
    public AttackableObject EnemyFindThreat()
    {
        if (Side == Side.Player)
        {
            return null;
        }

        AttackableObject engageTarget = null;
        List<AttackableObject> targetList = this.StageManager.ActorGroupManager.GetActorList();

        Vector3 knightPosition = transform.position;
        float closestDistance = 0;
        float engageRangeSqr = EngageRange * EngageRange;
        engageRangeSqr = engageRangeSqr / 3;
        foreach (AttackableObject attackableObj in targetList)
        {
            if (attackableObj.dead)
                continue;

            if (!PositionIsTrue(attackableObj, mSide))
                continue;

            float dis = (knightPosition - attackableObj.transform.position).sqrMagnitude;
            if (dis > engageRangeSqr)
                continue;

            if (null == engageTarget || closestDistance > dis)
            {
                engageTarget = attackableObj;
                closestDistance = dis;
            }
        }

        return engageTarget;
    }

    public void IsEndurance()
    {
        if (IsTriggering(EnduranceTriggerRate))
        {
            ResetCoolDown();
        }
    }

    /// <summary>
    /// 被攻击
    /// </summary>
    public override void ApplyDamage(uint damage, AttackableObject source, float _force = 0f)
    {
        base.ApplyDamage(damage, source, _force);
        // Radian 0 tells DeadStatus and GotHitStatus to derive the launch angle from the force
        // sign.
        HitData.force = _force;
        HitData.radian = 0f;

        if (CurrentHp <= 0)
        {
            Dead();
            // A knight killed by another Knight while charging keeps its Charge state.
            // ChargeStatus.Update sees dead on its next frame, stops the smoke and switches to
            // Dead itself.
            if (source is Knight)
            {
                if (currStatus.States != KnightStatus.KnightStates.Charge)
                {
                    ChangeStatus(KnightStatus.KnightStates.Dead);
                }
            }
            else
            {
                ChangeStatus(KnightStatus.KnightStates.Dead);
            }
        }
    }

    public override void ExplodeDamage(uint damage, float _force, Vector3 explosionPoint)
    {
        base.ExplodeDamage(damage, _force, explosionPoint);
        HitData.force = _force;
        // The launch angle points from the blast to the knight, so a blast directly below gives
        // π/2, straight up. A blast exactly level on the left gives 0, which the states treat as
        // no angle and replace with the force-sign default.
        Vector3 deltaVec = transform.position - explosionPoint;
        HitData.radian = Mathf.Atan2(deltaVec.y, deltaVec.x);

        if (CurrentHp <= 0)
        {
            Dead();
            ChangeStatus(KnightStatus.KnightStates.Dead);
        }
    }

    public override void ActorGoBack(bool _isAction)
    {
        // Ignored while already going back. Player knights regroup via GoBack; Evil knights drop
        // to Idle, which sends them back to Walk unless the game is over.
        if (currStatus.States != KnightStatus.KnightStates.GoBack)
        {
            if (mSide == Side.Player)
            {
                ChangeStatus(KnightStatus.KnightStates.GoBack);
            }
            else if (mSide == Side.Evil)
            {
                ChangeStatus(KnightStatus.KnightStates.Idle);
            }
        }
    }
    

    /// <summary>
    /// Config ids 1037 and 1038 feed the two knight-only rates, narrowed from double to float; any
    /// other id is handled by Actor.
    /// </summary>
    public override void SetAttribute(int _cfgId, double _value)
    {
        switch (_cfgId)
        {
            case 1037:
                EnduranceTriggerRate = (float)_value;
                break;
            case 1038:
                mAdditionalForceRate = (float)_value;
                break;
            default:
                base.SetAttribute(_cfgId, _value);
                break;
        }
    }
    #endregion
}
