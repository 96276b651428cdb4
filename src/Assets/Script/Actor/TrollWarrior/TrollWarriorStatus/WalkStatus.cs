using UnityEngine;

namespace TrollWarriorStatus
{
    public class WalkStatus : TrollWarriorStatus
    {
        private float speed;

        public WalkStatus(TrollWarrior _trollWarrior) : base(_trollWarrior, TrollWarriorStates.Walk)
        {
        }

        public override void Enter(object param)
        {
            TrollWarrior.SkeletonAnimation.AnimationState.SetAnimation(0, TrollWarrior.m_Run, true);
            TrollWarrior.SkeletonAnimation.Skeleton.ScaleX = TrollWarrior.Side == Side.Player ? 1 : -1;
            TrollWarrior.SkeletonAnimation.timeScale = TrollWarrior.GetActionTimeScale(1f);

            speed = TrollWarrior.Speed;

            //当自己的速度大于镜头速度的时候，让自己的速度和镜头速度一样
            if (TrollWarrior.Side == Side.Player && speed > TrollWarrior.StageManager.CameraController.Speed)
            {
                speed = TrollWarrior.StageManager.CameraController.Speed;

                if (speed == 0)
                {
                    TrollWarrior.SkeletonAnimation.AnimationState.SetAnimation(0, TrollWarrior.m_Idle, true);
                }
            }
        }

        public override void Update()
        {
            if (TrollWarrior.IsGameOver)
            {
                return;
            }

            base.Update();

            if (TrollWarrior.Side == Side.Player && TrollWarrior.IsFallBehind(true))
            {
                return;
            }

            TrollWarrior.FindTargets(true, 0, 1);
            AttackableObject target = TrollWarrior.GetTarget(0);

            if (target != null && !target.dead)
            {
                TrollWarrior.ChangeStatus(TrollWarriorStates.Run, null);
                return;
            }

            CorrectPosition();
            TrollWarrior.CharacterController.Move(MoveVector * speed * Time.deltaTime);
        }
    }
}
