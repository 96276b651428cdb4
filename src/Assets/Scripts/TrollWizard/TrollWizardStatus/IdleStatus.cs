/*
 * Holds the troll wizard in a looping idle, facing its side's direction. While the game is over,
 * Update does nothing. A Player-side wizard checks IsFallBehind each frame, and an Evil-side one
 * is pushed down until grounded.
 */
using UnityEngine;

namespace TrollWizardStatus
{
    public class IdleStatus : TrollWizardStatus
    {
        private bool isGrounded;

        public IdleStatus(TrollWizard _trollWizard) : base(_trollWizard, TrollWizardStates.Idle)
        {

        }

        public override void Enter(object param)
        {
            TrollWizard.SkeletonAnimation.Skeleton.ScaleX = TrollWizard.Side == Side.Player ? 1 : -1;
            TrollWizard.SkeletonAnimation.AnimationState.SetAnimation(0, TrollWizard.m_Idle, true);

            if (TrollWizard.mSide == Side.Evil)
            {
                // Reset on each entry so that Update snaps an Evil wizard to the ground again.
                isGrounded = false;
            }
        }
        public override void Update()
        {
            if (TrollWizard.IsGameOver)
            {
                return;
            }

            base.Update();

            if (TrollWizard.mSide == Side.Player)
            {
                //掉落
                if (TrollWizard.IsFallBehind(true))
                {
                    return;
                }
            }
            else if(TrollWizard.mSide==Side.Evil)
            {
                if (!isGrounded)
                {
                    // This is one large downward Move. The CharacterController stops at the first
                    // collision, so the wizard lands in one step when ground is below.
                    TrollWizard.CharacterController.Move( Vector3.down*200);

                    isGrounded = TrollWizard.CharacterController.isGrounded;
                }
            }
        }
    }
}
