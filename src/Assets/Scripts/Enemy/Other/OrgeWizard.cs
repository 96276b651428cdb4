/*
 * Defines the ogre wizard actor and its state machine. Start builds one object per state,
 * subscribes to Spine event and completion callbacks, and enters Create. Each frame, Update runs
 * the actor base and then the current state. Attack and skill events in the animations trigger the
 * attack hit and the seismic wave. Animation completion moves Attack and Release back to Walk and
 * moves Chant on to Release. Damage from hits and explosions enters GotHit, which switches to Dead
 * once hp reaches zero, and ChangeStatus ignores every request while dead is set.
 */
using System;
using Spine.Unity;
using UnityEngine;
using OrgeWizardStatus;
using Random = UnityEngine.Random;
using Spine;

/// <summary>
/// 大食人巫师
/// </summary>
public class OrgeWizard : Actor
{
    [Header("Animation")]
    [SpineAnimation] public string m_Idle;
    [SpineAnimation] public string m_Walk;
    [SpineAnimation] public string m_Attack;
    [SpineAnimation] public string m_Chant;
    [SpineAnimation] public string m_Release;
    [SpineAnimation] public string m_Dead;

    [Header("Event")]
    [SpineEvent] public string m_AttackEvent;
    [SpineEvent] public string m_SkillEvent;

    [SerializeField, Header("音效")] private AudioClip m_AtkHitClip;

    //地震伤害值加成
    float mAdditionalSkillValue = 0f;
    /// <summary>
    /// Set through SetAttribute id 1126. It is truncated to int and passed as the extra value of
    /// each seismic wave.
    /// </summary>
    public float AdditionalSkillValue { get { return mAdditionalSkillValue; } }
    //攻击推力百分比加成
    float mAdditionalForce = 0f;
    /// <summary>
    /// Set through SetAttribute id 1127. It is added to ForceValue for the push of normal attacks
    /// only; damage still uses ForceValue alone.
    /// </summary>
    public float AdditionalForce { get { return mAdditionalForce; } }

    /// <summary>
    /// Null until Start enters Create, so States cannot be read before then.
    /// </summary>
    private OrgeWizardStatus.OrgeWizardStatus currStatus;

    public OrgeWizardStatus.OrgeWizardStates States
    {
        get
        {
            return currStatus.States;
        }
    }

    /// <summary>
    /// Each state is created once and reused, so its fields carry over between entries unless its
    /// Enter resets them.
    /// </summary>
    private CreateStatus createStatus;
    private IdleStatus idleStatus;
    private WalkStatus walkStatus;
    private AttackStatus attackStatus;
    private ChantStatus chantStatus;
    private ReleaseStatus releaseStatus;
    private GotHitStatus gothitStatus;
    private DeadStatus deadStatus;
    private GoBackStatus goBackStatus;

    public AudioClip AtkHitClip
    {
        get
        {
            return m_AtkHitClip;
        }
    }

    SkeletonAnimation skeletonAnimation;
    public SkeletonAnimation SkeletonAnimation { get { return skeletonAnimation; } }
    EventData atkEventData;
    EventData skillEventData;

    /// <summary>
    /// Statuses and event data must exist before the first ChangeStatus, because Enter uses
    /// SkeletonAnimation and the handlers call into attackStatus and releaseStatus.
    /// </summary>
    void Start()
    {
        InitializeActor(mSide);

        skeletonAnimation = GetComponent<SkeletonAnimation>();
        // Cooldowns are in seconds. AttackStatus stamps AtkTimeOut on entry, and ReleaseStatus
        // stamps SkillTimeOut when its animation ends.
        AtkCD = 4f;
        SkillCD = 15f;

        mDamageRadius = 25f;

        #region OrgeWizardStatus
        SkillTimeOut = 0f;
        createStatus = new CreateStatus(this);
        idleStatus = new IdleStatus(this);
        walkStatus = new WalkStatus(this);
        attackStatus = new AttackStatus(this);
        gothitStatus = new GotHitStatus(this);
        deadStatus = new DeadStatus(this);
        goBackStatus = new GoBackStatus(this);
        chantStatus = new ChantStatus(this);
        releaseStatus = new ReleaseStatus(this);
        #endregion

        atkEventData = skeletonAnimation.Skeleton.Data.FindEvent(m_AttackEvent);
        skillEventData = skeletonAnimation.Skeleton.Data.FindEvent(m_SkillEvent);

        skeletonAnimation.AnimationState.Event += HandleAnimationStateEvent;
        skeletonAnimation.AnimationState.Complete += HandleAnimationComplete;

        ChangeStatus(OrgeWizardStatus.OrgeWizardStates.Create, null);

        // The int overload of Random.Range excludes 255, so each tint channel is 200/255 to
        // 254/255, about 0.78 to 1, giving a slight random darkening.
        float color = Random.Range(200, 255) / 255f;
        skeletonAnimation.Skeleton.SetColor(new Color(color, color, color));
    }

