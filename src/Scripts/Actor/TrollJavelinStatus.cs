/*
 * Defines the troll's state enum, a shared base status and the Create, Idle and Run statuses. A
 * new troll falls until grounded in Create and then switches to Walk. Idle and Run both keep
 * scanning for a target. A target that comes too close makes the troll back off in Run. A ready
 * attack with a target in reach sends it to RunUp. Each status holds the owning TrollJavelin and a
 * MoveVector it rebuilds every frame before moving the CharacterController.
 */
using UnityEngine;

namespace TrollJavelinStatus
{
    #region TrollJavelinStates
    public enum TrollJavelinStates
    {
        Create,
        Idle,
        Walk,
        Run,
        RunUp,
        Throw,
        Take,
        GotHit,
        Dead,
        GoBack
    }
    #endregion

    public class TrollJavelinStatus 
    {
        #region TrollJavelinStatus
        private TrollJavelin trollJavelin;
        protected TrollJavelin TrollJavelin => trollJavelin;

        private TrollJavelinStates states;
        public TrollJavelinStates States => states;

        /// <summary>
        /// Per-frame movement direction, later multiplied by speed and deltaTime. x is the lane
        /// direction, y is gravity while airborne, and z steers toward the lane depth.
        /// </summary>
        public Vector3 MoveVector;

        public TrollJavelinStatus(TrollJavelin _trollJavelin, TrollJavelinStates _states)
        {
            trollJavelin = _trollJavelin;
            states = _states;
        }

        public virtual void Enter(object param) { }
        public virtual void Update()
        {
            // Every state that calls base.Update checks for airdrops each frame.
            TrollJavelin.CheckAirdrops();
        }

        #endregion

        #region Method
        /// <summary>
        /// Despite the name, this both tests the cooldown and starts the attack: when ready and a
        /// live target is found, it switches to RunUp and returns true. Example: with AtkTimeOut 10
        /// and AtkCD 0.1, it is not ready at time 10.05 but is ready at 10.1.
        /// </summary>
        public bool IsAttackTime()
        {
            var isAttack = trollJavelin.AtkTimeOut <= 0 || Time.time - trollJavelin.AtkTimeOut >= trollJavelin.AtkCD;
            if (isAttack)
            {
                // The search arguments here differ from the plain FindTargets(false, 0, 1) scans
                // used in Idle and Run.
                TrollJavelin.FindTargets(true, 0.75f, 1);
                var target = TrollJavelin.GetTarget(0);
                if (target != null && !target.dead)
                {
                    TrollJavelin.ChangeStatus(TrollJavelinStates.RunUp, null);
                    return true;
                }
            }

            return false;
        }

        public void CorrectPosition()
        {
            // Assigning Vector3.right or Vector3.left also resets y to 0. Gravity is therefore
            // applied only on frames when the controller is airborne.
            TrollJavelin.CorrectPosition();

            if (TrollJavelin.Side == Side.Player)
            {
                MoveVector = Vector3.right;
            }
            else if (TrollJavelin.Side == Side.Evil)
            {
                MoveVector = Vector3.left;
            }

            // Moves one unit per second along z toward PointZ, and stops only when z equals it
            // exactly.
            int direction = 0;
            if (TrollJavelin.transform.position.z > TrollJavelin.PointZ)
            {
                direction = -1;
            }
            else if (TrollJavelin.transform.position.z < TrollJavelin.PointZ)
            {
                direction = 1;
            }

            MoveVector = new Vector3(MoveVector.x, MoveVector.y, direction);

            if (!TrollJavelin.CharacterController.isGrounded)
            {
                MoveVector = new Vector3(MoveVector.x, TrollJavelin.Gravity, MoveVector.z);
            }
        }
        #endregion
    }

    public class CreateStatus : TrollJavelinStatus
    {
        private bool isGrounded;

        public CreateStatus(TrollJavelin _trollJavelin) : base(_trollJavelin, TrollJavelinStates.Create) { }

        public override void Enter(object param)
        {
            // The idle clip plays once while the troll drops onto the ground.
            TrollJavelin.SkeletonAnimation.AnimationState.SetAnimation(0, TrollJavelin.m_Idle, false);

            // A steep downward push so the controller reaches the ground quickly.
            MoveVector = new Vector3(0, -100, 0);
        }

        public override void Update()
        {
            if (!isGrounded)
            {
                TrollJavelin.CharacterController.Move(MoveVector * Time.deltaTime);
                // isGrounded is never reset, so this status does its falling once per status
                // object. Entering it again does nothing after the first landing.
                isGrounded = TrollJavelin.CharacterController.isGrounded;
                if (isGrounded)
                {
                    TrollJavelin.ChangeStatus(TrollJavelinStates.Walk, null);
                }
            }
        }
    }

