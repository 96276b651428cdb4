/*
 * Drives a balloon enemy as a small state machine of move, idle, got-hit and dead states, all
 * driven from one SkeletonAnimation. Start builds one object per state and enters Move, and Update
 * runs the shared actor update and then the current state's Update. Hits and explosions go through
 * ApplyDamage and ExplodeDamage, which either start a knockback in GotHitStatus or switch to
 * DeadStatus. The Spine Complete event ends the death fall once the dead animation finishes. On
 * death, each listed child is told its parent died.
 */
using DG.Tweening; 
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;



using Spine;
using Spine.Unity.Modules;
using EnemyBalloonStatus;

public class EnemyBalloon : Actor {
    [Header ("Animation")]

    [SpineAnimation] public string m_Idle;
    [SpineAnimation] public string m_Dead;


    //当前状态机
    EnemyBalloonStatus.EnemyBalloonStatus currStatus;

    //动画组件
    SkeletonAnimation skeletonAnimation;
    public SkeletonAnimation SkeletonAnimation
    {
        get { return skeletonAnimation; }
    }

    #region 活动状态

    /// <summary>
    /// Each state object is built once in Start and reused, so ChangeStatus only repoints
    /// currStatus and per-state fields such as the zigzag direction carry over between visits.
    /// </summary>
    private EnemyBalloonStatus.IdleStatus idleStatus;  //闲置状态    
    private EnemyBalloonStatus.MoveStatus moveStatus;  //移动状态
    private EnemyBalloonStatus.GotHitStatus gothitStatus; //受击状态
    private EnemyBalloonStatus.DeadStatus deadStatus;  //死亡状态
    #endregion

    #region  特有属性
    [Header ("特有属性")] 

    [SerializeField]
    Transform m_ActorParent;
    /// <summary>
    /// Cast to Archer in Dead, so every entry must be an Archer or that loop throws
    /// InvalidCastException.
    /// </summary>
    [SerializeField]
    List<Actor> m_Children = new List<Actor>();
    #endregion
    // Use this for initialization
    void Start() {
        InitializeActor(mSide);
        idleStatus = new EnemyBalloonStatus.IdleStatus(this);
        moveStatus = new EnemyBalloonStatus.MoveStatus(this);
        gothitStatus = new EnemyBalloonStatus.GotHitStatus(this);
        deadStatus = new EnemyBalloonStatus.DeadStatus(this);

        // Must be assigned before the ChangeStatus call below, because every state's Enter sets an
        // animation through this component.
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        skeletonAnimation.AnimationState.Complete += HandleAnimationComplete;

        ChangeStatus(EnemyBalloonStatus.EnemyBalloonStates.Move, null);
    }

    // Update is called once per frame
    void Update() {
        // Shared Actor update runs first, then the state's own per-frame logic.
        base.Update();
        currStatus.Update();
    }

    public void ChangeStatus(EnemyBalloonStatus.EnemyBalloonStates states, object param) {
        // Once the actor is dead, no state change is accepted, so the Dead state cannot be left or
        // re-entered.
        if(dead) return;

        switch (states) {
            case EnemyBalloonStatus.EnemyBalloonStates.Idle: currStatus = idleStatus; break;
            case EnemyBalloonStatus.EnemyBalloonStates.Move: currStatus = moveStatus; break;
            case EnemyBalloonStatus.EnemyBalloonStates.GotHit: currStatus = gothitStatus; break;
            case EnemyBalloonStatus.EnemyBalloonStates.Dead: currStatus = deadStatus; break;
            // An unknown value leaves currStatus as it is, so Enter simply runs again on the
            // current state.
            default: break;
        }

        currStatus.Enter(param);
    }

    #region 通用方法
    //受到伤害
    public override void ApplyDamage(uint damage, AttackableObject source, float _force) {
        base.ApplyDamage(damage, source, _force);
        // A hit that lands while a knockback is already running deals damage but starts no new
        // push; the current knockback finishes unchanged.
        if(CurrentHp > 0 && currStatus.States != EnemyBalloonStatus.EnemyBalloonStates.GotHit) {
            GotHitShiftInfo info = new GotHitShiftInfo();
            // Knockback distance is 1.5 times the absolute force: a force of 4 pushes 6 units,
            // consumed by GotHitStatus over several frames.
            info.magnitude = Mathf.Abs(_force) * 10 * 0.15f;
            info.direction = Vector3.up;
            // Pushes straight away from the attacker; with no source the balloon is pushed up.
            if(source != null) info.direction = (transform.position - source.transform.position).normalized;

            ChangeStatus(EnemyBalloonStatus.EnemyBalloonStates.GotHit, info);
        }
        else if(CurrentHp <= 0) {
            ChangeStatus(EnemyBalloonStatus.EnemyBalloonStates.Dead, null);
        }
    }

