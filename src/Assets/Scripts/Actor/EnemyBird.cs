/*
 * Drives a bird enemy that flies in a straight line and collides with the stage's plane,
 * player-side actors and enemies, using a fly, got-hit and dead state machine. FlyStatus moves the
 * bird each frame and, on the first collision found, damages the target and feeds a rebound back
 * through ApplyDamage. That rebound, like any other hit, starts GotHitStatus, which pushes the
 * bird with a GotHitShiftInfo and returns to Fly when the push is used up. DeadStatus makes the
 * bird sink forever and drop a bonus. The Spine Complete event restores the fly animation after
 * the hit animation.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;
using Spine.Unity;
using Spine;
using AnimationState = Spine.AnimationState;

public class EnemyBird : Actor {

    public enum EnemyBirdStates {
        Fly = 0,
        GotHit,
        Dead
    }
    [Header("Animation")]
    [SpineAnimation] public string m_Fly;
    [SpineAnimation] public string m_GotHit;
    [SpineAnimation] public string m_Dead;
    [SerializeField]
    [Header("音效")]
    AudioClip m_DeadClip;

    


    //当前状态机
    EnemyBirdStatus currStatus;

	//动画组件
	SkeletonAnimation skeletonAnimation;
	public SkeletonAnimation SkeletonAnimation
	{
		get { return skeletonAnimation; }
	}

	#region 内部状态声明
	//飞行状态
	private FlyStatus flyStatus;
	//受击状态
	private GotHitStatus gotHitStatus;
	//死亡状态
	private DeadStatus deadStatus;
	#endregion

	// Use this for initialization
	void Start() {
		InitializeActor(mSide);
		// Fetched before entering Fly, because FlyStatus.Enter reads the skeleton scale and sets
		// an animation.
		skeletonAnimation = GetComponent<SkeletonAnimation>();
		flyStatus = new FlyStatus(this);
		gotHitStatus = new GotHitStatus(this);
		deadStatus = new DeadStatus(this);

		skeletonAnimation.AnimationState.Complete += HandleAnimationComplete;
        
        ChangeStatus(EnemyBirdStates.Fly,null);

	}

	

	// Update is called once per frame
	void Update() {
		base.Update();
		// Shared Actor update first, then the current state.
		currStatus.Update();
	}

	public void ChangeStatus(EnemyBirdStates states, object param) {
        // A dead bird accepts no more state changes.
        if(dead) return;

		switch(states) {
			case EnemyBirdStates.Fly:currStatus = flyStatus;break;
			case EnemyBirdStates.GotHit:currStatus = gotHitStatus;break;
			// No default: an unlisted value leaves the current state and re-runs its Enter.
			case EnemyBirdStates.Dead: currStatus = deadStatus;break;
		}
		currStatus.Enter(param);
	}

    void HandleAnimationComplete(TrackEntry state) {
        // Only the hit animation's end matters; it loops the fly animation again, even if the
        // knockback is still running.
        if(state.Animation.Name == m_GotHit) {
            gotHitStatus.AniPlayOver();
        }
    }

	#region 通用方法
    
    //受到伤害
    public override void ApplyDamage(uint damage, AttackableObject source, float _force) {
        base.ApplyDamage(damage, source, _force);
        if(CurrentHp > 0 && currStatus.States != EnemyBirdStates.GotHit) {
            GotHitShiftInfo info = new GotHitShiftInfo();
            // A direct hit pushes only 0.15 times the force, a tenth of the explosion push below:
            // force 4 gives 0.6 units here and 6 units from an explosion.
            info.magnitude = Mathf.Abs(_force) * 1 * 0.15f;
            info.direction = Vector3.up;
            if(source != null) info.direction = (transform.position - source.transform.position).normalized;

            ChangeStatus(EnemyBirdStates.GotHit, info);
        }
        else if(CurrentHp <= 0) {
            ChangeStatus(EnemyBirdStates.Dead, null);
        }

    }

    //受到范围伤害
    public override void ExplodeDamage(uint damage, float _force, Vector3 explosionPoint) {
        base.ExplodeDamage(damage, _force, explosionPoint);
        if(CurrentHp > 0 && currStatus.States != EnemyBirdStates.GotHit) {
            GotHitShiftInfo info = new GotHitShiftInfo();
            info.magnitude = Mathf.Abs(_force) * 10 * 0.15f;
            Vector3 explosion = transform.position - explosionPoint;
            float theta = Mathf.Atan2(explosion.y, explosion.x);
            // Unit XY direction away from the blast; an offset of (3, 4) yields (0.6, 0.8, 0).
            info.direction = new Vector3(Mathf.Cos(theta), Mathf.Sin(theta), 0);
            ChangeStatus(EnemyBirdStates.GotHit, info);
        }
        else if(CurrentHp <= 0) {
            ChangeStatus(EnemyBirdStates.Dead, null);
        }

    }

    //获取正方向
    public override int GetDirection() {
        // Positive ScaleX means facing left (-1), matching the direction FlyStatus picks.
        return skeletonAnimation.Skeleton.ScaleX > 0 ? -1 : 1;
    }


    //受到伤害
    public void Damage(uint damage) {
        // Lowers HP directly, with no state change, knockback or death transition. Negative
        // results are raised to 1, but a result of exactly 0 stays 0.
        if(dead || invincible) return;

        float realDamage = damage - Armor;

        if(realDamage < 0) realDamage = 1;

        CurrentHp -= realDamage;

    }
	#endregion

	#region 内部状态类
	/// <summary>
	/// Base state: holds the bird and a fixed state tag; Enter and Update do nothing unless
	/// overridden.
	/// </summary>
	public class EnemyBirdStatus {
		EnemyBird enemyBird;
		EnemyBirdStates states;

		public EnemyBirdStatus(EnemyBird _enemyBird,EnemyBirdStates _states) {
			enemyBird = _enemyBird;
			states = _states;
		}

		protected EnemyBird EnemyBird {
			get { return enemyBird; }
		}
		public EnemyBirdStates States {
			get { return states; }
		}

		


		public virtual void Enter(object param) {

		}
		public virtual void Update() {

		}
	}

	//飞行状态
	public class FlyStatus : EnemyBirdStatus {
		//移动方向
		Vector3 MoveVector;

		public FlyStatus(EnemyBird _enemyBird) : base(_enemyBird, EnemyBirdStates.Fly) {

		}
		public override void Enter(object param) {

            // Direction is fixed on each entry from the facing, so returning from a knockback
            // keeps the original heading.
            MoveVector = EnemyBird.SkeletonAnimation.Skeleton.ScaleX > 0 ? Vector3.left : Vector3.right;
    

            EnemyBird.SkeletonAnimation.AnimationState.SetAnimation(0, EnemyBird.m_Fly, true);
		}

		/// <summary>
		/// Each frame builds the segment from the current position to position + Speed × deltaTime
		/// along MoveVector. It then tests the plane, then player-side actors, then enemies. Only
		/// the first collision is handled, and the bird does not move on that frame.
		/// </summary>
		public override void Update() {

            Vector3 position =  EnemyBird.transform.position;
            float movecoeff = EnemyBird.Speed;
            movecoeff *= Time.deltaTime;

            Vector3 move = MoveVector * movecoeff;
            Vector3 end = position + move;

            //1.与地面碰撞检测
            Plane plane = EnemyBird.StageManager.Plane;
            if(plane.IsCollided((Vector2)position, (Vector2)end)) {

                // The bird's weight is both the force and the damage multiplier; the cast to uint
                // drops the fraction.
                float hitForce = EnemyBird.Weight;
                plane.ApplyDamage((uint)(EnemyBird.AtkValue * hitForce), EnemyBird, hitForce);

                // Rebound uses 0.15 of the other side's weight: a plane of weight 10 with Attack
                // 20 gives force 1.5 and 30 damage. That force then becomes a 0.225-unit knockback
                // through ApplyDamage.
                float reboundForce = plane.Weight * 0.15f;
                EnemyBird.ApplyDamage((uint)(plane.Attack * reboundForce), plane, reboundForce);
                return;
            }

            //2.与角色碰撞检测
            List<AttackableObject> actors = EnemyBird.StageManager.ActorGroupManager.GetActorList();
            for(int i = 0; i < actors.Count; i++) {

                AttackableObject actor = actors[i];

                if(actor.dead) continue;

                if(actor.IsCollided((Vector2)position, (Vector2)end)) {
                    float hitForce = EnemyBird.Weight;
                    actor.ApplyDamage((uint)(EnemyBird.AtkValue * hitForce), EnemyBird, hitForce);

                    float reboundForce = actor.Weight * 0.15f;
                    // Every collided entry is cast to Actor to read its attack, so these lists
                    // must hold Actor instances.
                    EnemyBird.ApplyDamage((uint)(((Actor)actor).AtkValue * reboundForce), actor, reboundForce);
                    return;
                }
            }

            //3.与敌方角色碰撞检测
            List<AttackableObject> enemys = EnemyBird.StageManager.Enemies;
            for(int i = 0; i < enemys.Count; i++) {
                AttackableObject actor = enemys[i];

                if(actor.dead) continue;

                if(actor.IsCollided((Vector2)position, (Vector2)end)) {
                    float hitForce = EnemyBird.Weight;
                    actor.ApplyDamage((uint)(EnemyBird.AtkValue * hitForce), EnemyBird, hitForce);

                    float reboundForce = actor.Weight * 0.15f;
                    EnemyBird.ApplyDamage((uint)(((Actor)actor).AtkValue * reboundForce), actor, reboundForce);
                    return;
                }
            }

            //4.位移
            EnemyBird.transform.position = end;
        }
	}

	//受击状态
	public class GotHitStatus : EnemyBirdStatus {

        GotHitShiftInfo info;

       

		public GotHitStatus(EnemyBird _enemyBird) : base(_enemyBird, EnemyBirdStates.GotHit) {

		}

        public override void Enter(object param) {
            // Param must be a GotHitShiftInfo; its magnitude is consumed in place.
            info = (GotHitShiftInfo)param;
            EnemyBird.SkeletonAnimation.AnimationState.SetAnimation(0, EnemyBird.m_GotHit, false);
        }

        public override void Update() {

            Vector3 position = EnemyBird.transform.position;
            // Up to 120 units per second, capped by the remaining distance; camera velocity is
            // added unscaled by deltaTime.
            float movecoeff = 120;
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

            velocity = EnemyBird.StageManager.CameraController.Velocity + info.direction * movecoeff;

            //位移
            Vector3 pos = new Vector3(position.x + velocity.x, position.y + velocity.y, position.z);
            EnemyBird.transform.position = pos;

            // Unlike the balloon, there is no boundary check, so only using up the push ends the
            // knockback.
            if(stop) EnemyBird.ChangeStatus(EnemyBirdStates.Fly, null);
        }

        public void AniPlayOver() {
            EnemyBird.SkeletonAnimation.AnimationState.SetAnimation(0, EnemyBird.m_Fly, true);
        }
    }

	//死亡状态
	public class DeadStatus : EnemyBirdStatus {
 
        bool isCreateGold;

		public DeadStatus(EnemyBird _enemyBird) : base(_enemyBird, EnemyBirdStates.Dead) {

		}
		public override void Enter(object param) {

            isCreateGold = false;
            // Death logic runs before the dead animation and sound start.
            EnemyBird.Dead();
            EnemyBird.SkeletonAnimation.AnimationState.SetAnimation(0, EnemyBird.m_Dead, false);
            AudioManager.Instance.PlaySound(EnemyBird.m_DeadClip);
		}

		public override void Update() {
            // Sinks 100 units per second in local space with no stop condition; a bonus is created
            // once unless the bird is player-side.
            EnemyBird.transform.Translate(Vector3.up * -100 * Time.deltaTime);

            if(!isCreateGold && EnemyBird.mSide != Side.Player) {
                isCreateGold = true;
                EnemyBird.CreateBonus();
            }
        }
    }
	#endregion
}
