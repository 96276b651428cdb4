/*
 * Shooting behaviour: Enter stores the caller's ShootInfo and starts the shoot animation. Shoot
 * launches one arrow from ShootStartTrsf, or two under the double-arrow buff, with damage and push
 * force taken from the archer's stats. It relies on Enter having stored mShootInfo first. ShootEnd
 * restarts the attack timer, clears target slot 0 and returns to Walk.
 */
using Spine.Unity;
using UnityEngine;

namespace ArcherStatus
{
    /// <summary>
    /// 射击-状态
    /// </summary>
    public class ShootStatus : ArcherStatus
    {
        // 射击角度等信息
        private ShootInfo mShootInfo;

        public ShootStatus(Archer _archer) :
            base(_archer, ArcherStates.Shoot)
        {
        }

        /// <summary>
        /// 进入
        /// </summary>
        /// <param name="param"></param>
        public override void Enter(object param)
        {
            // param must be a ShootInfo; Shoot later reads and writes this same instance.
            mShootInfo = (ShootInfo)param;

            ShootBegin();
        }

        public override void Update()
        {
            Archer.CheckAirdrops();

            base.Update();
        }

        /// <summary>
        /// 开始射击过程
        /// </summary>
        public void ShootBegin()
        {
            Archer.SkeletonAnimation.AnimationState.SetAnimation(0, Archer.m_Shoot, false);

            // The animation speed comes from the archer's action time scale, with base 1.0.
            Archer.SkeletonAnimation.timeScale = Archer.GetActionTimeScale(1.0f);
        }

        /// <summary>
        /// 射击
        /// </summary>
        public void Shoot()
        {
            // The stored ShootInfo is updated in place, so the object the caller passed sees the
            // new position too.
            mShootInfo.ShootPosition = Archer.ShootStartTrsf.position;
            // 攻击力
            float force = Archer.ForceValue;
            // 如果目标存在，且未死亡
            AttackableObject target = Archer.GetTarget(0);
            if (target != null && !target.dead)
            {
                // 如果目标在弓箭手的左边
                if (target.transform.position.x < Archer.transform.position.x)
                {
                    force *= -1;        // 则设定攻击力为负值（则飞行方向与弓箭手朝向相反）
                }
            }

            // 伤害值 = 攻击力 * 影响值
            float hurt = Archer.AtkValue * Archer.ForceValue;
            // Damage uses the unsigned ForceValue, so it stays positive whichever way the arrow
            // flies. With AtkValue 10 and ForceValue 2 it is 20; a crit makes it 24, and a roll of
            // 0.9 makes it 18.
            if (Archer.IsCrit())
            {
                hurt *= 1.2f;
            }
            else
            {
                hurt *= Random.Range(Cfg.RandomAttackMinRate, Cfg.RandomAttackMaxRate);       // 80% - 120%
            }

            // Mathf.Round sends .5 to the even number, so 20.5 becomes 20.
            int value = (int)Mathf.Round(hurt);

            // 射击角度
            float angle = mShootInfo.ShootRotation.z;

            // 如果弓箭手有魔法药水buff效果（即射击两支箭）
            if (Archer.IsDoubleArrow())
            {
                // The extra arrow leaves at z - 3 degrees and the main one at z + 3, so
                // ShootRotation.z 30 gives 27 and 33 degrees. Both get the same damage, force and
                // ShootRotation, and each plays the shot sound.
                angle += 3.0f;
                float radian = (mShootInfo.ShootRotation.z - 3.0f) * Mathf.Deg2Rad;
                float cos = Mathf.Cos(radian);
                float sin = Mathf.Sin(radian);
                // 矢量方向
                Vector3 angleVelocity = new Vector3(cos * Archer.SkeletonAnimation.Skeleton.ScaleX, sin, 0f)
                            * mShootInfo.speed;
                // 获取对象池中的箭矢，设置其各种属性后从中获取
                Archer.StageManager.ObjectPool.CreateArrow(value,
                                                            force,
                                                            mShootInfo.ShootPosition,
                                                            mShootInfo.ShootRotation,
                                                            angleVelocity,
                                                            Archer.StageManager,
                                                            Archer);

                // 发出射击的音效
                AudioManager.Instance.PlaySound(Archer.AtkHitClip);
            }

            // The angle stays in degrees until here. The cosine is then multiplied by
            // Skeleton.ScaleX, so a left-facing archer shoots leftward at the same elevation.
            angle *= Mathf.Deg2Rad;
            float cos1 = Mathf.Cos(angle);
            float sin1 = Mathf.Sin(angle);

            // 飞行方向矢量
            Vector3 velocity = new Vector3(cos1 * Archer.SkeletonAnimation.Skeleton.ScaleX, sin1, 0f) 
                                * mShootInfo.speed;

            // 获取对象池中的箭矢，设置其各种属性后从中获取
            Archer.StageManager.ObjectPool.CreateArrow(value, 
                                                        force, 
                                                        mShootInfo.ShootPosition, 
                                                        mShootInfo.ShootRotation, 
                                                        velocity, 
                                                        Archer.StageManager, 
                                                        Archer);

            // 发出射击的音效
           AudioManager.Instance.PlaySound(Archer.AtkHitClip);
        }

        /// <summary>
        /// 结束射击过程
        /// </summary>
        public void ShootEnd()
        {
            // 重新计时
            Archer.AtkTimeOut = Time.time;

            // Slot 0 is cleared before the change to Walk, so it no longer holds the target just
            // shot at.
            Archer.SetTarget(0, null);
             
            Archer.ChangeStatus(ArcherStates.Walk);     // 切换到走的状态
        }
    }

    /// <summary>
    /// Data passed in as Enter's param: ShootRotation.z is read as degrees, speed scales each
    /// arrow's velocity, and ShootPosition is overwritten in Shoot.
    /// </summary>
    internal class ShootInfo
    {
        public float shootRadians;
        public float speed;
        public Vector3 shootVelocity;
        public Vector3 ShootPosition;
        public Vector3 ShootRotation;
    }
}
