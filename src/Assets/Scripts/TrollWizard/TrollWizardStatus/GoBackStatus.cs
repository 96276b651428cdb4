/*
 * Moves the troll wizard back toward a point given by the camera's x minus a random offset from
 * its ActorGroup. That point is re-read each frame, so the goal follows the camera. Enter picks
 * the facing and direction from which side of the point the wizard is on. Update ramps speed up to
 * MaxSpeed, speeds the walk animation to match and moves the wizard. It ends on Walk when the
 * wizard passes the point going right, or on Idle going left. When Enter got true, it may instead
 * break off into Chant or Attack on the way.
 */
using UnityEngine;

namespace TrollWizardStatus
{
    public class GoBackStatus : TrollWizardStatus
    {
        /// <summary>
        /// Overwritten in Enter; it holds the base animation scale that Update multiplies by
        /// speed/minSpeed.
        /// </summary>
        private float timeScale = 1.5f;

        //目标点的位置
        private float endX;

        private float speed;

        private float minSpeed;

        private float maxSpeed;

        private float direction = 1;
        private bool isFindTarger;

        public GoBackStatus(TrollWizard _trollWizard) : base(_trollWizard, TrollWizardStates.GoBack)
        {

        }

        public override void Enter(object param)
        {
            TrollWizard.SkeletonAnimation.AnimationState.SetAnimation(0, TrollWizard.m_Walk, true);
            timeScale = TrollWizard.GetActionTimeScale(1.5f);
            TrollWizard.SkeletonAnimation.timeScale = timeScale;

            minSpeed = TrollWizard.Speed;
            maxSpeed = TrollWizard.MaxSpeed;
            speed = minSpeed;

            endX = TrollWizard.ActorGroup.GetRandomPointX();

            if (param != null)
            {
                // With a null param the flag keeps the value from an earlier entry.
                isFindTarger = (bool)param;
            }

            //方向
            if (TrollWizard.transform.position.x > TrollWizard.GetCameraPosition.x-endX)
            {
                TrollWizard.SkeletonAnimation.Skeleton.ScaleX = -1;
            }
            else
            {
                TrollWizard.SkeletonAnimation.Skeleton.ScaleX = 1;
            }

            // ScaleX is exactly 1 or -1 here, so the equality tests in Update match.
            direction = TrollWizard.SkeletonAnimation.Skeleton.ScaleX;
        }

        public override void Update()
        {
            base.Update();

            // The increment is applied per Update call, not scaled by deltaTime. Going from Speed
            // 5 to MaxSpeed 8 takes 15 calls.
            speed += 0.2f;

            if (speed > maxSpeed)
            {
                speed = maxSpeed;
            }

            // Animation speed follows movement speed. At speed 8 with minSpeed 5, it plays at 1.6
            // times the scale set in Enter.
            TrollWizard.SkeletonAnimation.timeScale = timeScale * (speed/ minSpeed);

            //纠偏
            CorrectPosition();

            //设置移动向量的方向
            MoveVector = new Vector3(direction, MoveVector.y, MoveVector.z);

            //控制移动
            TrollWizard.CharacterController.Move(MoveVector * speed * Time.deltaTime);

            // Skill readiness wins over attack. An attack also needs FindTargets to leave at least
            // one target.
            if (isFindTarger)
            {
                //技能时间到了
                if (TrollWizard.IsSkillTime)
                {
                    TrollWizard.ChangeStatus(TrollWizardStates.Chant, null);
                    return;
                }

                //攻击时间到了
                if (TrollWizard.IsAttackTime)
                {
                    TrollWizard.FindTargets(false, 0, 3);
                    if (TrollWizard.mTargetObjs.Count > 0)
                    {
                        //执行攻击
                        TrollWizard.ChangeStatus(TrollWizardStates.Attack, null);

                        return;
                    }
                }
            }

            //方向往右
            if (direction == 1)
            {
                if (TrollWizard.transform.position.x > TrollWizard.GetCameraPosition.x-endX)
                {
                    TrollWizard.ChangeStatus(TrollWizardStates.Walk, null);
                    return;
                }
            }

            //方向往左
            if (direction == -1)
            {
                if (TrollWizard.transform.position.x < TrollWizard.GetCameraPosition.x-endX)
                {
                    TrollWizard.ChangeStatus(TrollWizardStates.Idle, null);
                    return;
                }
            }
        }
    }
}
