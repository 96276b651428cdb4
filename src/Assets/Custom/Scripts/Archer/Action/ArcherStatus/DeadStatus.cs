/*
 * Death behaviour for an archer: Enter plays the death animation once, calls Archer.Dead, plays
 * the death sound and turns the hit data into a launch velocity. Update then flies the body under
 * gravity until IsGrounded reports landing. After landing, an Evil-side archer spends one frame
 * calling CreateBonus, and every later frame the body sinks.
 */
using UnityEngine;

namespace ArcherStatus
{
    public class DeadStatus : ArcherStatus
    {
        /// <summary>
        /// Set false in Enter; while it stays false, Update keeps integrating the fall.
        /// </summary>
        private bool isGrounded;
        /// <summary>
        /// Makes CreateBonus run at most once per entry into this status.
        /// </summary>
        private bool isCreateGold;
        private Vector3 velocity;

        public DeadStatus(Archer _archer) :
            base(_archer, ArcherStates.Dead)
        {
        }

        public override void Enter(object param)
        {
            Archer.SkeletonAnimation.AnimationState.SetAnimation(0, Archer.m_Dead, false);

            Archer.Dead();

            // param must be a GotHitData, such as the one GotHitStatus forwards when hit points
            // run out; any other type makes the cast throw.
            GotHitData data = (GotHitData)param;

            // Launch speed is made non-negative and is twice the factor GotHitStatus uses for a
            // live knockback.
            float f = Mathf.Abs(Archer.GetHitForce(data.force) * Cfg.GotHitValue * 2f);

            // The cosine keeps the hit's horizontal sign, while the absolute sine always starts
            // the body upward or level; radian = -π/4 with f = 10 gives about (7.07, 7.07, 0).
            velocity = new Vector3(Mathf.Cos(data.radian) * f,
                                    Mathf.Abs(Mathf.Sin(data.radian) * f),
                                    0);
            isGrounded = false;
            isCreateGold = false;

            // 发出死亡的音效
            AudioManager.Instance.PlaySound(Archer.DeadClip);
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

                // Moving by the mid-step velocity v + a·dt/2 makes each step exactly v·dt +
                // ½·a·dt², so the arc does not depend on frame length.
                Archer.CharacterController.Move(moveVec);

                // 更新速度
                velocity = new Vector3(velocity.x, velocity.y + accelerationY, velocity.z);

                isGrounded = IsGrounded();
            }



            else if (!isCreateGold && Archer.mSide == Side.Evil)
            {
                isCreateGold = true;
                Archer.CreateBonus();
            }
            else
            {
                // Non-Evil archers reach this branch on their first grounded frame, and Evil ones
                // one frame later. Translate works in the archer's local space at one unit per
                // second and never ends the status.
                Archer.transform.Translate(Vector3.down * Time.deltaTime);        // 下沉
            }
        }
    }
}
