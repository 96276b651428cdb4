/*
 * Drives a melee troll with a small state machine: TrollWarrior owns one instance of each state,
 * keeps the current one, forwards its own Update to it and switches only through ChangeStatus,
 * which calls the new state's Enter. Spine animation events and completions are routed into the
 * attack state, and damage or explosions enter GotHit with hit data. States share the owner and a
 * MoveVector that CorrectPosition rebuilds from side, target depth and ground contact before
 * moving. A troll starts in Create, drops to the ground, then walks, idles or runs toward targets
 * and attacks in reach.
 */
using Spine;
using Spine.Unity;
using System;
using UnityEngine;
using TrollWarriorStatus;

public class TrollWarrior : Actor {
    [Header("Animation")]
    [SpineAnimation]
    public string m_Idle;
    [SpineAnimation]
    public string m_Run;
    [SpineAnimation]
    public string m_AttackLeft;
    [SpineAnimation]
    public string m_AttackRight;
    [SpineAnimation]
    public string m_Dead;

    [Header("Event")]
    [SpineEvent]
    public string m_AttackLeftEvent;
    [SpineEvent]
    public string m_AttackRightEvent;

    [SerializeField]
    private Transform m_HitPoint;
    [SerializeField]
    [Header("音效")]
    private AudioClip m_AtkHitClip;
    [SerializeField]
    private AudioClip m_DeadClip;

    private TrollWarriorStatus.TrollWarriorStatus currStatus;
    private CreateStatus createStatus;
    private IdleStatus idleStatus;
    private WalkStatus walkStatus;
    private RunStatus runStatus;
    private AttackStatus attackStatus;
    private GotHitStatus gothitStatus;
    private DeadStatus deadStatus;
    private GoBackStatus goBackStatus;

    private SkeletonAnimation skeletonAnimation;
    private EventData atkLeftEventData;
    private EventData atkRightEventData;

    public TrollWarriorStatus.TrollWarriorStates States {
        get { return currStatus.States; }
    }

    public AudioClip AtkHitClip {
        get { return m_AtkHitClip; }
    }

    public AudioClip DeadClip {
        get { return m_DeadClip; }
    }

    public Transform HitPoint {
        get { return m_HitPoint; }
    }

    public SkeletonAnimation SkeletonAnimation {
        get { return skeletonAnimation; }
    }

    /// <summary>
    /// Order matters: the states and skeletonAnimation must exist before ChangeStatus(Create),
    /// because ChangeStatus sets skeletonAnimation.timeScale and calls Enter on the chosen state.
    /// </summary>
    private void Start() {
        this.mDamageRadius = 15.0f;
        this.AtkCD = 0.9f;

        InitializeActor(mSide);

        skeletonAnimation = GetComponent<SkeletonAnimation>();

        createStatus = new CreateStatus(this);
        idleStatus = new IdleStatus(this);
        walkStatus = new WalkStatus(this);
        runStatus = new RunStatus(this);
        attackStatus = new AttackStatus(this);
        gothitStatus = new GotHitStatus(this);
        deadStatus = new DeadStatus(this);
        goBackStatus = new GoBackStatus(this);

        // Event data is looked up once by name and later matched by reference in
        // HandleAnimationStateEvent.
        this.atkLeftEventData = skeletonAnimation.skeleton.Data.FindEvent(m_AttackLeftEvent);

        this.atkRightEventData = skeletonAnimation.skeleton.Data.FindEvent(m_AttackRightEvent);

        this.skeletonAnimation.AnimationState.Event += HandleAnimationStateEvent;
        this.skeletonAnimation.AnimationState.Complete += HandleAnimationComplete;

        ChangeStatus(TrollWarriorStatus.TrollWarriorStates.Create, null);

        // Random gray tint: Random.Range with ints excludes the top, so each channel lands between
        // 200/255 and 254/255.
        float color = UnityEngine.Random.Range(200, 255) / 255.0f;
        skeletonAnimation.skeleton.SetColor(new Color(color, color, color));
    }

    private void Update() {
        base.Update();

        currStatus.Update();
    }