    void Update()
    {
        base.Update();
        currStatus.Update();
    }

    #region Status相关
    /// <summary>
    /// Swaps in the matching state object and always calls Enter, even when that state is already
    /// current, which restarts it. An unlisted value re-enters the current state.
    /// </summary>
    public void ChangeStatus(OrgeWizardStatus.OrgeWizardStates states, object param = null)
    {
        if (dead)
        {
            //禁止切换Status
            return;
        }

        switch (states)
        {
            case OrgeWizardStatus.OrgeWizardStates.Create:
                currStatus = createStatus;
                break;
            case OrgeWizardStatus.OrgeWizardStates.Idle:
                currStatus = idleStatus;
                break;
            case OrgeWizardStatus.OrgeWizardStates.Walk:
                currStatus = walkStatus;
                break;
            case OrgeWizardStatus.OrgeWizardStates.Attack:
                currStatus = attackStatus;
                break;
            case OrgeWizardStatus.OrgeWizardStates.Chant:
                currStatus = chantStatus;
                break;
            case OrgeWizardStatus.OrgeWizardStates.Release:
                currStatus = releaseStatus;
                break;
            case OrgeWizardStatus.OrgeWizardStates.GotHit:
                currStatus = gothitStatus;
                break;
            case OrgeWizardStatus.OrgeWizardStates.Dead:
                currStatus = deadStatus;
                break;
            case OrgeWizardStatus.OrgeWizardStates.GoBack:
                currStatus = goBackStatus;
                break;
            default:
                break;
        }

        // Reset before Enter so states that set no time scale play at normal speed.
        skeletonAnimation.timeScale = 1f;

        // Clears anything playing on track 1 so it does not run over the new state's track 0
        // animation.
        SkeletonAnimation.AnimationState.ClearTrack(1);

        // After game over, a request to walk becomes Idle.
        if (IsGameOver && states == OrgeWizardStatus.OrgeWizardStates.Walk)
        {
            currStatus = idleStatus;
        }

        currStatus.Enter(param);
    }
    #endregion

    #region AnimationEvent
    /// <summary>
    /// A reference comparison against the cached EventData decides between the melee hit and the
    /// spell release.
    /// </summary>
    private void HandleAnimationStateEvent(TrackEntry trackEntry, Spine.Event e)
    {
        if (atkEventData == e.Data)
        {
            attackStatus.Attacking();
        }
        else if(skillEventData == e.Data)
        {
            releaseStatus.Release();
        }
    }

    private void HandleAnimationComplete(TrackEntry state)
    {
        if (state.Animation.Name == m_Attack)
        {
            attackStatus.AttackOver();
        }else if(state.Animation.Name == m_Chant)
        {
            // Chant leads straight into Release without going through Walk.
            ChangeStatus(OrgeWizardStates.Release, null);
        }
        else if (state.Animation.Name == m_Release)
        {
            //结束法术后,恢复idle状态
            releaseStatus.AnimationIsOver();
        }
    }
    #endregion

    #region 执行攻击&受击
    public override void ApplyDamage(uint damage, AttackableObject source, float _force)
    {
        // The base call runs before the state change, so GotHitStatus.Enter reads hp after this
        // hit to choose knockback or death.
        base.ApplyDamage(damage, source, _force);

        GotHitData data = GetApplyHitData(_force);
        if (data == null) return;//点击反弹，不会传入有害信息

        ChangeStatus(OrgeWizardStatus.OrgeWizardStates.GotHit, data);
    }

    public override void ExplodeDamage(uint damage, float _force, Vector3 explosionPoint)
    {
        base.ExplodeDamage(damage, _force, explosionPoint);

        GotHitData data = GetExplodeHitData(_force, explosionPoint);
        if (data == null) return;//点击反弹，不会传入有害信息

        ChangeStatus(OrgeWizardStatus.OrgeWizardStates.GotHit, data);
    }
    #endregion

