/*
 * Plays a troll warrior's death. Enter launches the body along the angle of the fatal hit, and
 * Update moves it in an arc under gravity until the CharacterController lands. After landing, an
 * evil-side warrior drops its bonus once, and the body then sinks a little every frame.
 */
using UnityEngine;

namespace TrollWarriorStatus
{
    public class DeadStatus:TrollWarriorStatus
    {
        private bool isGrounded = false;
        private bool isCreateGold = false;

        private Vector3 velocity = Vector3.zero;

        public DeadStatus(TrollWarrior _trollWarrior) : base(_trollWarrior, TrollWarriorStates.Dead)
        {
        }

        public override void Enter(object param)
        {
            TrollWarrior.SkeletonAnimation.AnimationState.SetAnimation(0, TrollWarrior.m_Dead, false);
            TrollWarrior.Dead();

            GotHitData hitData = (GotHitData)param;

            // The force is doubled and made positive, and the Abs on the sine below keeps the
            // launch pointing upward.
            float force = Mathf.Abs(TrollWarrior.GetHitForce(hitData.force) * Cfg.GotHitValue * 2);
            velocity = new Vector3(Mathf.Cos(hitData.radian) * force, Mathf.Abs(Mathf.Sin(hitData.radian) * force), 0);
            isGrounded = false;
            isCreateGold = false;
        }

        public override void Update()
        {
            if (!isGrounded)
            {
                float gravity = Cfg.Gravity * Time.deltaTime;
                // The body moves by the average of this frame's start and end velocity. For
                // example, if velocity.y is 10 and gravity this frame is -2, it moves by 9 *
                // deltaTime and velocity.y becomes 8.
                Vector3 calVelocity = new Vector3(velocity.x, velocity.y + gravity * 0.5f, velocity.z);
                Vector3 translateV3 = calVelocity * Time.deltaTime;

                TrollWarrior.CharacterController.Move(translateV3);

                velocity = new Vector3(velocity.x, velocity.y + gravity, velocity.z);
                isGrounded = TrollWarrior.CharacterController.isGrounded;
            }
            else
            {
                // On the frame the bonus is created the body does not sink; player-side bodies
                // start sinking on their first grounded frame.
                if (!isCreateGold && TrollWarrior.mSide==Side.Evil)
                {
                    isCreateGold = true;
                    TrollWarrior.CreateBonus();
                }
                else
                {
                    TrollWarrior.transform.Translate(Vector3.down * Time.deltaTime);
                }
            }
        }
    }
}
