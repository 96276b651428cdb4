/*
 * Runs a Warrior's behaviour as a state machine, with one WarriorStatus subclass per WarriorStates
 * value. Enter receives a state-specific parameter, sets the Spine animation and resets that
 * state's fields. Update is driven once per frame: it moves the CharacterController and calls
 * Warrior.ChangeStatus to move to another state. The usual path is Create to Walk to Run to
 * Attack; hits lead to GotHit, then Stand or back through GotHitOver, and zero hp leads to Dead.
 * StandOver, Attacking, AttackOver and PickUpOver are public and not called by these classes,
 * apart from StandOver reaching GotHitOver.
 */
namespace WarriorStatus
{
	using UnityEngine;

	/// <summary>
	/// Base state that holds the owning Warrior and this state's identity. MoveVector belongs to
	/// each status instance, so it is not shared between states.
	/// </summary>
	public class WarriorStatus
	{
		/// <summary>
		/// Warrior.
		/// </summary>
		private Warrior warrior;
		/// <summary>
		/// Gets the warrior.
		/// </summary>
		/// <value>The warrior.</value>
		protected Warrior Warrior { get { return warrior; } }

		/// <summary>
		/// The move vector.
		/// </summary>
		public Vector3 MoveVector;

		
		/// <summary>
		/// States.
		/// </summary>
		private WarriorStates states;
		/// <summary>
		/// Gets the states.
		/// </summary>
		/// <value>The states.</value>
		public WarriorStates States { get { return states; } }

		/// <summary>
		/// Initializes a new instance of the <see cref="WarriorStatus"/> class.
		/// </summary>
		/// <param name="_warrior">Warrior.</param>
		/// <param name="_states">States.</param>
		public WarriorStatus(Warrior _warrior, WarriorStates _states)
		{
			this.warrior = _warrior;
			this.states = _states;
		}

		/// <summary>
		/// Enter the status.
		/// </summary>
		/// <param name="param">Parameter.</param>
		public virtual void Enter(object param)
		{
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		public virtual void Update()
		{
			// Create, GotHit, Dead and Jump override Update without calling this base version, so
			// airdrops are never checked while in those states.
			Warrior.CheckAirdrops();
		}

		/// <summary>
		/// Corrects the position.
		/// </summary>
		public void CorrectPosition()
		{
			// Side picks the x direction: Player moves right, Evil moves left, and any other side
			// keeps the previous x. Vector3.right and Vector3.left also reset y to 0.
			Warrior.CorrectPosition();

			if (Warrior.mSide == Side.Player) {
				MoveVector = Vector3.right;
			} else if (Warrior.mSide == Side.Evil) {
				MoveVector = Vector3.left;
			}

			// z is a unit step back toward Warrior.PointZ and is 0 when the two are equal; for
			// example, position.z 3 with PointZ 0 gives z = -1.
			int z = 0;
			if (Warrior.transform.position.z > Warrior.PointZ) {
				z = -1;
			} else if (Warrior.transform.position.z < Warrior.PointZ) {
				z = 1;
			}
			MoveVector = new Vector3 (MoveVector.x, MoveVector.y, z);

			// Only an airborne warrior gets Gravity as its y component; a grounded one keeps the y
			// of 0 set above.
			if (!Warrior.CharacterController.isGrounded) {
				MoveVector = new Vector3 (MoveVector.x, Warrior.Gravity, MoveVector.z);
			}
		}

		/// <summary>
		/// Picks the next state after a hit or a stand: a live target in range leads to Attack, a
		/// live target out of range leads to Run, and no target or a dead one leads to Walk.
		/// </summary>
		public void GotHitOver()
		{
			AttackableObject _target = Warrior.GetTarget (0);
			if (_target != null && !_target.dead) {
				if (!Warrior.IsAtkRadius(_target, -1f)) {
					Warrior.ChangeStatus (WarriorStates.Run);
				} else {
					Warrior.ChangeStatus (WarriorStates.Attack);
				}
			} else {
                Warrior.ChangeStatus(WarriorStates.Walk);
			}
		}
	}