    /// <summary>
    /// _isAction is not read. Actors already going back or being knocked back are left alone;
    /// Player ones go back and Evil ones go idle.
    /// </summary>
    public override void ActorGoBack(bool _isAction)
    {
        if (currStatus.States != OrgeWizardStatus.OrgeWizardStates.GoBack&&
            currStatus.States != OrgeWizardStatus.OrgeWizardStates.GotHit)
        {
            if (mSide == Side.Player)
            {
                ChangeStatus(OrgeWizardStatus.OrgeWizardStates.GoBack,false);
            }
            else if (mSide == Side.Evil)
            {
                ChangeStatus(OrgeWizardStatus.OrgeWizardStates.Idle, null);
            }
        }
    }

    /// <summary>
    /// Ids 1126 and 1127 are stored here as floats; any other id goes to the base actor.
    /// </summary>
    public override void SetAttribute(int _cfgId, double _value)
    {
        switch (_cfgId)
        {
            case 1126://地震伤害值加成
                mAdditionalSkillValue = (float)_value;
                break;
            case 1127://攻击推力百分比加成
                mAdditionalForce = (float)_value;
                break;
            default:
                base.SetAttribute(_cfgId, _value);
                break;
        }
    }
}

namespace OrgeWizardStatus
{
    /// <summary>
    /// Base of every wizard state. It holds the owner and the state id, and its Update checks
    /// airdrops, so states that skip base.Update also skip that check.
    /// </summary>
    public class OrgeWizardStatus
    {
        OrgeWizard orgeWizard;
        public Vector3 MoveVector;
        protected OrgeWizard OrgeWizard
        {
            get { return orgeWizard; } }
        
        OrgeWizardStates states;
        public OrgeWizardStates States { get { return states; } }

        public OrgeWizardStatus(OrgeWizard _orgeWizard, OrgeWizardStates _states)
        {
            orgeWizard = _orgeWizard;
            states = _states;
        }

        public virtual void Enter(object param)
        {
            
        }

        public virtual void Update()
        {
            OrgeWizard.CheckAirdrops();
        }

        //纠正位置
        public void CorrectPosition()
        {
            // Sets MoveVector for walking. x is +1 for Player and -1 for Evil, z is -1, 0 or +1
            // toward PointZ, and y takes Gravity while airborne. For example, z 3 with PointZ 2
            // gives z -1.
            OrgeWizard.CorrectPosition();

            if (OrgeWizard.mSide == Side.Player)
            {
                MoveVector = Vector3.right;
            }
            else if (OrgeWizard.mSide == Side.Evil)
            {
                MoveVector = Vector3.left;
            }

            int targetDirection = 0;
            if (OrgeWizard.transform.position.z > OrgeWizard.PointZ)
            {
                targetDirection = -1;
            }
            else if (OrgeWizard.transform.position.z < OrgeWizard.PointZ)
            {
                targetDirection = 1;
            }

            MoveVector = new Vector3(MoveVector.x, MoveVector.y, targetDirection);

            if (!OrgeWizard.CharacterController.isGrounded)
            {
                MoveVector = new Vector3(MoveVector.x, OrgeWizard.Gravity, MoveVector.z);
            }
        }
    }

    public class CreateStatus:OrgeWizardStatus
    {
        bool isGrounded;

        public CreateStatus(OrgeWizard _orgeWizard):base(_orgeWizard,OrgeWizardStates.Create)
        {
        }

        public override void Enter(object param)
        {
            OrgeWizard.SkeletonAnimation.AnimationState.SetAnimation(0, OrgeWizard.m_Idle, false);
            // The wizard falls at 100 units per second until the controller reports ground, then
            // starts walking.
            MoveVector = new Vector3(0, -100, 0);
        }

        public override void Update()
        {
            if (!isGrounded)
            {
                OrgeWizard.CharacterController.Move(MoveVector * Time.deltaTime);
                isGrounded = OrgeWizard.CharacterController.isGrounded;

                if (isGrounded)
                {
                    OrgeWizard.ChangeStatus(OrgeWizardStates.Walk,null);
                }
            }
        }
    }

    public class IdleStatus:OrgeWizardStatus
    {
        bool isGrounded;
        public IdleStatus(OrgeWizard _orgeWizard):base(_orgeWizard,OrgeWizardStates.Idle)
        {
        }

        public override void Enter(object param)
        {
            // Faces right for Player and left otherwise.
            OrgeWizard.SkeletonAnimation.Skeleton.ScaleX = OrgeWizard.Side == Side.Player ? 1 : -1;
            OrgeWizard.SkeletonAnimation.AnimationState.SetAnimation(0, OrgeWizard.m_Idle, true);

            if (OrgeWizard.mSide == Side.Evil)
            {
                // Evil wizards fall to the ground again on each entry.
                isGrounded = false;
            }
        }

