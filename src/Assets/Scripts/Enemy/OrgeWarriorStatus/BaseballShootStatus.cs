/*
 * Drives the ogre warrior's baseball move. Enter plays the shoot animation once and sets
 * BaseballAttacked so the move is not chosen again. Shooting launches a stone at the target, and
 * ShootOver returns the warrior to Walk. Shooting picks a pitch angle from the line between the
 * launch point and the target. It then solves the ballistic equations for the speed that reaches
 * the target at that angle, capped at four times ForceValue, jitters the angle, and hands
 * velocity, rotation, push and damage to the object pool.
 */
using UnityEngine;
using Spine.Unity;
namespace OrgeWarriorStatus
{
    /// <summary>
    /// 用棒球棍将砸过来的滚石击到攻击状态
    /// </summary>
    public class BaseballShootStatus : OrgeWarriorStatus
    {
        public BaseballShootStatus(OrgeWarrior warrior) : base(warrior, OrgeWarriorState.BaseballAttackShoot)
        {
        }

        public override void Enter(object param)
        {
            OrgeWarrior.SkeletonAnimation.AnimationState.SetAnimation(0, OrgeWarrior.m_BaseballAttackShoot, false);
            OrgeWarrior.SkeletonAnimation.timeScale = OrgeWarrior.GetActionTimeScale(1f);

            // 这次攻击后，不再执行棒球攻击
            OrgeWarrior.BaseballAttacked = true;
        }

