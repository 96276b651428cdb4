/*
 * Spawn state: plays idle once and drops the archer at 100 units per second until its controller
 * touches ground, then switches to Walk. isGrounded is never reset, so after landing Update does
 * nothing.
 */
using Spine;
using UnityEngine;

namespace ArcherStatus{
    public class CreateStatus : ArcherStatus
    {
        bool isGrounded = false;

        public CreateStatus(Archer _archer) : base(_archer, ArcherStates.Create)
        { }

        public override void Enter(object param)
        {
            Archer.SkeletonAnimation.AnimationState.SetAnimation(0,Archer.m_Idle,false);
            MoveVector = new Vector3(0,-100,0);
        }

        public override void Update()
        {
            if (!isGrounded)
            {
                Archer.CharacterController.Move(MoveVector*Time.deltaTime);
                isGrounded = Archer.CharacterController.isGrounded;
                if (isGrounded)
                {
                    Archer.ChangeStatus(ArcherStates.Walk, null);
                }
            }
        }
    }
}
