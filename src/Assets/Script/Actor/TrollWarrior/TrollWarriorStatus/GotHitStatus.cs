/*
 * Handles a troll warrior being struck. A fatal hit is passed to Dead with the same hit data, and
 * a hit heavier than the warrior's Weight launches it along the hit angle. Update then moves it in
 * an arc under gravity until it is grounded, and calls GotHitOver at that point.
 */
using UnityEngine;

namespace TrollWarriorStatus
{
    public class GotHitStatus : TrollWarriorStatus
    {
        private bool isGrounded = false;
        private Vector3 velocity = Vector3.zero;

        public GotHitStatus(TrollWarrior _trollWarrior) : base(_trollWarrior, TrollWarriorStates.GotHit)
        {
        }

        public override void Enter(object param)
        {
            GotHitData hitData = (GotHitData)param;

            if (TrollWarrior.CurrentHp <= 0)
            {
                TrollWarrior.ChangeStatus(TrollWarriorStates.Dead, hitData);
                return;
            }

            float force = Mathf.Abs(hitData.force);

            // A hit whose absolute force is not above Weight returns here, before the animation
            // and a new velocity are set.
            if (force > TrollWarrior.Weight)
            {
                TrollWarrior.SkeletonAnimation.AnimationState.SetAnimation(0, TrollWarrior.m_Idle, false);
            }
            else
            {
                return;
            }

            float damageForce = TrollWarrior.GetHitForce(force) * Cfg.GotHitValue;
            // On the ground the vertical part is forced upward. In the air the sine keeps its
            // sign, so a downward hit can push the warrior down.
            velocity = new Vector3(Mathf.Cos(hitData.radian) * damageForce, (TrollWarrior.CharacterController.isGrounded ? Mathf.Abs(Mathf.Sin(hitData.radian)) : Mathf.Sin(hitData.radian)) * damageForce, 0);
            isGrounded = false;
        }

        public override void Update()
        {
            if (!isGrounded)
            {
                float gravity = Cfg.Gravity * Time.deltaTime;
                // Moves by the average of this frame's start and end velocity, as the death fall
                // does.
                Vector3 calVelocity = new Vector3(velocity.x, velocity.y + gravity * 0.5f, velocity.z);
                Vector3 translateV3 = calVelocity * Time.deltaTime;

                TrollWarrior.CharacterController.Move(translateV3);

                velocity = new Vector3(velocity.x, velocity.y + gravity, velocity.z);
                isGrounded = TrollWarrior.CharacterController.isGrounded;
            }
            else
            {
                GotHitOver();
            }
        }
    }
}