	public enum WarriorStates
	{
		Create,
		Idle,
		Stand,
		Walk,
		Run,
		Attack,
		GotHit,
		Dead,
		GoBack,
		PickUp,
		Jump
	}

	/// <summary>
	/// Drops the warrior at 100 units per second until the controller reports it is grounded, then
	/// switches to Walk.
	/// </summary>
	public class CreateStatus: WarriorStatus
	{
		private bool isGrounded;

		public CreateStatus(Warrior _warrior): base(_warrior, WarriorStates.Create)
		{
		}

		/// <summary>
		/// Enter the status.
		/// </summary>
		/// <param name="param">Parameter.</param>
		public override void Enter(object param)
		{
			Warrior.SkeletonAnimation.AnimationState.SetAnimation(0, Warrior.m_Idle, false);

			MoveVector = new Vector3 (0f, -100.0f, 0f);
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		public override void Update()
		{
			// isGrounded is assigned only here and is not reset in Enter.
			if (!isGrounded) {
				Warrior.CharacterController.Move (MoveVector * Time.deltaTime);
				isGrounded = Warrior.CharacterController.isGrounded;

				if (isGrounded) {
					Warrior.ChangeStatus (WarriorStates.Walk);
				}
			}
		}
	}

	public class IdleStatus: WarriorStatus
	{
		private bool isGrounded;

		public IdleStatus(Warrior _warrior): base(_warrior, WarriorStates.Idle)
		{
		}

		/// <summary>
		/// Enter the status.
		/// </summary>
		/// <param name="param">Parameter.</param>
		public override void Enter(object param)
		{
			Warrior.SkeletonAnimation.AnimationState.SetAnimation(0, Warrior.m_Idle, true);
			// Faces right for Player and mirrored for every other side.
			Warrior.SkeletonAnimation.Skeleton.ScaleX = Warrior.Side == Side.Player ? 1 : -1;
			
			// Only Evil warriors clear isGrounded on entry, so only they run the downward snap in
			// Update again.
			if (Warrior.mSide == Side.Evil) {
				isGrounded = false;
			}
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		public override void Update()
		{
			if (Warrior.IsGameOver) {
				return;
			}
			base.Update();

            // The Player-only bonus and fall-behind checks come before target search, and either
            // one ends this frame when it returns true.
            if (Warrior.mSide == Side.Player)
            {
                if (Warrior.CheckBonus())
                {
                    return;
                }

                if (Warrior.IsFallBehind(true))
                {
                    return;
                }
            }

			// Unlike Walk, this does not return after switching to Run, so the grounding move
			// below still runs in the same frame.
			Warrior.FindTargets(true, 0f, 1);
			AttackableObject _target = Warrior.GetTarget (0);
			if (_target != null && !_target.dead) {
				Warrior.ChangeStatus (WarriorStates.Run);
			}

			if (!isGrounded) {
				// The move is not scaled by deltaTime: it is one 200-unit downward sweep that
				// lands the warrior in a single call.
				Warrior.CharacterController.Move(Vector3.down * 200f);
				isGrounded = Warrior.CharacterController.isGrounded;
			}
		}
	}

	public class StandStatus: WarriorStatus
	{

		public StandStatus(Warrior _warrior): base(_warrior, WarriorStates.Stand)
		{
		}

		/// <summary>
		/// Enter the status.
		/// </summary>
		/// <param name="param">Parameter.</param>
		public override void Enter(object param)
		{
			// Plays the stand animation once; StandOver then chooses the next state through
			// GotHitOver.
			Warrior.SkeletonAnimation.timeScale = Warrior.GetActionTimeScale(1f);
			Warrior.SkeletonAnimation.AnimationState.SetAnimation(0, Warrior.m_Stand, false);
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		public override void Update()
		{
			base.Update();
		}

		public void StandOver()
		{
			GotHitOver ();
		}
	}

	public class WalkStatus: WarriorStatus
	{
		private float speed;