    //受到范围伤害
    public override void ExplodeDamage(uint damage, float _force, Vector3 explosionPoint) {
        base.ExplodeDamage(damage, _force, explosionPoint);
        if(CurrentHp > 0 && currStatus.States != EnemyBalloonStatus.EnemyBalloonStates.GotHit) {
            GotHitShiftInfo info = new GotHitShiftInfo();
            info.magnitude = Mathf.Abs(_force) * 10 * 0.15f;
            Vector3 explosion = transform.position - explosionPoint;
            // Direction is the XY part of the offset from the blast, normalised through its angle:
            // an offset of (3, 4) gives theta = atan2(4, 3) and a direction of (0.6, 0.8, 0). A
            // blast exactly at the balloon gives theta 0 and a push along +x.
            float theta = Mathf.Atan2(explosion.y, explosion.x);
            info.direction = new Vector3(Mathf.Cos(theta), Mathf.Sin(theta), 0);
            ChangeStatus(EnemyBalloonStatus.EnemyBalloonStates.GotHit, info);
        }
        else if(CurrentHp <= 0) {
            ChangeStatus(EnemyBalloonStatus.EnemyBalloonStates.Dead, null);
        }
    }
    void HandleAnimationComplete(TrackEntry state) {
        // Only the end of the dead animation matters here; it stops the falling motion in
        // DeadStatus.
        if(state.Animation.Name == m_Dead) {
            deadStatus.AniPlayOver();
        }
    }
    void GotHit(AttackableObject source, float _force) {

    }

    public override void DestroyObj() {
        // Unparents the children before the base destroy, so Unity does not destroy them along
        // with this object.
        m_ActorParent.DetachChildren();
        m_Children = new List<Actor>();
        base.DestroyObj();
    }

    public override void Dead() {
        if(dead) return;

        // Tells each child its parent died before the base death logic runs.
        for(int i = 0; i < m_Children.Count; i++) {
            Archer actor = (Archer)m_Children[i];
            actor.ParentDead();
        }
        base.Dead();
    }

    public override List<Actor> InitStageData(StageManager _stageManager) {
        // Stores the stage manager and hands the child list back instead of initialising the
        // children itself.
        StageManager = _stageManager;
        return m_Children;
    }

    #endregion
}
/// <summary>
/// Knockback request shared by both balloon and bird: a unit direction and a remaining distance
/// that GotHitStatus decrements each frame until it reaches zero.
/// </summary>
internal class GotHitShiftInfo {

    public Vector3 direction; //受击方向
    public float magnitude; //受击距离
}

namespace EnemyBalloonStatus {
    public class EnemyBalloonStatus{
        private EnemyBalloon balloon;
        /// <summary>
        /// Written only by GotHitStatus, as the last frame's displacement.
        /// </summary>
        public Vector3 velocity;  //速度向量
        private EnemyBalloonStates states;



        public EnemyBalloonStatus(EnemyBalloon _balloon , EnemyBalloonStates _states) {
            balloon = _balloon;
            states = _states;

        }

        protected EnemyBalloon Balloon {
            get { return balloon; }
        }
        public EnemyBalloonStates States {
            get { return states; }
        }
        public virtual void Enter(object param) {

        }
        public virtual void Update() {

        }
       
        
    }
    public class IdleStatus  : EnemyBalloonStatus {
        public IdleStatus(EnemyBalloon _balloon) : base(_balloon , EnemyBalloonStates.Idle) {

        }

        public override void Enter(object param) {
            Balloon.SkeletonAnimation.AnimationState.SetAnimation(0, Balloon.m_Idle, true);
        }
        public override void Update() {

        }
    }
    public class MoveStatus : EnemyBalloonStatus {
        /// <summary>
        /// Starts heading down-right; the vector is not normalised, so diagonal speed is Speed
        /// times √2.
        /// </summary>
        Vector3 mMoveVector = new Vector3(1, -1, 0);

