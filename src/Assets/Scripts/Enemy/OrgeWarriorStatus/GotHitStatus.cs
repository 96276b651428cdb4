/*
 * Handles the warrior being knocked back. Enter computes a launch velocity from the hit data, and
 * Update flies the warrior under gravity until the CharacterController reports ground. After
 * landing, a living warrior returns to Walk. A dead Evil-side warrior creates its bonus once, and
 * a dead warrior then sinks slowly downward.
 */
using System;
using OrgeWarriorStatus;
using UnityEngine;

namespace OrgeWarriorStatus
{
    /// <summary>
    /// 受到伤害的状态
    /// </summary>
    public class GotHitStatus:OrgeWarriorStatus
    {
        bool isGrounded;//受击腾空完成的状态
        bool isCreateGold;
        Vector3 velocity;
        public GotHitStatus(OrgeWarrior warrior):base(warrior,OrgeWarriorState.GotHit)
        {
            
        }

        public override void Enter(object param)
        {
            OrgeWarrior.SkeletonAnimation.AnimationState.SetAnimation(0, OrgeWarrior.m_Idle, false);
            if (OrgeWarrior.HitData.radian == 0)
            {
                // A zero angle is replaced in HitData itself: 45 degrees for positive force, 135
                // degrees otherwise.
                OrgeWarrior.HitData.radian = OrgeWarrior.HitData.force > 0 ? (float) Math.PI/4:(float) Math.PI*3/4;
            }
            float force = Mathf.Abs(OrgeWarrior.GetHitForce(OrgeWarrior.HitData.force) * Cfg.GotHitValue);
            // A dead warrior is launched with twice the force.
            force = OrgeWarrior.dead ? force*2:force;
            float radian = OrgeWarrior.HitData.radian;
            // When grounded, the vertical part is made positive so the hit always lifts the
            // warrior.
            velocity = new Vector3((Mathf.Cos(radian)) * force, (OrgeWarrior.CharacterController.isGrounded
                ? Mathf.Abs(Mathf.Sin(radian))
                : Mathf.Sin(radian)) * force, 0);
            isGrounded = false;
            isCreateGold = false;
        }

        public override void Update()
        {
            //根据玩家击打角度给大食人一个飞行趋势，到地面后执行action;
            if (!isGrounded)
            {
                float gravity = Cfg.Gravity * Time.deltaTime;
                // Adding half of this frame's gravity change moves the warrior by its average
                // velocity over the frame.
                Vector3 move = new Vector3(velocity.x, velocity.y + gravity * 0.5f, velocity.z);
                Vector3 temp = move * Time.deltaTime;
                OrgeWarrior.CharacterController.Move(temp);
                velocity = new Vector3(velocity.x, velocity.y + gravity, velocity.z);
                
                isGrounded = OrgeWarrior.CharacterController.isGrounded;
                
            }
            else if (!OrgeWarrior.dead)
            {
                OrgeWarrior.ChangeStatus(OrgeWarriorState.Walk, null);
            }
            else if(!isCreateGold&&OrgeWarrior.mSide==Side.Evil)
            {
                isCreateGold = true;
                OrgeWarrior.CreateBonus();

            }
            else
            {
                OrgeWarrior.transform.Translate(Vector3.down*Time.deltaTime);
            }
        }
    }
}
