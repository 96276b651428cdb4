/*
 * Drives a cage that drops to the ground and holds actors under m_ActorParent until its HP runs
 * out. It uses two states: Idle, which only falls until grounded, and Dead. When damage brings HP
 * to zero, ActivationActor switches on every Actor found under m_ActorParent and enters Dead,
 * which marks the cage dead, plays its dead animation and drops one bonus. InitStageData passes
 * the stage manager on to each listed child.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;


using Spine;
using Spine.Unity.Modules;

public class EnemyCage : Actor {

    #region  动画名
    [Header ("Animation")]

    [SpineAnimation] public string m_Dead;
    #endregion

    SkeletonAnimation skeletonAnimation;
    public SkeletonAnimation SkeletonAnimation
    {
        get { return skeletonAnimation; }
    }

    [Header ("特有属性")]

    [SerializeField]
    Transform m_ActorParent;
    [SerializeField]
    List<Actor> m_Children = new List<Actor>();

    #region 状态
    EnemyCageStutus currStatus;
    IdleStatus idleStatus;
    DeadStatus deadStatus;

    public enum EnemyCageStutes {
        Idle = 0,
        Dead,
    }
    #endregion

    // Use this for initialization
    void Start() {
        // Fetched first because DeadStatus.Enter plays its animation through this component.
        skeletonAnimation = GetComponent<SkeletonAnimation>();

        InitializeActor(mSide);
        idleStatus = new IdleStatus(this);
        deadStatus = new DeadStatus(this);

        ChangeStatus(EnemyCageStutes.Idle, null);
    }

    // Update is called once per frame
    void Update() {
        base.Update();
        currStatus.Update();
    }
    public void ChangeStatus(EnemyCageStutes states, object param) {
        // After Dead has run, further state requests are ignored.
        if(dead) return;

        switch(states) {
            case EnemyCageStutes.Idle: currStatus = idleStatus; break;
            case EnemyCageStutes.Dead: currStatus = deadStatus; break;
            default: break;
        }
        currStatus.Enter(param);
    }
    //激活地牢里面的Actor
    public void ActivationActor() {
        // Walks the transform children of m_ActorParent, not the m_Children list; children without
        // an Actor component are skipped.
        if(m_ActorParent.childCount > 0) {
            for(int i = 0; i < m_ActorParent.childCount; i++) {
                Transform t = m_ActorParent.GetChild(i);
                Actor actor = t.GetComponent<Actor>();
                if(actor) {
                    actor.Activation(true);
                }
            }
        }
        // Enters Dead even when there were no children to activate.
        ChangeStatus(EnemyCageStutes.Dead, null);
    }
    //受到伤害
    public override void ApplyDamage(uint damage, AttackableObject source, float _force) {
        // The early return stops a dead cage from taking damage or activating its children a
        // second time.
        if(dead) return;

        base.ApplyDamage(damage, source, _force);

        if(CurrentHp <= 0) {
            ActivationActor();
        }
    }
    //受到范围伤害
    public override void ExplodeDamage(uint damage, float _force, Vector3 explosionPoint) {
        if(dead) return;

        base.ExplodeDamage(damage, _force, explosionPoint);
        if(CurrentHp <= 0) {
            ActivationActor();
        }
    }
    public override List<Actor> InitStageData(StageManager _stageManager) {
        StageManager = _stageManager;

        for(int i = 0; i < m_Children.Count; i++) {
            Actor actor = m_Children[i];
            actor.InitStageData(_stageManager);
        }

        // Children are initialised here, so an empty list is returned instead of the children.
        return new List<Actor>();
    }
    #region 附属状态类声明
    /// <summary>
    /// Base state: keeps the cage and its state tag; Enter and Update are no-ops unless overridden.
    /// </summary>
    public class EnemyCageStutus {
        EnemyCage Cage;
        EnemyCageStutes states;

        public EnemyCageStutus(EnemyCage _Cage, EnemyCageStutes _states) {
            Cage = _Cage;
            states = _states;

        }

        protected EnemyCage EnemyCage {
            get { return Cage; }
        }
        public EnemyCageStutes States {
            get { return states; }
        }
        public virtual void Enter(object param) {

        }
        public virtual void Update() {

        }


    }
    public class IdleStatus : EnemyCageStutus {

        bool isGrounded;

        Vector3 MoveVector = new Vector3(0, -100, 0);

        public IdleStatus(EnemyCage _Cage) : base(_Cage, EnemyCageStutes.Idle) {

        }

        public override void Enter(object param) {
        }

        /// <summary>
        /// Falls at 100 units per second until the CharacterController reports a grounded Move;
        /// after that it never moves again, even if the ground disappears.
        /// </summary>
        public override void Update() {
            if(!isGrounded) {
                EnemyCage.CharacterController.Move(MoveVector * Time.deltaTime);
                isGrounded = EnemyCage.CharacterController.isGrounded;
            }
        }
    }
    public class DeadStatus : EnemyCageStutus {

        bool isCreateGold;

        public DeadStatus(EnemyCage _Cage) : base(_Cage, EnemyCageStutes.Dead) {

        }
        public override void Enter(object param) {
            isCreateGold = false;

            EnemyCage.Dead();
            EnemyCage.SkeletonAnimation.AnimationState.SetAnimation(0, EnemyCage.m_Dead, false);

        }

        public override void Update() {
            // Creates one bonus on the first Update after death, and none for a player-side cage.
            if(!isCreateGold && EnemyCage.mSide != Side.Player) {
                isCreateGold = true;
                EnemyCage.CreateBonus();
            }
        }
    }
    #endregion
}