    /// <summary>
    /// Single entry point for transitions. Once dead is set every request is ignored; a state not
    /// in the switch keeps the current status but still re-enters it with the given param.
    /// </summary>
    public void ChangeStatus(TrollWarriorStatus.TrollWarriorStates states, object param) {
        if (this.dead) {
            return;
        }

        switch (states) {
            case TrollWarriorStatus.TrollWarriorStates.Create:
                currStatus = createStatus;
                break;
            case TrollWarriorStatus.TrollWarriorStates.Idle:
                currStatus = idleStatus;
                break;
            case TrollWarriorStatus.TrollWarriorStates.Walk:
                currStatus = walkStatus;
                break;
            case TrollWarriorStatus.TrollWarriorStates.Run:
                currStatus = runStatus;
                break;
            case TrollWarriorStatus.TrollWarriorStates.Attack:
                currStatus = attackStatus;
                break;
            case TrollWarriorStatus.TrollWarriorStates.GotHit:
                currStatus = gothitStatus;
                break;
            case TrollWarriorStatus.TrollWarriorStates.Dead:
                currStatus = deadStatus;
                break;
            case TrollWarriorStatus.TrollWarriorStates.GoBack:
                currStatus = goBackStatus;
                break;
        }

        // Each state starts from animation speed 1 with track 1 cleared; Enter may then set its
        // own time scale.
        this.skeletonAnimation.timeScale = 1;
        this.SkeletonAnimation.AnimationState.ClearTrack(1);

        // During game over, Walk and Run requests are swapped for Idle while keeping the given
        // param.
        if (this.IsGameOver) {
            if (states == TrollWarriorStatus.TrollWarriorStates.Walk || states == TrollWarriorStatus.TrollWarriorStates.Run) {
                currStatus = idleStatus;
            }
        }

        currStatus.Enter(param);
    }

    /// <summary>
    /// Both attack events trigger the same Attacking step; the match is by the EventData references
    /// cached in Start.
    /// </summary>
    private void HandleAnimationStateEvent(TrackEntry trackEntry, Spine.Event e) {
        if (this.atkLeftEventData == e.Data) {
            this.attackStatus.Attacking();
        }
        else if (this.atkRightEventData == e.Data) {
            this.attackStatus.Attacking();
        }
    }

    /// <summary>
    /// Finishing either attack animation, on any track, ends the attack through AttackOver.
    /// </summary>
    private void HandleAnimationComplete(TrackEntry state) {
        if (state.Animation.Name == m_AttackLeft || state.Animation.Name == m_AttackRight) {
            attackStatus.AttackOver();
        }
    }

    public override void BecomeInvincible() {
        base.BecomeInvincible();
    }

    public override void BecomeVincible() {
        base.BecomeVincible();
    }

    public override void ApplyDamage(uint damage, AttackableObject source, float _force) {
        base.ApplyDamage(damage, source, _force);

        // A null hit data means no knockback reaction; the damage from base still stands.
        GotHitData data = GetApplyHitData(_force);
        if (data == null) {
            return;
        }

        this.ChangeStatus(TrollWarriorStatus.TrollWarriorStates.GotHit, data);
    }

    public override void ExplodeDamage(uint damage, float _force, UnityEngine.Vector3 explosionPoint) {
        base.ExplodeDamage(damage, _force, explosionPoint);

        GotHitData data = GetExplodeHitData(_force, explosionPoint);
        if (data == null) {
            return;
        }

        this.ChangeStatus(TrollWarriorStatus.TrollWarriorStates.GotHit, data);
    }

    public override void ActorGoBack(bool _isAction) {
        // Ignored while already retreating or being knocked back. Player-side trolls drop their
        // target and retreat with the given flag; evil-side trolls just go Idle.
        if (currStatus.States != TrollWarriorStatus.TrollWarriorStates.GoBack && currStatus.States != TrollWarriorStatus.TrollWarriorStates.GotHit) {
            if (mSide == Side.Player) {
                SetTarget(0, null);
                this.ChangeStatus(TrollWarriorStatus.TrollWarriorStates.GoBack, _isAction);
            }
            else if (mSide == global::Side.Evil) {
                ChangeStatus(TrollWarriorStatus.TrollWarriorStates.Idle, null);
            }
        }
    }
}

namespace TrollWarriorStatus {
    /// <summary>
    /// Base state: holds the owner and its state id, runs the airdrop check in Update, and gives
    /// subclasses CorrectPosition and GotHitOver. MoveVector belongs to each state instance and is
    /// rebuilt before movement.
    /// </summary>
    public class TrollWarriorStatus : MonoBehaviour {
        private TrollWarrior trollWarrior;
        public Vector3 MoveVector;

        private TrollWarriorStates states;

