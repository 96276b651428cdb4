/*
 * Death state: Enter plays the death animation once, calls Dead on the warrior and turns the
 * stored hit into a launch velocity. Update then works in three phases in order: fly under gravity
 * until the CharacterController reports grounded, spawn the bonus once for an Evil-side warrior,
 * then sink downward each frame.
 */
using UnityEngine;

namespace OrgeWarriorStatus
{
    /// <summary>
    /// 死亡状态
    /// </summary>
    public class DeadStatus : OrgeWarriorStatus
    {
        bool isGrounded;
        bool isCreateGold;
        Vector3 velocity;

        public DeadStatus(OrgeWarrior warrior) : base(warrior, OrgeWarriorState.Dead)
        {
        }

        public override void Enter(object param)
        {
            OrgeWarrior.SkeletonAnimation.AnimationState.SetAnimation(0, OrgeWarrior.m_Dead, false);
            OrgeWarrior.Dead();
            float force = Mathf.Abs(OrgeWarrior.GetHitForce(OrgeWarrior.HitData.force) * Cfg.GotHitValue * 2);
            // The vertical part goes through Abs, so the launch never points downward.
            velocity = new Vector3(Mathf.Cos(OrgeWarrior.HitData.radian) * force, Mathf.Abs(Mathf.Sin(OrgeWarrior.HitData.radian) * force), 0);
            isGrounded = false;
            isCreateGold = false;
        }

        public override void Update()
        {
            if (!isGrounded)
            {
                float gravity = Cfg.Gravity * Time.deltaTime;
                // Moves by the midpoint velocity, with half of this frame's gravity added, and
                // only then adds the full gravity step.
                Vector3 move = new Vector3(velocity.x, velocity.y + gravity * 0.5f, velocity.z);
                OrgeWarrior.CharacterController.Move(move * Time.deltaTime);
                velocity = new Vector3(velocity.x, velocity.y + gravity, velocity.z);
                isGrounded = OrgeWarrior.CharacterController.isGrounded;
            }
            else if (!isCreateGold && OrgeWarrior.mSide == Side.Evil)
            {
                isCreateGold = true;
                OrgeWarrior.CreateBonus();
            }
            else
            {
                //掉下去............消失
                OrgeWarrior.transform.Translate(Vector3.down * Time.deltaTime);
            }
        }
    }
}