    public class IdleStatus : TrollJavelinStatus
    {
        public IdleStatus(TrollJavelin _trollJavelin) : base(_trollJavelin, TrollJavelinStates.Idle) { }

        public override void Enter(object param)
        {
            // Faces the enemy side; Run uses the opposite sign because it moves away.
            TrollJavelin.SkeletonAnimation.Skeleton.ScaleX = TrollJavelin.Side == Side.Player ? 1 : -1;
            TrollJavelin.SkeletonAnimation.AnimationState.SetAnimation(0, TrollJavelin.m_Idle, true);
        }

        public override void Update()
        {
            if (TrollJavelin.IsGameOver)
            {
                return;
            }

            base.Update();

            // A player troll that has fallen behind hands control to IsFallBehind for this frame.
            if (TrollJavelin.Side == Side.Player && TrollJavelin.IsFallBehind(true))
            {
                return;
            }

            TrollJavelin.FindTargets(false, 0, 1);

            var target = TrollJavelin.GetTarget(0);

            var inAtkDis = false;
            if (target != null && !target.dead)
            {
                var distance = (target.transform.position - TrollJavelin.transform.position).magnitude;
                // A live target closer than 30% of the attack radius is too near for a throw, so
                // the troll runs off to open distance.
                if (distance < TrollJavelin.AtkRadius * 0.3f)
                {
                    inAtkDis = true;
                }
            }


            if (inAtkDis)
            {
                TrollJavelin.ChangeStatus(TrollJavelinStates.Run, null);
                return;
            }

            // Otherwise it may switch to RunUp; the return value is not needed here.
            IsAttackTime();
        }
    }

    public class RunStatus : TrollJavelinStatus
    {
        private float speed;
        private float minSpeed;
        private float maxSpeed;
        private float timeScale = 1.0f;

        public RunStatus(TrollJavelin _trollJavelin) : base(_trollJavelin, TrollJavelinStates.Run) { }

        public override void Enter(object param)
        {
            TrollJavelin.SkeletonAnimation.AnimationState.SetAnimation(0, TrollJavelin.m_Run, true);
            TrollJavelin.SkeletonAnimation.Skeleton.ScaleX = TrollJavelin.Side == Side.Player ? -1 : 1;

            timeScale = TrollJavelin.GetActionTimeScale(1.0f);
            TrollJavelin.SkeletonAnimation.timeScale = timeScale;

            minSpeed = TrollJavelin.Speed;
            // Top speed is 1.5× base, and 2.25× base when the bonus roll in IsAddMoveSpeed
            // succeeds.
            maxSpeed = minSpeed * 1.5f;
            if (TrollJavelin.IsAddMoveSpeed())
            {
                maxSpeed *= 1.5f;
            }
            speed = minSpeed;
        }

        public override void Update()
        {
            if (TrollJavelin.IsGameOver)
            {
                return;
            }

            base.Update();

            if (TrollJavelin.Side == Side.Player && TrollJavelin.IsFallBehind(true))
            {
                return;
            }

            CorrectPosition();

            // Overrides the forward x from CorrectPosition with the reverse direction, so the
            // troll runs away from the side it faces in Idle.
            if (TrollJavelin.Side == Side.Player)
            {
                MoveVector = new Vector3(-1, MoveVector.y, MoveVector.z);
            }
            else if (TrollJavelin.Side == Side.Evil)
            {
                MoveVector = new Vector3(1, MoveVector.y, MoveVector.z);
            }

            // Accelerates by the full speed range each second, reaching top speed after one
            // second. For example, base 4 and max 6 gives 4.5 after 0.25 s.
            speed += (maxSpeed - minSpeed) * Time.deltaTime;
            if (speed > maxSpeed)
            {
                speed = maxSpeed;
            }

            // The animation speeds up with movement; at 6/4 speed it plays 1.5× faster than the
            // entry time scale.
            TrollJavelin.SkeletonAnimation.timeScale = timeScale * (speed / minSpeed);

            TrollJavelin.CharacterController.Move(MoveVector * speed * Time.deltaTime);

            TrollJavelin.FindTargets(false, 0, 1);

            var target = TrollJavelin.GetTarget(0);

            var outAtkArea = true;
            if (target != null && !target.dead)
            {
                var distance = (target.transform.position - TrollJavelin.transform.position).magnitude;

                // Keeps running until the target is beyond 50% of the attack radius. This margin
                // is wider than Idle's 30% trigger, so the troll does not flicker between states.
                if (distance < TrollJavelin.AtkRadius * 0.5f)
                {
                    outAtkArea = false;
                }
            }

            // Once clear of the target, the troll attacks if it can; otherwise it returns to Idle.
            if (outAtkArea && !IsAttackTime())
            {
                TrollJavelin.ChangeStatus(TrollJavelinStates.Idle, null);
            }
        }
    }
}
