using UnityEngine;

namespace ArcherStatus{
    public class WalkStatus : ArcherStatus
    {
        private float speed;

        public WalkStatus(Archer _archer) : base(_archer, ArcherStates.Walk)
        { }

        public override void Enter(object param)
        {
            // Loops the walk clip only while IsMove is set, otherwise idle; in that case Update
            // also skips the Move call.
            Archer.SkeletonAnimation.AnimationState.SetAnimation(0, Archer.IsMove ? Archer.m_Walk : Archer.m_Idle, true);
            Archer.SkeletonAnimation.Skeleton.ScaleX = Archer.Side == Side.Player ? 1 : -1;
            Archer.SkeletonAnimation.timeScale = Archer.GetActionTimeScale();

            speed = Archer.Speed;
            // A Player archer never outruns the camera. Its speed is capped at camera speed, and a
            // stopped camera (0) shows idle while the status stays Walk.
            if (Archer.Side == Side.Player && speed > Archer.StageManager.CameraController.Speed) {
                speed = Archer.StageManager.CameraController.Speed;
                if (speed == 0) {
                    Archer.SkeletonAnimation.AnimationState.SetAnimation(0, Archer.m_Idle, true);
                }
            }
        }

        public override void Update()
        {
            if (!Archer.IsGameOver) {
                Archer.CheckAirdrops();
                if (Archer.Side == Side.Player) {
                    if (Archer.CheckBonus()) {
                        return;
                    }
                    // Returning early here also skips base.Update for this frame.
                    if (Archer.IsFallBehind(true)) {
                        return;
                    }
                }
                if (Archer.IsAttackTime) {
                    Archer.FindTargets(false, 0.33f);
                    AttackableObject target = Archer.GetTarget();
                    if (target != null && !target.dead) {
                        Archer.ChangeStatus(ArcherStates.Aim);
                        return;
                    }
                }
                if (Archer.IsMove) {
                    CorrectPosition();
                    MoveVector = new Vector3(Archer.Side == Side.Player ? 1 : -1, MoveVector.y, MoveVector.z);
                    Archer.CharacterController.Move(MoveVector * speed * Time.deltaTime);
                }
                base.Update();
            }
        }
    }
}
