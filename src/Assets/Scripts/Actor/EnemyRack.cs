/*
 * Runs a stationary enemy through a two-state machine. Start builds one Idle and one Dead state
 * object and enters Idle. Each frame, Actor.Update runs before the current state's Update. Idle
 * lets the body fall until the CharacterController lands. When either damage path leaves CurrentHp
 * at or below zero, ChangeStatus switches to Dead, which plays the death animation and spawns a
 * bonus once for non-Player sides. A Knight that damages the rack takes the same damage back.
 */
using UnityEngine;

using Spine.Unity;

public class EnemyRack : Actor
{
    public enum EnemyRackStates
    {
        Idle,
        Dead,
    }

    /// <summary>
    /// Base of the rack's states: stores the owning rack and the enum value it stands for. Its
    /// Enter and Update are empty hooks for the subclasses.
    /// </summary>
    public class EnemyRackStatus
    {
        #region Attributes
        EnemyRack enemyRack;
        EnemyRackStates states;
        #endregion

        #region Properties
        protected EnemyRack EnemyRack
        {
            get
            {
                return enemyRack;
            }
        }

        public EnemyRackStates States
        {
            get
            {
                return states;
            }
        }
        #endregion

        #region Constructors
        public EnemyRackStatus(EnemyRack _enemyRack, EnemyRackStates _states)
        {
            this.enemyRack = _enemyRack;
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
    public class IdleStatus : EnemyRackStatus
    {
        /// <summary>
        /// Latches true at the first contact and is never cleared, so the fall below stops for good
        /// after the first landing.
        /// </summary>
        private bool isGrounded;
        /// <summary>
        /// The fall is 100 units per second, scaled by Time.deltaTime in Update; at 60 fps that is
        /// about 1.67 units per frame.
        /// </summary>
        Vector3 MoveVector = new Vector3(0, -100, 0);

        public IdleStatus(EnemyRack _enemyRack) : base(_enemyRack, EnemyRackStates.Idle)
        {
        }

        public override void Enter(object param)
        {

        }

        public override void Update()
        {
            if (!isGrounded)
            {
                this.EnemyRack.CharacterController.Move(MoveVector * Time.deltaTime);
                isGrounded = this.EnemyRack.CharacterController.isGrounded;
            }
        }
    }

    // 死亡中
    public class DeadStatus : EnemyRackStatus
    {
        bool isCreateGold;
        public DeadStatus(EnemyRack _enemyRack) : base(_enemyRack, EnemyRackStates.Dead)
        {
        }

        /// <summary>
        /// Clears the bonus flag so the next Update can spawn it, then calls Actor.Dead and plays
        /// m_Dead once (no loop) on track 0.
        /// </summary>
        public override void Enter(object param)
        {
            isCreateGold = false;

            this.EnemyRack.Dead();
            this.EnemyRack.SkeletonAnimation.AnimationState.SetAnimation(0, this.EnemyRack.m_Dead, false);
        }

        public override void Update()
        {
            // The bonus is created at most once per entry into Dead, and never for a rack on the
            // Player side.
            if (!isCreateGold)
            {
                if (this.EnemyRack.mSide != Side.Player)
                {
                    isCreateGold = true;
                    this.EnemyRack.CreateBonus();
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
    EnemyRackStatus currStatus;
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

        // Both state objects must exist before ChangeStatus, because ChangeStatus only swaps
        // references to them; Update relies on currStatus being set here.
        idleStatus = new IdleStatus(this);
        deadStatus = new DeadStatus(this);

        ChangeStatus(EnemyRackStates.Idle, null);
    }

    void Update()
    {
        base.Update();
        currStatus.Update();
    }
    #endregion


    #region Methods
    /// <summary>
    /// Points currStatus at the preallocated object for the requested state and runs its Enter with
    /// param. Once the dead flag is set, every call returns early, so a dead rack neither leaves
    /// nor replays its Dead state.
    /// </summary>
    public void ChangeStatus(EnemyRackStates states, object param)
    {
        if (dead)
            return;

        switch (states)
        {
            case EnemyRackStates.Idle:
                currStatus = idleStatus;
                break;
            case EnemyRackStates.Dead:
                currStatus = deadStatus;
                break;
        }
        currStatus.Enter(param);
    }
    
    public override void ApplyDamage(uint damage, AttackableObject source, float _force)
    {
        base.ApplyDamage(damage, source, _force);

        // Sends the full damage and force back onto an attacking Knight, with this rack as the
        // source. Knight.ApplyDamage treats a non-Knight source as an ordinary kill if that leaves
        // the knight at zero HP.
        if (source is Knight)
        {
            source.ApplyDamage(damage, this, _force);
        }
        
        // Checked after base.ApplyDamage so the test sees the reduced CurrentHp; further hits
        // after death are ignored by the dead guard in ChangeStatus.
        if (CurrentHp <= 0)
        {
            ChangeStatus(EnemyRackStates.Dead, null);
        }
    }

    public override void ExplodeDamage(uint damage, float _force, Vector3 explosionPoint)
    {
        base.ExplodeDamage(damage, _force, explosionPoint);

        // An explosion leads to the same Dead transition as a direct hit, but reflects nothing.
        if (CurrentHp <= 0)
        {
            ChangeStatus(EnemyRackStates.Dead, null);
        }
    }
    #endregion
}