        public override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// 被击中后射出滚石(20180827)
        /// </summary>
        public void Shooting()
        {
            #region 计算抛出角度和力度
            Vector3 targetPos = OrgeWarrior.TargetTransf.position;
            //& 如果目标非常接近ogre,将其移远一些，免得ogre站起来的时候离得太近
            float rangeMillWidth = OrgeWarrior.EngageRange * 0.3f;
            // A target within 30% of EngageRange horizontally is moved to that distance on the
            // ogre's left, whichever way the ogre faces. For example, EngageRange 10 gives a width
            // of 3, so a target at ogre x + 1 becomes ogre x - 3.
            if (Mathf.Abs(targetPos.x - OrgeWarrior.transform.position.x) < rangeMillWidth)
                targetPos = new Vector3(
                    OrgeWarrior.transform.position.x - rangeMillWidth
                    , targetPos.y, targetPos.z);

            //② 计算抛出角度
            Vector3 direct = Vector3.right*OrgeWarrior.SkeletonAnimation.Skeleton.ScaleX;
            Vector3 startPos = OrgeWarrior.ShootStartTrsf.position;//投射起点
            Vector3 lineVec = targetPos - startPos;
            // z is dropped so the angle and distance are measured in the XY plane only.
            lineVec = new Vector3(lineVec.x, lineVec.y, 0);
            //&计算投射角度，以与水平轴的夹角表示
            float thetaYaw = Vector3.Angle(direct, lineVec); //w.r.t X axis
            //速度，直接用最大值
            float speed = OrgeWarrior.ForceValue * 4f;
            //线性系数
            float k = 0f;
            //角度，后面可能会为了趣味性略做调整
            float thetaPitch = 0f;
            //调整范围
            float plusMax = 0.3f, plusMin = 0.2f;
            // plus lies in [0.2, 0.3) and scales how far the pitch is pushed away from the
            // straight line to the target.
            float plus = UnityEngine.Random.Range(plusMin, plusMax);
            bool isClamped = false;
            if (lineVec.y < 0f)//比英雄站得远
            {
                // The pitch bends below the facing axis. For example, plus 0.25 and thetaYaw 30
                // give 22.5 - 37.5 = -15 degrees. Past -90 a random angle is drawn instead and
                // full speed is used without solving.
                thetaPitch = plus * 90f - (1 + plus) * thetaYaw;
                if (thetaPitch < -90f)
                {
                    thetaPitch = UnityEngine.Random.Range(-90, thetaYaw);
                    k = speed;
                    isClamped = true;
                }
            }
            else//比英雄站得近
            {
                // The pitch rises from thetaYaw toward 90 in proportion to plus and to distance
                // over EngageRange. For example, thetaYaw 20, plus 0.25 and a distance equal to
                // EngageRange give 20 + 70 × 0.25 = 37.5.
                thetaPitch = thetaYaw + (90f - thetaYaw) * plus * (lineVec.magnitude / OrgeWarrior.EngageRange);
                if (thetaPitch > 90f)
                {
                    thetaPitch = UnityEngine.Random.Range(thetaYaw, 90f);
                    k = speed;
                    isClamped = true;
                }
            }
            if (!isClamped)
            {
                float thetaR = thetaPitch * Mathf.Deg2Rad;
                float cosPitch = Mathf.Cos(thetaR);
                float sinPitch = Mathf.Sin(thetaR);
                //① v_x = v * cost
                //② v_y = v * sint
                //③ a_x = 0
                //④ d_x = v_x * t
                //⑤ d_y = v_y * t + 0.5 * a_y * t^2
                float sameValue = cosPitch * (cosPitch * lineVec.y - sinPitch * Mathf.Abs(lineVec.x));
                // Eliminating t from d_x and d_y gives v² = g·x² / (2·cos·(cos·y - sin·|x|)), and
                // sameValue is that denominator term. Zero means the aim line is tangent at this
                // angle, so full speed is used instead of dividing.
                if (sameValue == 0) k = speed;//切线，防止除0
                else k = Mathf.Sqrt(Mathf.Abs(Cfg.Gravity * lineVec.x * lineVec.x / (2f * sameValue)));
                // The solved speed never exceeds the maximum, so a far target may be undershot.
                if (k > speed) k = speed;
                //此处添加精度调整逻辑
                float min = 0, max = 0;
                int adjustMin = -5, adjustMax = 10;
                plus = 1f;
                min = plus * adjustMin;
                max = plus * adjustMax;

                //期望结果是 thetaPitch += Random.Range(min, max);
                float thetaP = thetaPitch + UnityEngine.Random.Range(min, max);
                // The pitch is shifted by a random -5 to 10 degrees after the speed is solved, so
                // the stone lands near the target rather than exactly on it.
                thetaPitch = thetaP;

                if (thetaPitch > 90f) thetaPitch = 90f;//拉到最高点了，调直
                else if (thetaPitch < -90f) thetaPitch = -90f;
            }
            //1 俯仰角转换到弧度
            float thetaYawR = thetaPitch * Mathf.Deg2Rad;
            float yawPitchCos = Mathf.Cos(thetaYawR);
            float yawPitchSin = Mathf.Sin(thetaYawR);
            // The horizontal sign follows the skeleton's facing, so pitch is measured from the
            // direction the ogre faces. The vector's length is k.
            Vector3 speedVector = new Vector3(yawPitchCos * OrgeWarrior.SkeletonAnimation.Skeleton.ScaleX,
                    yawPitchSin, 0f) * k;

            //平面内x轴向平面外z轴旋转的角度是刚体平面内绕z轴旋转的角度
            float thetaZR = Mathf.Atan2(speedVector.y, speedVector.x);
            // The stone's z rotation matches its launch direction.
            float thetaZ = thetaZR * Mathf.Rad2Deg;
            Vector3 rot = new Vector3(0f, 0f, thetaZ);
            Vector3 velocity = speedVector;

            //求方向
            float force = OrgeWarrior.ForceValue;
            // The push sign uses the possibly moved aim point, so a near target that was shifted
            // left yields a leftward push.
            if (targetPos.x < OrgeWarrior.transform.position.x)
                //&初始方向向量定义为向左
                force *= -1f;
            float damage = OrgeWarrior.AtkValue * OrgeWarrior.ForceValue;
            // Damage is AtkValue × ForceValue, scaled by a random rate and rounded, then truncated
            // to int for the pool.
            damage = Mathf.Round(damage * UnityEngine.Random.Range(Cfg.RandomAttackMinRate, Cfg.RandomAttackMaxRate));
            OrgeWarrior.StageManager.ObjectPool.CreateOrgeStone((int)damage
               , force, startPos, rot, velocity, OrgeWarrior.StageManager, OrgeWarrior);
            #endregion
            AudioManager.Instance.PlaySound(OrgeWarrior.AtkHitClip);
        }

        public void ShootOver()
        {
            OrgeWarrior.ChangeStatus(OrgeWarriorState.Walk, null);
        }

    }
}
