/*
 * Fires the troll wizard's stone volley. Enter plays the release animation once and disarms
 * firing, and Release arms it with the first shot 0.3 seconds later. Update then launches one
 * stone per interval at TargetTransf, from ShootPoint 0, 1 and 2 in turn. After the third stone it
 * restamps SkillTimeOut and switches to Walk.
 */
using UnityEngine;

namespace TrollWizardStatus
{
    public class ReleaseStatus : TrollWizardStatus
    {
        private bool isBegin;
        private int index;
        private float shootTime;
        private float shootTimeInterval=0.3f;

        public ReleaseStatus(TrollWizard _trollWizard) : base(_trollWizard, TrollWizardStates.Release)
        {
        }

        public override void Enter(object param)
        {
            TrollWizard.SkeletonAnimation.AnimationState.SetAnimation(0, TrollWizard.m_Release, false);
            TrollWizard.SkeletonAnimation.timeScale = TrollWizard.GetActionTimeScale();

            isBegin = false;
            index = 0;
        }

        public override void Update()
        {
            base.Update();
            if (!isBegin)
            {
                return;
            }

            // Fires on the first frame after shootTime. For example, Release at 10.0 gives shots
            // just after 10.3, 10.6 and 10.9, and each next time is counted from the actual shot.
            if (Time.time- shootTime > 0)
            {
                Debug.Log("Time.time = " + Time.time);
                float forceValue = TrollWizard.ForceValue;
                if (TrollWizard.TargetTransf.position.x < TrollWizard.transform.position.x)
                {
                    forceValue *= -1;
                }
                float damage = TrollWizard.AtkValue * TrollWizard.ForceValue;
                damage = Mathf.Round(damage* Random.Range(Cfg.RandomAttackMinRate, Cfg.RandomAttackMaxRate));

                Vector3 dir = (TrollWizard.TargetTransf.position - TrollWizard.transform.position).normalized;
                float radian = Mathf.Atan2(dir.y, dir.x);
                float angle = radian * Mathf.Rad2Deg;
                // The int overload of Random.Range returns -7 to 6, so the aim is jittered by
                // whole degrees. For example, a target straight to the right at 0° may be shot at
                // 3°.
                float targetAngle = (angle+Random.Range(-7, 7)) * Mathf.Deg2Rad;


                float x = Mathf.Cos(targetAngle);
                float y = Mathf.Sin(targetAngle);
                // Scales the unit direction to a launch vector of length 80.
                dir = new Vector3(x, y, 0) * 80;

                TrollWizard.StageManager.ObjectPool.CreateTrollWizardStone((int)damage, forceValue, TrollWizard.ShootPoint[index].position, dir, TrollWizard.StageManager, TrollWizard);

                AudioManager.Instance.PlaySound(TrollWizard.SkillClip, 1f, false);

                shootTime = Time.time+ shootTimeInterval;

                index++;

                // index passes 2 after the third shot, so ShootPoint needs at least three entries.
                if (index>2)
                {
                    TrollWizard.SkillTimeOut = Time.time;
                    TrollWizard.ChangeStatus(TrollWizardStates.Walk, null);
                }
            }
        }

        public void Release()
        {
            isBegin = true;
            shootTime = Time.time + shootTimeInterval;
        }

        public void AnimationIsOver()
        {
        }
    }
}
