/*
 * Melee attack state of the OrgeWarrior. Enter records the current time in AtkTimeOut and plays
 * the attack animation once at the warrior's action time scale. Attacking then applies a single
 * hit with knockback and a sound, and AttackOver hands control back to Walk.
 */
using UnityEngine;

namespace OrgeWarriorStatus
{
    /// <summary>
    /// 近战攻击状态
    /// </summary>
    public class AttackStatus : OrgeWarriorStatus
    {
        public AttackStatus(OrgeWarrior warrior) : base(warrior, OrgeWarriorState.Attack)
        {
        }

        public override void Enter(object param)
        {
            OrgeWarrior.AtkTimeOut = Time.time;
            OrgeWarrior.SkeletonAnimation.AnimationState.SetAnimation(0, OrgeWarrior.m_Attack, false);
            OrgeWarrior.SkeletonAnimation.timeScale = OrgeWarrior.GetActionTimeScale(1f);
        }

        /// <summary>
        /// 攻击伤害
        /// </summary>
        public void Attacking()
        {
            // Searches again at the moment of the hit, so a target that died during the swing
            // takes no damage.
            OrgeWarrior.FindTargets(false, 0, 1);
            AttackableObject target = OrgeWarrior.GetTarget(0);
            if (target == null || target.dead)
            {
                return;
            }

            float force = OrgeWarrior.ForceValue;
            if (target.transform.position.x < OrgeWarrior.transform.position.x)
            {
                force *= -1;
            }
            float damage = OrgeWarrior.AtkValue * OrgeWarrior.ForceValue;
            // The random rate is applied and the result rounded before the uint cast: 100 at rate
            // 1.07 gives 107.
            damage = Mathf.Round(damage * Random.Range(Cfg.RandomAttackMinRate, Cfg.RandomAttackMaxRate));
            target.ApplyDamage((uint)damage, OrgeWarrior, force);
            AudioManager.Instance.PlaySound(OrgeWarrior.AtkHitClip);
        }

        public void AttackOver()
        {
            OrgeWarrior.ChangeStatus(OrgeWarriorState.Walk, null);
        }
    }
}