		public WalkStatus(Warrior _warrior): base(_warrior, WarriorStates.Walk)
		{
		}

		/// <summary>
		/// Enter the status.
		/// </summary>
		/// <param name="param">Parameter.</param>
		public override void Enter(object param)
		{
			Warrior.SkeletonAnimation.AnimationState.SetAnimation(0, Warrior.m_Walk, true);
			Warrior.SkeletonAnimation.Skeleton.ScaleX = Warrior.Side == Side.Player ? 1 : -1;
			Warrior.SkeletonAnimation.timeScale = Warrior.GetActionTimeScale(1f);

			// A Player's walk speed is capped at the camera speed; for example, Speed 5 with
			// camera speed 3 walks at 3. A camera speed of 0 gives speed 0 and shows the idle
			// animation while staying in Walk.
			speed = Warrior.Speed;
			if (Warrior.Side == Side.Player && speed > Warrior.StageManager.CameraController.Speed) {
				speed = Warrior.StageManager.CameraController.Speed;
				if (speed == 0) {
					Warrior.SkeletonAnimation.AnimationState.SetAnimation(0, Warrior.m_Idle, true);
				}
			}
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		public override void Update()
		{
			if (Warrior.IsGameOver) {
				return;
			}
			base.Update();

			if (Warrior.Side == Side.Player) {
				if (Warrior.CheckBonus()) {
					return;
				}

				if (Warrior.IsFallBehind(true)) {
					return;
				}
			}

			// A live target switches to Run and returns before any walking movement happens.
			Warrior.FindTargets(true, 0f, 1);
			AttackableObject _target = Warrior.GetTarget (0);
			if (_target != null && !_target.dead) {
				Warrior.ChangeStatus (WarriorStates.Run);
				return;
			}

			CorrectPosition();
			Warrior.CharacterController.Move(MoveVector * speed * Time.deltaTime);
		}
	}

	public class RunStatus: WarriorStatus
	{
		private float speed = 0;
		private float minSpeed;
		private float maxSpeed;
		/// <summary>
		/// timeScale is the base animation speed, which Update multiplies by the current speed
		/// ratio.
		/// </summary>
		private float timeScale = 1.5f;

		public RunStatus(Warrior _warrior): base(_warrior, WarriorStates.Run)
		{
		}

		/// <summary>
		/// Enter the status.
		/// </summary>
		/// <param name="param">Parameter.</param>
		public override void Enter(object param)
		{
			Warrior.SkeletonAnimation.AnimationState.SetAnimation(0, Warrior.m_Run, true);
			Warrior.SkeletonAnimation.Skeleton.ScaleX = Warrior.Side == Side.Player ? 1 : -1;

			timeScale = Warrior.GetActionTimeScale(1.5f);
			Warrior.SkeletonAnimation.timeScale = timeScale;

			this.minSpeed = Warrior.Speed;
			this.maxSpeed = Warrior.MaxSpeed;
			speed = minSpeed;
		}


