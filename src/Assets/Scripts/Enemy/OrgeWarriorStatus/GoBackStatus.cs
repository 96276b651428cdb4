/*
 * Walks the warrior back into view, speeding up each frame. Enter picks a random stop offset from
 * ActorGroup, faces the warrior toward camera x minus that offset and starts the walk loop. Update
 * moves the warrior only when it is on the Player side. Once it passes the stop point in its
 * walking direction, it switches to Walk when heading right or to Idle when heading left.
 */
using OrgeWarriorStatus;
using UnityEngine;
namespace OrgeWarriorStatus {

    /// <summary>
    /// 加速向画面内行进的状态
    /// </summary>
    public class GoBackStatus:OrgeWarriorStatus {
        float currSpeed;
        float endX;
        float minSpeed;
        float maxSpeed;
        float timeScale = 1f;//一开始从画面外出走，大食人的攻击节拍会和正常节拍不同，根据情况调整攻击动画播放速度
        float direction = 1f;//走入画面的方向

        public GoBackStatus(OrgeWarrior warrior) : base(warrior, OrgeWarriorState.GoBack) {
        }

        public override void Enter(object param) {
            OrgeWarrior.SkeletonAnimation.AnimationState.SetAnimation(0, OrgeWarrior.m_Walk, true);
            MoveVector = OrgeWarrior.Side == Side.Player ? Vector3.right : Vector3.left;

            //先计算走入画面内需要停走的点
            endX = OrgeWarrior.ActorGroup.GetRandomPointX();
            minSpeed = OrgeWarrior.Speed;
            maxSpeed = OrgeWarrior.MaxSpeed;
            currSpeed = minSpeed;
            timeScale = OrgeWarrior.GetActionTimeScale(1f);
            OrgeWarrior.SkeletonAnimation.timeScale = timeScale;

            //判断朝向
            if (OrgeWarrior.transform.position.x > OrgeWarrior.GetCameraPosition.x - endX) {
                // The warrior faces left when it is already right of the stop point, otherwise
                // right. direction copies this facing.
                OrgeWarrior.SkeletonAnimation.Skeleton.ScaleX = -1;
            } else {
                OrgeWarrior.SkeletonAnimation.Skeleton.ScaleX = 1;
            }
            direction = OrgeWarrior.SkeletonAnimation.Skeleton.ScaleX;
        }

        public override void Update() {
            base.Update();
            if (OrgeWarrior.Side == Side.Player) {
                // Speed grows by 0.2 per Update call, not per second, until it reaches MaxSpeed.
                currSpeed += 0.2f;
                if (currSpeed > maxSpeed) {
                    currSpeed = maxSpeed;
                }
                // The animation speeds up with the movement. For example, Speed 2 and currSpeed 3
                // play at 1.5 times the action time scale.
                OrgeWarrior.SkeletonAnimation.timeScale = timeScale * (currSpeed / minSpeed);
                CorrectPosition();//走入画面的时候需要纠正一下Z位置
                // Only x is overwritten, so the y and z already in MoveVector are kept.
                MoveVector = new Vector3(direction, MoveVector.y, MoveVector.z);
                OrgeWarrior.CharacterController.Move(MoveVector * currSpeed * Time.deltaTime);

                if (ECheckState()) {
                    return;
                }
            }
        }

        /// <summary>
        /// Returns true once a state change has been made.
        /// </summary>
        bool ECheckState()
        {
            if (direction == 1)
            {
                if (OrgeWarrior.transform.position.x > OrgeWarrior.GetCameraPosition.x - endX)
                {
                    OrgeWarrior.ChangeStatus(OrgeWarriorState.Walk, null);
                    return true;
                }
            }

            if (direction == -1)
            {
                if (OrgeWarrior.transform.position.x < OrgeWarrior.GetCameraPosition.x - endX)
                {
                    OrgeWarrior.ChangeStatus(OrgeWarriorState.Idle, null);
                    return true;
                }
            }
            return false;
        }
    }
}
