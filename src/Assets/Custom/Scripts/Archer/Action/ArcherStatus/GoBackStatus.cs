/*
 * Walk-back behaviour: Enter picks a random boundary from the actor group, faces the archer across
 * it and starts at the base speed. Update accelerates, moves along direction, and leaves the
 * status once the boundary, measured from the current camera x, is crossed: to Walk when moving
 * right, to Idle when moving left. Before that, an Evil archer can leave through CheckBonus. When
 * Enter was given true, the archer switches to Aim as soon as an attack is allowed and a living
 * target is found.
 */
using Spine.Unity;
using UnityEngine;

namespace ArcherStatus
{
    /// <summary>
    /// 返回-状态
    /// </summary>
    public class GoBackStatus : ArcherStatus
    {
        private float endX;                         // 结束返回的坐标位置
        private float speed;                        // 速度
        private float minSpeed;
        private float maxSpeed;

        private bool isAction;                      // 是否动作

        /// <summary>
        /// Base animation speed; the constructor value is replaced in Enter by
        /// Archer.GetActionTimeScale(1.5f).
        /// </summary>
        private float timeScale;

        /// <summary>
        /// Copied from Skeleton.ScaleX in Enter, so after entry it is always 1 or -1.
        /// </summary>
        private float direction = 1.0f;              // 方向(左侧和右侧的返回状态是不一样的，需要进行区分)

        public GoBackStatus(Archer _archer) :
            base(_archer, ArcherStates.GoBack)
        {
            timeScale = 1.5f;
        }

        /// <summary>
        /// 进入该状态
        /// </summary>
        /// <param name="param"></param>
        public override void Enter(object param)
        {
            Archer.SkeletonAnimation.AnimationState.SetAnimation(0, Archer.m_Walk, true);

            timeScale = Archer.GetActionTimeScale(1.5f);
            Archer.SkeletonAnimation.timeScale = timeScale;

            minSpeed = Archer.Speed;
            maxSpeed = Archer.MaxSpeed;
            speed = minSpeed;

            endX = Archer.ActorGroup.GetRandomPointX();
            // param must be a boxed bool; null or any other type makes the unboxing throw.
            isAction = (bool)param;

            // 判断弓箭手现在是在右侧还是在左侧，如果现在在右侧则需要返回左侧，反之亦然（离开原点的距离小于endX则归为左侧）
            if (Archer.transform.position.x > (Archer.GetCameraPosition.x - endX))
            {
                // Strictly right of the boundary means facing left, so the archer walks back
                // across it; exactly on it counts as left.
                Archer.SkeletonAnimation.Skeleton.ScaleX = -1;
            }
            else
            {
                Archer.SkeletonAnimation.Skeleton.ScaleX = 1;
            }

            direction = Archer.SkeletonAnimation.Skeleton.ScaleX;
        }

        public override void Update()
        {
            Archer.CheckAirdrops();

            // Speed grows by 0.2 per frame, not per second, then is clamped; going from Speed 2 to
            // MaxSpeed 4 takes ten frames.
            speed += 0.2f;

            if (speed > maxSpeed)
            {
                speed = maxSpeed;
            }

            // The animation speeds up in step with movement: timeScale 1.5, Speed 2 and speed 3
            // play the skeleton at 2.25.
            Archer.SkeletonAnimation.timeScale = timeScale * (speed / minSpeed);

            CorrectPosition();
            // 矢量
            MoveVector = new Vector3(direction, MoveVector.y, MoveVector.z);

            // Only the x of MoveVector is replaced; y and z are kept from the current MoveVector.
            Archer.CharacterController.Move(MoveVector * speed * Time.deltaTime);

            // 如果现在的方向是向右，且已越过结束位置，则切换到行走状态
            if (direction == 1)
            {
                // The boundary follows the camera each frame, so a moving camera also moves the
                // stopping point.
                if (Archer.transform.position.x > (Archer.GetCameraPosition.x - endX))
                {
                    Archer.ChangeStatus(ArcherStates.Walk);
                    return;
                }
            }

            if (direction == -1)
            {
                if (Archer.transform.position.x < (Archer.GetCameraPosition.x - endX))
                {
                    Archer.ChangeStatus(ArcherStates.Idle);

                    return;
                }
            }

            // 只有弓箭手才能获得金币
            if (Archer.Side == Side.Evil)
            {
                // A true result ends this frame's update before the attack check.
                if (Archer.CheckBonus()) return;
            }

            if (isAction)   // 如果处于可以进行攻击的状态
            {
                if (Archer.IsAttackTime)     // 如果允许攻击
                {
                    Archer.FindTargets(false, 0.33f, 1);       // 查找目标
                    AttackableObject target = Archer.GetTarget(0);    

                    // 如果存在目标，则转换到索敌状态
                    if (target != null && !target.dead)
                    {
                        Archer.ChangeStatus(ArcherStates.Aim);
                        return;
                    }
                }
            }
        }
    }
}