		public override void Update()
		{
			if (Warrior.isSummonActor) {
				Debug.Log ("");
			}

            // Run does the Player checks before base.Update and passes false to IsFallBehind,
            // where Idle and Walk pass true.
            if (Warrior.Side == Side.Player)
            {
                if (Warrior.CheckBonus())
                {
                    return;
                }

                if (Warrior.IsFallBehind(false))
                {
                    return;
                }
            }

			base.Update();

			// Speed ramps by 0.2 per frame from minSpeed up to maxSpeed, and the animation rate
			// scales with it. For example, minSpeed 4, speed 6 and timeScale 1.5 give 2.25.
			speed += 0.2f;
			if (speed > maxSpeed) {
				speed = maxSpeed;
			}
			Warrior.SkeletonAnimation.timeScale = timeScale * (speed / minSpeed);
			Warrior.FindTargets(true, 0f, 1);
			AttackableObject _target = Warrior.GetTarget (0);
			if (_target == null || _target.dead) {
				Warrior.ChangeStatus (WarriorStates.Walk);
				return;
			}

			CorrectPosition();
			// Computes the time needed to close the x gap at the current speed, then the z speed
			// needed to close the z gap in that time, capped at speed. For example, x gap 10 at
			// speed 5 takes 2 s; a z gap of 4 then gives speedz 2 and MoveVector.z 0.4. timex is 0
			// only when the x gap is 0, and is then set to 0.1.
			float timex = Mathf.Abs(_target.transform.position.x - Warrior.transform.position.x) / speed;
			if (timex <= 0) {
				timex = 0.1f;
			}
			float speedz = Mathf.Abs ((_target.transform.position.z - Warrior.transform.position.z) / timex);
			if (speedz > speed) {
				speedz = speed;
			}
			// speedz becomes negative when the warrior is further along z than the target;
			// multiplying by 1 keeps it positive.
			if (Warrior.transform.position.z > _target.transform.position.z) {
				speedz *= -1f;
			} else if (Warrior.transform.position.z < _target.transform.position.z) {
				speedz *= 1f;
			}
			// MoveVector.z is stored as a fraction of speed, because the Move below multiplies the
			// whole vector by speed.
			MoveVector = new Vector3(MoveVector.x, MoveVector.y, speedz / speed);

            Warrior.CharacterController.Move(MoveVector * speed * Time.deltaTime);
			// Squared distances are compared, so maxDistance 3 reaches Attack once distanceSqr is
			// 9 or less. A distanceSqr of -1 is treated as a lost target: the target is cleared
			// and the state falls back to Walk.
			float maxDistance = Warrior.MaxAtkDistance(_target, -1f);
			float distanceSqr = Warrior.GetTargetDistanceSqr(_target);
			if (distanceSqr == -1f) {
				Warrior.SetTarget (0, null);
				Warrior.ChangeStatus (WarriorStates.Walk);
			} else if (maxDistance * maxDistance >= distanceSqr) {
				Warrior.ChangeStatus (WarriorStates.Attack);
			}
		}
	}

	public class AttackStatus: WarriorStatus
	{
		public AttackStatus(Warrior _warrior): base(_warrior, WarriorStates.Attack)
		{
		}

		/// <summary>
		/// Enter the status.
		/// </summary>
		/// <param name="param">Parameter.</param>
		public override void Enter(object param)
		{
			// Enter only loops idle; the attack animation is started from Update whenever
			// IsAttackTime holds.
			Warrior.SkeletonAnimation.AnimationState.SetAnimation(0, Warrior.m_Idle, true);
			Warrior.SkeletonAnimation.Skeleton.ScaleX = Warrior.Side == Side.Player ? 1 : -1;
			Warrior.SkeletonAnimation.timeScale = Warrior.GetActionTimeScale(1f);
		}

		public override void Update()
		{
			base.Update();

			if (Warrior.Side == Side.Player && Warrior.IsFallBehind(false))
            {
				return;
			}

			Warrior.FindTargets(true, 0f, 1);
			AttackableObject _target = Warrior.GetTarget (0);
			if (_target == null || _target.dead) {
				Warrior.ChangeStatus (WarriorStates.Walk);
				return;
			}

			// On each attack tick with the target still in range, AtkTimeOut is stamped with
			// Time.time and the attack animation plays once. An out-of-range target sends the
			// warrior back to Run.
			if (Warrior.IsAttackTime && _target != null && !_target.dead) {
				float maxDistance = Warrior.MaxAtkDistance(_target, -1f);
				float distanceSqr = Warrior.GetTargetDistanceSqr(_target);
				if (distanceSqr == -1f) {
					Warrior.SetTarget (0, null);
					Warrior.ChangeStatus (WarriorStates.Walk);
					return;
				}
				if (maxDistance * maxDistance < distanceSqr) {
					Warrior.ChangeStatus (WarriorStates.Run);
					return;
				}

				Warrior.AtkTimeOut = Time.time;
				Warrior.SkeletonAnimation.AnimationState.SetAnimation(0, Warrior.m_Attack, false);
			}
		}

