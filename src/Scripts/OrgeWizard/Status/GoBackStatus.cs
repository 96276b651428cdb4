/*
 * Walks an ogre wizard toward a random point measured back from the camera's x, speeding up each
 * frame. When the point is reached, it switches to Walk if it moved right or Idle if it moved
 * left. When started with true, it can stop early to chant or attack. Example: camera x 20 and
 * endX 5 give a goal x of 15; a wizard at 18 faces left and goes Idle once its x drops below 15.
 */
using UnityEngine;

namespace OrgeWizardStatus
{
	public class GoBackStatus : OrgeWizardStatus
    {
		private float endX;
		private float speed;
		private float minSpeed;
		private float maxSpeed;
		private float timeScale = 1.5f;

		private float direction = 1;

		private bool isFindTarger;

		public GoBackStatus(OrgeWizard _orgeWizard) 
			: base(_orgeWizard, OrgeWizardStates.GoBack) { }

		public override void Enter(object param)
        {
			OrgeWizard.SkeletonAnimation.AnimationState.SetAnimation(0, OrgeWizard.m_Walk, true);
			timeScale = OrgeWizard.GetActionTimeScale(1.5f);
			OrgeWizard.SkeletonAnimation.timeScale = timeScale;

			minSpeed = OrgeWizard.Speed;
			maxSpeed = OrgeWizard.MaxSpeed;
			speed = minSpeed;

			endX = OrgeWizard.ActorGroup.GetRandomPointX();
			// A null param keeps the value from the previous entry.
			if (param != null)
			{
				isFindTarger = (bool)param;
			}

			if (OrgeWizard.transform.position.x > OrgeWizard.GetCameraPosition.x - endX)
			{
				OrgeWizard.SkeletonAnimation.Skeleton.ScaleX = -1;
			}
			else
			{
				OrgeWizard.SkeletonAnimation.Skeleton.ScaleX = 1;
			}

			direction = OrgeWizard.SkeletonAnimation.Skeleton.ScaleX;
		}

        public override void Update()
        {
			base.Update();

			// Speed grows by 0.2 per frame, not per second, so acceleration depends on frame rate.
			speed += 0.2f;
			if (speed > maxSpeed)
			{
				speed = maxSpeed;
			}

			OrgeWizard.SkeletonAnimation.timeScale = timeScale * (speed / minSpeed);

			CorrectPosition();

			MoveVector = new Vector3(direction, MoveVector.y, MoveVector.z);
			OrgeWizard.CharacterController.Move(MoveVector * speed * Time.deltaTime);

			if (isFindTarger)
			{
				if (OrgeWizard.IsSkillTime)
				{
					OrgeWizard.ChangeStatus(OrgeWizardStates.Chant);
					return;
				}

				if (OrgeWizard.IsAttackTime)
				{
					// Attacks only if the search finds at least one of up to three targets;
					// otherwise the retreat continues.
					OrgeWizard.FindTargets(false, 0, 3);
					if (OrgeWizard.mTargetObjs.Count > 0)
					{
						OrgeWizard.ChangeStatus(OrgeWizardStates.Attack);
						return;
					}
				}
			}

			if (direction == 1)
			{
				if (OrgeWizard.transform.position.x > OrgeWizard.GetCameraPosition.x - endX)
				{
					OrgeWizard.ChangeStatus(OrgeWizardStates.Walk);
					return;
				}
			}

			if (direction == -1)
			{
				if (OrgeWizard.transform.position.x < OrgeWizard.GetCameraPosition.x - endX)
				{
					OrgeWizard.ChangeStatus(OrgeWizardStates.Idle);
					return;
				}
			}
		}
	}
}
