/*
 * Walks the troll wizard and picks its next action. Enter sets the walk animation and the base
 * speed. An Evil wizard that already has a ready skill, or a ready attack with targets, starts at
 * half speed and half animation rate, while a Player wizard is capped to the camera speed. Update
 * stops while the game is over. It then checks for Chant and Attack in a side-specific order, and
 * finally faces the wizard and moves it along x by direction times speed.
 */
using UnityEngine;

namespace TrollWizardStatus
{
    public class WalkStatus : TrollWizardStatus
    {
        //速度计算方向
        private int direction = 1;
        /// <summary>
        /// Action time scale cached in Enter. The Evil branch of Update restores it each frame and
        /// halves it while retreating.
        /// </summary>
        private float AniTimeScale;
        private float speed;

        public WalkStatus(TrollWizard _trollWizard) : base(_trollWizard, TrollWizardStates.Walk)
        {
        }

        public override void Enter(object param)
        {
            TrollWizard.SkeletonAnimation.Skeleton.ScaleX = TrollWizard.Side == Side.Player ? 1 : -1;
            TrollWizard.SkeletonAnimation.AnimationState.SetAnimation(0, TrollWizard.m_Walk, true);

            //获取动作的帧速
            AniTimeScale = TrollWizard.GetActionTimeScale();
            speed = TrollWizard.Speed;

            if (TrollWizard.Side == Side.Evil)
            {
                TrollWizard.FindTargets(false);

                if ((!TrollWizard.IsSkillTime)
                    && ((!TrollWizard.IsAttackTime) || (TrollWizard.mTargetObjs.Count == 0)))
                {
                    // Nothing is ready, so the wizard walks forward at full speed without touching
                    // the animation timeScale.
                    direction = 1;

                    return;
                }

                speed = speed * 0.5f;
                TrollWizard.SkeletonAnimation.timeScale = AniTimeScale * 0.5f;
            }
            else if (TrollWizard.Side == Side.Player)
            {
                //当自己的速度大于镜头速度的时候，让自己的速度和镜头速度一样
                if (speed > TrollWizard.StageManager.CameraController.Speed)
                {
                    speed = TrollWizard.StageManager.CameraController.Speed;

                    // A stopped camera gives speed 0, so the idle animation is shown while the
                    // state stays Walk.
                    if (speed == 0)
                    {
                        TrollWizard.SkeletonAnimation.AnimationState.SetAnimation(0, TrollWizard.m_Idle, true);
                    }
                }

                TrollWizard.SkeletonAnimation.timeScale = AniTimeScale;
            }
        }

        public override void Update()
        {
            if (TrollWizard.IsGameOver)
            {
                return;
            }

            base.Update();

            if (TrollWizard.Side == Side.Player)
            {
                //掉落
                if (TrollWizard.IsFallBehind(true))
                {
                    return;
                }

                //技能时间到了
                if (TrollWizard.IsSkillTime)
                {
                    // The Player order is skill first, which needs a live balloon in engage range,
                    // then attack.
                    AttackableObject balloonTarget = TrollWizard.BalloonInEngageRange();
                    if (balloonTarget != null && !balloonTarget.dead)
                    {
                        TrollWizard.TargetTransf = balloonTarget.transform;

                        TrollWizard.ChangeStatus(TrollWizardStates.Chant, null);
                        return;
                    }
                }

                //攻击时间到了
                if (TrollWizard.IsAttackTime)
                {
                    TrollWizard.FindTargets(false);
                    if (TrollWizard.mTargetObjs.Count > 0)
                    {
                        //执行攻击
                        TrollWizard.ChangeStatus(TrollWizardStates.Attack, null);
                        return;
                    }
                }
            }
            else if (TrollWizard.Side == Side.Evil)
            {
                // Speed, animation rate and direction are reset every frame. This undoes the
                // halving from Enter and from the previous frame.
                speed = TrollWizard.Speed;

                TrollWizard.SkeletonAnimation.timeScale = AniTimeScale;
                direction = 1;

                //攻击时间到了
                if (TrollWizard.IsAttackTime)
                {
                    TrollWizard.FindTargets(false);
                    if (TrollWizard.mTargetObjs.Count > 0)
                    {
                        //执行攻击
                        TrollWizard.ChangeStatus(TrollWizardStates.Attack, null);
                        return;
                    }
                }

                //技能时间到了
                if (TrollWizard.IsSkillTime)
                {
                    // The Evil order is attack first. When the skill is ready, the wizard backs
                    // off with direction -1 until the plane is in engage range, then chants at it.
                    direction = -1;

                    bool isPlaneInEngage = TrollWizard.PlaneInEngageRange();

                    if (isPlaneInEngage == true)
                    {
                        TrollWizard.TargetTransf = TrollWizard.StageManager.Plane.transform;
                        //发动技能
                        TrollWizard.ChangeStatus(TrollWizardStates.Chant, null);
                        return;
                    }

                    // The plane is not yet in range, so the wizard retreats at half speed and half
                    // animation rate.
                    speed = speed * 0.5f;
                    TrollWizard.SkeletonAnimation.timeScale = AniTimeScale * 0.5f;
                }
            }

            // ScaleX follows direction every frame, so it replaces the side-based facing set in
            // Enter.
            TrollWizard.SkeletonAnimation.Skeleton.ScaleX = direction;

            //纠偏
            CorrectPosition();

            //设置移动向量的方向
            MoveVector = new Vector3(direction, MoveVector.y, MoveVector.z);

            //控制移动
            TrollWizard.CharacterController.Move(MoveVector * speed * Time.deltaTime);
        }
    }
}