        public TrollWarriorStatus(TrollWarrior _trollWarrior, TrollWarriorStates _states) {
            this.trollWarrior = _trollWarrior;
            this.states = _states;
        }

        protected TrollWarrior TrollWarrior {
            get { return this.trollWarrior; }
        }

        public TrollWarriorStates States {
            get { return this.states; }
        }

        public virtual void Enter(object param) {

        }

        public virtual void Update() {
            this.TrollWarrior.CheckAirdrops();
        }

        /// <summary>
        /// Builds the move direction: x is +1 for the player side and -1 for the evil side, z steps
        /// toward PointZ (z 3 with PointZ 1 gives -1, equal gives 0), and y takes the owner's
        /// Gravity value only while airborne.
        /// </summary>
        public void CorrectPosition() {
            this.TrollWarrior.CorrectPosition();

            if (this.TrollWarrior.mSide == Side.Player) {
                this.MoveVector = Vector3.right;
            }
            else if (this.TrollWarrior.mSide == global::Side.Evil) {
                this.MoveVector = Vector3.left;
            }

            int z = 0;
            if (this.TrollWarrior.transform.position.z > this.TrollWarrior.PointZ) {
                z = -1;
            }
            else if (this.TrollWarrior.transform.position.z < this.TrollWarrior.PointZ) {
                z = 1;
            }

            this.MoveVector = new Vector3(this.MoveVector.x, this.MoveVector.y, z);

            if (this.TrollWarrior.CharacterController.isGrounded == false) {
                this.MoveVector = new Vector3(this.MoveVector.x, this.TrollWarrior.Gravity, this.MoveVector.z);
            }
        }

        /// <summary>
        /// Picks the state after a hit: live target out of attack reach goes to Run, in reach to
        /// Attack, and no target or a dead one to Walk.
        /// </summary>
        public void GotHitOver() {
            AttackableObject target = this.TrollWarrior.GetTarget(0);

            if (target != null && !target.dead) {
                if (!this.TrollWarrior.IsAtkRadius(target, -1)) {
                    this.TrollWarrior.ChangeStatus(TrollWarriorStates.Run, null);
                }
                else {
                    this.TrollWarrior.ChangeStatus(TrollWarriorStates.Attack, null);
                }
            }
            else {
                this.TrollWarrior.ChangeStatus(TrollWarriorStates.Walk, null);
            }
        }
    }

    /// <summary>
    /// Spawn drop: moves down at 100 units per second until the CharacterController reports ground,
    /// then starts walking; after that Update does nothing.
    /// </summary>
    public class CreateStatus : TrollWarriorStatus {
        private bool isGrounded;

        public CreateStatus(TrollWarrior _trollWarrior) : base(_trollWarrior, TrollWarriorStates.Create) { }

        public override void Enter(object param) {
            this.TrollWarrior.SkeletonAnimation.AnimationState.SetAnimation(0, this.TrollWarrior.m_Idle, false);

            this.MoveVector = new Vector3(0, -100, 0);
        }

        public override void Update() {
            if (!isGrounded) {
                this.TrollWarrior.CharacterController.Move(this.MoveVector * Time.deltaTime);
                isGrounded = this.TrollWarrior.CharacterController.isGrounded;
                if (isGrounded) {
                    this.TrollWarrior.ChangeStatus(TrollWarriorStates.Walk, null);
                }
            }
        }
    }

    public class IdleStatus : TrollWarriorStatus {
        private bool isGrounded;

        public IdleStatus(TrollWarrior _trollWarrior) : base(_trollWarrior, TrollWarriorStates.Idle) { }

        public override void Enter(object param) {
            this.TrollWarrior.SkeletonAnimation.AnimationState.SetAnimation(0, this.TrollWarrior.m_Idle, true);
            this.TrollWarrior.SkeletonAnimation.skeleton.ScaleX = this.TrollWarrior.Side == Side.Player ? 1 : -1;

            // Only evil-side trolls repeat the grounding snap on each Idle entry.
            if (this.TrollWarrior.mSide == global::Side.Evil) {
                isGrounded = false;
            }
        }

