/*
 * Implements the javelin troll's throw cycle and hit reactions as state objects that each drive
 * the shared TrollJavelin through Enter, called on a transition, and Update, called each frame. A
 * throw runs RunUp, which accelerates for one second, then Throw, whose Throwing step aims and
 * spawns a spear from the object pool and whose ThrowOver step moves to Take; TakeOver then sends
 * player-side trolls to GoBack and evil-side trolls to Run. GotHit and Dead fly a knockback arc
 * under Cfg.Gravity until the CharacterController reports ground. Every transition goes through
 * TrollJavelin.ChangeStatus.
 */
using Spine;
using Spine.Unity;
using System;
using UnityEngine;

namespace TrollJavelinStatus {
    /// <summary>
    /// Short sprint before a throw; speed rises linearly from Speed to 1.5 times Speed over the
    /// fixed one-second run, so it reaches the cap just as the switch to Throw happens.
    /// </summary>
    public class RunUpStatus : TrollJavelinStatus {
        private float speed;
        private float minSpeed;
        private float maxSpeed;

        private float runTime;
        private float beginRunTime;

        private float timeScale = 1;

        public RunUpStatus(TrollJavelin _trollJavelin) : base(_trollJavelin, TrollJavelinStates.RunUp) { }

        public override void Enter(object param) {
            this.TrollJavelin.SkeletonAnimation.AnimationState.SetAnimation(0, this.TrollJavelin.m_RunUp, true);
            this.TrollJavelin.SkeletonAnimation.skeleton.ScaleX = this.TrollJavelin.Side == Side.Player ? 1 : -1;

            this.beginRunTime = Time.time;
            // Fixed one-second run-up; Update compares elapsed Time.time since entry against it.
            this.runTime = 1;

            this.timeScale = this.TrollJavelin.GetActionTimeScale(1);
            this.TrollJavelin.SkeletonAnimation.timeScale = this.timeScale;

            this.minSpeed = this.TrollJavelin.Speed;
            // Ramp ceiling: with Speed 4, maxSpeed is 6 and Update adds (6 - 4) per second, so the
            // cap is reached after exactly one second.
            this.maxSpeed = this.minSpeed * 1.5f;
            this.speed = this.minSpeed;
        }

