/*
 * Base state of the OrgeWarrior state machine, with its Create and Idle states. Each state keeps
 * its warrior and its enum tag and overrides the Enter and Update hooks; the base Update checks
 * airdrops, and states move on through the warrior's ChangeStatus. CorrectPosition rebuilds
 * MoveVector each time it runs: x is right for Player and left for Evil, z steers back to the
 * warrior's PointZ lane, and y takes the warrior's Gravity while airborne. Create drops a newly
 * spawned warrior to the ground and then walks; Idle waits for a target.
 */
using UnityEngine;

namespace OrgeWarriorStatus
{
    public enum OrgeWarriorState
    {
        Create,
        Idle,
        Walk,
        Attack,
        BaseballAttackShoot,
        GotHit,
        Dead,
        GoBack
    }

    public class OrgeWarriorStatus
    {
        OrgeWarrior orgeWarrior;
        /// <summary>
        /// A direction that walking states multiply by their speed and deltaTime before Move;
        /// Create sets it directly as a velocity.
        /// </summary>
        public Vector3 MoveVector;
        protected OrgeWarrior OrgeWarrior { get { return orgeWarrior; } }

        OrgeWarriorState states;
        public OrgeWarriorState States { get { return states; } }

        public OrgeWarriorStatus(OrgeWarrior warrior, OrgeWarriorState _states)
        {
            orgeWarrior = warrior;
            states = _states;
        }

        public virtual void Enter(object param)
        {
        }

        public virtual void Update()
        {
            OrgeWarrior.CheckAirdrops();
        }

        //纠正位置
        public void CorrectPosition()
        {
            OrgeWarrior.CorrectPosition();

            if (OrgeWarrior.mSide == Side.Player)
            {
                MoveVector = Vector3.right;
            }
            else if (OrgeWarrior.mSide == Side.Evil)
            {
                MoveVector = Vector3.left;
            }

            // Steps z toward PointZ: above it gives -1, below gives +1, exactly on it gives 0; z
            // 2.5 with PointZ 2 gives -1.
            int targetDirection = 0;
            if (OrgeWarrior.transform.position.z > OrgeWarrior.PointZ)
            {
                targetDirection = -1;
            }
            else if (OrgeWarrior.transform.position.z < OrgeWarrior.PointZ)
            {
                targetDirection = 1;
            }

            MoveVector = new Vector3(MoveVector.x, MoveVector.y, targetDirection);

            // While airborne, y becomes the warrior's Gravity so walking also falls; grounded
            // Player or Evil warriors keep the y of 0 from Vector3.right or left.
            if (!OrgeWarrior.CharacterController.isGrounded)
            {
                MoveVector = new Vector3(MoveVector.x, OrgeWarrior.Gravity, MoveVector.z);
            }
        }
    }

    public class CreateStatus : OrgeWarriorStatus
    {
        bool isGrounded;

        public CreateStatus(OrgeWarrior warrior) : base(warrior, OrgeWarriorState.Create)
        {
        }

        public override void Enter(object param)
        {
            OrgeWarrior.SkeletonAnimation.AnimationState.SetAnimation(0, OrgeWarrior.m_Idle, false);
            // 100 units per second straight down, scaled by deltaTime in Update until the
            // controller reports grounded.
            MoveVector = new Vector3(0, -100, 0);
        }

        public override void Update()
        {
            if (!isGrounded)
            {
                OrgeWarrior.CharacterController.Move(MoveVector * Time.deltaTime);
                isGrounded = OrgeWarrior.CharacterController.isGrounded;

                if (isGrounded)
                {
                    OrgeWarrior.ChangeStatus(OrgeWarriorState.Walk, null);
                }
            }
        }
    }

    public class IdleStatus : OrgeWarriorStatus
    {
        bool isGrounded;

        public IdleStatus(OrgeWarrior warrior) : base(warrior, OrgeWarriorState.Idle)
        {
        }

        public override void Enter(object param)
        {
            OrgeWarrior.SkeletonAnimation.Skeleton.ScaleX = OrgeWarrior.Side == Side.Player ? 1 : -1;
            OrgeWarrior.SkeletonAnimation.AnimationState.SetAnimation(0, OrgeWarrior.m_Idle, true);

            if (OrgeWarrior.mSide == Side.Evil)
            {
                isGrounded = false;
            }
        }

        public override void Update()
        {
            if (OrgeWarrior.IsGameOver)
            {
                return;
            }

            base.Update();

            if (OrgeWarrior.mSide == Side.Player && OrgeWarrior.IsFallBehind(true))
            {
                return;
            }

            //警戒范围内有目标就走过去
            OrgeWarrior.FindTargets(true, 0, 1);
            AttackableObject target = OrgeWarrior.GetTarget(0);
            if (target != null && !target.dead)
            {
                OrgeWarrior.ChangeStatus(OrgeWarriorState.Walk, null);
                return;
            }

            if (OrgeWarrior.mSide == Side.Evil && !isGrounded)
            {
                // A 200-unit move not scaled by deltaTime, so an Evil warrior snaps onto the
                // ground as the controller stops at the first collider; it repeats only while not
                // yet grounded.
                OrgeWarrior.CharacterController.Move(Vector3.down * 200);
                isGrounded = OrgeWarrior.CharacterController.isGrounded;
            }
        }
    }
}