        public override void Update() {
            if (this.TrollWarrior.IsGameOver) {
                return;
            }

            base.Update();

            // A player-side troll that has fallen behind does nothing else this frame.
            if (this.TrollWarrior.mSide == Side.Player &&
                (this.TrollWarrior.IsFallBehind(true))) {
                return;
            }

            this.TrollWarrior.FindTargets(true, 0, 1);

            AttackableObject target = this.TrollWarrior.GetTarget(0);

            // No return after switching to Run, so the grounding step below still runs this frame.
            if (target != null && !target.dead) {
                this.TrollWarrior.ChangeStatus(TrollWarriorStates.Run, null);
            }

            if (!isGrounded) {
                // Snaps down by 200 units in one move, not scaled by deltaTime, repeated each
                // frame until grounded.
                this.TrollWarrior.CharacterController.Move(Vector3.down * 200);
                isGrounded = this.TrollWarrior.CharacterController.isGrounded;
            }
        }
    }

    /// <summary>
    /// Chases the first target: accelerates, steers in depth to meet it, goes back to Walk when the
    /// target is gone and to Attack once within maximum attack distance.
    /// </summary>
    public class RunStatus : TrollWarriorStatus {
        private float speed;
        private float minSpeed;
        private float maxSpeed;
        private float timeScale = 1.5f;

        public RunStatus(TrollWarrior _trollWarrior) : base(_trollWarrior, TrollWarriorStates.Run) { }

        public override void Enter(object param) {
            this.TrollWarrior.SkeletonAnimation.AnimationState.SetAnimation(0, this.TrollWarrior.m_Run, true);
            this.TrollWarrior.SkeletonAnimation.skeleton.ScaleX = this.TrollWarrior.Side == Side.Player ? 1 : -1;

            this.timeScale = this.TrollWarrior.GetActionTimeScale(1.5f);
            this.TrollWarrior.SkeletonAnimation.timeScale = this.timeScale;
            this.minSpeed = this.TrollWarrior.Speed;
            this.maxSpeed = this.TrollWarrior.MaxSpeed;
            this.speed = this.minSpeed;
        }

        public override void Update() {
            if (this.TrollWarrior.Side == Side.Player &&
                (this.TrollWarrior.IsFallBehind(false))) {
                return;
            }

            base.Update();

            // Speed grows 0.2 per frame up to MaxSpeed; Speed 2 and MaxSpeed 4 reach the cap after
            // ten frames, and the animation then plays at twice the entry time scale.
            speed += 0.2f;
            if (speed > maxSpeed) {
                speed = maxSpeed;
            }

            this.TrollWarrior.SkeletonAnimation.timeScale = this.timeScale * (this.speed / this.minSpeed);

            this.TrollWarrior.FindTargets(true, 0, 1);

            AttackableObject target = this.TrollWarrior.GetTarget(0);
            if (target == null || target.dead) {
                this.TrollWarrior.ChangeStatus(TrollWarriorStates.Walk, null);
                return;
            }

            this.CorrectPosition();

            //判断是否需要追逐
            float distanceX = target.transform.position.x - this.TrollWarrior.transform.position.x;
            // Depth speed is the z gap divided by the time to close the x gap at current speed,
            // capped at speed: an x gap of 10 at speed 5 gives 2 seconds, so a z gap of 4 needs 2
            // per second. A zero x gap uses 0.1 seconds.
            float time = Mathf.Abs(distanceX) / speed;
            if (time <= 0) { time = 0.1f; }
            float distanceZ = Mathf.Abs((target.transform.position.z - this.TrollWarrior.transform.position.z) / time);
            if (distanceZ > speed) {
                distanceZ = speed;
            }

            if (this.TrollWarrior.transform.position.z > target.transform.position.z) {
                distanceZ *= -1;
            }
            else if (this.TrollWarrior.transform.position.z < target.transform.position.z) {
                distanceZ *= 1;
            }

            // Stored as a fraction of speed because the move below multiplies by speed; 2 per
            // second at speed 5 becomes 0.4.
            this.MoveVector = new Vector3(this.MoveVector.x, this.MoveVector.y, distanceZ / speed);

            this.TrollWarrior.CharacterController.Move(this.MoveVector * speed * Time.deltaTime);

            float distance = this.TrollWarrior.MaxAtkDistance(target, -1);
            float dis = this.TrollWarrior.GetTargetDistanceSqr(target);
            // A result of -1 is treated as an unusable target: it is cleared and the troll walks.
            if (dis == -1) {
                this.TrollWarrior.SetTarget(0, null);
                this.TrollWarrior.ChangeStatus(TrollWarriorStates.Walk, null);
            }
            else if (distance * distance >= dis) {
                this.TrollWarrior.ChangeStatus(TrollWarriorStates.Attack, null);
            }
        }
    }
}
