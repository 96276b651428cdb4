/*
 * Stand-up state: plays the stand animation once at the action speed. On completion Archer calls
 * StandOver, which picks Aim, Walk or Idle as after a hit.
 */
namespace ArcherStatus{
    public class StandStatus : ArcherStatus
    {
        public StandStatus(Archer _archer) : base(_archer, ArcherStates.Stand)
        { }

        public override void Enter(object param)
        {
            Archer.SkeletonAnimation.AnimationState.SetAnimation(0, Archer.m_Stand, false);
            Archer.SkeletonAnimation.timeScale = Archer.GetActionTimeScale(1.0f);
        }

        public override void Update()
        {
            Archer.CheckAirdrops();
            base.Update();
        }

        public void StandOver(){
            GotHitOver();
        }
    }
}