		public void Attacking()
		{
			AttackableObject _target = Warrior.GetTarget (0);
			if (_target == null || _target.dead) {
				return;
			}

			// Damage lands only if the target is within mDamageRadius when this runs, not when the
			// swing started.
			if (Warrior.IsAtkRadius (_target, Warrior.mDamageRadius)) {
				// Knockback is negated when the target stands to the warrior's left, so it pushes
				// the target away from the attacker.
				float force = Warrior.ForceValue + Warrior.AdditionalForce;
				if (_target.transform.position.x < Warrior.transform.position.x) {
					force *= -1f;
				}

				// Damage is AtkValue times ForceValue, times a random factor between the Cfg
				// rates, rounded; for example, 10 × 2 × 1.1 gives 22.
				float value = Warrior.AtkValue * Warrior.ForceValue;
				value = Mathf.Round (value * Random.Range (Cfg.RandomAttackMinRate, Cfg.RandomAttackMaxRate));
				_target.ApplyDamage ((uint)value, Warrior, force);

				Warrior.StageManager.ObjectPool.CreateAxeHit (Warrior.HitPoint.position);
				AudioManager.Instance.PlaySound (Warrior.AtkHitClip);
			}
		}
				
		public void AttackOver()
		{
			Warrior.FindTargets(true, 0f, 1);
			AttackableObject _target = Warrior.GetTarget (0);
			if (_target == null || _target.dead) {
				Warrior.ChangeStatus (WarriorStates.Walk);
				return;
			}

			// If the target is still in range, the warrior idles until the next attack tick;
			// otherwise it chases the target again.
			if (Warrior.IsAtkRadius (_target, -1f)) {
				Warrior.SkeletonAnimation.AnimationState.SetAnimation(0, Warrior.m_Idle, true);
			} else {
				Warrior.ChangeStatus (WarriorStates.Run);
			}
		}
	}

	public class GotHitStatus: WarriorStatus
	{
		private bool isGrounded;
		private bool isStand;
		private Vector3 velocity;

		public GotHitStatus(Warrior _warrior): base(_warrior, WarriorStates.GotHit)
		{
		}

		/// <summary>
		/// Enter the status.
		/// </summary>
		/// <param name="param">Parameter.</param>
		public override void Enter(object param)
		{
			// param must be a GotHitData. When CurrentHp is already 0 or below, the same data goes
			// straight to Dead.
			GotHitData _data = ((GotHitData)param);
			if (Warrior.CurrentHp <= 0f) {
                Warrior.ChangeStatus(WarriorStates.Dead, _data);
				return;
			}

			isStand = false;
			// Hit strength is compared with Weight; with the default of 300, a force of 350 knocks
			// the warrior down and ends in Stand, 100 causes a flinch that ends in GotHitOver, and
			// 50 returns early. The early return keeps isGrounded and velocity from the previous
			// hit.
			float value = Mathf.Abs(_data.force);
			if (value > Warrior.Weight) {
				isStand = true;
				Warrior.SkeletonAnimation.AnimationState.SetAnimation(0, Warrior.m_GotHit, false);
				Warrior.Activation(false);
			} else if(value >= Warrior.Weight / 5f){
				Warrior.SkeletonAnimation.AnimationState.SetAnimation(0, Warrior.m_Idle, false);
				Warrior.Activation(false);
			} else {
				return;
			}
				
			float force = Warrior.GetHitForce(value) * Cfg.GotHitValue;
			// The launch direction comes from radian. A grounded warrior gets a vertical component
			// made non-negative by Abs.
			velocity = new Vector3(Mathf.Cos (_data.radian) * force
				, (Warrior.CharacterController.isGrounded ? Mathf.Abs (Mathf.Sin (_data.radian)) : Mathf.Sin (_data.radian)) * force
				, 0f);
			isGrounded = false;
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		public override void Update()
		{
			// Position advances by the velocity at mid-frame (current velocity plus half this
			// frame's gravity), then the full gravity step is added for the next frame.
			if (!isGrounded) {
				float G = Cfg.Gravity * Time.deltaTime;
				Vector3 v = new Vector3(velocity.x, velocity.y + G * 0.5f, velocity.z);

				Vector3 speed = v * Time.deltaTime;
				Warrior.CharacterController.Move (speed);

				velocity = new Vector3 (velocity.x, velocity.y + G, velocity.z);
                isGrounded = Warrior.CharacterController.isGrounded;
			} else if (isStand) {
                // isStand is passed through as the parameter, but StandStatus.Enter does not read
                // it.
                Warrior.ChangeStatus(WarriorStates.Stand, isStand);
			} else {
                GotHitOver();
			}
		}
	}