        public MoveStatus(EnemyBalloon _balloon) : base(_balloon , EnemyBalloonStates.Move) {

        }

        public override void Enter(object param) {
            Balloon.SkeletonAnimation.AnimationState.SetAnimation(0, Balloon.m_Idle,true);
        }

        /// <summary>
        /// Zigzags inside the vertical band from Height to 54 - Height: above the top it turns
        /// down, below the bottom it turns up. With Speed 10 and a 0.02 s frame it moves (0.2,
        /// ±0.2) in local space.
        /// </summary>
        public override void Update() {
            //碰撞检测
            if(Balloon.transform.position.y > (54-Balloon.Height))
            {
                mMoveVector = new Vector3(1, -1, 0);
            }
            else if(Balloon.transform.position.y < Balloon.Height)
            {
                mMoveVector = new Vector3(1, 1, 0);
            }  
            Balloon.transform.Translate( mMoveVector * Balloon.Speed * Time.deltaTime);
        }
    }
    //受击状态
    public class GotHitStatus : EnemyBalloonStatus {

        GotHitShiftInfo info;


        public GotHitStatus(EnemyBalloon _balloon) : base(_balloon, EnemyBalloonStates.GotHit) {

        }

        public override void Enter(object param) {
            Balloon.SkeletonAnimation.AnimationState.SetAnimation(0, Balloon.m_Idle, true);
            // Param must be a GotHitShiftInfo; the object is mutated as its magnitude is used up.
            info = (GotHitShiftInfo)param;
        }

        public override void Update() {
            Vector3 position = Balloon.transform.position;
            // Up to 120 units per second, capped by what is left: with 0.02 s frames a 6-unit push
            // moves 2.4, 2.4, then 1.2 and stops.
            float movecoeff = 120 ;
            movecoeff *= Time.deltaTime;



            //移动量设置
            bool stop = false;
            if(movecoeff >= info.magnitude) {
                movecoeff = info.magnitude;
                info.magnitude = 0;
                stop = true;
            }
            else {
                info.magnitude -= movecoeff;
            }

            Vector3 velocity;

            // Camera velocity is added as-is, not scaled by deltaTime, so the balloon also moves
            // with the camera while knocked back.
            velocity =  Balloon.StageManager.CameraController.Velocity + info.direction * movecoeff;


           this.velocity = velocity;

            //位移
            Vector3 pos = new Vector3(position.x + velocity.x, position.y + velocity.y, position.z);

            Balloon.transform.position = pos;

            //检擦飞行边界
            bool changeSide = false;

            if(Balloon.transform.position.y  > (54 - Balloon.Height)) {
                changeSide = true;
            }
            else if(Balloon.transform.position.y < Balloon.Height) {
                changeSide = true;
            }

            // The knockback ends early if it carries the balloon out of the vertical band, handing
            // control back to the zigzag.
            if(changeSide || stop) Balloon.ChangeStatus(EnemyBalloonStates.Move, null);
        }
 
    }
    public class DeadStatus : EnemyBalloonStatus {

        bool isPlayOver;
        bool isCreateGold;

        float gravity;

        public DeadStatus(EnemyBalloon _balloon) : base(_balloon, EnemyBalloonStates.Dead) {

        }
        public override void Enter(object param) {
            isPlayOver = false;
            isCreateGold = false;
            Balloon.SkeletonAnimation.AnimationState.SetAnimation(0, Balloon.m_Dead, false);
            // The dead animation is started before the actor's death logic runs.
            Balloon.Dead();
            // Falls at 50 units per second through the CharacterController until the dead
            // animation completes.
            gravity = -50;
        }

        public override void Update() {
            if(isPlayOver) return;

            Balloon.CharacterController.Move(Vector3.up * gravity * Time.deltaTime);

            // At most one bonus per death, and none for a player-side balloon.
            if(!isCreateGold && Balloon.mSide != Side.Player) {
                isCreateGold = true;
                Balloon.CreateBonus();
            }
        }

        /// <summary>
        /// Called from HandleAnimationComplete; after this, Update stops moving the body.
        /// </summary>
        public void AniPlayOver() {
            isPlayOver = true;
        }
    }
}
