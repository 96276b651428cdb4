/*
 * Walk state of the OrgeWizard. Each frame, after the game-over and fall-behind exits, a due skill
 * starts Chant when the first search finds anything, and then a due attack starts Attack when the
 * second search does. Otherwise the wizard walks along CorrectPosition's vector at a speed that is
 * capped to the camera for Player.
 */
using UnityEngine;

namespace OrgeWizardStatus
{
	public class WalkStatus : OrgeWizardStatus
	{
		private float speed;

		public WalkStatus(OrgeWizard _orgeWizard)
			: base(_orgeWizard, OrgeWizardStates.Walk) { }

		public override void Enter(object param)
		{
			OrgeWizard.SkeletonAnimation.Skeleton.ScaleX = OrgeWizard.Side == Side.Player ? 1 : -1;
			OrgeWizard.SkeletonAnimation.AnimationState.SetAnimation(0, OrgeWizard.m_Walk, true);
			OrgeWizard.SkeletonAnimation.timeScale = OrgeWizard.GetActionTimeScale(1f);

			speed = OrgeWizard.Speed;

			//当自己的速度大于镜头速度的时候，让自己的速度和镜头速度一样
			if (OrgeWizard.Side == Side.Player && speed > OrgeWizard.StageManager.CameraController.Speed)
			{
				speed = OrgeWizard.StageManager.CameraController.Speed;

				// Speed 0 from a stopped camera plays the idle loop instead of walking in place.
				if (speed == 0)
				{
					OrgeWizard.SkeletonAnimation.AnimationState.SetAnimation(0, OrgeWizard.m_Idle, true);
				}
			}
		}

		public override void Update()
		{
			if (OrgeWizard.IsGameOver)
			{
				return;
			}

			base.Update();

			if (OrgeWizard.Side == Side.Player && OrgeWizard.IsFallBehind(true))
			{
				return;
			}

			//技能时间到了，警戒范围内有目标就施法
			if (OrgeWizard.IsSkillTime)
			{
				OrgeWizard.FindTargets(true, 0, 1);
				if (OrgeWizard.mTargetObjs.Count > 0)
				{
					OrgeWizard.ChangeStatus(OrgeWizardStates.Chant);
					return;
				}
			}

			//攻击时间到了
			if (OrgeWizard.IsAttackTime)
			{
				// Passes 3 as the last argument, where the skill check passes 1.
				OrgeWizard.FindTargets(false, 0, 3);
				if (OrgeWizard.mTargetObjs.Count > 0)
				{
					OrgeWizard.ChangeStatus(OrgeWizardStates.Attack);
					return;
				}
			}

			CorrectPosition();
			OrgeWizard.CharacterController.Move(MoveVector * speed * Time.deltaTime);
		}
	}
}
