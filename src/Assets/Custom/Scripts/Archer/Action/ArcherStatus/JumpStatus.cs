/*
 * Jump behaviour: Enter launches the archer straight up at a fixed vertical speed with a sideways
 * z speed toward z = 0. Update integrates the arc under gravity until the CharacterController
 * reports ground, then switches to Walk.
 */
using UnityEngine;

namespace ArcherStatus
{
    public class JumpStatus : ArcherStatus
    {
        private bool isGrounded;
        // 起飞后初始速度
        private Vector3 velocity;

        public JumpStatus(Archer _archer) :
            base(_archer, ArcherStates.Jump)
        {
        }

        public override void Enter(object param)
        {
            Archer.SkeletonAnimation.AnimationState.SetAnimation(0, Archer.m_Idle, true);

            float vy = 60; //初速度垂直分量

            // A z below 0 gets +10, and a z at or above 0 gets -10, so the jump always heads
            // toward the z = 0 line.
            int vz = -10;
            // 在中线左边沿Z负轴跳跃，右边则沿Z正轴跳跃
            if (Archer.transform.position.z < 0)
            {
                vz = 10;
            }
            //初速度的水平分量  
            velocity = new Vector3(0, vy, vz);
            // Reset so that the first Update moves before landing is tested.
            isGrounded = false;
        }

        public override void Update()
        {
            if (!isGrounded)            // 如果没有落地
            {
                // Runs before each airborne move.
                Archer.CorrectPosition();

                // 计算加速度
                float accelerationY = Cfg.Gravity * Time.deltaTime;
                // 求当前速度 v = vo + at
                Vector3 curVelocity = new Vector3(velocity.x, velocity.y + accelerationY * 0.5f, velocity.z);

                // 上面计算出来的速度是按每帧进行计算的，为了使速度值符合单位时间，将时间引入即可
                Vector3 moveVec = curVelocity * Time.deltaTime;

                Archer.CharacterController.Move(moveVec);

                // 更新速度
                velocity = new Vector3(velocity.x, velocity.y + accelerationY, velocity.z);

                // 判断是否与地面碰撞
                isGrounded = Archer.CharacterController.isGrounded;
            }
            else
            {
                Archer.ChangeStatus(ArcherStates.Walk);
            }
        }
    }
}
