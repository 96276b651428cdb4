/*
 * Drives a grass enemy that cannot be hit directly and hides actors under m_ActorParent. Its Idle
 * state falls until grounded and checks every frame whether any live, initialised opponent is
 * within horizontal range. When one is, ActivationActor plays the action animation if there are
 * children, activates each child Actor and moves to a Dead state that does nothing, so the trigger
 * fires only once. Explosions hitting the grass are passed on to its children instead.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;


using Spine;
using Spine.Unity.Modules;

public class EnemyGrass : Actor {

    #region  动画名
    [Header ("Animation")]

    [SpineAnimation] public string m_Idle;
    [SpineAnimation] public string m_Action;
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
    EnemyGrassStutus currStatus;
    IdleStatus idleStatus;
    DeadStatus deadStatus;

    public enum EnemyGrassStutes {
        Idle = 0,
        Dead,
    }
    #endregion

    // Use this for initialization
    void Start() {
        skeletonAnimation = GetComponent<SkeletonAnimation>();

        InitializeActor(mSide);
        idleStatus = new IdleStatus(this);
        deadStatus = new DeadStatus(this);

        ChangeStatus(EnemyGrassStutes.Idle, null);
    }

    // Update is called once per frame
    void Update() {
        base.Update();
        currStatus.Update();
    }
    public void ChangeStatus(EnemyGrassStutes states, object param) {
        if(dead) return;

        switch(states) {
            case EnemyGrassStutes.Idle: currStatus = idleStatus; break;
            case EnemyGrassStutes.Dead: currStatus = deadStatus; break;
            default: break;
        }
        currStatus.Enter(param);
    }
    //激活地牢里面的Actor
    public void ActivationActor() {
        if(m_ActorParent.childCount > 0) {
            // The action animation plays only when there is something hidden to reveal.
            SkeletonAnimation.AnimationState.SetAnimation(0, m_Action, false);
            for(int i = 0; i < m_ActorParent.childCount; i++) {
                Transform t = m_ActorParent.GetChild(i);
                Actor actor = t.GetComponent<Actor>();
                if(actor) {
                    actor.Activation(true);
                }
            }
        }

        // Dead does nothing and Dead() is never called here, so the grass stays alive but stops
        // checking for targets.
        ChangeStatus(EnemyGrassStutes.Dead, null);
    }
    //受到伤害
    public override void ApplyDamage(uint damage, AttackableObject source, float _force) {
    }
    //受到范围伤害
    public override void ExplodeDamage(uint damage, float _force, Vector3 explosionPoint) {
        // Forwards the explosion to each child Actor, with the blast point set 5 units left of and
        // below the grass, so a child at the grass's own position is pushed up and to the right.
        for(int i = 0; i < m_ActorParent.childCount; i++) {
            Transform t = m_ActorParent.GetChild(i);
            Actor actor = t.GetComponent<Actor>();

            if(actor) {
                actor.ExplodeDamage(damage, _force,new Vector3(transform.position.x - 5, transform.position.y - 5,transform.position.z));
            }
        }
    }
    public override List<Actor> InitStageData(StageManager _stageManager) {
        StageManager = _stageManager;

        for(int i = 0; i < m_Children.Count; i++) {
            Actor actor = m_Children[i];
            actor.InitStageData(_stageManager);
        }

        // Children are initialised here, so an empty list is returned.
        return new List<Actor>();
    }

    public override bool IsCollided(Vector2 startPoint, Vector2 endPoint, float planeRadius, float minx, float miny, float maxx, float maxy) {
        // Both overloads report no collision, so shots and fliers pass through the grass.
        return false;
    }

    public override bool IsCollided(Vector2 startPoint, Vector2 endPoint, ref bool shootShield) {
        return false;
    }
    #region 附属状态类声明
    /// <summary>
    /// Base state: holds the grass and its tag; the default Enter and Update do nothing.
    /// </summary>
    public class EnemyGrassStutus {
        EnemyGrass grass;
        EnemyGrassStutes states;

        public EnemyGrassStutus(EnemyGrass _grass, EnemyGrassStutes _states) {
            grass = _grass;
            states = _states;

        }

        protected EnemyGrass EnemyGrass {
            get { return grass; }
        }
        public EnemyGrassStutes States {
            get { return states; }
        }
        public virtual void Enter(object param) {

        }
        public virtual void Update() {

        }


    }
    public class IdleStatus : EnemyGrassStutus {

        bool isGrounded;

        Vector3 MoveVector = new Vector3(0, -100, 0);

        public IdleStatus(EnemyGrass _grass) : base(_grass, EnemyGrassStutes.Idle) {

        }

        public override void Enter(object param) {
            // The idle animation is set without looping.
            EnemyGrass.SkeletonAnimation.AnimationState.SetAnimation(0, EnemyGrass.m_Idle, false);
        }

        /// <summary>
        /// Falls at 100 units per second until grounded, and runs the target check every frame,
        /// including while still falling.
        /// </summary>
        public override void Update() {
            if(!isGrounded) {
                EnemyGrass.CharacterController.Move(MoveVector * Time.deltaTime);
                isGrounded = EnemyGrass.CharacterController.isGrounded;
            }

            if(isAction()) {
                EnemyGrass.ActivationActor();
            }
        }

        public bool isAction() {
            // Range is EngageRange plus the grass's own radius.
            float range = EnemyGrass.EngageRange + EnemyGrass.Radius;

            List<AttackableObject> enemys = new List<AttackableObject>();
            List<AttackableObject> actors = EnemyGrass.StageManager.ActorGroupManager.GetActorList();

            foreach(AttackableObject e in actors) {
                enemys.Add(e);
            }
            // The stage plane is checked along with the player-side actor list.
            enemys.Add(EnemyGrass.StageManager.Plane);

            foreach(AttackableObject e in enemys) {
                if(e == null || e.dead || !e.IsInit) continue;
                // Targets that fail PositionIsTrue for the grass's side are ignored.
                if(!EnemyGrass.PositionIsTrue(e, EnemyGrass.Side)) continue;

                float distanceX = EnemyGrass.transform.position.x - e.transform.position.x;

                // Signed distance with no absolute value: with the grass at x 100 and range 30, a
                // target at x 75 (distance 25) triggers, one at x 60 (distance 40) does not, and
                // any target to the right gives a negative distance and always passes.
                if(distanceX > range) continue;

                return true;
            }
            return false;
        }
    }
    public class DeadStatus : EnemyGrassStutus {

        public DeadStatus(EnemyGrass _grass) : base(_grass, EnemyGrassStutes.Dead) {

        }
        public override void Enter(object param) {
        }

        /// <summary>
        /// Left empty, so once activated the grass does nothing further.
        /// </summary>
        public override void Update() {
        }
    }
    #endregion
}
