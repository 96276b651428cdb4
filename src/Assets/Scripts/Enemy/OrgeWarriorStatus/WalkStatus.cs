/*
 * Walk state of the OrgeWarrior. Each frame, after the game-over and fall-behind exits, a pending
 * baseball attack starts BaseballAttackShoot on the first live target found. Otherwise a due
 * attack starts Attack when the search finds anything, and failing both the warrior moves along
 * the vector CorrectPosition builds.
 */
using UnityEngine;

namespace OrgeWarriorStatus
{
    /// <summary>
    /// 向前行走，遇到目标时攻击或执行棒球攻击
    /// </summary>
    public class WalkStatus : OrgeWarriorStatus
    {
        float speed;
        bool isBaseball;//这次行走遇到目标时是否执行棒球攻击

        public WalkStatus(OrgeWarrior warrior) : base(warrior, OrgeWarriorState.Walk)
        {
        }

        public override void Enter(object param)
        {
            OrgeWarrior.SkeletonAnimation.Skeleton.ScaleX = OrgeWarrior.Side == Side.Player ? 1 : -1;
            OrgeWarrior.SkeletonAnimation.AnimationState.SetAnimation(0, OrgeWarrior.m_Walk, true);
            OrgeWarrior.SkeletonAnimation.timeScale = OrgeWarrior.GetActionTimeScale(1f);

            speed = OrgeWarrior.Speed;

            //当自己的速度大于镜头速度的时候，让自己的速度和镜头速度一样
            if (OrgeWarrior.Side == Side.Player && speed > OrgeWarrior.StageManager.CameraController.Speed)
            {
                speed = OrgeWarrior.StageManager.CameraController.Speed;

                // When the camera is stopped the capped speed is 0, so the walk loop is swapped
                // for idle to avoid walking in place.
                if (speed == 0)
                {
                    OrgeWarrior.SkeletonAnimation.AnimationState.SetAnimation(0, OrgeWarrior.m_Idle, true);
                }
            }

            // Decided once per Enter, so it stays fixed for this walk even if BaseballAttacked
            // changes meanwhile.
            isBaseball = !OrgeWarrior.BaseballAttacked && OrgeWarrior.IsBaseballAttack();
        }

        public override void Update()
        {
            if (OrgeWarrior.IsGameOver)
            {
                return;
            }

            base.Update();

            if (OrgeWarrior.Side == Side.Player && OrgeWarrior.IsFallBehind(true))
            {
                return;
            }

            if (isBaseball)
            {
                OrgeWarrior.FindTargets(true, 0, 1);
                AttackableObject target = OrgeWarrior.GetTarget(0);
                if (target != null && !target.dead)
                {
                    // The target is passed on through the warrior because ChangeStatus gets null
                    // as its parameter.
                    OrgeWarrior.TargetTransf = target.transform;
                    OrgeWarrior.ChangeStatus(OrgeWarriorState.BaseballAttackShoot, null);
                    return;
                }
            }

            //攻击时间到了
            if (OrgeWarrior.IsAttackTime)
            {
                OrgeWarrior.FindTargets(false, 0, 1);
                // Tests only that the list is non-empty, without the dead check the baseball
                // branch makes.
                if (OrgeWarrior.mTargetObjs.Count > 0)
                {
                    OrgeWarrior.ChangeStatus(OrgeWarriorState.Attack, null);
                    return;
                }
            }

            CorrectPosition();
            OrgeWarrior.CharacterController.Move(MoveVector * speed * Time.deltaTime);
        }
    }
}
