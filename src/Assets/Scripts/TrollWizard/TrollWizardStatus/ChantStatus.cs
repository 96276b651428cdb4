/*
 * Starts the troll wizard's chant: it faces the wizard by side, stamps SkillTimeOut with the
 * current time and plays the chant animation once. Update only runs the base, so leaving Chant
 * happens elsewhere.
 */
using UnityEngine;

namespace TrollWizardStatus
{
    public class ChantStatus : TrollWizardStatus
    {
        public ChantStatus(TrollWizard _trollWizard) : base(_trollWizard, TrollWizardStates.Chant)
        {
        }

        public override void Enter(object param)
        {
            TrollWizard.SkeletonAnimation.Skeleton.ScaleX = TrollWizard.Side == Side.Player ? 1 : -1;
            TrollWizard.SkillTimeOut = Time.time;
            TrollWizard.SkeletonAnimation.AnimationState.SetAnimation(0, TrollWizard.m_Chant, false);
            TrollWizard.SkeletonAnimation.timeScale = TrollWizard.GetActionTimeScale();
        }

        public override void Update()
        {
            base.Update();
        }
    }
}
