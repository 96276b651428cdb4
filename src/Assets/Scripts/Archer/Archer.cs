/*
 * Drives one archer actor through a state machine. Start builds one ArcherStatus object per state,
 * hooks the Spine completion and event callbacks, and enters Create or Walk. While the archer is
 * active, Update runs the Actor base logic and then the current state's Update. ChangeStatus is
 * the switch point: it resets animation speed, track 1 and facing, then calls Enter on the new
 * state. The Spine callbacks route finished animations and the launch event back into the pick-up,
 * stand, aim and shoot states, which is how aiming leads to shooting. Damage, activation and
 * game-over overrides feed into the same switch.
 */
using System;
using ArcherStatus;
using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Pairs a candidate target with its distance.
/// </summary>
public class FindTargetInfo {
	public AttackableObject target;
	public float distance;
}

/// <summary>
/// Hit-reaction values passed as the Enter argument of the GotHit state.
/// </summary>
public class GotHitData {
	public float force;
	public float radian;
}

public class Archer : Actor {

	#region *** Fields ***

	[Header("Animation")]
	[SpineAnimation] public string m_Idle;
	[SpineAnimation] public string m_Walk;
	[SpineAnimation] public string m_Stand;
	[SpineAnimation] public string m_Aim;
	[SpineAnimation] public string m_Shoot;
	[SpineAnimation] public string m_GotHit;
	[SpineAnimation] public string m_Dead;
	[SpineAnimation] public string m_PickUp;

	[Header("Event")]
	[SpineEvent] public string m_LaunchOverEvent;

	[SerializeField] float m_Accuracy;

	// 骨骼动画用的属性
	[SerializeField] [SpineBone] string m_ShootTarget;  // 瞄准骨骼
	[SerializeField] Transform m_ShootStartTrsf;        // 发射点
	[SerializeField] Transform m_ParentTransform;
	[SerializeField] float m_LimitX;
	[SerializeField] float m_LimitY;

	// 逻辑属性
	[Header("特有属性")]
	[SerializeField] bool m_IsMove = true;	// 动作动态创建时才用了，单个动作时不起作用
	/// <summary>
	/// When false, the archer skips Update and ApplyDamage until Activation turns it on.
	/// </summary>
	[SerializeField] bool m_IsAction = true;

	[Header("音效")]
	[SerializeField] AudioClip m_AtkHitClip;
	[SerializeField] AudioClip m_DeadClip;

	/// <summary>
	/// Probabilities set by SetAttribute and tested through IsTriggering by IsCrit and
	/// IsDoubleArrow.
	/// </summary>
	private float CritTriggerRate;
	private float DoubleTriggerRate;



	// 内部状态
	ArcherStatus.ArcherStatus currStatus;
	CreateStatus createStatus;
	IdleStatus idleStatus;
	StandStatus standStatus;
	WalkStatus walkStatus;
	AimStatus aimStatus;
	ShootStatus shootStatus;
	GotHitStatus gothitStatus;
	DeadStatus deadStatus;
	GoBackStatus goBackStatus;
	PickUpStatus pickUpStatus;
	MoveDownStatus moveDownStatus;
	JumpStatus jumpStatus;

	/// <summary>
	/// Looked up once in Start so HandleAnimationStateEvent can match the launch event by
	/// reference.
	/// </summary>
	EventData launchEventData;

	SkeletonAnimation skeletonAnimation;

	#endregion

	#region *** Properties ***

	public ArcherStates States {
		get {
			return currStatus.States;
		}
	}

	public float Accuracy {
		get {
			return m_Accuracy;
		}
	}

	public bool IsMove {
		get {
			return m_IsMove;
		}
		set {
			m_IsMove = value;
		}
	}

	public SkeletonAnimation SkeletonAnimation {
		get {
			return skeletonAnimation;
		}
	}

	public AudioClip AtkHitClip {
		get {
			return m_AtkHitClip;
		}
	}

	public AudioClip DeadClip {
		get {
			return m_DeadClip;
		}
	}

	private Bone mShootTargetBone;
	public Bone ShootTargetBone {
		get {
			return mShootTargetBone;
		}
	}

	public Transform ShootStartTrsf {
		get {
			return m_ShootStartTrsf;
		}
	}

	public float LimitX {
		get {
			return m_LimitX;
		}
	}

	public float LimitY {
		get {
			return m_LimitY;
		}
	}

	public Transform ParentTransform {
		get {
			return m_ParentTransform;
		}
		set {
			m_ParentTransform = value;
		}
	}

	[HideInInspector]
	public bool isMoveDown = false;

	#endregion

	#region *** Unity's Method ***

