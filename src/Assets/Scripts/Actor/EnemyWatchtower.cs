/*
 * Runs an enemy tower that carries child actors through the same Idle/Dead state machine as the
 * other stationary enemies. Idle settles it on the ground, and either damage path moves it to Dead
 * when CurrentHp reaches zero or below. Its serialized m_Children list goes to the stage through
 * InitStageData. Dead casts each child to Archer and calls ParentDead before Actor.Dead runs.
 * DestroyObj unparents everything under m_ActorParent and empties the list, so those objects are
 * no longer under the tower's transform when base.DestroyObj runs.
 */
using System.Collections.Generic;
using UnityEngine;

using Spine.Unity;


public class EnemyWatchtower : Actor
{
    public enum EnemyWatchtowerStates
    {
        Idle,
        Dead
    }

    /// <summary>
    /// Base for the tower's states, holding the owner and its enum tag; Enter and Update are empty
    /// unless overridden.
    /// </summary>
    public class EnemyWatchtowerStatus
    {
        #region Attributes
        EnemyWatchtower enemyWatchtower;
        EnemyWatchtowerStates states;
        #endregion

        #region Properties
        protected EnemyWatchtower EnemyWatchtower
        {
            get
            {
                return enemyWatchtower;
            }
        }

        public EnemyWatchtowerStates States
        {
            get
            {
                return states;
            }
        }
        #endregion

        #region Constructors
        public EnemyWatchtowerStatus(EnemyWatchtower _enemyWatchtower, EnemyWatchtowerStates _states)
        {
            this.enemyWatchtower = _enemyWatchtower;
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
    public class IdleStatus : EnemyWatchtowerStatus
    {
        /// <summary>
        /// Latches true at the first contact; after that Idle does no movement at all.
        /// </summary>
        private bool isGrounded;
        Vector3 MoveVector = new Vector3(0, -100, 0);

        public IdleStatus(EnemyWatchtower _enemyWatchtower) : base(_enemyWatchtower, EnemyWatchtowerStates.Idle)
        {
        }

        public override void Enter(object param)
        {

        }

        public override void Update()
        {
            if (!isGrounded)
            {
                this.EnemyWatchtower.CharacterController.Move(MoveVector * Time.deltaTime);
                isGrounded = this.EnemyWatchtower.CharacterController.isGrounded;
            }
        }
    }

    // 死亡中
    public class DeadStatus : EnemyWatchtowerStatus
    {
        /// <summary>
        /// Ensures CreateBonus fires once per entry into Dead; Enter clears it.
        /// </summary>
        bool isCreateGold;
        public DeadStatus(EnemyWatchtower _enemyWatchtower) : base(_enemyWatchtower, EnemyWatchtowerStates.Dead)
        {
        }

        public override void Enter(object param)
        {
            isCreateGold = false;

            // This calls the Dead override below, so the children are notified before the death
            // animation starts.
            this.EnemyWatchtower.Dead();
            this.EnemyWatchtower.SkeletonAnimation.AnimationState.SetAnimation(0, this.EnemyWatchtower.m_Dead, false);
        }

        public override void Update()
        {
            if (!isCreateGold)
            {
                // A Player-side tower never creates a bonus.
                if (this.EnemyWatchtower.mSide != Side.Player)
                {
                    isCreateGold = true;
                    this.EnemyWatchtower.CreateBonus();
                }
            }
        }
    }

    #region Inspector
    [Header("Animation")]
    [SpineAnimation]
    public string m_Dead;
    [Header("特有属性")]
    [SerializeField] private Transform m_ActorParent;
    #endregion

    #region Attributes
    EnemyWatchtowerStatus currStatus;
    IdleStatus idleStatus;
    DeadStatus deadStatus;
    SkeletonAnimation skeletonAnimation;
    /// <summary>
    /// Children handed to the stage by InitStageData. Every entry must be an Archer, or the cast in
    /// Dead throws InvalidCastException.
    /// </summary>
    [SerializeField] private List<Actor> m_Children = new List<Actor>();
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
        skeletonAnimation = GetComponent<SkeletonAnimation>();

        InitializeActor(mSide);
        
        idleStatus = new IdleStatus(this);
        deadStatus = new DeadStatus(this);

        // Idle is entered only after both state objects exist, since ChangeStatus just assigns
        // references and Update uses currStatus.
        ChangeStatus(EnemyWatchtowerStates.Idle, null);
    }

    void Update()
    {
        base.Update();
        currStatus.Update();
    }
    #endregion


    #region Methods
    /// <summary>
    /// Same swap-and-Enter as the other enemies; it returns at once when dead is set, so the death
    /// transition cannot run twice.
    /// </summary>
    public void ChangeStatus(EnemyWatchtowerStates states, object param)
    {
        if (dead)
            return;

        switch (states)
        {
            case EnemyWatchtowerStates.Idle:
                currStatus = idleStatus;
                break;
            case EnemyWatchtowerStates.Dead:
                currStatus = deadStatus;
                break;
        }
        currStatus.Enter(param);
    }

    public override void ApplyDamage(uint damage, AttackableObject source, float _force)
    {
        base.ApplyDamage(damage, source, _force);

        if (CurrentHp <= 0)
        {
            ChangeStatus(EnemyWatchtowerStates.Dead, null);
        }
    }

    public override void ExplodeDamage(uint damage, float _force, Vector3 explosionPoint)
    {
        base.ExplodeDamage(damage, _force, explosionPoint);

        if (CurrentHp <= 0)
        {
            ChangeStatus(EnemyWatchtowerStates.Dead, null);
        }
    }

    /// <summary>
    /// DetachChildren unparents every transform directly under m_ActorParent. The list is replaced
    /// with a new empty one, so a later Dead call finds no children to notify. A caller still
    /// holding the list returned by InitStageData keeps the old instance.
    /// </summary>
    public override void DestroyObj()
    {
        m_ActorParent.DetachChildren();
        m_Children = new List<Actor>();

        base.DestroyObj();
    }

    /// <summary>
    /// Returns early when already dead, so children get ParentDead at most once per death, and
    /// always before base.Dead.
    /// </summary>
    public override void Dead()
    {
        if (dead)
            return;

        for (int i = 0; i < m_Children.Count; i++)
        {
            Archer archer = (Archer)m_Children[i];
            archer.ParentDead();
        }

        base.Dead();
    }

    /// <summary>
    /// Stores the manager and returns the m_Children instance itself rather than a copy, so changes
    /// the caller makes to it show up in this field too.
    /// </summary>
    public override List<Actor> InitStageData(StageManager _stageManager)
    {
        this.StageManager = _stageManager;

        return m_Children;
    }
    #endregion
}