        public override void Update() {
            // During game over the troll stays where it is; base.Update is skipped as well.
            if (this.TrollJavelin.IsGameOver) {
                return;
            }

            base.Update();

            // Checked before moving, so the frame that ends the run-up does no movement.
            if (Time.time - this.beginRunTime >= this.runTime) {
                this.TrollJavelin.ChangeStatus(TrollJavelinStates.Throw, null);
                return;
            }

            this.CorrectPosition();

            speed += (this.maxSpeed - this.minSpeed) * Time.deltaTime;
            if (speed > maxSpeed) {
                speed = maxSpeed;
            }

            // Plays the run animation faster in proportion to speed; at 1.5 times Speed the clip
            // runs at 1.5 times the entry time scale.
            this.TrollJavelin.SkeletonAnimation.timeScale = this.timeScale * (this.speed / this.minSpeed);

            // Speed is per second and scaled by deltaTime, so distance covered does not depend on
            // frame rate.
            this.TrollJavelin.CharacterController.Move(this.MoveVector * speed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Plays the throw animation once; Update does no throwing itself, the spear is created in
    /// Throwing and the state is left in ThrowOver.
    /// </summary>
    public class ThrowStatus : TrollJavelinStatus {
        public ThrowStatus(TrollJavelin _trollJavelin) : base(_trollJavelin, TrollJavelinStates.Throw) { }

        public override void Enter(object param) {
            this.TrollJavelin.SkeletonAnimation.AnimationState.SetAnimation(0, this.TrollJavelin.m_Throw, false);
            this.TrollJavelin.SkeletonAnimation.skeleton.ScaleX = this.TrollJavelin.Side == Side.Player ? 1 : -1;

            this.TrollJavelin.SkeletonAnimation.timeScale = this.TrollJavelin.GetActionTimeScale(1);
        }

        public override void Update() {
            base.Update();
        }

        /// <summary>
        /// Aims and launches one spear at the first found target: picks a launch angle between the
        /// line to the target and vertical, solves the launch speed needed to reach it, then adds
        /// accuracy-based random spread. With no live target it returns to Idle without throwing.
        /// </summary>
        public void Throwing() {
            this.TrollJavelin.FindTargets(false, 0.75f, 1);

            AttackableObject target = this.TrollJavelin.GetTarget(0);
            if (target == null || target.dead) {
                this.TrollJavelin.ChangeStatus(TrollJavelinStates.Idle, null);
                return;
            }

            Vector3 targetPosition = target.transform.position;

            // Example: with AtkRadius 20, a target 3 units away horizontally is replaced by a
            // point 6 units ahead on the facing side, at the target's height and depth.
            float minDis = this.TrollJavelin.AtkRadius * 0.3f;
            if (Mathf.Abs(target.transform.position.x - this.TrollJavelin.transform.position.x) < minDis) {
                targetPosition = new Vector3(this.TrollJavelin.transform.position.x + minDis * this.TrollJavelin.SkeletonAnimation.skeleton.ScaleX, targetPosition.y, targetPosition.z);
            }

            Vector3 axisX = Vector3.right * this.TrollJavelin.SkeletonAnimation.skeleton.ScaleX;
            Vector3 startPosition = this.TrollJavelin.ShootStartTrsf.position;
            Vector3 startVector = targetPosition - startPosition;
            // Depth is dropped so the trajectory is solved in the x-y plane only.
            startVector = new Vector3(startVector.x, startVector.y, 0);

            // Unsigned angle in degrees, 0 to 180, between the facing direction and the line to
            // the target.
            float angle = Vector3.Angle(axisX, startVector);

            //最大速度最大角度抛出
            float force = this.TrollJavelin.ForceValue * 4;

            float tempForce = 0;
            float tempRadian = 0;
            bool isLimitAngle = false;

            //根据精度控制力度和角度
            float upperBind = 0.8f + ((150 - this.TrollJavelin.Accuracy) / 150f) * 0.1f;
            // Accuracy 150 gives a blend factor in [0.7, 0.8]; Accuracy 0 widens it to [0.6, 0.9].
            float underBind = 0.7f - ((150 - this.TrollJavelin.Accuracy) / 150f) * 0.1f;
            float temp = UnityEngine.Random.Range(underBind, upperBind);

            // Target below the launch point: temp 0.75 and angle 20 give 0.75*90 - 1.75*20 = 32.5
            // degrees; results under -90 are replaced by a random angle between -90 and -angle
            // thrown at full force.
            if (startVector.y < 0) {
                tempRadian = temp * 90 - (1 + temp) * angle;
                if (tempRadian < -90) {
                    tempRadian = UnityEngine.Random.Range(-90, -angle);
                    tempForce = force;
                    isLimitAngle = true;
                }
            }
            else {
                // Target level or above: the angle moves from the line of sight toward vertical by
                // temp scaled by distance over AtkRadius; angle 10, temp 0.75 and half of
                // AtkRadius give 10 + 80*0.375 = 40 degrees. Above 90 it falls back to a random
                // angle at full force.
                tempRadian = angle + (90 - angle) * temp * (startVector.magnitude / this.TrollJavelin.AtkRadius);
                if (tempRadian > 90) {
                    tempRadian = UnityEngine.Random.Range(angle, 90);
                    tempForce = force;
                    isLimitAngle = true;
                }
            }

            if (!isLimitAngle) {
                float tempAngel = tempRadian * Mathf.Deg2Rad;
                float cosValue = Mathf.Cos(tempAngel);
                float sinValue = Mathf.Sin(tempAngel);

                // Up to sign, the denominator of the launch-speed formula v² = g·x² /
                // (2·cosθ·(x·sinθ − y·cosθ)), with |x| because the angle is measured on the facing
                // side.
                float denominator = cosValue * (cosValue * startVector.y - sinValue * Mathf.Abs(startVector.x));

                if (denominator == 0) {
                    tempForce = force;
                }
                else {
                    // Abs keeps the square root defined whatever the signs of Cfg.Gravity and the
                    // denominator; the result is then capped at four times ForceValue.
                    tempForce = Mathf.Sqrt(Mathf.Abs(Cfg.Gravity * startVector.x * startVector.x / (2 * denominator)));
                }

                if (tempForce > force) {
                    tempForce = force;
                }

                float min = 0;
                float max = 0;

                int maxDeviation = 5;
                int minDeviation = 10;
                // Final spread: the deviation range [-5, 10] degrees is scaled by (150 -
                // Accuracy)/150, so Accuracy 150 adds none and Accuracy 75 adds between -2.5 and 5
                // degrees.
                temp = (150 - this.TrollJavelin.Accuracy) / 150f;
                min = temp * -maxDeviation;
                max = temp * minDeviation;
                float deviation = UnityEngine.Random.Range(min, max);
                tempRadian += deviation;

                // Keeps the launch angle between straight down and straight up.
                if (tempRadian >= 90) {
                    tempRadian = 90;
                }
                else if (tempRadian <= -90) {
                    tempRadian = -90;
                }
            }

            float radian = tempRadian * Mathf.Deg2Rad;
            float cos = Mathf.Cos(radian);
            float sin = Mathf.Sin(radian);
            // The angle is measured from the facing side, so the cosine is mirrored by ScaleX to
            // give a world-space x velocity.
            Vector3 shootVelocity = new Vector3(cos * this.TrollJavelin.SkeletonAnimation.skeleton.ScaleX, sin, 0) * tempForce;

            // The spear's z rotation matches the direction of its launch velocity.
            float eulerAngle = Mathf.Atan2(shootVelocity.y, shootVelocity.x);
            float angleZ = eulerAngle * Mathf.Rad2Deg;
            Vector3 shootEulerAngle = new Vector3(0, 0, angleZ);

            Vector3 shootDirect = shootVelocity;
            Vector3 position = startPosition;

            float hitForce = this.TrollJavelin.ForceValue;
            // Knockback direction comes from which side of the thrower the target stands, not from
            // the facing.
            if (target.transform.position.x < this.TrollJavelin.transform.position.x) {
                hitForce *= -1;
            }

            float damage = this.TrollJavelin.AtkValue * this.TrollJavelin.ForceValue;
            // Base damage AtkValue times ForceValue, scaled by a random rate from Cfg and rounded
            // before the integer cast.
            damage = Mathf.Round(damage * UnityEngine.Random.Range(Cfg.RandomAttackMinRate, Cfg.RandomAttackMaxRate));

            this.TrollJavelin.StageManager.ObjectPool.CreateSpear((int)damage, hitForce, position, shootEulerAngle, shootDirect, this.TrollJavelin.StageManager, this.TrollJavelin);

            // Stamps the throw time and starts a new random 3 to 5 second run window on the owner;
            // these are TrollJavelin's fields, not RunUpStatus's own.
            this.TrollJavelin.AtkTimeOut = Time.time;
            this.TrollJavelin.beginRunTime = Time.time;
            this.TrollJavelin.runTime = UnityEngine.Random.Range(3f, 5f);
        }

        public void ThrowOver() {
            this.TrollJavelin.ChangeStatus(TrollJavelinStates.Take, null);
        }
    }

    /// <summary>
    /// Plays the take animation once; TakeOver picks the follow-up by side, and a troll on neither
    /// side stays in Take.
    /// </summary>
    public class TakeStatus : TrollJavelinStatus {
        public TakeStatus(TrollJavelin _trollJavelin) : base(_trollJavelin, TrollJavelinStates.Take) { }

        public override void Enter(object param) {
            this.TrollJavelin.SkeletonAnimation.AnimationState.SetAnimation(0, this.TrollJavelin.m_Take, false);
            this.TrollJavelin.SkeletonAnimation.skeleton.ScaleX = this.TrollJavelin.Side == Side.Player ? 1 : -1;

            this.TrollJavelin.SkeletonAnimation.timeScale = this.TrollJavelin.GetActionTimeScale(1);
        }

        public override void Update() {
            base.Update();
        }

        public void TakeOver() {
            if (this.TrollJavelin.Side == Side.Player) {
                // The false argument becomes GoBackStatus.isAction, so this retreat does not check
                // for attack time.
                this.TrollJavelin.ChangeStatus(TrollJavelinStates.GoBack, false);
            }
            else if (this.TrollJavelin.Side == global::Side.Evil) {
                this.TrollJavelin.ChangeStatus(TrollJavelinStates.Run, null);
            }
        }
    }

    /// <summary>
    /// Knockback: launches the troll along data.radian and lets gravity pull it down each frame
    /// until it lands, then returns to Idle; if HP is already zero on entry it hands the same hit
    /// data to Dead instead.
    /// </summary>
    public class GotHitStatus : TrollJavelinStatus {
        private bool isGrounded;
        private Vector3 velocity;

        public GotHitStatus(TrollJavelin _trollJavelin) : base(_trollJavelin, TrollJavelinStates.GotHit) { }

        public override void Enter(object param) {
            // param must hold a GotHitData; the cast fails on other types.
            GotHitData data = (GotHitData)param;

            if (this.TrollJavelin.CurrentHp <= 0) {
                this.TrollJavelin.ChangeStatus(TrollJavelinStates.Dead, data);
                return;
            }

            this.TrollJavelin.SkeletonAnimation.AnimationState.SetAnimation(0, this.TrollJavelin.m_Idle, false);

            float force = Mathf.Abs(data.force);

            this.isGrounded = false;

            float minForce = this.TrollJavelin.GetHitForce(force) * Cfg.GotHitValue;

            // On a grounded troll the vertical part is forced upward so the first move does not
            // drive it into the floor.
            velocity = new Vector3(Mathf.Cos(data.radian) * minForce,
                                   (this.TrollJavelin.CharacterController.isGrounded ? Mathf.Abs(Mathf.Sin(data.radian)) : Mathf.Sin(data.radian)) * minForce,
                                   0);
        }

        public override void Update() {
            if (!isGrounded) {
                float gCode = Cfg.Gravity * Time.deltaTime;
                // Moves by the mean of this frame's start and end velocity (v + g·dt/2), which
                // gives the exact displacement under constant gravity.
                Vector3 velocity1 = new Vector3(velocity.x, velocity.y + gCode * 0.5f, velocity.z);
                Vector3 velocity2 = velocity1 * Time.deltaTime;
                this.TrollJavelin.CharacterController.Move(velocity2);

                velocity = new Vector3(velocity.x, velocity.y + gCode, velocity.z);
                // Landing is only detected after a move, so the switch to Idle happens on the next
                // frame; base.Update is never called during knockback.
                isGrounded = this.TrollJavelin.CharacterController.isGrounded;
            }
            else {
                this.TrollJavelin.ChangeStatus(TrollJavelinStates.Idle, null);
            }
        }
    }

    /// <summary>
    /// Death fling: calls Dead on entry, throws the body with twice the hit force and always
    /// upward, lets it fall under gravity, and drops a bonus once after landing for evil-side
    /// trolls.
    /// </summary>
    public class DeadStatus : TrollJavelinStatus {
        private bool isGrounded;
        private bool isCreateGold;
        private Vector3 velocity;

        public DeadStatus(TrollJavelin _trollJavelin) : base(_trollJavelin, TrollJavelinStates.Dead) { }

        public override void Enter(object param) {
            this.TrollJavelin.SkeletonAnimation.AnimationState.SetAnimation(0, this.TrollJavelin.m_Dead, false);
            this.TrollJavelin.Dead();

            GotHitData data = (GotHitData)param;

            float force = Mathf.Abs(this.TrollJavelin.GetHitForce(data.force) * Cfg.GotHitValue * 2);

            velocity = new Vector3(Mathf.Cos(data.radian) * force,
                                   Mathf.Abs(Mathf.Sin(data.radian) * force),
                                   0);
            this.isGrounded = false;

            this.isCreateGold = false;
        }

        public override void Update() {
            if (!isGrounded) {
                float gCode = Cfg.Gravity * Time.deltaTime;
                Vector3 velocity1 = new Vector3(velocity.x, velocity.y + gCode * 0.5f, velocity.z);
                Vector3 velocity2 = velocity1 * Time.deltaTime;
                this.TrollJavelin.CharacterController.Move(velocity2);

                velocity = new Vector3(velocity.x, velocity.y + gCode, velocity.z);
                isGrounded = this.TrollJavelin.CharacterController.isGrounded;
            }

            // isCreateGold lets CreateBonus run once; on every other frame, airborne frames and
            // all player-side frames included, the body is translated down one unit per second.
            if (isGrounded && !isCreateGold && this.TrollJavelin.mSide == global::Side.Evil) {
                isCreateGold = true;
                this.TrollJavelin.CreateBonus();
            }
            else {
                this.TrollJavelin.transform.Translate(Vector3.down * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Runs back to an x point offset from the camera (camera x minus endX), facing toward it, then
    /// switches to Walk once past that point; when entered with true it also checks for attack time
    /// each frame.
    /// </summary>
    public class GoBackStatus : TrollJavelinStatus {
        private float endX;
        private float timeScale = 1;
        private float speed;
        private float minSpeed;
        private float maxSpeed;
        private float direction = 1;

        private bool isAction;

        public GoBackStatus(TrollJavelin _trollJavelin) : base(_trollJavelin, TrollJavelinStates.GoBack) { }

        public override void Enter(object param) {
            this.TrollJavelin.SkeletonAnimation.AnimationState.SetAnimation(0, this.TrollJavelin.m_Run, true);

            this.timeScale = this.TrollJavelin.GetActionTimeScale(1);
            this.TrollJavelin.SkeletonAnimation.timeScale = this.timeScale;

            this.minSpeed = this.TrollJavelin.Speed;
            this.maxSpeed = this.TrollJavelin.MaxSpeed;
            this.speed = this.minSpeed;
            this.endX = this.TrollJavelin.ActorGroup.GetRandomPointX();

            // param must be a boxed bool; TakeOver passes false.
            this.isAction = (bool)param;

            if (this.TrollJavelin.transform.position.x > this.TrollJavelin.GetCameraPosition.x - endX) {
                this.TrollJavelin.SkeletonAnimation.skeleton.ScaleX = -1;
            }
            else {
                this.TrollJavelin.SkeletonAnimation.skeleton.ScaleX = 1;
            }

            // direction is ±1 and stays fixed for the whole trip.
            this.direction = this.TrollJavelin.SkeletonAnimation.skeleton.ScaleX;
        }

        public override void Update() {
            base.Update();

            // Acceleration is 0.2 per frame, not per second, capped at MaxSpeed.
            speed += 0.2f;
            if (speed > maxSpeed) {
                speed = maxSpeed;
            }

            this.TrollJavelin.SkeletonAnimation.timeScale = this.timeScale * (this.speed / this.minSpeed);

            this.CorrectPosition();

            // Forces horizontal travel toward the goal point whatever the troll's side.
            this.MoveVector = new Vector3(direction, this.MoveVector.y, this.MoveVector.z);

            this.TrollJavelin.CharacterController.Move(this.MoveVector * speed * Time.deltaTime);

            // The test depends on direction, so the troll stops once it crosses the point rather
            // than at an exact x; the camera x is read again each frame.
            if (((direction == 1) && this.TrollJavelin.transform.position.x > this.TrollJavelin.GetCameraPosition.x - endX) ||
                ((direction == -1) && this.TrollJavelin.transform.position.x < this.TrollJavelin.GetCameraPosition.x - endX)) {
                this.TrollJavelin.ChangeStatus(TrollJavelinStates.Walk, null);
                return;
            }

            if (this.isAction) {
                this.IsAttackTime();
            }
        }
    }
}
