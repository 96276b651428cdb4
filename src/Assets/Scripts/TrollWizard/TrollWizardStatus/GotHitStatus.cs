/*
 * Knocks the troll wizard back after a hit and lets it fall under gravity until it lands, then
 * hands it to Walk. If its HP is already zero or less, Enter forwards the same GotHitData to Dead
 * instead.
 */
using UnityEngine;

namespace TrollWizardStatus
{
    public class GotHitStatus : TrollWizardStatus
    {
        private bool isGrounded;
        private Vector3 velocity;

        public GotHitStatus(TrollWizard _trollWizard) : base(_trollWizard, TrollWizardStates.GotHit)
        {
        }

        public override void Enter(object param)
        {
            GotHitData gotHit = (GotHitData)param;

            if (TrollWizard.CurrentHp <= 0)
            {
                TrollWizard.ChangeStatus(TrollWizardStates.Dead, gotHit);
                return;
            }

            TrollWizard.SkeletonAnimation.AnimationState.SetAnimation(0, TrollWizard.m_Idle, false);

            float force = Mathf.Abs(TrollWizard.GetHitForce(gotHit.force) * Cfg.GotHitValue);
            // On the ground the vertical push is always upward. In the air the sine keeps its
            // sign, so a hit can drive the wizard down.
            velocity = new Vector3(
                Mathf.Cos(gotHit.radian) * force,
                (TrollWizard.CharacterController.isGrounded
                    ? Mathf.Abs(Mathf.Sin(gotHit.radian))
                    : Mathf.Sin(gotHit.radian)) * force,
                0);

            // isGrounded is only read after a Move, so at least one frame of knockback always runs
            // before Walk.
            isGrounded = false;
        }

        public override void Update()
        {
            //重力加速度
            if (!isGrounded)
            {
                float AccelGravity = Cfg.Gravity * Time.deltaTime;
                Vector3 speed = new Vector3(velocity.x, velocity.y + AccelGravity * 0.5f, velocity.z);
                Vector3 dis = speed * Time.deltaTime;

                TrollWizard.CharacterController.Move(dis);

                velocity = new Vector3(velocity.x, velocity.y + AccelGravity, velocity.z);

                isGrounded = TrollWizard.CharacterController.isGrounded;
            }
            else
            {
                TrollWizard.ChangeStatus(TrollWizardStates.Walk, null);
            }
        }
    }
}