	public class DeadStatus: WarriorStatus
	{
		private bool isGrounded;

		/// <summary>
		/// Whether the bonus has been created.
		/// </summary>
		private bool isCreateGold;
		private Vector3 velocity;

		public DeadStatus(Warrior _warrior): base(_warrior, WarriorStates.Dead)
		{
		}
		/// <summary>
		/// Enter the status.
		/// </summary>
		/// <param name="param">Parameter.</param>
		public override void Enter(object param)
		{
			Warrior.SkeletonAnimation.AnimationState.SetAnimation(0, Warrior.m_Dead, false);
			Warrior.Dead ();

			GotHitData _data = (GotHitData)param;
			// Death launches the body twice as hard as a hit, and Abs keeps both the force and its
			// vertical part pointing upward.
			float force = Mathf.Abs(Warrior.GetHitForce (_data.force) * Cfg.GotHitValue * 2f);
			velocity = new Vector3(Mathf.Cos (_data.radian) * force
				, Mathf.Abs (Mathf.Sin (_data.radian) * force)
				, 0f);
			isGrounded = false;
			isCreateGold = false;

			AudioManager.Instance.PlaySound (Warrior.DeadClip);
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		public override void Update()
		{
			if (!isGrounded) {
				float G = Cfg.Gravity * Time.deltaTime;
				Vector3 velocity1 = new Vector3(velocity.x, velocity.y + G * 0.5f, velocity.z);
				Vector3 speed = velocity1 * Time.deltaTime;
				Warrior.CharacterController.Move (speed);

				velocity = new Vector3(velocity.x, velocity.y + G, velocity.z);
                isGrounded = Warrior.CharacterController.isGrounded;
			} else if (!isCreateGold && Warrior.mSide == Side.Evil) {
				isCreateGold = true;
				Warrior.CreateBonus();
			} else {
				Warrior.transform.Translate(Vector3.down * Time.deltaTime);
			}
		}
	}

	public class GoBackStatus: WarriorStatus
	{
		private float endX;
		private float speed;
		private float minSpeed;
		private float maxSpeed;
		private float timeScale = 1.5f;
		private float direction = 1f;
		private bool isFindTarger;

