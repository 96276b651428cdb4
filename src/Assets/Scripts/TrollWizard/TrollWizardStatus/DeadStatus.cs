/*
 * Plays the troll wizard's death. Enter marks it dead and launches it with a knockback built from
 * the GotHitData it is given. Update then lets it fall under gravity until the CharacterController
 * reports ground, spawns a bonus once for the Evil side, and afterwards sinks it downward by one
 * unit per second.
 */
using UnityEngine;

namespace TrollWizardStatus
{
    public class DeadStatus : TrollWizardStatus
    {
        private bool isGrounded;
        private bool isCreateGold;
        private Vector3 velocity;

        public DeadStatus(TrollWizard _trollWizard) : base(_trollWizard, TrollWizardStates.Dead)
        {
        }

        public override void Enter(object param)
        {
            TrollWizard.SkeletonAnimation.AnimationState.SetAnimation(0, TrollWizard.m_Dead, false);
           
            TrollWizard.Dead();

            // param must be a GotHitData. The knockback force is doubled compared with
            // GotHitStatus, and Abs forces the vertical part upward.
            GotHitData gotHit = (GotHitData)param;
            float force = Mathf.Abs(TrollWizard.GetHitForce(gotHit.force) * Cfg.GotHitValue*2);

            velocity = new Vector3(
                Mathf.Cos(gotHit.radian) * force,
                Mathf.Abs(Mathf.Sin(gotHit.radian) * force),
                0);

            isGrounded = false;
            isCreateGold = false;
        }

        public override void Update()
        {
            if (!isGrounded)
            {
                float AccelGravity = Cfg.Gravity * Time.deltaTime;
                // Using the velocity half a frame ahead makes each step v·dt + ½·g·dt², the exact
                // distance under constant gravity.
                Vector3 speed = new Vector3(velocity.x, velocity.y + AccelGravity * 0.5f, velocity.z);
                Vector3 dis = speed * Time.deltaTime;

                TrollWizard.CharacterController.Move(dis);

                velocity = new Vector3(velocity.x, velocity.y + AccelGravity, velocity.z);

                isGrounded = TrollWizard.CharacterController.isGrounded;
            }
            else if (!isCreateGold && TrollWizard.mSide == Side.Evil)
            {
                // The flag is set before CreateBonus so the bonus is created only once; the frame
                // that creates it does not sink.
                isCreateGold = true;
                TrollWizard.CreateBonus();
            }
            else
            {
                TrollWizard.transform.Translate(Vector3.down * Time.deltaTime);
            }
        }
    }
}
