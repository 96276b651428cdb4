/*
 * Pick-up behaviour: Enter plays the pick-up animation once at double speed, and Update checks
 * airdrops before the base update. The public PickUpOver ends the status by switching to Walk.
 */
using UnityEngine;

namespace ArcherStatus
{
    public class PickUpStatus : ArcherStatus
    {
        public PickUpStatus(Archer _archer) :
            base(_archer, ArcherStates.PickUp)
        {

        }

        public override void Enter(object param)
        {
            Archer.SkeletonAnimation.timeScale = 2.0f;

            Archer.SkeletonAnimation.AnimationState.SetAnimation(0, Archer.m_PickUp, false);
        }

        public override void Update()
        {
            Archer.CheckAirdrops();

            base.Update();
        }

        public void PickUpOver()
        {
            Archer.ChangeStatus(ArcherStates.Walk);
        }
    }
}
