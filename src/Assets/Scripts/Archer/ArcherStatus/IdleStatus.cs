/*
 * Idle state that waits for a reason to act. It checks airdrops, and for players also bonuses and
 * falling behind. At attack time a live target sends it to Aim, and an enemy that can move starts
 * walking after each idle second. Update does nothing after game over.
 */
using UnityEngine;

namespace ArcherStatus{
    public class IdleStatus : ArcherStatus
    {
        private float timeOut;

        public IdleStatus(Archer _archer) : base(_archer,ArcherStates.Idle)
        { }

        public override void Enter(object param)
        {
            Archer.SkeletonAnimation.AnimationState.SetAnimation(0, Archer.m_Idle, true);
            Archer.SkeletonAnimation.Skeleton.ScaleX = Archer.Side == Side.Player ? 1 : -1;
            grounded = false;
            // Real time, so the one-second timer ignores Time.timeScale. Resetting grounded lets
            // the base Update apply gravity again.
            timeOut = Time.realtimeSinceStartup;
        }

        public override void Update()
        {
            if (!Archer.IsGameOver) {
                Archer.CheckAirdrops();
                if (Archer.Side == Side.Player) {
                    // A true result from either check ends this frame's update.
                    if (Archer.CheckBonus()) {
                        return;
                    }
                    if (Archer.IsFallBehind(true)) {
                        return;
                    }
                }
                if (Archer.IsAttackTime) {
                    Archer.FindTargets(false, 0.33f);
                    AttackableObject target = Archer.GetTarget();
                    if (target != null && !target.dead) {
                        Archer.ChangeStatus(ArcherStates.Aim ,null);
                        return;
                    }
                }
                if (Time.realtimeSinceStartup - timeOut > 1) {
                    timeOut = Time.realtimeSinceStartup;
                    if (Archer.Side == Side.Evil && Archer.IsMove) {
                        Archer.ChangeStatus(ArcherStates.Walk, null);
                        return;
                    }
                }
                base.Update();
            }
        }
    }
}