        public override void Update()
        {
            // After game over, this state does nothing, including the airdrop check.
            if (OrgeWizard.IsGameOver)
            {
                return;
            }

            base.Update();

            if (OrgeWizard.mSide == Side.Player)
            {
                // The Player branch stops here when IsFallBehind returns true.
                if (OrgeWizard.IsFallBehind(true))
                {
                    return;
                }
            }
            else if (OrgeWizard.mSide == Side.Evil)
            {
                if (!isGrounded)
                {
                    // The offset is not scaled by deltaTime. CharacterController.Move stops at the
                    // first collision, so this snaps the wizard down onto whatever is below it.
                    OrgeWizard.CharacterController.Move(Vector3.down*200);
                    isGrounded = OrgeWizard.CharacterController.isGrounded;
                }
            }

        }

    }

    /// <summary>
    /// 攻击状态
    /// </summary>
    public class AttackStatus : OrgeWizardStatus
    {
        public AttackStatus(OrgeWizard _orgeWizard) : base(_orgeWizard,OrgeWizardStates.Attack)
        {
        }

        public override void Enter(object param)
        {
            // The cooldown timestamp is taken at the start of the attack, not when the hit lands.
            OrgeWizard.AtkTimeOut = Time.time;
            OrgeWizard.SkeletonAnimation.AnimationState.SetAnimation(0, OrgeWizard.m_Attack, false);
            OrgeWizard.SkeletonAnimation.timeScale = OrgeWizard.GetActionTimeScale(1f);
        }

        public override void Update()
        {
            base.Update();
        }
        

        /// <summary>
        /// 攻击伤害
        /// </summary>
        public void Attacking()
        {
            // Fills mTargetObjs, which the loop then reads. With no targets, there is no damage
            // and no sound.
            OrgeWizard.FindTargets(OrgeWizard.mDamageRadius, 0f, 3, true);
            for (int i = 0; i < OrgeWizard.mTargetObjs.Count; i++)
            {
                AttackableObject enemy = OrgeWizard.mTargetObjs[i];

                // The push grows with AdditionalForce and points left for targets left of the
                // wizard. Damage is AtkValue × ForceValue scaled by a random rate and rounded, for
                // example 10 × 2 = 20 before scaling.
                float force = OrgeWizard.ForceValue+OrgeWizard.AdditionalForce;

                if (enemy.transform.position.x < OrgeWizard.transform.position.x)
                {
                    force *= -1;
                }
                float damage = OrgeWizard.AtkValue * OrgeWizard.ForceValue;
                damage = Mathf.Round(damage * Random.Range(Cfg.RandomAttackMinRate, Cfg.RandomAttackMaxRate));
                enemy.ApplyDamage((uint)damage, OrgeWizard, force);
                // The sound plays once per target hit.
                AudioManager.Instance.PlaySound(OrgeWizard.AtkHitClip);
            }
        }

        public void AttackOver()
        {
            //攻击结束后更新
            OrgeWizard.ChangeStatus(OrgeWizardStates.Walk, null);
        }
    }

    public class ChantStatus:OrgeWizardStatus
    {
        public ChantStatus(OrgeWizard _orgeWizard):base(_orgeWizard,OrgeWizardStates.Chant)
        {

        }

        public override void Enter(object param)
        {
            // Chant only plays its animation; its completion is handled by
            // HandleAnimationComplete.
            OrgeWizard.SkeletonAnimation.AnimationState.SetAnimation(0, OrgeWizard.m_Chant, false);
            OrgeWizard.SkeletonAnimation.timeScale = OrgeWizard.GetActionTimeScale(1f);
        }

        public override void Update()
        {
            base.Update();
        }
    }

    public class ReleaseStatus:OrgeWizardStatus
    {
        public ReleaseStatus(OrgeWizard _orgeWizard):base(_orgeWizard,OrgeWizardStates.Release)
        {
            
        }

        public override void Enter(object param)
        {
            OrgeWizard.SkeletonAnimation.AnimationState.SetAnimation(0, OrgeWizard.m_Release, false);
            OrgeWizard.SkeletonAnimation.timeScale = OrgeWizard.GetActionTimeScale(1f);
        }

        public override void Update()
        {
            base.Update();
        }

