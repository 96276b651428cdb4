/*
 * Runs a Spine-animated warrior actor through a state machine. Start builds one object per state,
 * links three Spine events and the pick-up animation's completion to the attack, stand and pick-up
 * states, and enters Create. Each Update then ticks the base actor, the current state and the rage
 * timer. Incoming damage first rolls rage, then may be cut by a parry, then goes to the base actor
 * and ends in GotHit. Arrows that cross the shield segment hit the shield for no damage. Until
 * Activation sets m_IsAction, Update and ApplyDamage do nothing.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using WarriorStatus;
using Event = Spine.Event;
using EventData = Spine.EventData;

public class Warrior : Actor
{
    /// <summary>
    /// currStatus is only set by ChangeStatus, so reading this before Start has run throws a
    /// NullReferenceException.
    /// </summary>
    public WarriorStatus.WarriorStates States
    {
        get { return currStatus.States; }
    }

    #region ----Show On TheInspector-------------------------------------------
    [Header("Animation")]
    [SpineAnimation] public string m_Idle;
    [SpineAnimation] public string m_Walk;
    [SpineAnimation] public string m_Run;
    [SpineAnimation] public string m_Stand;
    [SpineAnimation] public string m_Attack;
    [SpineAnimation] public string m_GotHit;
    [SpineAnimation] public string m_Dead;
    [SpineAnimation] public string m_PickUp;

    [Header("Event")]
    [SpineEvent] public string m_AttackEvent;
    [SpineEvent] public string m_AttackOverEvent;
    [SpineEvent] public string m_StandOverEvent;

    /// <summary>
    /// Arrows that hit the shield are parented here, and DestroyObj detaches them again.
    /// </summary>
    [SerializeField] [Header("盾牌，用于中箭效果")] private Transform m_ShieldTransform;
    [Header("特有属性")]
    [SerializeField] private float m_AdditionalForce;
    /// <summary>
    /// m_UpPoint and m_DownPoint are the ends of the shield segment tested in IsCollided.
    /// </summary>
    [SerializeField] private Transform m_UpPoint;
    [SerializeField] private Transform m_DownPoint;
    [SerializeField] private Transform m_HitPoint;
    [SerializeField] [Header("音效")] private AudioClip m_AtkHitClip;
    [SerializeField] private AudioClip m_DeadClip;

    [SerializeField] private bool m_IsAction = true;//m_IsAction忽略，用于战士在路途上的表现

    #endregion-----------------------------------------------------------------

    #region ----Private Field--------------------------------------------------

    /// <summary>
    /// Flat reduction on a successful parry; any damage below it drops to 0.
    /// </summary>
    private uint ParryValue = 40;//格挡的伤害

    private uint AddAgilityValue = 60;//增加敏捷的
    private uint AddForceValue = 5;//增加力量的

    private float mParryTriggerRate;//被命中概率替换成被格挡
    private float mRageTriggerRate;//怒气产生概率
    /// <summary>
    /// Remaining rage seconds. It counts down in Update and grows by mRageTime on each trigger.
    /// </summary>
    private float mRageTimeOut;//怒气时间
    private float mRageTime = 5f;//怒气时间

    private bool mIsRage;//是否怒气


    //状态
    //当前状态
    private WarriorStatus.WarriorStatus currStatus;

    /// <summary>
    /// One object per state, built in Start and reused on every switch.
    /// </summary>
    private WarriorStatus.CreateStatus createStatus;
    private WarriorStatus.IdleStatus idleStatus;
    private WarriorStatus.StandStatus standStatus;
    private WarriorStatus.WalkStatus walkStatus;
    private WarriorStatus.RunStatus runStatus;
    private WarriorStatus.AttackStatus attackStatus;
    private WarriorStatus.GotHitStatus gothitStatus;
    private WarriorStatus.DeadStatus deadStatus;
    private WarriorStatus.GoBackStatus goBackStatus;
    private WarriorStatus.PickUpStatus pickUpStatus;
    private WarriorStatus.JumpStatus jumpStatus;

    private SkeletonAnimation skeletonAnimation;
    

    private EventData atkEventData;//攻击事件
    private EventData atkOverEventData;//攻击结束事件
    private EventData standOverEventData;//站立结束事件


    public AudioClip AtkHitClip { get { return m_AtkHitClip; } }
    public AudioClip DeadClip { get { return m_DeadClip; } }
    public float AdditionalForce { get { return m_AdditionalForce; } }
    public Transform HitPoint { get { return m_HitPoint; } }
    public SkeletonAnimation SkeletonAnimation { get { return skeletonAnimation; } }
    #endregion-----------------------------------------------------------------

    #region ----Unity Event----------------------------------------------------
    private void Start()
    {
        // Sets a fixed attack cooldown and damage radius for every warrior.
        AtkCD = 1.5f;
        mDamageRadius = 8;

        //参数初始化
        if (m_IsAction)
        {
            // A warrior placed with m_IsAction false is initialised later by Activation.
            InitializeActor(mSide);
        }

        #region 战斗
        // Must be fetched before the ChangeStatus call below, which writes its timeScale and
        // clears its track 1.
        skeletonAnimation = GetComponent<SkeletonAnimation>();

        //各种状态赋值
        createStatus = new CreateStatus(this);
        idleStatus = new IdleStatus(this);
        standStatus = new StandStatus(this);
        walkStatus = new WalkStatus(this);
        runStatus = new RunStatus(this);
        attackStatus = new AttackStatus(this);
        gothitStatus = new GotHitStatus(this);
        deadStatus = new DeadStatus(this);
        goBackStatus = new GoBackStatus(this);
        pickUpStatus = new PickUpStatus(this);
        jumpStatus = new JumpStatus(this);
        
        //事件获取【在filter中搜索event】
        atkEventData = skeletonAnimation.Skeleton.Data.FindEvent(m_AttackEvent);
        // Event data is looked up once by name, so HandleAnimationStateEvent can compare events by
        // reference.
        atkOverEventData = skeletonAnimation.Skeleton.Data.FindEvent(m_AttackOverEvent);
        standOverEventData = skeletonAnimation.Skeleton.Data.FindEvent(m_StandOverEvent);

        //动画除外
        skeletonAnimation.AnimationState.Event += HandleAnimationStateEvent;
        skeletonAnimation.AnimationState.Complete += HandleAnimationComplete;
        ChangeStatus(WarriorStates.Create, null);

        //亮度
        var light = Random.Range(200, 255) / 255f;
        // The int overload of Random.Range gives 200 to 254, so the grey tint runs from about 0.78
        // to 0.996.
        skeletonAnimation.Skeleton.SetColor(new Color(light,light,light));
        #endregion---------------------------------------------------------------
    }

    private void Update()
    {
        // Inactive warriors skip the base update, their state and the rage timer.
        if (!m_IsAction)
        {
            return;
        }

        //参数状态刷新
        base.Update();

        currStatus.Update();

        //怒气时间减少
        if (mIsRage)
        {
            mRageTimeOut-= Time.deltaTime;
            // Rage ends only when all stacked time has run out, and the bonus is then removed
            // once.
            if (mRageTimeOut<=0)
            {
                mIsRage = false;
                mRageTimeOut = 0;

                AddAgility(-AddAgilityValue);
                AddForce(-AddForceValue);
            }
        }
    }
    #endregion-----------------------------------------------------------------

    #region ----Public Method--------------------------------------------------
    //change
    public void ChangeStatus(WarriorStates states, object param = null)
    {
        // Ignored once dead. Every accepted switch resets the animation timeScale to 1 and clears
        // track 1 before Enter, so each state starts from a clean animation.
        if (dead)
        {
            return;
        }

        // A state with no case here leaves currStatus unchanged, but it is still entered again
        // below.
        switch (states)
        {
            case WarriorStates.Create: currStatus = createStatus; break;
            case WarriorStates.Idle: currStatus = idleStatus; break;
            case WarriorStates.Stand: currStatus = standStatus; break;
            case WarriorStates.Walk: currStatus = walkStatus; break;
            case WarriorStates.Run: currStatus = runStatus; break;
            case WarriorStates.Attack: currStatus = attackStatus; break;
            case WarriorStates.GotHit: currStatus = gothitStatus; break;
            case WarriorStates.Dead: currStatus = deadStatus; break;
            case WarriorStates.GoBack: currStatus = goBackStatus; break;
            case WarriorStates.PickUp: currStatus = pickUpStatus; break;
            case WarriorStates.Jump: currStatus = jumpStatus; break;
        }

        //清空一切动画
        skeletonAnimation.timeScale = 1;

        //清理第二通道的动画
        SkeletonAnimation.AnimationState.ClearTrack(1);

        //如果游戏结束切换到站立动作
        if (IsGameOver)
        {
            // After game over, walking and running become idle; other states pass through.
            if (states == WarriorStates.Walk || states == WarriorStates.Run)
            {
                currStatus = idleStatus;
            }
        }

        currStatus.Enter(param);
    }

    //动画严特性
    private void HandleAnimationStateEvent(TrackEntry trackEntry, Event e)
    {
        //攻击事件
        if (atkEventData == e.Data)
        {
            // Events go straight to the cached state objects, whatever currStatus is.
            attackStatus.Attacking();
        }
        else if (atkOverEventData == e.Data)
        {
            attackStatus.AttackOver();
        }
        else if (standOverEventData == e.Data)
        {
            standStatus.StandOver();
        }
    }

    //动画特征结束
    private void HandleAnimationComplete(TrackEntry state)
    {
        // Matched by animation name, on any track.
        if (state.Animation.Name == m_PickUp)
        {
            pickUpStatus.PickUpOver();
        }
    }

    /// <summary>
    /// Rolls mParryTriggerRate. For example, 100 damage becomes 60 and 30 becomes 0, never wrapping
    /// below zero.
    /// </summary>
    private void Parry(ref uint _demage)
    {
        if (IsTriggering(mParryTriggerRate))
        {
            _demage = _demage > ParryValue ? _demage - ParryValue : 0;
        }
    }


    /// <summary>
    /// Each trigger adds mRageTime, so two triggers give 10 seconds. The agility and force bonus is
    /// applied only when rage starts.
    /// </summary>
    private void Rage()
    {
        if (IsTriggering(mRageTriggerRate))
        {
            mRageTimeOut += mRageTime;

            if (!mIsRage)
            {
                mIsRage = true;

                AddAgility(AddAgilityValue);
                AddForce(AddForceValue);
            }
        }
    }
    #endregion-----------------------------------------------------------------

    #region ----Override Method------------------------------------------------

    /// <summary>
    /// Runs once; an already active warrior returns at once.
    /// </summary>
    public override void Activation(bool isJump=false)
    {
        if (m_IsAction)
        {
            return;
        }
        m_IsAction = true;

        if (transform.parent != null)
        {
            transform.SetParent(null);
        }

        if (mSide == Side.Player)
        {
            //放入某个group
            int index = Random.Range(1, 4);

            // The int overload of Random.Range(1, 4) yields 1, 2 or 3, so a Player warrior joins
            // exactly one of the three groups.
            if (index==1)
            {
                StageManager.ActorGroupManager.Group1.CreateActor(this);
            }
            else if (index == 2)
            {
                StageManager.ActorGroupManager.Group2.CreateActor(this);
            }
            else if (index == 3)
            {
                StageManager.ActorGroupManager.Group3.CreateActor(this);
            }

            ActorBlood.Init(this);
        }
        else if (mSide == Side.Evil)
        {
            //加入游戏中敌人列表
            StageManager.Enemies.Add(this);

            // Evil warriors get a random depth between the stage's back and front limits.
            PointZ = Random.Range(StageManager.BackLimitation, StageManager.FrontLimitation);
        }

        // Initialised only after joining its group or the enemy list. A jump start is optional.
        InitializeActor(mSide);

        if (isJump)
        {
            ChangeStatus(WarriorStates.Jump,null);
        }
    }

    public override void BecomeInvincible()
    {
        base.BecomeInvincible();
    }
    public override void BecomeVincible()
    {
        base.BecomeVincible();
    }
    /// <summary>
    /// Inactive warriors ignore damage entirely. Rage is rolled before the parry, so it can start
    /// even when the parry cuts the hit to 0.
    /// </summary>
    public override void ApplyDamage(uint damage, AttackableObject source, float _force)
    {
        if (!m_IsAction)
        {
            return;
        }

        //开启狂暴
        Rage();

        //开启格挡
        Parry(ref damage);
        base.ApplyDamage(damage, source, _force);

        //前方
        GotHitData gotHit = GetApplyHitData(_force);
        // Null hit data means no knockback state.
        if (gotHit == null)
        {
            return;
        }

        ChangeStatus(WarriorStates.GotHit, gotHit);
    }

    /// <summary>
    /// Unlike ApplyDamage, an inactive warrior takes no damage here but still enters GotHit when
    /// the explosion yields hit data.
    /// </summary>
    public override void ExplodeDamage(uint damage, float _force, Vector3 explosionPoint)
    {
        if (m_IsAction)
        {
            //开启狂暴
            Rage();

            //开启格挡
            Parry(ref damage);
            base.ExplodeDamage(damage, _force, explosionPoint);
        }

        //爆炸
        GotHitData gotHit = GetExplodeHitData(_force, explosionPoint);
        if (gotHit == null)
        {
            return;
        }

        ChangeStatus(WarriorStates.GotHit, gotHit);
    }

    public override void ActorGoBack(bool _isAction)
    {
        // A warrior that is already going back or being knocked back is left alone.
        if (currStatus.States == WarriorStates.GoBack
            || currStatus.States == WarriorStates.GotHit)
        {
            return;
        }

        if (mSide == Side.Player)
        {
            SetTarget(0, null);
            // Player warriors drop target 0 and pass _isAction on to GoBack; Evil ones just go
            // idle.
            ChangeStatus(WarriorStates.GoBack, _isAction);
        }
        else if (mSide == Side.Evil)
        {
            ChangeStatus(WarriorStates.Idle, null);
        }
    }

    public override void PlayAni_PickUp()
    {
        ChangeStatus(WarriorStates.PickUp, null);
    }

    public override void SetAttribute(int _cfgId, double _value)
    {
        // IDs 1016, 1017 and 1018 set the parry rate, the additional force and the rage rate; all
        // other IDs go to the base actor.
        switch (_cfgId)
        {
            case 1016: mParryTriggerRate = (float)_value; break;

            case 1017: m_AdditionalForce = (float)_value; break;

            case 1018: mRageTriggerRate = (float)_value; break;

            default: base.SetAttribute(_cfgId, _value); break;
        }
    }

    public override void DestroyObj()
    {
        // Unparents the shield's children, such as arrows stuck there, before the base destroys
        // the object.
        m_ShieldTransform.DetachChildren();
        base.DestroyObj();
    }

    public override void ApplyArrowDamage(uint damage, float _force, Vector3 startPoint, Vector3 endPoint, Transform arrowTransform, bool shootShield = false)
    {
        if (shootShield)
        {
            // A shield hit parents the arrow to the shield and passes 0 damage on to the base.
            arrowTransform.SetParent(m_ShieldTransform);

            base.ApplyArrowDamage(0, _force, startPoint, endPoint, arrowTransform);
        }
        else
        {
            base.ApplyArrowDamage(damage, _force, startPoint, endPoint, arrowTransform);
        }
    }

    //射中
    public override bool IsCollided(Vector2 startPoint, Vector2 endPoint, ref bool shootShield)
    {
        // Reset first so that every false return reports no shield hit.
        shootShield = false;
        if (dead)
        {
            return false;
        }

        //动态碰撞体
        float minY = transform.position.y;
        // Quick rejection: a segment whose points both lie below y, or both above y + Height + 10,
        // misses.
        float maxY = transform.position.y + Height + 10;
        if ((startPoint.y < minY && endPoint.y < minY) || (startPoint.y > maxY && endPoint.y > maxY))
        {
            return false;
        }


        //动态碰撞体
        float minX = transform.position.x - Radius - 5;
        float maxX = transform.position.x + Radius + 5;

        // The horizontal band is x ± (Radius + 5). For example, x 100 and Radius 3 give 92 to 108,
        // and both points outside one side miss.
        if ((startPoint.x > maxX && endPoint.x > maxX) || (startPoint.x < minX && endPoint.x < minX))
        {
            return false;
        }

        //速度1
        Vector2 velocity = endPoint - startPoint;

        //判断是战士是朝左方还是朝右方
        //战士朝右面
        if ((skeletonAnimation.Skeleton.ScaleX > 0 && velocity.x<0)
            //战士朝左面
            || (skeletonAnimation.Skeleton.ScaleX < 0 && velocity.x > 0))
        {
            // endPoint - velocity equals startPoint, so the whole segment is tested against the
            // shield line.
            Vector2 preEndPoint = (endPoint - velocity);
            // The shield test runs only for arrows travelling toward the side the warrior faces,
            // with an end inside the shield's height.
            if ((endPoint.y <m_UpPoint.position.y && endPoint.y > m_DownPoint.position.y)
                || (preEndPoint.y < m_UpPoint.position.y && preEndPoint.y > m_DownPoint.position.y))
            {
                bool isIntersect = MathHelper.SegmentsIntersect2(new Vector2(preEndPoint.x, preEndPoint.y),
                    new Vector2(endPoint.x,endPoint.y),
                    new Vector2(m_UpPoint.position.x, m_UpPoint.position.y), new Vector2(m_DownPoint.position.x, m_DownPoint.position.y));

                if (isIntersect)
                {
                    shootShield = true;

                    return true;
                }
            }
        }

        // Everything the shield did not stop falls back to the base actor's body hit test.
        return base.IsCollided(startPoint, endPoint, ref shootShield);
    }

    //是否是真的攻击
    public override bool PositionIsTrue(AttackableObject _target, Side _side)
    {
        //前方的怪物往后才算真，反过来是假
        if (_side == Side.Evil)
        {
            // For the Evil side a target to the right fails; for the Player side a target to the
            // left fails.
            if (_target.transform.position.x > transform.position.x)
            {
                return false;
            }
        }
        else if (_side == Side.Player)
        {
            //前方的怪物往后才算真，反过来是假
            if (_target.transform.position.x < transform.position.x)
            {
                return false;
            }
        }

        //距离镜头超出屏幕距离
        if ((_target.transform.position.x - _target.Radius - StageManager.CameraController.transform.position.x) > Cfg.HalfScreenUnitsWidth)
        {
            // The target's left edge lies more than half a screen width right of the camera, so
            // the target is off screen.
            return false;
        }

        // An airborne target above the warrior's top, y + Height, does not count.
        if (!_target.IsGrounded())
        {
            if ((transform.position.y + Height) < _target.transform.position.y)
            {
                return false;
            }
        }

        return true;
    }
    #endregion
}