		public GoBackStatus(Warrior _warrior): base(_warrior, WarriorStates.GoBack)
		{
		}
		/// <summary>
		/// Enter the status.
		/// </summary>
		/// <param name="param">Parameter.</param>
		public override void Enter(object param)
		{
			Warrior.SkeletonAnimation.AnimationState.SetAnimation(0, Warrior.m_Run, true);

			timeScale = Warrior.GetActionTimeScale(1.5f);
			Warrior.SkeletonAnimation.timeScale = timeScale;

			this.minSpeed = Warrior.Speed;
			this.maxSpeed = Warrior.MaxSpeed;
			this.speed = minSpeed;
			// The destination x is the camera x minus a random offset from ActorGroup. The warrior
			// faces left when it is past that point, and direction copies ScaleX as ±1.
			this.endX = Warrior.ActorGroup.GetRandomPointX();
            // param must be a boxed bool, which says whether the warrior may pick a target while
            // walking back.
            this.isFindTarger = (bool)param;
			if (Warrior.transform.position.x > Warrior.GetCameraPosition.x - endX) {
				Warrior.SkeletonAnimation.Skeleton.ScaleX = -1;
			} else {
				Warrior.SkeletonAnimation.Skeleton.ScaleX = 1;
			}
			direction = Warrior.SkeletonAnimation.Skeleton.ScaleX;
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		public override void Update()
		{
			base.Update();

			speed += 0.2f;
			if (speed > maxSpeed) {
				speed = maxSpeed;
			}
			Warrior.SkeletonAnimation.timeScale = timeScale * (speed / minSpeed);

			CorrectPosition();

			// Overwrites the side-based x from CorrectPosition with direction, while keeping its z
			// steering toward PointZ.
			MoveVector = new Vector3(direction, MoveVector.y, MoveVector.z);
			Warrior.CharacterController.Move(MoveVector * speed * Time.deltaTime);
			// The destination is recomputed from the camera every frame. Passing it while moving
			// right leads to Walk, and passing it while moving left leads to Idle.
			if (direction == 1f) {
				if (Warrior.transform.position.x > Warrior.GetCameraPosition.x - endX) {
					Warrior.ChangeStatus (WarriorStates.Walk);
					return;
				}
			} else if (direction == -1f) {
				if (Warrior.transform.position.x < Warrior.GetCameraPosition.x - endX) {
					Warrior.ChangeStatus (WarriorStates.Idle);
					return;
				}
			}

            if (Warrior.CheckBonus()) {
                return;
            }

            // Looks for targets only when Enter received true and an attack tick is due; a live
            // target switches the warrior to Run.
            if (this.isFindTarger && Warrior.IsAttackTime)
            {
                Warrior.FindTargets(true, 0f, 1);
                AttackableObject _target = Warrior.GetTarget (0);
                if (_target != null && !_target.dead) {
                    Warrior.ChangeStatus (WarriorStates.Run);
                }
            }
        }
	}

	public class PickUpStatus: WarriorStatus
	{
		public PickUpStatus(Warrior _warrior): base(_warrior, WarriorStates.PickUp)
		{
		}

		/// <summary>
		/// Enter the status.
		/// </summary>
		/// <param name="param">Parameter.</param>
		public override void Enter(object param)
		{
			// The animation speed is fixed at 2 instead of using GetActionTimeScale, and
			// PickUpOver returns the warrior to Walk.
			Warrior.SkeletonAnimation.timeScale = 2f;
			Warrior.SkeletonAnimation.AnimationState.SetAnimation(0, Warrior.m_PickUp, false);
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		public override void Update()
		{
			base.Update();
		}

		public void PickUpOver()
		{
			Warrior.ChangeStatus (WarriorStates.Walk);
		}
	}

    public class JumpStatus : WarriorStatus
    {
        private bool isGrounded;
        private Vector3 velocity;

        public JumpStatus(Warrior _warrior) : base(_warrior, WarriorStates.Jump)
        {
        }

        /// <summary>
        /// Enter the status.
        /// </summary>
        /// <param name="param">Parameter.</param>
        public override void Enter(object param)
        {
            Warrior.SkeletonAnimation.AnimationState.SetAnimation(0, Warrior.m_Idle, true);

            // The jump starts at 60 upward, with a z push of 10 toward z = 0: +10 when z is below
            // 0 and -10 otherwise.
            float up = 60f;
            int forward = -10;
            if (Warrior.transform.position.z < 0f) {
                forward = 10;
            }
            velocity = new Vector3(0, up, forward);
            isGrounded = false;
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        public override void Update()
        {
            // Uses the same mid-frame gravity step as GotHit, correcting the position on each
            // airborne frame, and switches to Walk on the first grounded frame.
            if (!isGrounded) {
                Warrior.CorrectPosition();

                float G = Cfg.Gravity * Time.deltaTime;
                Vector3 v = new Vector3(velocity.x, velocity.y + G * 0.5f, velocity.z);

                Vector3 speed = v * Time.deltaTime;
                Warrior.CharacterController.Move(speed);

                velocity = new Vector3(velocity.x, velocity.y + G, velocity.z);
                isGrounded = Warrior.CharacterController.isGrounded;
            } else {
                Warrior.ChangeStatus(WarriorStates.Walk);
            }
        }
    }
}
