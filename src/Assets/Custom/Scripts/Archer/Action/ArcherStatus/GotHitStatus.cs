/*
 * Knockback behaviour: Enter reads the hit and hands off to Dead when hit points are gone.
 * Otherwise it grades the force against the archer's weight to choose a stagger animation and a
 * launch velocity. Update integrates the flight under gravity, as DeadStatus does, and after
 * IsGrounded reports landing goes either to Stand or to GotHitOver.
 */
using UnityEngine;


namespace ArcherStatus
{
    /// <summary>
    /// 被击打-状态
    /// </summary>
    public class GotHitStatus : ArcherStatus
    {
        private bool isGrounded;     // 判断是否落地
        /// <summary>
        /// True only for hits heavier than Weight; decides whether landing leads to Stand.
        /// </summary>
        private bool isStand;

        // 起飞后初始速度
        private Vector3 velocity;

        public GotHitStatus(Archer _archer) :
            base(_archer, ArcherStates.GotHit)
        {
        }

        /// <summary>
        /// 进入
        /// </summary>
        /// <param name="param">被攻击时的力的大小</param>
        public override void Enter(object param)
        {
            GotHitData data = (GotHitData)param;

            // 如果血量小于0，则转换到死亡状态
            if (Archer.CurrentHp <= 0)
            {
                // The same GotHitData is forwarded, so DeadStatus can build its own launch from
                // it.
                Archer.ChangeStatus(ArcherStates.Dead, data);
                return;
            }

            isStand = false;
            float force = Mathf.Abs(data.force);
            // With Weight 50: force 60 leads to Stand after landing, force 10 to 50 plays Idle,
            // and below 10 the method returns.
            if (force > Archer.Weight)
            {
                isStand = true;
                Archer.SkeletonAnimation.AnimationState.SetAnimation(0, Archer.m_GotHit, false);
                Archer.Activation(false);
            }
            else if (force >= Archer.Weight / 5)
            {
                Archer.SkeletonAnimation.AnimationState.SetAnimation(0, Archer.m_Idle, false);
                Archer.Activation(false);
            }
            else
            {
                // Returns before isGrounded and velocity are reset, so this hit starts no new
                // launch.
                return;
            }

            // On the ground, the vertical part is forced upward by the absolute sine; in the air
            // the sign is kept, so a downward hit can push the archer down faster.
            isGrounded = false;

            // 受击特效强度
            float f = Archer.GetHitForce(force) * Cfg.GotHitValue;

            // 初始速度的水平分量  
            velocity = new Vector3(Mathf.Cos(data.radian) * f,
                                    // v竖直分量
                                   (Archer.CharacterController.isGrounded ? Mathf.Abs(Mathf.Sin(data.radian)) : Mathf.Sin(data.radian)) * f,
                                   0);
        }

        public override void Update()
        {
            if (!isGrounded)            // 如果没有落地
            {
                // 计算加速度
                float accelerationY = Cfg.Gravity * Time.deltaTime;
                // 求当前速度 v = vo + at
                Vector3 curVelocity = new Vector3(velocity.x, velocity.y + accelerationY * 0.5f, velocity.z);

                // 上面计算出来的速度是按每帧进行计算的，为了使速度值符合单位时间，将时间引入即可
                Vector3 moveVec = curVelocity * Time.deltaTime;

                // Same mid-step integration as the death fall: each step is v·dt + ½·a·dt².
                Archer.CharacterController.Move(moveVec);

                // 更新速度
                velocity = new Vector3(velocity.x, velocity.y + accelerationY, velocity.z);

                // 判断是否与地面碰撞
                isGrounded = IsGrounded();
            }
            else
            {
                if (isStand)
                {
                    // isStand is always true in this branch and is handed to Stand as its
                    // parameter.
                    Archer.ChangeStatus(ArcherStates.Stand, isStand);
                }
                else
                {
                    // Lighter knockbacks end through the base GotHitOver.
                    GotHitOver();
                }
            }
        }
    }
}