	void Start() {
		AtkCD = 1.0f;	//初始设置攻击CD时间为 1秒
		// Inactive archers skip actor setup here; Activation runs it later.
		if (m_IsAction)	InitializeActor(mSide);

		skeletonAnimation = GetComponent<SkeletonAnimation>();

		// 初始化状态
		createStatus = new CreateStatus(this);
		idleStatus = new IdleStatus(this);
		standStatus = new StandStatus(this);
		walkStatus = new WalkStatus(this);
		aimStatus = new AimStatus(this);
		shootStatus = new ShootStatus(this);
		gothitStatus = new GotHitStatus(this);
		deadStatus = new DeadStatus(this);
		goBackStatus = new GoBackStatus(this);
		pickUpStatus = new PickUpStatus(this);
		moveDownStatus = new MoveDownStatus(this);
		jumpStatus = new JumpStatus(this);

		// The callbacks are hooked only after every state object exists, because the handlers call
		// into those states.
		launchEventData = skeletonAnimation.Skeleton.Data.FindEvent(m_LaunchOverEvent);
		skeletonAnimation.AnimationState.Complete += HandleAnimationComplete;
		skeletonAnimation.AnimationState.Event += HandleAnimationStateEvent;

		mShootTargetBone = skeletonAnimation.Skeleton.FindBone(m_ShootTarget);

		// With IsMove, the archer first drops to the ground in Create; otherwise it starts
		// walking.
		if (IsMove)
			ChangeStatus(ArcherStates.Create, null);
		else
			ChangeStatus(ArcherStates.Walk, null);

		// The integer Random.Range excludes 255, so each archer gets a grey tint from 200/255 up
		// to 254/255.
		float colorValue = UnityEngine.Random.Range(200, 255) / 255f;
		skeletonAnimation.Skeleton.SetColor(new Color(colorValue, colorValue, colorValue));
	}
	
	void Update() {
        if (!m_IsAction)
            return;

		base.Update();
		currStatus.Update();
	}

	#endregion

	#region *** Public Method ***

	/// <summary>
	/// Returns early once the archer is dead, so a dead archer keeps its current state.
	/// </summary>
	public void ChangeStatus(ArcherStates states, object param = null) {
		if (dead) {
			return;
		}
		switch (states) {
		case ArcherStates.Create:
			currStatus = createStatus;
			break;
		case ArcherStates.Idle:
			currStatus = idleStatus;
			break;
		case ArcherStates.Stand:
			currStatus = standStatus;
			break;
		case ArcherStates.Walk:
			currStatus = walkStatus;
			break;
		case ArcherStates.Aim:
			currStatus = aimStatus;
			break;
		case ArcherStates.Shoot:
			currStatus = shootStatus;
			break;
		case ArcherStates.GotHit:
			currStatus = gothitStatus;
			break;
		case ArcherStates.Dead:
			currStatus = deadStatus;
			break;
		case ArcherStates.GoBack:
			currStatus = goBackStatus;
			break;
		case ArcherStates.PickUp:
			currStatus = pickUpStatus;
			break;
		case ArcherStates.Jump:
			currStatus = jumpStatus;
			break;
		}

		skeletonAnimation.timeScale = 1;

		// Clears any animation layered on track 1 so it does not carry into the new state.
		SkeletonAnimation.AnimationState.ClearTrack(1);

		// Enemy archers are mirrored to face left, except in the hit and death states, which keep
		// the current facing.
		if (mSide == Side.Evil && states != ArcherStates.GotHit && states != ArcherStates.Dead) {
			skeletonAnimation.Skeleton.ScaleX = -1;
		}

		// After game over, a request to walk or aim becomes Idle, so archers stop advancing and
		// shooting.
		if (IsGameOver) {
			if (states == ArcherStates.Walk || states == ArcherStates.Aim) {
				currStatus = idleStatus;
			}
		}

		currStatus.Enter(param);
	}

	// 骨骼动画事件的处理代码 Begin
	void HandleAnimationComplete(TrackEntry state) {
		// Matches the finished animation by name. Aim completion moves to Shoot through AimEnd,
		// and shoot completion calls ShootEnd.
		if (state.Animation.Name == m_PickUp) {
			pickUpStatus.PickUpOver();
		}
		else if (state.Animation.Name == m_Stand) {
			standStatus.StandOver();
		}
		else if(state.Animation.Name == m_Aim)
        {
            aimStatus.AimEnd(); 
		}
        else if(state.Animation.Name == m_Shoot)
        {
            shootStatus.ShootEnd();
		}
	}

    //从ArcherStatus状态机中调用 发射箭的行为
	void HandleAnimationStateEvent(TrackEntry trackEntry, Spine.Event e) {
		// Only the configured launch event fires the arrow, so the release lines up with that
		// frame of the shoot animation.
		if (launchEventData == e.Data) {
			shootStatus.Shoot();
		}
	}
	// 骨骼动画事件的处理代码 End

	// 主体死亡 统一处理方法
	public void ParentDead() {
		// Detaches the archer from its carrier. It lets the archer fall under its own controller
		// again by clearing grounded on the current state.
		if (ParentTransform != null) {
			if (transform.parent != null) {
				transform.SetParent(null);
			}
			ParentTransform = null;
			IsMove = true;
			currStatus.grounded = false;
		}
		// Assigned directly instead of through ChangeStatus, which returns early for dead archers.
		if (dead) {
			// 往下走
			currStatus = moveDownStatus;
			currStatus.Enter(null);
		}
	}

