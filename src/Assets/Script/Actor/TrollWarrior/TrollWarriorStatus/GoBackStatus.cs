/*
 * Runs a troll warrior back to a target x equal to the camera x minus a random offset taken from
 * its actor group. Enter faces the warrior toward that point and starts the run animation. Update
 * speeds it up from Speed toward MaxSpeed, moves it along its facing, and switches to Walk or Idle
 * once it passes the point. When the Enter param is true, finding a live target at attack time
 * sends it to Run instead.
 */
using UnityEngine;

namespace TrollWarriorStatus
{
    public class GoBackStatus : TrollWarriorStatus
    {
        private float timeScale = 1.5f;
        private float direction = 1f;
        private float endX;
        private float speed;
        private float minSpeed;
        private float maxSpeed;

        private bool isFindTarger;

        public GoBackStatus(TrollWarrior _trollWarrior) : base(_trollWarrior, TrollWarriorStates.GoBack)
        {
        }

        public override void Enter(object param)
        {
            TrollWarrior.SkeletonAnimation.AnimationState.SetAnimation(0, TrollWarrior.m_Run, true);

            timeScale = TrollWarrior.GetActionTimeScale(1.5f);
            TrollWarrior.SkeletonAnimation.timeScale = timeScale;

            minSpeed = TrollWarrior.Speed;
            maxSpeed = TrollWarrior.MaxSpeed;
            speed = minSpeed;

            endX = TrollWarrior.ActorGroup.GetRandomPointX();

            // The param must be a boxed bool, because casting null to bool throws.
            isFindTarger = (bool)param;

            if (TrollWarrior.transform.position.x > TrollWarrior.GetCameraPosition.x-endX)
            {
                TrollWarrior.SkeletonAnimation.Skeleton.ScaleX = -1;
            }
            else
            {
                TrollWarrior.SkeletonAnimation.Skeleton.ScaleX = 1;
            }

            // ScaleX is always 1 or -1 here, so it doubles as the x sign of the movement.
            direction= TrollWarrior.SkeletonAnimation.Skeleton.ScaleX;
        }

        public override void Update()
        {
            base.Update();

            // Speed grows by 0.2 on each Update call and is capped at MaxSpeed.
            speed = speed + 0.2f;
            if (speed > maxSpeed)
            {
                speed = maxSpeed;
            }
            // The animation speeds up with the movement. For example, with Speed 2 and a current
            // speed of 3 it plays at 1.5 times the base scale.
            TrollWarrior.SkeletonAnimation.timeScale = timeScale * (speed / minSpeed);

            CorrectPosition();
            // This replaces the x set by CorrectPosition with the facing, so the warrior heads
            // toward endX whatever its side.
            MoveVector = new Vector3(direction, MoveVector.y, MoveVector.z);

            TrollWarrior.CharacterController.Move(MoveVector * speed * Time.deltaTime);

            // A warrior running right ends in Walk, and one running left ends in Idle.
            if (direction == 1)
            {
                if (TrollWarrior.transform.position.x > TrollWarrior.GetCameraPosition.x-endX)
                {
                    TrollWarrior.ChangeStatus(TrollWarriorStates.Walk, null);
                    return;
                }
            }
            if(direction==-1)
            {
                if (TrollWarrior.transform.position.x < TrollWarrior.GetCameraPosition.x - endX)
                {
                    TrollWarrior.ChangeStatus(TrollWarriorStates.Idle, null);
                    return;
                }
            }

            if (isFindTarger && TrollWarrior.IsAttackTime)
            {
                TrollWarrior.FindTargets(true, 0, 1);
                AttackableObject target = TrollWarrior.GetTarget(0);

                if (target != null && !target.dead)
                {
                    TrollWarrior.ChangeStatus(TrollWarriorStates.Run, null);
                }
            }
        }
    }
}
