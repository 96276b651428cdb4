/*
 * Walk state of the javelin troll. It faces and animates by side and caps a Player-side walker at
 * camera speed. Each frame, after the game-over and fall-behind exits, a live target closer than
 * 30 percent of AtkRadius switches it to Run, a true IsAttackTime ends the frame without moving,
 * and otherwise it moves along CorrectPosition's vector.
 */
using UnityEngine;

namespace TrollJavelinStatus
{
    public class WalkStatus : TrollJavelinStatus
    {
        private float speed;

        public WalkStatus(TrollJavelin _trollJavelin) : base(_trollJavelin, TrollJavelinStates.Walk) { }

        public override void Enter(object param)
        {
            TrollJavelin.SkeletonAnimation.Skeleton.ScaleX = TrollJavelin.Side == Side.Player ? 1 : -1;
            TrollJavelin.SkeletonAnimation.AnimationState.SetAnimation(0, TrollJavelin.m_Walk, true);
            TrollJavelin.SkeletonAnimation.timeScale = TrollJavelin.GetActionTimeScale(1.0f);

            speed = TrollJavelin.Speed;

            //当自己的速度大于镜头速度的时候，让自己的速度和镜头速度一样
            if (TrollJavelin.Side == Side.Player && speed > TrollJavelin.StageManager.CameraController.Speed)
            {
                speed = TrollJavelin.StageManager.CameraController.Speed;

                // A stopped camera leaves speed at 0, so the idle loop replaces the walk loop.
                if (speed == 0)
                {
                    TrollJavelin.SkeletonAnimation.AnimationState.SetAnimation(0, TrollJavelin.m_Idle, true);
                }
            }
        }

        public override void Update()
        {
            if (TrollJavelin.IsGameOver)
            {
                return;
            }

            base.Update();

            if (TrollJavelin.Side == Side.Player && TrollJavelin.IsFallBehind(true))
            {
                return;
            }

            TrollJavelin.FindTargets(false, 0, 1);

            var target = TrollJavelin.GetTarget(0);
            if (target != null && !target.dead)
            {
                var distance = (target.transform.position - TrollJavelin.transform.position).magnitude;
                // The distance is measured in full 3D; with AtkRadius 10 the limit is 3, so a
                // target 2.5 away triggers Run and one 4 away does not.
                if (distance < TrollJavelin.AtkRadius * 0.3f)
                {
                    TrollJavelin.ChangeStatus(TrollJavelinStates.Run, null);
                    return;
                }
            }

            if (IsAttackTime())
            {
                return;
            }

            CorrectPosition();
            TrollJavelin.CharacterController.Move(MoveVector * speed * Time.deltaTime);
        }
    }
}