	public bool IsDoubleArrow() {
		return IsTriggering(DoubleTriggerRate);
	}

	public bool IsCrit() {
		return IsTriggering(CritTriggerRate);
	}

    /// <summary>
    /// Runs once; an already active archer returns at once. Player archers join a random group from
    /// 1 to 3 (the integer Random.Range excludes 4) and show their health bar. Enemies register
    /// with the stage and pick a random depth lane between the back and front limits.
    /// </summary>
    public override void Activation(bool isJump = false) {
        if (m_IsAction) return;

        m_IsAction = true;

        if (transform.parent != null) {
            transform.SetParent(null);
        }

        if (mSide == Side.Player) {
            int random_group = UnityEngine.Random.Range(1, 4);
            if (random_group == 1)
                StageManager.ActorGroupManager.Group1.CreateActor(this);
            else if (random_group == 2)
                StageManager.ActorGroupManager.Group2.CreateActor(this);
            else if (random_group == 3)
                StageManager.ActorGroupManager.Group3.CreateActor(this);
            ActorBlood.Init(this);
        }
        else if (mSide == Side.Evil) {
            StageManager.Enemies.Add(this);
            PointZ = UnityEngine.Random.Range(StageManager.BackLimitation, StageManager.FrontLimitation);
        }

        // Actor setup runs after the group or enemy registration above.
        InitializeActor(mSide);

        if (isJump) {
            ChangeStatus(ArcherStates.Jump, null);
        }
	}

    /// <summary>
    /// Inactive archers ignore damage entirely. Null hit data skips the hit reaction, but the
    /// damage still applies.
    /// </summary>
    public override void ApplyDamage(uint damage, AttackableObject source, float _force) {
		if (!m_IsAction)
			return;
		base.ApplyDamage(damage, source, _force);
		GotHitData param = GetApplyHitData(_force);
		if (param == null)
			return;
		ChangeStatus(ArcherStates.GotHit, param);
	}

	/// <summary>
	/// Unlike ApplyDamage, the hit reaction is attempted even while inactive; only the base damage
	/// is skipped.
	/// </summary>
	public override void ExplodeDamage(uint damage, float _force, Vector3 explosionPoint) {
        if (m_IsAction)
			base.ExplodeDamage(damage, _force, explosionPoint);

		GotHitData data = GetExplodeHitData(_force, explosionPoint);
		if (data == null)
			return;
		ChangeStatus(ArcherStates.GotHit, data);
	}

	/// <summary>
	/// Skipped while already going back or reacting to a hit. Players clear target slot 0 and pass
	/// _isAction to GoBack; enemies just idle.
	/// </summary>
	public override void ActorGoBack(bool _isAction) {
		if (currStatus.States != ArcherStates.GoBack && currStatus.States != ArcherStates.GotHit) {
			if (mSide == Side.Player) {
				SetTarget(0, null);
				ChangeStatus(ArcherStates.GoBack, _isAction);
			}
			else if (mSide == Side.Evil) {
				ChangeStatus(ArcherStates.Idle, null);
			}
		}
	}

	/// <summary>
	/// Accepts a target only if it lies ahead for the given side (enemies look left, players right)
	/// and its near edge is within half a screen right of the camera. For example, camera x 0, half
	/// width 10, target x 12 and radius 1 give 11, so the target is rejected.
	/// </summary>
	public override bool PositionIsTrue(AttackableObject _target, Side _side) {
		if (_side == Side.Evil) {
			if (_target.transform.position.x > transform.position.x) {
				return false;
			}
		}

		if (_side == Side.Player) {
			if (_target.transform.position.x < transform.position.x) {
				return false;
			}
		}

		if (_target.transform.position.x - _target.Radius - StageManager.CameraController.transform.position.x > Cfg.HalfScreenUnitsWidth) {
			return false;
		}

		return true;
	}

	public override void PlayAni_PickUp() {
		ChangeStatus(ArcherStates.PickUp,null);
	}

    /// <summary>
    /// Ids 1026 to 1028 set accuracy, the double-arrow rate and the crit rate; any other id goes to
    /// the base actor.
    /// </summary>
    public override void SetAttribute(int _cfgId, double _value)
    {
        switch (_cfgId)
        {
            case 1026:
                m_Accuracy = (float)_value;
                break;
            case 1027:
                DoubleTriggerRate = (float)_value;
                break;
            case 1028:
                CritTriggerRate = (float)_value;
                break;
            default:
                base.SetAttribute(_cfgId, _value);
                break;
        }
    }

    /// <summary>
    /// Only sets the flag; ChangeStatus then turns walk and aim requests into Idle.
    /// </summary>
    public override void GameOver() {
		IsGameOver = true;
	}

	#endregion
}
