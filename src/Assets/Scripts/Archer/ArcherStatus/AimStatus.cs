/*
 * Aiming state. On entry it refreshes targets and leaves for Walk when no live target is within
 * attack range; otherwise it starts the aim animation. AimBegin computes a ballistic shot toward
 * the target's mid-height and points the aim bone along it. When the aim animation completes,
 * Archer calls AimEnd, which enters Shoot with that ShootInfo.
 */
using UnityEngine;

namespace ArcherStatus {
	public class AimStatus : ArcherStatus {

		/// <summary>
		/// Computed in AimBegin and handed to the Shoot state by AimEnd.
		/// </summary>
		private ShootInfo mShootInfo;

		public AimStatus(Archer _archer) : base(_archer, ArcherStates.Aim) { }

		public override void Enter(object param) {
			Archer.FindTargets(true);
			AttackableObject target = Archer.GetTarget();
			if (target == null || target.dead) {
				Archer.ChangeStatus(ArcherStates.Walk, null);
				return;
			}
			float maxDis = Archer.MaxAtkDistance(target);
			// Distances are compared squared, and -1 drops the target. For example, range 5 gives
			// 25, so a squared distance of 30 sends the archer walking.
			float dis = Archer.GetTargetDistanceSqr(target);
			bool gotoWalkState = false;
            if (dis == -1)
            {
                Archer.SetTarget(0, null);
                gotoWalkState = true;
            }
            else if (maxDis * maxDis >= dis)
            {
				AimBegin();
			}
			else if (maxDis * maxDis < dis) {
				gotoWalkState = true;
			}
			if (gotoWalkState) {
				Archer.ChangeStatus(ArcherStates.Walk, null);
			}
		}

		public override void Update() {
			Archer.CheckAirdrops();
			base.Update();
		}

		public void AimBegin() {
			Archer.SkeletonAnimation.Skeleton.ScaleX = Archer.Side == Side.Player ? 1 : -1;
			AttackableObject target = Archer.GetTarget();
			if (target == null || target.dead)
				return;
			Vector3 targetPosition = new Vector3(target.transform.position.x, target.transform.position.y + target.Height * 0.5f, target.transform.position.z);
			mShootInfo = GetShootInfo(targetPosition);

			float cosVal = Mathf.Cos(mShootInfo.shootRadians);
			float sinVal = Mathf.Sin(mShootInfo.shootRadians);
			Vector3 targetPos = new Vector3(cosVal, sinVal, 0);

			// The unit direction is scaled by 20 so the bone sits well out along the shot line in
			// local space.
			SetShootTargetPos(targetPos * 20);
			Archer.SkeletonAnimation.AnimationState.SetAnimation(0, Archer.m_Aim, false);
			Archer.SkeletonAnimation.timeScale = Archer.GetActionTimeScale(1.0f);
		}

		public void AimEnd() {
			Archer.ChangeStatus(ArcherStates.Shoot, mShootInfo);
		}