        public void Release()
        {
            // Waves travel right for Player wizards and left otherwise.
            SeismicWave.Direction direction = OrgeWizard.Side == Side.Player ? SeismicWave.Direction.Right : SeismicWave.Direction.Left;
            // Damage and push are fixed here. Only the extra value comes from attributes,
            // truncated toward zero.
            int damage = 80;
            int force = 100;
            int addHpValue = (int)OrgeWizard.AdditionalSkillValue;
            OrgeWizard.StageManager.ObjectPool.CreateSeismicWave(damage,force,addHpValue,OrgeWizard.transform.position, direction, OrgeWizard.StageManager,OrgeWizard);
        }

        public void AnimationIsOver()
        {
            // The skill cooldown counts from the end of the release animation.
            OrgeWizard.SkillTimeOut = Time.time;
            OrgeWizard.ChangeStatus(OrgeWizardStates.Walk, null);
        }
    }

    public class GotHitStatus : OrgeWizardStatus
    {
        bool isGrounded;
        Vector3 velocity;
        public GotHitStatus(OrgeWizard _orgeWizard) : base(_orgeWizard, OrgeWizardStates.GotHit)
        {

        }

        public override void Enter(object param)
        {
            GotHitData data = (GotHitData)param;
            // The death check comes first. ChangeStatus enters Dead with the same hit data, and
            // this Enter then stops.
            if (OrgeWizard.CurrentHp <= 0)
            {
                //体力减到0会死亡
                OrgeWizard.ChangeStatus(OrgeWizardStates.Dead, data);
                return;
            }
            OrgeWizard.SkeletonAnimation.AnimationState.SetAnimation(0, OrgeWizard.m_Idle, false);
            float force = Mathf.Abs(OrgeWizard.GetHitForce(data.force) * Cfg.GotHitValue);
            // The radian is used as given, with no default. When grounded, the vertical part is
            // made positive so the wizard is lifted.
            velocity = new Vector3((Mathf.Cos(data.radian)) * force, (OrgeWizard.CharacterController.isGrounded ? Mathf.Abs(Mathf.Sin(data.radian)) : Mathf.Sin(data.radian)) * force, 0);
            isGrounded = false;
        }

        public override void Update()
        {
            if (!isGrounded)
            {
                float gravity = Cfg.Gravity * Time.deltaTime;
                // Half of this frame's gravity change gives the average velocity over the frame.
                Vector3 move = new Vector3(velocity.x, velocity.y + gravity * 0.5f, velocity.z);
                Vector3 temp = move * Time.deltaTime;
                OrgeWizard.CharacterController.Move(temp);
                velocity = new Vector3(velocity.x, velocity.y + gravity, velocity.z);
                isGrounded = OrgeWizard.CharacterController.isGrounded;
            }
            else
            {
                //回到站位
                OrgeWizard.ChangeStatus(OrgeWizardStates.Walk, null);
            }
        }
    }

    public class DeadStatus:OrgeWizardStatus
    {
        bool isGrounded;
        bool isCreateGold;
        Vector3 velocity;
        public DeadStatus(OrgeWizard _orgeWizard):base(_orgeWizard,OrgeWizardStates.Dead)
        {
            
        }

        public override void Enter(object param)
        {
            OrgeWizard.SkeletonAnimation.AnimationState.SetAnimation(0, OrgeWizard.m_Dead, false);
            // Dead() is called on entry, before the fall starts.
            OrgeWizard.Dead();
            GotHitData data = (GotHitData)param;
            // The death knockback is twice the got-hit force, and its vertical part is always
            // upward.
            float force = Mathf.Abs(OrgeWizard.GetHitForce(data.force)*Cfg.GotHitValue*2);
            velocity = new Vector3(Mathf.Cos(data.radian) * force,Mathf.Abs(Mathf.Sin(data.radian) * force), 0);
            isGrounded = false;
            isCreateGold = false;

        }

        public override void Update()
        {
            if (!isGrounded)
            {
                float gravity = Cfg.Gravity * Time.deltaTime;
                Vector3 move = new Vector3(velocity.x, velocity.y + gravity * 0.5f, velocity.z);
                Vector3 temp = move * Time.deltaTime;
                OrgeWizard.CharacterController.Move(temp);
                velocity = new Vector3(velocity.x, velocity.y + gravity, velocity.z);
                isGrounded = OrgeWizard.CharacterController.isGrounded;
            }
            else if(!isCreateGold&&OrgeWizard.mSide==Side.Evil)
            {
                // The bonus is created once and only for Evil wizards. Later frames, and every
                // grounded frame for other sides, sink the body at one unit per second.
                isCreateGold = true;
                OrgeWizard.CreateBonus();

            }
            else
            {
                //掉下去............消失
                OrgeWizard.transform.Translate(Vector3.down * Time.deltaTime);
            }
        }
    }
}
