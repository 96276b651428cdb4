/*
 * Runs a troll warrior's melee attack loop as one state of its status machine. Each frame Update
 * looks for a live target, falls back to Walk when there is none and to Run when the target is out
 * of reach, and otherwise starts a swing that alternates between the left and right attack
 * animations. Attacking applies the hit during a swing, and AttackOver decides afterwards whether
 * to idle in place or chase again.
 */
using UnityEngine;

namespace TrollWarriorStatus
{
    public class AttackStatus:TrollWarriorStatus
    {
        /// <summary>
        /// Flipped on every swing. Because it starts false, the first swing plays the right-hand
        /// attack.
        /// </summary>
        private bool isLeftAtk = false;

        public AttackStatus(TrollWarrior _trollWarrior) : base(_trollWarrior, TrollWarriorStates.Attack)
        {
        }

        public override void Enter(object param)
        {
            TrollWarrior.SkeletonAnimation.AnimationState.SetAnimation(0, TrollWarrior.m_Idle, true);
            // Player-side warriors face right (ScaleX 1) and all others face left.
            TrollWarrior.SkeletonAnimation.Skeleton.ScaleX = TrollWarrior.Side == Side.Player ? 1 : -1;
            TrollWarrior.SkeletonAnimation.timeScale = TrollWarrior.GetActionTimeScale(1.8f);
        }

        public override void Update()
        {
            base.Update();

            // While IsFallBehind reports a player warrior as lagging, it skips targeting and
            // attacking for that frame.
            if (TrollWarrior.Side == Side.Player && TrollWarrior.IsFallBehind(false))
            {
                return;
            }

            TrollWarrior.FindTargets(true, 0, 1);
            AttackableObject target = TrollWarrior.GetTarget(0);

            if (target == null || target.dead)
            {
                TrollWarrior.ChangeStatus(TrollWarriorStates.Walk, null);
                return;
            }

            if (TrollWarrior.IsAttackTime && target != null && !target.dead)
            {
                float _maxAtkDistance = TrollWarrior.MaxAtkDistance(target);
                float _targetDistance = TrollWarrior.GetTargetDistanceSqr(target);

                // A squared distance of -1 marks the target as unusable, so the slot is cleared
                // and the warrior goes back to walking.
                if (_targetDistance == -1)
                {
                    TrollWarrior.SetTarget(0, null);
                    TrollWarrior.ChangeStatus(TrollWarriorStates.Walk, null);
                    return;
                }

                // Both sides are squared before the comparison. For example, a reach of 3 gives 9,
                // so a squared distance of 10 sends the warrior running to close the gap.
                if (_maxAtkDistance * _maxAtkDistance < _targetDistance)
                {
                    TrollWarrior.ChangeStatus(TrollWarriorStates.Run, null);
                    return;
                }

                // Records when this swing began.
                TrollWarrior.AtkTimeOut = Time.time;

                if (isLeftAtk)
                {
                    isLeftAtk = false;
                    TrollWarrior.SkeletonAnimation.AnimationState.SetAnimation(0, TrollWarrior.m_AttackLeft, false);
                }
                else
                {
                    isLeftAtk = true;
                    TrollWarrior.SkeletonAnimation.AnimationState.SetAnimation(0, TrollWarrior.m_AttackRight, false);
                }
            }
        }

        public void Attacking()
        {
            TrollWarrior.FindTargets(TrollWarrior.mDamageRadius,0,1,false);
            AttackableObject target = TrollWarrior.GetTarget(0);

            if (target == null || target.dead)
            {
                return;
            }

            if (TrollWarrior.IsAtkRadius(target, TrollWarrior.mDamageRadius))
            {
                float force = TrollWarrior.ForceValue;
                // The sign of the knockback follows direction: a target left of the warrior gets a
                // negative force, so it is pushed away.
                if (target.transform.position.x < TrollWarrior.transform.position.x)
                {
                    force *= -1;
                }

                // For example, AtkValue 10 and ForceValue 2 give 20, and a random rate of 1.1
                // makes that 22 after rounding. The result is then cast to uint for ApplyDamage.
                float damage = TrollWarrior.AtkValue * TrollWarrior.ForceValue;
                damage = Mathf.Round(damage * Random.Range(Cfg.RandomAttackMinRate,Cfg.RandomAttackMaxRate));
                target.ApplyDamage((uint)damage, TrollWarrior, force);

                TrollWarrior.StageManager.ObjectPool.CreateAxeHit(TrollWarrior.HitPoint.position);
                AudioManager.Instance.PlaySound(TrollWarrior.AtkHitClip);
            }
        }

        public void AttackOver()
        {
            TrollWarrior.FindTargets(true, 0, 1);
            AttackableObject target = TrollWarrior.GetTarget(0);

            if (target == null || target.dead)
            {
                TrollWarrior.ChangeStatus(TrollWarriorStates.Walk, null);
                return;
            }

            // If the target is still in range after the swing, the warrior idles until its next
            // attack time; otherwise it chases the target.
            if (TrollWarrior.IsAtkRadius(target, -1f))
            {
                TrollWarrior.SkeletonAnimation.AnimationState.SetAnimation(0, TrollWarrior.m_Idle, true);
            }
            else
            {
                TrollWarrior.ChangeStatus(TrollWarriorStates.Run, null);
            }
        }
    }
}
