/*
 * Drives a stationary enemy through an Idle/Dead state machine built in Start, with Actor.Update
 * running before the active state's Update on every frame. Idle lets the body fall under its
 * CharacterController until it lands. ApplyDamage and ExplodeDamage both switch to Dead once
 * CurrentHp is zero or below. Dead calls Actor.Dead and plays the one-shot death animation; then,
 * on its first Update, it creates a bonus for any side other than Player.
 */
using UnityEngine;

using Spine.Unity;

public class EnemyStake : Actor
{
    public enum EnemyStakeStates
    {
        Idle,
        Dead,
    }

    /// <summary>
    /// Shared base of the stake's states, keeping the owner and its enum tag; Enter and Update do
    /// nothing unless a subclass overrides them.
    /// </summary>
    public class EnemyStakeStatus
    {
        #region Attributes
        EnemyStake enemyStake;
        EnemyStakeStates states;
        #endregion

        #region Properties
        protected EnemyStake EnemyStake
        {
            get
            {
                return enemyStake;
            }
        }

        public EnemyStakeStates States
        {
            get
            {
                return states;
            }
        }
        #endregion

        #region Constructors
        public EnemyStakeStatus(EnemyStake _enemyStake, EnemyStakeStates _states)
        {
            this.enemyStake = _enemyStake;
            this.states = _states;
        }
        #endregion

        #region Methods
        public virtual void Enter(object param)
        {

        }

        public virtual void Update()
        {

        }
        #endregion
    }

    // 站立
    public class IdleStatus : EnemyStakeStatus
    {
        /// <summary>
        /// Never reset, so the stake stops calling Move after its first landing.
        /// </summary>
        private bool isGrounded;
        /// <summary>
        /// Downward speed in units per second; Update multiplies it by Time.deltaTime so the fall
        /// rate does not depend on frame rate.
        /// </summary>
        Vector3 MoveVector = new Vector3(0, -100, 0);

        public IdleStatus(EnemyStake _enemyStake) : base(_enemyStake, EnemyStakeStates.Idle)
        {
        }

        public override void Enter(object param)
        {

        }

        public override void Update()
        {
            if (!isGrounded)
            {
                this.EnemyStake.CharacterController.Move(MoveVector * Time.deltaTime);
                isGrounded = this.EnemyStake.CharacterController.isGrounded;
            }
        }
    }

    // 死亡中
    public class DeadStatus : EnemyStakeStatus
    {
        /// <summary>
        /// Makes CreateBonus fire once per entry into Dead; Enter clears it again.
        /// </summary>
        bool isCreateGold;
        public DeadStatus(EnemyStake _enemyStake) : base(_enemyStake, EnemyStakeStates.Dead)
        {
        }

        public override void Enter(object param)
        {
            isCreateGold = false;

            // SkeletonAnimation is assigned in Start, so Dead must not be entered before Start has
            // run.
            this.EnemyStake.Dead();
            this.EnemyStake.SkeletonAnimation.AnimationState.SetAnimation(0, this.EnemyStake.m_Dead, false);
        }

        public override void Update()
        {
            if (!isCreateGold)
            {
                // Player-side stakes never drop a bonus, and for them isCreateGold stays false.
                if (this.EnemyStake.mSide != Side.Player)
                {
                    isCreateGold = true;
                    this.EnemyStake.CreateBonus();
                }
            }
        }
    }

    #region Inspector
    [Header("Animation")]
    [SpineAnimation]
    public string m_Dead;
    #endregion

    #region Attributes
    EnemyStakeStatus currStatus;
    IdleStatus idleStatus;
    DeadStatus deadStatus;
    SkeletonAnimation skeletonAnimation;
    #endregion

    #region Properties
    public SkeletonAnimation SkeletonAnimation
    {
        get
        {
            return skeletonAnimation;
        }
    }
    #endregion

    #region Mono
    void Start()
    {
        InitializeActor(mSide);
        skeletonAnimation = GetComponent<SkeletonAnimation>();

        idleStatus = new IdleStatus(this);
        deadStatus = new DeadStatus(this);

        // Idle is entered last, after both state objects exist.
        ChangeStatus(EnemyStakeStates.Idle, null);
    }

    void Update()
    {
        base.Update();
        currStatus.Update();
    }
    #endregion


    #region Methods
    /// <summary>
    /// Picks the preallocated state object and runs its Enter. The dead guard turns every call into
    /// a no-op once the flag is set, so repeated hits do not replay the death.
    /// </summary>
    public void ChangeStatus(EnemyStakeStates states, object param)
    {
        if (dead)
            return;

        switch (states)
        {
            case EnemyStakeStates.Idle:
                currStatus = idleStatus;
                break;
            case EnemyStakeStates.Dead:
                currStatus = deadStatus;
                break;
        }
        currStatus.Enter(param);
    }
    
    public override void ApplyDamage(uint damage, AttackableObject source, float _force)
    {
        base.ApplyDamage(damage, source, _force);
        
        // Compared after base.ApplyDamage has changed CurrentHp.
        if (CurrentHp <= 0)
        {
            ChangeStatus(EnemyStakeStates.Dead, null);
        }
    }

    public override void ExplodeDamage(uint damage, float _force, Vector3 explosionPoint)
    {
        base.ExplodeDamage(damage, _force, explosionPoint);

        if (CurrentHp <= 0)
        {
            // Blast damage ends in the same Dead transition as a direct hit.
            ChangeStatus(EnemyStakeStates.Dead, null);
        }
    }
    #endregion
}
