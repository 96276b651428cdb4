/*
 * Runs the troll wizard's melee attack. Enter faces it by side, records the attack start time in
 * AtkTimeOut and plays the attack animation once at the action time scale. Update adds nothing to
 * the base, so the hit and the return to Walk happen only when Attacking and AttackOver are called
 * from outside.
 */
using UnityEngine;

namespace TrollWizardStatus
{
    public class AttackStatus : TrollWizardStatus
    {
        public AttackStatus(TrollWizard _trollWizard) : base(_trollWizard, TrollWizardStates.Attack)
        {
        }

        

        public override void Enter(object param)
        {
            TrollWizard.SkeletonAnimation.Skeleton.ScaleX = TrollWizard.Side == Side.Player ? 1 : -1;
            TrollWizard.AtkTimeOut = Time.time;
            TrollWizard.SkeletonAnimation.AnimationState.SetAnimation(0, TrollWizard.m_Attack,false);
            TrollWizard.SkeletonAnimation.timeScale = TrollWizard.GetActionTimeScale();
        }

        

        public override void Update()
        {
            base.Update();
        }

        public void Attacking()
        {
            // Refreshes the target list before reading index 0; a missing or dead target means no
            // damage is dealt.
            TrollWizard.FindTargets(TrollWizard.mDamageRadius,0, 1, false);
            AttackableObject target = TrollWizard.GetTarget(0);
            if (target != null && !target.dead)
            {
                float forceValue = TrollWizard.ForceValue;
                if (target.transform.position.x < TrollWizard.transform.position.x)
                {
                    // The force turns negative when the target stands left of the wizard, so the
                    // knockback points away from it.
                    forceValue *= -1;
                }
                // Damage uses the unsigned ForceValue. For example, AtkValue 10, ForceValue 3 and
                // a random rate of 1.1 give 33 after rounding.
                float damage = TrollWizard.AtkValue * TrollWizard.ForceValue;
                damage = Mathf.Round(damage * Random.Range(Cfg.RandomAttackMinRate, Cfg.RandomAttackMaxRate));
                target.ApplyDamage((uint)damage, TrollWizard, forceValue);
            }
        }

        public void AttackOver()
        {
            TrollWizard.ChangeStatus(TrollWizardStates.Walk, null);
        }
    }
}
