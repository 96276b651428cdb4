/*
 * Base class for the archer states. Each holds its Archer and state id, a per-state grounded flag
 * and a move vector. Update pulls the archer down with a fixed gravity until its
 * CharacterController reports ground. The shared helpers give states one way to pick the nearest
 * target, choose the state after a hit, and stand on a moving parent.
 */
using UnityEngine;

namespace ArcherStatus {
	public class ArcherStatus {

		private Archer archer;

		private ArcherStates states;

		public float gravity;
		/// <summary>
		/// Kept per state instance, so each state restarts gravity on its own; ParentDead clears it
		/// on the current state.
		/// </summary>
		public bool grounded;

		public Vector3 MoveVector = Vector3.one;

		public ArcherStatus(Archer _archer, ArcherStates _states) {
			archer = _archer;
			states = _states;
			gravity = -50;
		}

		protected Archer Archer {
			get {
				return archer;
			}
		}

		public ArcherStates States {
			get {
				return states;
			}
		}

		/// <summary>
		/// 进入状态
		/// </summary>
		/// <param name="param"></param>
		public virtual void Enter(object param) {}

		/// <summary>
		/// 更新状态
		/// </summary>
		public virtual void Update() {
			if (!grounded && Archer.IsMove) {
				Archer.CharacterController.Move(Vector3.up * gravity * Time.deltaTime);
				grounded = Archer.CharacterController.isGrounded;
			}
		}

		/// <summary>
		/// Sets x to 1, steps z toward the PointZ lane by sign, and swaps y for gravity while
		/// airborne. For example, z 3 and PointZ 1 give z -1.
		/// </summary>
		public void CorrectPosition() {
			Archer.CorrectPosition();
			MoveVector = Vector3.right;

			int scalePointZ = 0;
			if (Archer.transform.position.z > Archer.PointZ) {
				scalePointZ = -1;
			}
			else if (Archer.transform.position.z < Archer.PointZ) {
				scalePointZ = 1;
			}

			MoveVector = new Vector3(MoveVector.x, MoveVector.y, scalePointZ);

			if (!Archer.CharacterController.isGrounded && Archer.IsMove) {
				MoveVector = new Vector3(MoveVector.x, gravity, MoveVector.z);
			}
		}

		// 寻找最近目标
		/// <summary>
		/// 寻找距离rvo最近的目标
		/// </summary>
		/// <param name="_side">寻找对象所在的阵型</param>
		public AttackableObject FindMinDistanceTarget(Side _side) {
			AttackableObject target = null;
			System.Collections.Generic.List<AttackableObject> quarry = null;

			Vector3 origin = Archer.transform.position;
			System.Collections.Generic.List<AttackableObject> ObjList = new System.Collections.Generic.List<AttackableObject>();

			float distance = Archer.EngageRange;

			// Players hunt enemies; enemies hunt player actors plus the Plane, which is added
			// first.
			if (_side == Side.Player) {
				quarry = Archer.StageManager.Enemies;
			}
			else if (_side == Side.Evil) {
				quarry = Archer.StageManager.ActorGroupManager.GetActorList();
				ObjList.Add(Archer.StageManager.Plane);
			}

			for (int i = 0; i < quarry.Count; i++) {
				ObjList.Add(quarry[i]);
			}

			float lastSqrDis = 0;
			float targetSqrRange = distance * distance;
			foreach (AttackableObject AObj in ObjList) {
				if (AObj.dead)
					continue;
				if (!Archer.PositionIsTrue(AObj, _side))
					continue;

				// Compared squared against EngageRange squared; on equal distances the earlier
				// object is kept.
				float thisSqrDis = (origin - AObj.transform.position).sqrMagnitude;
				if (thisSqrDis > targetSqrRange) {
					continue;
				}

				if (target == null || lastSqrDis > thisSqrDis) {
					target = AObj;
					lastSqrDis = thisSqrDis;
				}
			}
			return target;
		}

		/// <summary>
		/// Resumes aiming if target slot 0 is alive; otherwise players walk and enemies idle.
		/// </summary>
		public void GotHitOver() {
			AttackableObject target = Archer.GetTarget(0);
			if (target != null && !target.dead) {
				Archer.ChangeStatus(ArcherStates.Aim, null);
			}
			else if (Archer.mSide == Side.Player) {
				Archer.ChangeStatus(ArcherStates.Walk, null);
			}
			else if (Archer.mSide == Side.Evil) {
				Archer.ChangeStatus(ArcherStates.Idle, null);
			}
		}

		/// <summary>
		/// On a parent, drifting more than half LimitX sideways detaches the archer and hands
		/// grounding back to the controller. Otherwise it is grounded when more than LimitY below
		/// the parent and is snapped to exactly LimitY below. For example, parent y 5, LimitY 1 and
		/// archer y 3.5 give 1.5, so y becomes 4.
		/// </summary>
		public bool IsGrounded() {
			bool isGrounded = false;
			if (Archer.ParentTransform != null) {
				Transform parentTrsf = Archer.ParentTransform;
				if (Mathf.Abs(parentTrsf.position.x - Archer.transform.position.x) > Archer.LimitX * 0.5f) {
					if (Archer.transform.parent != null) {
						Archer.transform.SetParent(null);
					}
					Archer.ParentTransform = null;
					Archer.IsMove = true;
					isGrounded = Archer.CharacterController.isGrounded;
				}
				else {
					isGrounded = (parentTrsf.position.y - Archer.transform.position.y > Archer.LimitY);
					if (isGrounded) {
						Archer.transform.position = new Vector3(Archer.transform.position.x, parentTrsf.position.y - Archer.LimitY, Archer.transform.position.z);
					}
				}
			}
			else {
				isGrounded = Archer.CharacterController.isGrounded;
			}
			return isGrounded;
		}
	}

	public enum ArcherStates {
		Create,
		Idle,
		Stand,
		Walk,
		Aim,
		Shoot,
		GotHit,
		Dead,
		GoBack,
		PickUp,
		Jump,
		MoveDown
	}
}