		private ShootInfo GetShootInfo(Vector3 _targetPosition) {
			Vector3 directionNor = Vector3.right * Archer.SkeletonAnimation.Skeleton.ScaleX;
			Vector3 startPoint = Archer.ShootStartTrsf.position;
			Vector3 direction = _targetPosition - startPoint;

			direction = new Vector3(direction.x, direction.y, 0);

			// Unsigned angle in degrees between the facing direction and the target in the x-y
			// plane, with depth dropped.
			float targetAngle = Vector3.Angle(directionNor, direction);

			float maxSqrSpeed = Archer.ForceValue * 8;
            float realSpeed = 0;

            float targetShootAngle = 0;
			float speedAngle = 0;

			// Accuracy 150 gives a random band of 0.2 to 0.3; accuracy 0 widens it to 0.1 to 0.5.
			float rangeMin = (0.3f + (150 - Archer.Accuracy) / 150 * 0.2f);
			float rangeMax = (0.2f - (150 - Archer.Accuracy) / 150 * 0.1f);

			float randomRate = UnityEngine.Random.Range(rangeMax, rangeMin);

			bool isAngleOverLimit = false;

			// Downward shot: rate 0.25 and a 30-degree target angle give 22.5 - 37.5 = -15
			// degrees. Angles under -90 are re-rolled between -90 and minus the target angle,
			// fired at the speed cap, and skip the correction below.
			if (direction.y < 0) {
				targetShootAngle = randomRate * 90 - (1 + randomRate) * targetAngle;
				if (targetShootAngle < -90) {
					targetShootAngle = UnityEngine.Random.Range(-90f, -targetAngle);
                    realSpeed = maxSqrSpeed;
                    isAngleOverLimit = true;
				}
			}
			else {
				// Upward shot: the angle is lifted toward 90 in proportion to distance over attack
				// radius. For example, 20 degrees, rate 0.25 and ratio 0.8 give 20 + 70 × 0.2 =
				// 34.
				targetShootAngle = targetAngle + (90 - targetAngle) * randomRate * (direction.magnitude / Archer.AtkRadius);
				if (targetShootAngle > 90) {
					targetShootAngle = UnityEngine.Random.Range(targetAngle, 90f);
                    realSpeed = maxSqrSpeed;
                    isAngleOverLimit = true;
				}
			}

			if (!isAngleOverLimit) {
	            float shootRad = targetShootAngle * Mathf.Deg2Rad;

	            float cos = Mathf.Cos(shootRad);
	            float sin = Mathf.Sin(shootRad);
	            // From projectile motion, the launch speed that passes through the target offset
	            // at this angle is sqrt(|g·dx²/(2a)|). An a of zero means the target lies on the
	            // launch line, so the cap is used instead.
	            float a = cos * (cos * direction.y - sin * Mathf.Abs(direction.x));

				if (a != 0)
	                speedAngle = Mathf.Sqrt(Mathf.Abs(Cfg.Gravity * direction.x * direction.x / (2 * (a))));
				else
					speedAngle = maxSqrSpeed;

				if (speedAngle > maxSqrSpeed)
					speedAngle = maxSqrSpeed;

	            realSpeed = speedAngle;

	            float shootAngleMinRange = 0;
				float shootAngleMaxRange = 0;
	            int ANGLE_MAX_BIGDISTANCE = 5;
	            int ANGLE_MAX = 10;
				AttackableObject target = Archer.GetTarget();
				// Random spread shrinks as accuracy rises, and 150 gives none. Airborne targets
				// bias it upward (-5r to +10r degrees); grounded ones bias it downward (-10r to
				// +5r).
				randomRate = (150 - Archer.Accuracy) / 150;
				if (target != null && !target.dead && !target.IsGrounded()) {
					shootAngleMinRange = randomRate * -ANGLE_MAX_BIGDISTANCE;
					shootAngleMaxRange = randomRate * ANGLE_MAX;
				}
				else
				{
					shootAngleMinRange = randomRate * -ANGLE_MAX;
					shootAngleMaxRange = randomRate * ANGLE_MAX_BIGDISTANCE;
				}
				
				float fixAngle = UnityEngine.Random.Range(shootAngleMinRange, shootAngleMaxRange);
				targetShootAngle += fixAngle;

	            if (targetShootAngle > 90)
	                targetShootAngle = 90;
	            else if (targetShootAngle < -90)
	                targetShootAngle = -90;
			}

            float rad = targetShootAngle * Mathf.Deg2Rad;
			// ShootRotation holds the angle in degrees around z; shootRadians holds the same angle
			// in radians.
			return new ShootInfo() { shootRadians = rad, ShootPosition = startPoint, ShootRotation = new Vector3(0, 0, targetShootAngle), speed = realSpeed};
		}

		public void SetShootTargetPos(Vector3 _pos) {
			Archer.ShootTargetBone.SetLocalPosition(_pos);
		}
	}
}
