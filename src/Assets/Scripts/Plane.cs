/*
 * Runs the player's plane through a stage as a state machine: Initialize builds one PlaneStatus
 * object per PlaneStates value, ChangeStatus swaps the current one and calls its Enter, and Update
 * forwards every frame to it. The active states move the plane from the camera's drift plus stick
 * input, sweep a sphere against ground and ceiling layers, and test enemies and bonuses inside a
 * padded box around the path. Damage entry points lower CurrentHp, may roll a random fault, and
 * choose GotHit, Bounce or Dying next. Faults live both in a list and in the currentFault bit
 * mask, which must change together, and fuel, weapon cooldown, ammo and pooled projectiles are
 * advanced from the same per-frame state updates.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class Plane : AttackableObject
{
    /// <summary>
    /// Each member's integer value is used as an index into m_Weapons, m_Bullets and m_ShootPoints,
    /// so those inspector arrays must be filled in this order; None is 4 and is only safe to index
    /// if the arrays have a fifth entry.
    /// </summary>
    public enum PlaneWeaponTypes
    {
        Cannon,
        CobblestoneMachineGun,
        PaperPlaneBomb,
        ExplosionTyre,
        None
    }

    /// <summary>
    /// Every value here is mapped by ChangeStatus to exactly one status object built in Initialize.
    /// </summary>
    public enum PlaneStates
    {
        Idle,
        Controlled,
        Bounce,
        GotHit,
        Dying,
        Dead,
        ShowUp,
        GoOut,
    }

    /// <summary>
    /// Each fault is a single bit so that several can be OR-ed into the currentFault mask and
    /// removed again with XOR; Normal is 0, so no mask test ever excludes it.
    /// </summary>
    public enum FaultTypes : byte
    {
        Normal = 0,
        LeakOil = 1 << 0,
        WingSmoke = 1 << 1,
        WeaponSmoke = 1 << 2,
        Fire = 1 << 3,
        Broken = 1 << 4,
        LoseControl = 1 << 5,
    }

    /// <summary>
    /// Repair gauge for one active fault. currentValue starts at 30 of a limit of 100, drains 25
    /// per second and gains 20 per button click; reaching the limit repairs the fault, while
    /// draining to minus the limit upgrades it, which costs the owner HP and raises the limit by
    /// 50. The shown percent is currentValue divided by the limit, so it ranges from just above -1
    /// up to 1.
    /// </summary>
    public class PlaneFault
    {
        Plane owner;

        protected Plane Owner
        {
            get { return owner; }
        }

        FaultTypes type;

        public FaultTypes Type
        {
            get { return type; }
        }

        FaultPanel.FaultHandler handler;

        public FaultPanel.FaultHandler Handler
        {
            get { return handler; }
        }

        /// <summary>
        /// Gauge state: level 1 starts at 30 of 100, shown as 0.3, so a fault appears already
        /// partly filled.
        /// </summary>
        float currentLimitValue = 100f;
        int currentLevel = 1;
        float currentValue = 30f;
        float currentPercent = 0.3f;

        public int CurrentLevel
        {
            get { return currentLevel; }
        }

        public float CurretPercent
        {
            get { return currentPercent; }
        }

        /// <summary>
        /// Units drained per second; untouched at level 1, the value falls from 30 to -100 in 130 /
        /// 25 = 5.2 seconds.
        /// </summary>
        float loseSpeed = 25f;

        /// <summary>
        /// Half period of the attention flash: five toggles at 0.4 seconds each last 2 seconds.
        /// </summary>
        protected float shineTimer = 0.4f;

        /// <summary>
        /// Seconds the full bar stays visible after Repair before Dismiss runs.
        /// </summary>
        protected float repairedCounter = 0.5f;

        /// <summary>
        /// Reference time for the once-per-second DoEffect tick.
        /// </summary>
        private float lastCountTime;

        /// <summary>
        /// Pause after an upgrade during which the gauge neither flashes nor drains.
        /// </summary>
        private float reduceDelay;

        /// <summary>
        /// HP taken straight from the owner on each upgrade; every subclass sets it in its
        /// constructor.
        /// </summary>
        protected float upgradeDamage;

        protected int shineCount;

        protected bool repaired;

        public PlaneFault(Plane _owner, FaultTypes _type)
        {
            owner = _owner;
            type = _type;
        }

        /// <summary>
        /// Binds the UI handler and starts the effect clock. The three 0.1 second shakes of the
        /// bar's parent are chained through OnComplete, so they play one after another for 0.3
        /// seconds instead of overlapping.
        /// </summary>
        public virtual void Attach(FaultPanel.FaultHandler _handler)
        {
            handler = _handler;
            lastCountTime = Time.time;

            handler.shortFrame.color = new Color(0.8f, 0.2f, 0.2f);
            handler.btnImg.color = new Color(0.8f, 0.2f, 0.2f);

            handler.longBarObj.transform.parent.DOShakePosition(0.1f, new Vector3(20, 20), 10, 90, false, true)
                .OnComplete(() =>
                {
                    handler.longBarObj.transform.parent.DOShakePosition(0.1f, new Vector3(-20, 20), 10, 90, false, true)
                        .OnComplete(() =>
                        {
                            handler.longBarObj.transform.parent.DOShakePosition(0.1f, new Vector3(0, -20), 10, 90, false,
                                true);
                        });
                });
        }

        /// <summary>
        /// The owner removes this fault from its list and mask first, then the handler is
        /// dismissed.
        /// </summary>
        public virtual void Dismiss()
        {
            owner.FaultRepaired(this);
            handler.Dismiss();
        }

        /// <summary>
        /// Marks the fault repaired so the next Update counts down repairedCounter and then calls
        /// Dismiss; the bar is shown full meanwhile.
        /// </summary>
        public virtual void Repair()
        {
            repaired = true;
            currentPercent = 1f;
            handler.Refresh();
        }

        /// <summary>
        /// Each click adds 20: from 30 one click gives 50 and shows 0.5, and from 90 one click
        /// reaches 110, which is at or above the limit of 100, so Repair runs instead of a refresh.
        /// </summary>
        public void OnBtnClick()
        {
            currentValue += 20;
            if (currentValue >= currentLimitValue)
            {
                Repair();
            }
            else
            {
                currentPercent = currentValue / currentLimitValue;
                handler.Refresh();
            }
        }

        public virtual void Upgrade()
        {
            // The value is reset to minus the old limit before the limit grows, so after the first
            // upgrade the bar restarts at -100 / 150, about -0.67, not at -1.
            currentValue = -currentLimitValue;
            // Uses the level before it is incremented: the first upgrade pauses 0.6 seconds, the
            // second 1.2 seconds.
            reduceDelay = currentLevel * 0.6f;

            currentLevel++;
            currentLimitValue += 50;
            shineCount = 0;
            shineTimer = 0.4f;
            // From here on the level is at least 2, so Update flashes longFrame rather than
            // shortFrame.
            handler.longFrame.color = new Color(0.8f, 0.2f, 0.2f);
            handler.btnImg.color = new Color(0.8f, 0.2f, 0.2f);

            handler.longBarObj.transform.parent.DOShakePosition(0.1f, new Vector3(20, 20), 10, 90, false, true)
                .OnComplete(() =>
                {
                    handler.longBarObj.transform.parent.DOShakePosition(0.1f, new Vector3(-20, 20), 10, 90, false, true)
                        .OnComplete(() =>
                        {
                            handler.longBarObj.transform.parent.DOShakePosition(0.1f, new Vector3(0, -20), 10, 90, false,
                                true);
                        });
                });

            // HP is reduced directly, so armor, invincibility and fault rolls in ApplyDamage do
            // not apply; Update checks afterwards whether this killed the plane.
            Owner.CurrentHp -= upgradeDamage;
            Owner.stageManager.BattlePanel.SetBloodBar(Owner.CurrentHp / Owner.Hp);
        }

        /// <summary>
        /// Per-frame order: repaired countdown, post-upgrade pause, attention flash, drain, upgrade
        /// check, bar refresh, then at most one effect tick.
        /// </summary>
        public virtual void Update()
        {
            if (repaired)
            {
                repairedCounter -= Time.deltaTime;
                if (repairedCounter <= 0)
                {
                    Dismiss();
                }

                return;
            }
            
            if (reduceDelay > 0)
            {
                reduceDelay -= Time.deltaTime;

                if (reduceDelay <= 0)
                {
                    // reduceDelay is zero or slightly negative here, so the effect clock restarts
                    // at the exact moment the pause ended rather than at the end of this frame.
                    lastCountTime = Time.time + reduceDelay;
                }

                return;
            }

            // Toggles run white, red, white, red, white for shineCount 0 to 4, so the flash ends
            // white; draining goes on during the flash because there is no return.
            if (shineCount < 5)
            {
                shineTimer -= Time.deltaTime;

                if (shineTimer <= 0)
                {
                    shineTimer = 0.4f;

                    if (shineCount % 2 == 0)
                    {
                        if (CurrentLevel == 1)
                        {
                            handler.shortFrame.color = Color.white;
                        }
                        else
                        {
                            handler.longFrame.color = Color.white;
                        }

                        handler.btnImg.color = Color.white;
                    }
                    else
                    {
                        if (CurrentLevel == 1)
                        {
                            handler.shortFrame.color = new Color(0.8f, 0.2f, 0.2f);
                        }
                        else
                        {
                            handler.longFrame.color = new Color(0.8f, 0.2f, 0.2f);
                        }

                        handler.btnImg.color = new Color(0.8f, 0.2f, 0.2f);
                    }

                    shineCount++;
                }
            }

            currentValue -= loseSpeed * Time.deltaTime;

            // At level 1 this fires once the value reaches -100.
            if (currentValue <= -currentLimitValue)
            {
                Upgrade();

                // When the upgrade damage emptied HP, the bar is refreshed and the plane starts
                // dying; the effect tick is skipped for this frame.
                if (Owner.CurrentHp <= 0)
                {
                    currentPercent = currentValue / currentLimitValue;
                    handler.Refresh();
                    Owner.ChangeStatus(PlaneStates.Dying, null);
                    return;
                }
            }

            currentPercent = currentValue / currentLimitValue;

            handler.Refresh();

            // The leftover beyond one second is carried over: if 1.3 seconds passed, lastCountTime
            // becomes now minus 0.3, so the next tick comes 0.7 seconds later. At most one tick
            // runs per frame.
            float passedTime = Time.time - lastCountTime;

            if (passedTime >= 1f)
            {
                lastCountTime = Time.time - (passedTime - 1f);

                DoEffect();
            }
        }

        /// <summary>
        /// Once-per-second hook for ongoing effects; the base does nothing.
        /// </summary>
        public virtual void DoEffect()
        {
        }
    }

    /// <summary>
    /// Oil leak: UpdateOil subtracts oilScale per second, so setting it to 2 doubles fuel use until
    /// Repair restores 1.
    /// </summary>
    public class LeakOilFault : PlaneFault
    {
        public LeakOilFault(Plane _owner) : base(_owner, FaultTypes.LeakOil)
        {
            upgradeDamage = 100f;
        }

        public override void Attach(FaultPanel.FaultHandler _handler)
        {
            base.Attach(_handler);
            Owner.TurnOnParticles(Owner.m_OilLeakParticles);
            Owner.m_OilLeakUpgradeParticle.Play();
            Owner.oilScale = 2;
        }

        public override void Repair()
        {
            base.Repair();
            Owner.TurnOffParticles(Owner.m_OilLeakParticles);
            Owner.oilScale = 1;
        }

        public override void Upgrade()
        {
            base.Upgrade();
            Owner.m_OilLeakUpgradeParticle.Play();
        }
    }

    /// <summary>
    /// Wing smoke: the Speed property multiplies by speedScale, so steering movement runs at half
    /// speed until repaired.
    /// </summary>
    public class WingSmokeFault : PlaneFault
    {
        public WingSmokeFault(Plane _owner) : base(_owner, FaultTypes.WingSmoke)
        {
            upgradeDamage = 50f;
        }

        public override void Attach(FaultPanel.FaultHandler _handler)
        {
            base.Attach(_handler);
            Owner.TurnOnParticles(Owner.m_WingSmokeParticles);
            Owner.m_WingSmokeUpgradeParticle.Play();

            Owner.speedScale = 0.5f;
        }

        public override void Repair()
        {
            base.Repair();
            Owner.TurnOffParticles(Owner.m_WingSmokeParticles);
            Owner.speedScale = 1;
        }

        public override void Upgrade()
        {
            base.Upgrade();
            Owner.m_WingSmokeUpgradeParticle.Play();
        }
    }

    /// <summary>
    /// Weapon smoke: UpdateWeaponCooldown divides by interval times this scale, so a 0.5 second
    /// interval takes 1 second to refill while the fault lasts.
    /// </summary>
    public class WeaponSmokeFault : PlaneFault
    {
        public WeaponSmokeFault(Plane _owner) : base(_owner, FaultTypes.WeaponSmoke)
        {
            upgradeDamage = 50f;
        }

        public override void Attach(FaultPanel.FaultHandler _handler)
        {
            base.Attach(_handler);
            Owner.TurnOnParticles(Owner.m_WeaponSmokeParticles);
            Owner.m_WeaponSmokeUpgradeParticle.Play();
            Owner.shootCoolDownScale = 2f;
        }

        public override void Repair()
        {
            base.Repair();
            Owner.TurnOffParticles(Owner.m_WeaponSmokeParticles);
            Owner.shootCoolDownScale = 1f;
        }

        public override void Upgrade()
        {
            base.Upgrade();
            Owner.m_WeaponSmokeUpgradeParticle.Play();
        }
    }

    /// <summary>
    /// Fire: besides particles, DoEffect deals 10 damage each second through ApplyFireDamage, which
    /// ignores armor and causes no knockback.
    /// </summary>
    public class FireFault : PlaneFault
    {
        public FireFault(Plane _owner) : base(_owner, FaultTypes.Fire)
        {
            upgradeDamage = 100f;
        }

        public override void Attach(FaultPanel.FaultHandler _handler)
        {
            base.Attach(_handler);
            Owner.TurnOnParticles(Owner.m_FireParticles);
            Owner.m_FireUpgradeParticle.Play();
        }

        public override void Repair()
        {
            base.Repair();
            Owner.TurnOffParticles(Owner.m_FireParticles);
        }

        public override void Upgrade()
        {
            base.Upgrade();
            Owner.m_FireUpgradeParticle.Play();
        }

        public override void DoEffect()
        {
            Owner.ApplyFireDamage(10);
        }
    }

    /// <summary>
    /// Broken: only particles while active, plus the upgrade HP cost shared by every fault.
    /// </summary>
    public class BrokenFault : PlaneFault
    {
        public BrokenFault(Plane _owner) : base(_owner, FaultTypes.Broken)
        {
            upgradeDamage = 100;
        }

        public override void Attach(FaultPanel.FaultHandler _handler)
        {
            base.Attach(_handler);
            Owner.TurnOnParticles(Owner.m_BlowUpParticles);
            Owner.m_BlowupUpgradeParticle.Play();
        }

        public override void Repair()
        {
            base.Repair();
            Owner.TurnOffParticles(Owner.m_BlowUpParticles);
        }

        public override void Upgrade()
        {
            base.Upgrade();
            Owner.m_BlowupUpgradeParticle.Play();
        }

        public override void DoEffect()
        {
            base.DoEffect();
        }
    }

    /// <summary>
    /// Lose control: clears the owner's controlled flag, which blocks both stick movement in
    /// ControlledMovement and Shoot, and pulses a reddish fill on the Spine material until
    /// repaired.
    /// </summary>
    public class LoseControlFault : PlaneFault
    {
        private MeshRenderer meshRenderer;
        /// <summary>
        /// Fill phase starts at 0.6 and then bounces between 0 and 0.5; currentDelta is the
        /// direction of travel.
        /// </summary>
        private float currentPhase = 0.6f;
        private float currentDelta = -1f;

        public LoseControlFault(Plane _owner) : base(_owner, FaultTypes.LoseControl)
        {
            upgradeDamage = 200;
            // Taken from the skeleton's object so the shader swaps affect the plane's drawn body.
            meshRenderer = _owner.m_SkeletonAnimation.GetComponent<MeshRenderer>();
        }

        public override void Attach(FaultPanel.FaultHandler _handler)
        {
            base.Attach(_handler);
            Owner.controlled = false;
            meshRenderer.material.shader = Shader.Find("Spine/Skeleton Fill");
            meshRenderer.material.SetFloat("_FillPhase", currentPhase);
            meshRenderer.material.SetColor("_FillColor", new Color(0.8f, 0.3f, 0.3f));
        }

        public override void Repair()
        {
            base.Repair();
            Owner.controlled = true;
            meshRenderer.material.shader = Shader.Find("Spine/Skeleton");
        }

        public override void Update()
        {
            // The base Update may be counting down to Dismiss after a repair; returning then keeps
            // the fill shader from being put back over the one Repair restored.
            base.Update();

            if (repaired)
            {
                return;
            }

            // Moves 1.6 phase units per second using unscaled time, so the pulse keeps going when
            // Time.timeScale is zero; from 0.6 down to 0 takes 0.375 seconds, then 0 to 0.5 takes
            // 0.3125 seconds.
            currentPhase += currentDelta * Time.unscaledDeltaTime * 1.6f;

            // The phase is not clamped; the direction only flips once a bound has been crossed, so
            // it can overshoot slightly by one frame's step.
            if (currentDelta < 0f && currentPhase <= 0f)
            {
                currentDelta = 1;
            }
            else if (currentDelta > 0f && currentPhase >= 0.5f)
            {
                currentDelta = -1;
            }


            // Shader and fill values are reapplied every frame.
            meshRenderer.material.shader = Shader.Find("Spine/Skeleton Fill");
            meshRenderer.material.SetFloat("_FillPhase", currentPhase);
            meshRenderer.material.SetColor("_FillColor", new Color(0.8f, 0.3f, 0.3f));
        }
    }

    /// <summary>
    /// Knockback handed to GotHitStatus: direction is expected to be a unit vector, and magnitude
    /// is the remaining distance, consumed frame by frame.
    /// </summary>
    class GotHitShiftInfo
    {
        public Vector3 direction;
        public float magnitude;
    }

    /// <summary>
    /// Base for the plane's states. Each subclass instance is created once in Initialize and
    /// reused; Enter receives the ChangeStatus parameter on every switch, and Update is called once
    /// per frame from Plane.Update.
    /// </summary>
    public class PlaneStatus
    {
        Plane owner;

        protected Plane Owner
        {
            get { return owner; }
        }

        PlaneStates states;

        public PlaneStates States
        {
            get { return states; }
        }

        public PlaneStatus(Plane _owner, PlaneStates _states)
        {
            owner = _owner;
            states = _states;
        }

        public virtual void Enter(object param)
        {
        }

        public virtual void Update()
        {
        }
    }

    /// <summary>
    /// Parked state: only timers and the summon flag advance, with no movement, fuel, faults or
    /// collisions; GoOut ends here.
    /// </summary>
    public class IdleStatus : PlaneStatus
    {
        public IdleStatus(Plane _owner) : base(_owner, PlaneStates.Idle)
        {
        }

        public override void Enter(object param)
        {
            Owner.SkeletonAnimation.AnimationState.SetAnimation(0, Owner.m_IdleAnim, true);
        }

        public override void Update()
        {
            Owner.UpdateSummonFlag();
            Owner.UpdateBuff();
            Owner.UpdateWeaponCooldown();
        }
    }

    /// <summary>
    /// Normal flying state: steering, bounds, ground and ceiling sweeps, bonus pickup, enemy
    /// ramming and shooting.
    /// </summary>
    public class ControlledStatus : PlaneStatus
    {
        public ControlledStatus(Plane _owner) : base(_owner, PlaneStates.Controlled)
        {
        }

        public override void Enter(object param)
        {
        }

        /// <summary>
        /// Fuel and faults are only advanced in this state and in Bounce and GotHit, so they freeze
        /// in every other state.
        /// </summary>
        public override void Update()
        {
            Owner.UpdateSummonFlag();
            Owner.UpdateBuff();
            Owner.UpdateWeaponCooldown();
            Owner.UpdateOil();
            Owner.UpdateFaults();

            float angle = Owner.GetEulerRoll();

            // The camera's velocity is used as this frame's displacement: it is added to the
            // position below without another deltaTime, and stick input adds direction times Speed
            // times deltaTime on top.
            Vector3 velocity = Owner.CameraController.Velocity;

            // With no vertical input the nose eases back toward level at AngularSpeed.
            if (Owner.ControlledMovement(ref angle, ref velocity) == false)
            {
                Owner.ResetAngle(ref angle);
            }

            // 无油武器会记录当前速度
            Owner.velocity = velocity;

            Vector3 v = velocity;

            // 纵向没有地面和打击限制
            Vector3 currentPoint = Owner.transform.position;
            // Only the upward limit is clamped here; the downward side is handled by the ground
            // sweep.
            float destinationY = currentPoint.y + v.y;

            if (destinationY > Owner.TopLimit)
            {
                destinationY = Owner.TopLimit;
            }

            // 水平方向受地面和打击限制
            float destinationX = currentPoint.x + v.x;
            // Horizontal bounds follow the camera: with a half screen width of 10, a front rate of
            // 0.5 and the camera at x = 100, the plane can reach at most x = 105.
            if (destinationX > Owner.cameraController.transform.position.x + Owner.FrontLimit)
            {
                destinationX = Owner.cameraController.transform.position.x + Owner.FrontLimit;
            }
            else if (destinationX < Owner.cameraController.transform.position.x + Owner.BackLimit)
            {
                destinationX = Owner.cameraController.transform.position.x + Owner.BackLimit;
            }

            Vector3 destinationPoint = new Vector3(destinationX, destinationY, currentPoint.z);

            Vector3 rayDirection = destinationPoint - currentPoint;
            Vector3 normalizedDirection = rayDirection.normalized;
            float rayDistance = rayDirection.magnitude;

            // 地面后顶棚检测
            if (Owner.IsGrounded(currentPoint, normalizedDirection, rayDistance) ||
                Owner.IsCeiled(currentPoint, normalizedDirection, rayDistance))
            {
                Owner.HitGround();
                return;
            }else
            {
                Owner.transform.position = destinationPoint;
            }

            // 检查是否碰到障碍物
            float rangeMinX = currentPoint.x > destinationPoint.x ? destinationPoint.x - Owner.Radius : currentPoint.x - Owner.Radius;
            float rangeMaxX = currentPoint.x > destinationPoint.x ? currentPoint.x + Owner.Radius : destinationPoint.x + Owner.Radius;
            float rangeMinY = currentPoint.y > destinationPoint.y ? destinationPoint.y - Owner.Radius : currentPoint.y - Owner.Radius;
            float rangeMaxY = currentPoint.y > destinationPoint.y ? currentPoint.y + Owner.Radius : destinationPoint.y + Owner.Radius;

            Owner.CheckBonusCollide(rangeMinX, rangeMinY, rangeMaxX, rangeMaxY);

            // 以飞机自身半径为纵向半径，检查碰撞
            AttackableObject target = null;
            List<AttackableObject> enemies = Owner.StageManager.Enemies;

            // Only the first live enemy found is rammed in a frame.
            for (int i = 0; i < enemies.Count; i++)
            {
                AttackableObject enemy = enemies[i];

                if (enemy.dead)
                {
                    continue;
                }

                if (enemy.IsCollided(currentPoint, destinationPoint, Owner.Radius, rangeMinX, rangeMinY, rangeMaxX,
                        rangeMaxY))
                {
                    target = enemy;
                    break;
                }
            }

            if (target != null)
            {
                // Each side's damage is scaled by the other side's collision force: the enemy
                // takes Attack times this plane's weight times the ratio, truncated to uint.
                float weaponForce = Owner.Weight * Cfg.CollisionRatio;
                target.ApplyDamage((uint) (Owner.Attack * weaponForce), Owner, weaponForce);

                float bodyForce = target.Weight * Cfg.CollisionRatio;
                // The cast requires every entry in Enemies to be an Actor. This call usually
                // switches the plane to GotHit, and the enemy has already been damaged by then.
                Owner.ApplyDamage((uint) (((Actor)target).AtkValue * bodyForce), target, bodyForce);

                AudioManager.Instance.PlaySound(Owner.m_Hit);
            }
            else
            {
                // Shooting only happens on frames without a ram.
                if (Owner.stageManager.Shooting)
                {
                    Owner.Shoot();
                }
            }
        }
    }

    /// <summary>
    /// Vertical rebound after touching ground or ceiling, carried out at m_BounceSpeed on top of
    /// the camera drift; it does not ram enemies or shoot.
    /// </summary>
    public class BounceStatus : PlaneStatus
    {
        float shiftDistance;
        int dir = 1;

        public BounceStatus(Plane _plane) : base(_plane, PlaneStates.Bounce)
        {
        }

        /// <summary>
        /// The parameter is a signed float: its size is the distance left and its sign the
        /// direction, with positive meaning up. Mathf.Sign returns 1 for 0, and a zero distance
        /// ends the bounce on the first frame.
        /// </summary>
        public override void Enter(object param)
        {
            // 参数表示剩余的反弹距离
            shiftDistance = Mathf.Abs((float) param);
            dir = (int) Mathf.Sign((float) param);
        }

        public override void Update()
        {
            Owner.UpdateSummonFlag();
            Owner.UpdateBuff();
            Owner.UpdateWeaponCooldown();
            Owner.UpdateOil();
            Owner.UpdateFaults();

            // 强制纠正角度
            Owner.transform.eulerAngles = new Vector3(0, 0, 0);
            // 自动切换待机动画
            if (Owner.SkeletonAnimation.AnimationState.GetCurrent(0).Animation.Name != Owner.m_IdleAnim)
            {
                Owner.SkeletonAnimation.AnimationState.SetAnimation(0, Owner.m_IdleAnim, true);
            }

            // 移动并重置角度
            Vector3 currentPoint = Owner.transform.position;
            // Example: with m_BounceSpeed 20 and a 0.02 second frame the step is 0.4, so a
            // distance of 3 takes seven full steps and then a final step of the 0.2 that is left.
            float destinX = Owner.m_BounceSpeed * Time.deltaTime;
            bool exitBounce = false;

            if (destinX >= shiftDistance)
            {
                destinX = shiftDistance * dir;
                shiftDistance = 0;
                exitBounce = true;
            }
            else
            {
                shiftDistance -= destinX;
                destinX *= dir;
            }

            // Only the y part of the rebound is used; x comes from the camera drift alone.
            Vector3 velocity = Vector3.up * destinX + Owner.CameraController.Velocity;
            // 无油武器会记录当前速度
            Owner.velocity = velocity;

            Vector3 destinationPoint = new Vector3(currentPoint.x + velocity.x, currentPoint.y + velocity.y,
                currentPoint.z);

            Vector3 rayDirection = destinationPoint - currentPoint;
            Vector3 normalizedDirection = rayDirection.normalized;
            float rayDistance = rayDirection.magnitude;

            // 地面后顶棚检测
            if (Owner.IsGrounded(currentPoint, normalizedDirection, rayDistance) ||
                Owner.IsCeiled(currentPoint, normalizedDirection, rayDistance))
            {
                Owner.HitGround();
                return;
            }
            else
            {
                Owner.transform.position = destinationPoint;
            }

            float rangeMinX = currentPoint.x - Owner.Radius;
            float rangeMaxX = destinationPoint.x + Owner.Radius;
            float rangeMinY = currentPoint.y > destinationPoint.y ? destinationPoint.y - Owner.Radius : currentPoint.y - Owner.Radius;
            float rangeMaxY = currentPoint.y > destinationPoint.y ? currentPoint.y + Owner.Radius : destinationPoint.y + Owner.Radius;
            
            Owner.CheckBonusCollide(rangeMinX, rangeMinY, rangeMaxX, rangeMaxY);

            // 反弹结束回到正常状态
            if (exitBounce)
            {
                Owner.ChangeStatus(PlaneStates.Controlled, null);
            }
        }
    }

    /// <summary>
    /// Knockback state: the plane is pushed along the hit direction at m_BounceSpeed while the nose
    /// levels; shooting continues, but enemies are not checked.
    /// </summary>
    public class GotHitStatus : PlaneStatus
    {
        GotHitShiftInfo info;

        public GotHitStatus(Plane _plane) : base(_plane, PlaneStates.GotHit)
        {
        }

        /// <summary>
        /// The parameter must be a GotHitShiftInfo; its magnitude is reduced in place as the push
        /// progresses.
        /// </summary>
        public override void Enter(object param)
        {
            // 参数表示剩余的位移距离
            info = (GotHitShiftInfo) param;

            if (Owner.SkeletonAnimation.AnimationState.GetCurrent(0).Animation.Name != Owner.m_IdleAnim)
            {
                Owner.SkeletonAnimation.AnimationState.SetAnimation(0, Owner.m_IdleAnim, true);
            }
        }

        public override void Update()
        {
            Owner.UpdateSummonFlag();
            Owner.UpdateBuff();
            Owner.UpdateWeaponCooldown();
            Owner.UpdateOil();
            Owner.UpdateFaults();

            float angle = Owner.GetEulerRoll();
            Owner.ResetAngle(ref angle);

            // 移动并重置角度
            Vector3 currentPoint = Owner.transform.position;
            float shiftDistance = Owner.m_BounceSpeed * Time.deltaTime;
            bool exitBounce = false;

            // The last step is shortened to the distance that remains, so the total push equals
            // the original magnitude.
            if (shiftDistance >= info.magnitude)
            {
                shiftDistance = info.magnitude;
                info.magnitude = 0;
                exitBounce = true;
            }
            else
            {
                info.magnitude -= shiftDistance;
            }

            // The direction is a unit vector, so the push moves exactly the step distance each
            // frame, added to the camera drift.
            Vector3 velocity = Owner.CameraController.Velocity + info.direction * shiftDistance;
            // 无油武器会记录当前速度
            Owner.velocity = velocity;

            Vector3 destinationPoint = new Vector3(currentPoint.x + velocity.x, currentPoint.y + velocity.y,
                currentPoint.z);

            Vector3 rayDirection = destinationPoint - currentPoint;
            Vector3 normalizedDirection = rayDirection.normalized;
            float rayDistance = rayDirection.magnitude;

            // 地面后顶棚检测
            if (Owner.IsGrounded(currentPoint, normalizedDirection, rayDistance) ||
                Owner.IsCeiled(currentPoint, normalizedDirection, rayDistance))
            {
                Owner.HitGround();
                return;
            }else
            {
                Owner.transform.position = destinationPoint;
            }

            if (Owner.stageManager.Shooting)
            {
                Owner.Shoot();
            }

            // Item collide
            float rangeMinX = currentPoint.x > destinationPoint.x ? destinationPoint.x - Owner.Radius : currentPoint.x - Owner.Radius;
            float rangeMaxX = currentPoint.x > destinationPoint.x ? currentPoint.x + Owner.Radius : destinationPoint.x + Owner.Radius;
            float rangeMinY = currentPoint.y > destinationPoint.y ? destinationPoint.y - Owner.Radius : currentPoint.y - Owner.Radius;
            float rangeMaxY = currentPoint.y > destinationPoint.y ? currentPoint.y + Owner.Radius : destinationPoint.y + Owner.Radius;

            Owner.CheckBonusCollide(rangeMinX, rangeMinY, rangeMaxX, rangeMaxY);

            // 反弹结束回到正常状态
            if (exitBounce)
            {
                Owner.ChangeStatus(PlaneStates.Controlled, null);
            }
        }
    }

    /// <summary>
    /// Crash sequence: once entered, the plane is flagged dead, the stage is told the game is over
    /// and the plane falls until the ground is hit.
    /// </summary>
    public class DyingStatus : PlaneStatus
    {
        uint soundId;

        public DyingStatus(Plane _plane) : base(_plane, PlaneStates.Dying)
        {
        }

        public override void Enter(object param)
        {
            Owner.SkeletonAnimation.AnimationState.SetAnimation(0, Owner.m_Dying, true);
            Owner.StageManager.CameraController.ChangeStatus(CameraController.CameraStates.GameEnd, null);
            Owner.dead = true;
            Owner.StageManager.GameOver();
            Owner.m_SummonFlag.enabled = false;
            Owner.ClearBuffs();

            // The sound id is kept so the falling sound can be stopped on impact.
            soundId = AudioManager.Instance.PlaySound(Owner.m_FallClip);
        }

        public override void Update()
        {
            // 45度倾斜下落...
            Owner.transform.eulerAngles = new Vector3(0, 0, -45);
            // Velocity in units per second: it uses the raw speed field, not the Speed property,
            // so wing smoke has no effect on the fall. With speed 10, gravity 10 and a 0.02 second
            // frame, the plane moves by (0.2, -0.2).
            Vector3 velocity = new Vector3(Owner.speed, -1 * Owner.Gravity, 0);
            Owner.velocity = velocity;
            // 下落
            Vector3 p = velocity * Time.deltaTime;
            Vector3 orip = Owner.transform.position;
            Vector3 dest = new Vector3(orip.x + p.x, orip.y + p.y, orip.z);

            RaycastHit hit;
            // Only the ground layer is checked while falling; the hit is passed on so Dead can
            // align the wreck to the surface.
            if (Owner.IsGrounded(orip, p.normalized, p.magnitude, out hit))
            {
                AudioManager.Instance.StopSound(soundId);
                Owner.ChangeStatus(PlaneStates.Dead, hit);
            }
            else
            {
                Owner.transform.position = dest;
            }
        }
    }

    /// <summary>
    /// Wreck on the ground: aligns to the surface, explodes once on entry, then tells the stage the
    /// game is over when the death animation ends.
    /// </summary>
    public class DeadStatus : PlaneStatus
    {
        public DeadStatus(Plane _plane) : base(_plane, PlaneStates.Dead)
        {
        }

        bool notified;

        public override void Enter(object param)
        {
            RaycastHit hit = (RaycastHit) param;

            // 角度回归地面
            float angle = Vector2.Angle(new Vector2(hit.normal.x, hit.normal.y), Vector2.right);
            // Vector2.Angle gives an unsigned angle, so flat ground with normal (0, 1) gives 90
            // and a roll of 0, while a normal leaning right at 60 degrees gives a roll of -30.
            Owner.transform.eulerAngles = new Vector3(0, 0, angle - 90);

            Owner.SkeletonAnimation.AnimationState.SetAnimation(0, Owner.m_Death, false);
            notified = false;
            Owner.m_SummonFlag.enabled = false;
            Owner.ClearBuffs();

            AudioManager.Instance.StopMusic();
            AudioManager.Instance.PlaySound(Owner.m_CrashClip);

            Owner.TurnOnParticles(Owner.m_Explosion);


            // 爆炸减血
            for (int i = 0; i < Owner.StageManager.Enemies.Count; i++)
            {
                AttackableObject p = Owner.StageManager.Enemies[i];

                if (p.dead)
                {
                    continue;
                }

                if (Mathf.Abs(p.transform.position.x - Owner.transform.position.x) <= Owner.m_ExplosionRange)
                {
                    if (Mathf.Abs(p.transform.position.y - Owner.transform.position.y) <= Owner.m_ExplosionRange)
                    {
                        p.ExplodeDamage((uint)Mathf.Round(Owner.m_ExplosionDamage * UnityEngine.Random.Range(Cfg.RandomAttackMinRate, Cfg.RandomAttackMaxRate)), Owner.m_ExplosionForce, Owner.transform.position);
                    }
                }
            }
        }

        public override void Update()
        {
            // The death animation does not loop, so IsComplete becomes true once; notified makes
            // sure the stage switch happens only once.
            if (notified == false)
            {
                if (Owner.SkeletonAnimation.AnimationState.GetCurrent(0).IsComplete)
                {
                    Owner.StageManager.ChangeStatus(StageManager.StageManagerStates.Over, null);
                    notified = true;
                }
            }
        }
    }

    /// <summary>
    /// Entry flight: the plane moves right at 36 units per second with no input, fuel or collision
    /// until x reaches 0.
    /// </summary>
    public class ShowUpStatus : PlaneStatus
    {
        public ShowUpStatus(Plane _plane) : base(_plane, PlaneStates.ShowUp)
        {
        }

        uint soundId;

        public override void Enter(object param)
        {
            Owner.SkeletonAnimation.AnimationState.SetAnimation(0, Owner.m_IdleAnim, true);
        }

        public override void Update()
        {
            // 位移到0坐标位置,之前控制量为0
            Vector3 velocity = new Vector3(36f, 0);
            Vector3 movingDis = velocity * Time.deltaTime;

            Owner.velocity = velocity;

            Vector3 position = Owner.transform.position;
            Owner.transform.position = new Vector3(movingDis.x + position.x, position.y, position.z);

            if (Owner.transform.position.x >= 0)
            {
                Owner.ChangeStatus(PlaneStates.Controlled, null);
                Owner.CameraController.ChangeStatus(CameraController.CameraStates.Moving, null);

                // Both clocks are restarted because nothing advanced them during the entry flight;
                // otherwise the first Controlled frames would see a long elapsed time, refill the
                // weapon at once and burn oil one tick per frame until the backlog was gone.
                Owner.lastShootBulletTime = Time.time;
                Owner.lastOilTime = Time.time;
            }
        }
    }

    /// <summary>
    /// Exit flight after a stage is cleared: the nose levels, the plane eases to the middle line
    /// and flies off the right side of the camera view, then parks in Idle.
    /// </summary>
    public class GoOutStatus : PlaneStatus
    {
        public GoOutStatus(Plane _plane) : base(_plane, PlaneStates.GoOut)
        {
        }

        public override void Enter(object param)
        {
            Owner.SkeletonAnimation.AnimationState.SetAnimation(0, Owner.m_IdleAnim, true);
            Owner.stageManager.GameComplete();
            Owner.m_SummonFlag.enabled = false;
            AudioManager.Instance.StopMusic();
        }

        public override void Update()
        {
            // 回正角度
            float angle = Owner.GetEulerRoll();
            Owner.ResetAngle(ref angle);
            // 纵向回正
            float shiftY = 0;
            Vector3 currentPoint = Owner.transform.position;
            // Moves toward the middle line at m_Gravity units per second without overshooting: at
            // y = 10.2 with the line at 10, a step of -0.5 is cut to -0.2.
            if (currentPoint.y > Cfg.PlaneMiddleLine)
            {
                shiftY = -Owner.m_Gravity * Time.deltaTime;

                if (currentPoint.y + shiftY < Cfg.PlaneMiddleLine)
                {
                    shiftY = Cfg.PlaneMiddleLine - currentPoint.y;
                }
            }
            else if (currentPoint.y < Cfg.PlaneMiddleLine)
            {
                shiftY = Owner.m_Gravity * Time.deltaTime;

                if (currentPoint.y + shiftY > Cfg.PlaneMiddleLine)
                {
                    shiftY = Cfg.PlaneMiddleLine - currentPoint.y;
                }
            }

            // 缓慢移动
            float shiftX = 36 * Time.deltaTime;
            Owner.transform.position = new Vector3(currentPoint.x + shiftX, currentPoint.y + shiftY, currentPoint.z);


            // The plane is treated as gone once it is a full screen width ahead of the camera's x.
            if (Owner.transform.position.x >= Owner.cameraController.transform.position.x + Cfg.ScreenUnitsWidth)
            {
                Owner.ChangeStatus(PlaneStates.Idle, null);
            }
        }
    }

    [SerializeField] SkeletonAnimation m_SkeletonAnimation;

    [SpineAnimation("", "m_SkeletonAnimation")]
    [SerializeField] [Header("动画")]
    string m_IdleAnim;

    [SpineAnimation("", "m_SkeletonAnimation")]
    [SerializeField] [Header("动画")]
    string m_LookDown;

    [SpineAnimation("", "m_SkeletonAnimation")]
    [SerializeField] [Header("动画")]
    string m_LookUp;

    [SpineAnimation("", "m_SkeletonAnimation")]
    [SerializeField] [Header("动画")]
    string m_Dying;

    [SpineAnimation("", "m_SkeletonAnimation")]
    [SerializeField] [Header("动画")]
    string m_Death;

    /// <summary>
    /// Skin names indexed by PlaneWeaponTypes value.
    /// </summary>
    [SpineSkin("", "m_SkeletonAnimation")]
    [SerializeField] [Header("不同武器对应皮肤")]
    string[] m_Weapons;

    /// <summary>
    /// Projectile prefabs indexed by PlaneWeaponTypes; only the Cannon and CobblestoneMachineGun
    /// entries are instantiated.
    /// </summary>
    [SerializeField] [Header("不同武器对应发射物")]
    GameObject[] m_Bullets;

    /// <summary>
    /// Muzzle positions indexed by PlaneWeaponTypes; the default weapon uses the entry at
    /// m_DefaultWeaponType.
    /// </summary>
    [SerializeField] [Header("不同武器对应发射位置")]
    Transform[] m_ShootPoints;

    /// <summary>
    /// Seconds between default shots; SwitchWeapon also compares against it to tell whether the
    /// default weapon is currently equipped.
    /// </summary>
    [SerializeField] [Header("默认武器cd")]
    float m_DefaultWeaponCooldown;

    [SerializeField] [Header("默认武器发射物")]
    GameObject m_DefaultBullet;

    [SerializeField] [Header("默认武器类型, 用来指定皮肤和发射位置")]
    PlaneWeaponTypes m_DefaultWeaponType;

    /// <summary>
    /// Collision radius: used for sphere casts, the pickup box padding and enemy tests, and doubled
    /// for InitAttackableObject.
    /// </summary>
    [SerializeField] int m_Radius;

    [SerializeField] [Header("爆炸参数")] int m_ExplosionRange;
    [SerializeField] int m_ExplosionDamage;
    [SerializeField] int m_ExplosionForce;
    [SerializeField] ParticleSystem[] m_Explosion = new ParticleSystem[0];
    
    /// <summary>
    /// Units per second for both the Bounce rebound and the GotHit push.
    /// </summary>
    [SerializeField] float m_BounceSpeed;

    /// <summary>
    /// Falling speed while dying and vertical return speed in GoOut.
    /// </summary>
    [SerializeField] float m_Gravity;
    /// <summary>
    /// Degrees per second for pitching and for returning to level.
    /// </summary>
    [SerializeField] float m_AngularSpeed;

    [SerializeField] float m_TopLimit;

    [SerializeField] [Header("与屏幕一半宽度的比值")] [Range(0f, 1f)]
    float m_FrontLimitRate;

    [SerializeField] [Header("与屏幕一半宽度的比值")] [Range(0f, 1f)]
    float m_BackLimitRate;

    [SerializeField] LayerMask m_GroundLayer;
    [SerializeField] LayerMask m_CeilLayer;
    [SerializeField] Transform m_SpriteMask;

    [SerializeField] PlaneSkillIcon[] m_SkillIcons = new PlaneSkillIcon[0];

    [SerializeField] Sprite[] m_SkillSprites = new Sprite[0];

    [SerializeField] SpriteRenderer m_SummonFlag;

    [SerializeField] ParticleSystem[] m_OilLeakParticles = new ParticleSystem[0];
    [SerializeField] ParticleSystem m_OilLeakUpgradeParticle;

    [SerializeField] ParticleSystem[] m_WeaponSmokeParticles = new ParticleSystem[0];
    [SerializeField] ParticleSystem m_WeaponSmokeUpgradeParticle;

    [SerializeField] ParticleSystem[] m_WingSmokeParticles = new ParticleSystem[0];
    [SerializeField] ParticleSystem m_WingSmokeUpgradeParticle;

    [SerializeField] ParticleSystem[] m_FireParticles = new ParticleSystem[0];
    [SerializeField] ParticleSystem m_FireUpgradeParticle;

    [SerializeField] ParticleSystem[] m_BlowUpParticles = new ParticleSystem[0];
    [SerializeField] ParticleSystem m_BlowupUpgradeParticle;

    [SerializeField] [Header("音效")] AudioClip m_CannonShoot;
    [SerializeField] AudioClip m_CobblestoneShoot;
    [SerializeField] AudioClip m_DefaultShoot;
    [SerializeField] AudioClip m_Hit;
    [SerializeField] AudioClip m_FallClip;
    [SerializeField] AudioClip m_CrashClip;
    [SerializeField] AudioClip m_FaultClip;
    [SerializeField] AudioClip m_FlyClip;
    [SerializeField] AudioClip m_BuffClip;

    /// <summary>
    /// Set in Initialize; every state and damage method reads these, so Initialize must run first.
    /// </summary>
    StageManager stageManager;
    CameraController cameraController;

    /// <summary>
    /// Base movement speed from the config table; Speed applies speedScale on top of it.
    /// </summary>
    float speed;

    float speedScale = 1;

    public StageManager StageManager
    {
        get { return stageManager; }
    }

    public CameraController CameraController
    {
        get { return cameraController; }
    }

    public Transform SpriteMask
    {
        get { return m_SpriteMask; }
    }

    // 对外 前 后 边界
    float frontLimit;
    float backLimit;

    public float Speed
    {
        get { return speed * speedScale; }
    }

    public float Gravity
    {
        get { return m_Gravity; }
    }

    // 角速度
    public float AngularSpeed
    {
        get { return m_AngularSpeed; }
    }

    public float TopLimit
    {
        get { return m_TopLimit; }
    }

    public float FrontLimit
    {
        get { return frontLimit; }
    }

    public float BackLimit
    {
        get { return backLimit; }
    }

    Vector3 velocity = Vector3.right;

    public Vector3 Velocity
    {
        get { return new Vector3(velocity.x, velocity.y, velocity.z); }
    }

    /// <summary>
    /// Unit vector of the current heading from the roll: a roll of 30 degrees gives (0.866, 0.5).
    /// </summary>
    public Vector3 Oriention
    {
        get
        {
            float angle = GetEulerRoll();
            float radian = angle * Mathf.Deg2Rad;
            return new Vector3(Mathf.Cos(radian), Mathf.Sin(radian), 0);
        }
    }

    public SkeletonAnimation SkeletonAnimation
    {
        get { return m_SkeletonAnimation; }
    }

    /// <summary>
    /// Time of the last fuel tick; UpdateOil removes fuel once for each second past it.
    /// </summary>
    float lastOilTime = 0;

    /// <summary>
    /// Defaults that Initialize replaces with values from the config table.
    /// </summary>
    int maxOil = 60;

    public float LastOilTime
    {
        get { return lastOilTime; }
    }

    public int MaxOil
    {
        get { return maxOil; }
    }

    /// <summary>
    /// Fuel used per tick; the oil leak fault sets it to 2.
    /// </summary>
    float oilScale = 1;

    float oil = 60;

    public float Oil
    {
        get { return oil; }
    }

    PlaneWeaponTypes currentAttackType = PlaneWeaponTypes.None;

    public PlaneWeaponTypes CurrentAttackType
    {
        get { return currentAttackType; }
    }

    // shoot 
    float shootInterval;
    float lastShootBulletTime;
    /// <summary>
    /// Refill progress from 0 to 1; Shoot fires only at 1.
    /// </summary>
    float shootCooldown;
    /// <summary>
    /// Multiplies the interval; weapon smoke sets it to 2.
    /// </summary>
    float shootCoolDownScale = 1;
    /// <summary>
    /// -1 means the default weapon with unlimited shots; a positive value is the number of special
    /// shots left.
    /// </summary>
    int shootAmount;

    public float ShootBulletInterval
    {
        get { return shootInterval; }
    }

    public float LastShootBulletTime
    {
        get { return lastShootBulletTime; }
    }

    public int ShootAmount
    {
        get { return shootAmount; }
    }

    // attact 
    float attack = 5;

    public float Attack
    {
        get { return attack; }
    }

    public PlaneStates states
    {
        get { return currStatus.States; }
    }

    // controlled
    bool controlled = true;

    /// <summary>
    /// Weights for the fault roll. The default total of 310 is the sum of these values and must
    /// stay equal to faultsTotalWeight. A zero weight adds nothing to the total and can never make
    /// the running value negative, so those types are not picked.
    /// </summary>
    Dictionary<FaultTypes, int> faultWeights = new Dictionary<FaultTypes, int>()
    {
        {FaultTypes.WeaponSmoke, 100},
        {FaultTypes.WingSmoke, 100},
        {FaultTypes.Broken, 0},
        {FaultTypes.LeakOil, 50},
        {FaultTypes.Fire, 50},
        {FaultTypes.LoseControl, 10},
        {FaultTypes.Normal, 0},
    };

    int faultsTotalWeight = 310;
    /// <summary>
    /// Bit mask of the fault types currently active, kept in step with the faults list.
    /// </summary>
    int currentFault;
    List<PlaneFault> faults = new List<PlaneFault>();

    PlaneStatus currStatus;

    IdleStatus idleStatus;
    ControlledStatus controlledStatus;
    BounceStatus bounceStatus;
    GotHitStatus gothitStatus;
    DyingStatus dyingStatus;
    DeadStatus deadStatus;
    ShowUpStatus showUpStatus;
    GoOutStatus goOutStatus;

    // weapons
    List<PlaneShootObject> planeBullets = new List<PlaneShootObject>();
    List<PlaneShootObject> cobblestones = new List<PlaneShootObject>();
    List<PlaneShootObject> defaultWeapon = new List<PlaneShootObject>();

    public void Initialize(CameraController _cameraController, StageManager _stageManager)
    {
        // Width, height and a third size value all come from twice m_Radius.
        InitAttackableObject(m_Radius * 2, m_Radius * 2, m_Radius * 2, Side.Player);

        var template = ConfigTables.飞机.Items[1];
        var template2 = ConfigTables.角色.Items[100];

        attack = template.攻击力;
        speed = template.移动速度;
        maxOil = template.最大油量;
        oil = template.初始油量;
        InitActorProperties(template.生命值, template.免伤, template.重量);



        // Limits are fractions of half the screen width, the back one negative: a half width of 10
        // with a back rate of 0.3 gives -3.
        frontLimit = Cfg.HalfScreenUnitsWidth * m_FrontLimitRate;
        backLimit = -Cfg.HalfScreenUnitsWidth * m_BackLimitRate;

        // These must be set before SwitchDefaultWeapon and the bars below, which go through
        // stageManager.BattlePanel.
        stageManager = _stageManager;
        cameraController = _cameraController;

        // 初始化status
        idleStatus = new IdleStatus(this);
        controlledStatus = new ControlledStatus(this);
        bounceStatus = new BounceStatus(this);
        gothitStatus = new GotHitStatus(this);
        dyingStatus = new DyingStatus(this);
        deadStatus = new DeadStatus(this);
        showUpStatus = new ShowUpStatus(this);
        goOutStatus = new GoOutStatus(this);

        // weapon就绪
        SwitchDefaultWeapon();
        m_SkeletonAnimation.skeleton.SetSkin(m_Weapons[(int) currentAttackType]);

        for (int i = 0; i < m_SkillIcons.Length; i++)
        {
            m_SkillIcons[i].Initialize(this);
        }

        m_SummonFlag.enabled = false;

        // 血条 - 与actor里初始化一样，actor对象初始化并没有作用
        stageManager.BattlePanel.SetBloodBar(1f);
        
        // 燃油
        float s = oil / maxOil;

        if (s > 1f)
        {
            s = 1;
        }

        stageManager.BattlePanel.SetOilBar(s);
        lastOilTime = Time.time;
        // The plane always starts by flying in from the left.
        ChangeStatus(PlaneStates.ShowUp, null);
    }

    /// <summary>
    /// Initialize must have run before the first frame, because currStatus is only set by
    /// ChangeStatus.
    /// </summary>
    void Update()
    {
        currStatus.Update();
    }

    /// <summary>
    /// Enter runs even when the state does not change, so a new hit while in GotHit restarts the
    /// push with the new info; an unlisted value keeps the current state but still calls its Enter.
    /// </summary>
    public void ChangeStatus(PlaneStates states, object param = null)
    {
        switch (states)
        {
            case PlaneStates.Idle:
                currStatus = idleStatus;
                break;
            case PlaneStates.Controlled:
                currStatus = controlledStatus;
                break;
            case PlaneStates.Bounce:
                currStatus = bounceStatus;
                break;
            case PlaneStates.GotHit:
                currStatus = gothitStatus;
                break;
            case PlaneStates.Dying:
                currStatus = dyingStatus;
                break;
            case PlaneStates.Dead:
                currStatus = deadStatus;
                break;
            case PlaneStates.ShowUp:
                currStatus = showUpStatus;
                break;
            case PlaneStates.GoOut:
                currStatus = goOutStatus;
                break;
        }

        currStatus.Enter(param);
    }

    /// <summary>
    /// Burn damage from the fire fault: no armor, no fault roll and no knockback, and ignored once
    /// HP is empty or the stage is not in Play.
    /// </summary>
    public void ApplyFireDamage(uint damage)
    {
        if (CurrentHp <= 0 || StageManager.States != StageManager.StageManagerStates.Play)
        {
            return;
        }

        if (invincible == false)
        {
            CurrentHp -= damage;
        }

        // The blood bar is updated only in Controlled; at zero or below the bar shows a sliver and
        // the plane starts dying.
        if (CurrentHp > 0 && states == PlaneStates.Controlled)
        {
            stageManager.BattlePanel.SetBloodBar(CurrentHp / Hp);
        }
        else if(CurrentHp<=0)
        {
            stageManager.BattlePanel.SetBloodBar(0.01f);
            ChangeStatus(PlaneStates.Dying, null);
        }
    }

    /// <summary>
    /// Ram or hit damage: armor is subtracted with a floor of 1 point, so 20 damage against 5 armor
    /// takes 15, and anything that would be below 1 takes 1; invincibility skips the HP loss
    /// entirely.
    /// </summary>
    public override void ApplyDamage(uint damage, AttackableObject source, float _force = 0f)
    {
        if (CurrentHp <= 0 || StageManager.States != StageManager.StageManagerStates.Play)
        {
            return;
        }

        float preHp = CurrentHp;
        if (invincible == false)
        {
            float finalDamage = damage - Armor;
            if (finalDamage < 1f)
            {
                finalDamage = 1f;
            }

            CurrentHp -= finalDamage;
        }

        if (CurrentHp > 0)
        {
            // 生命值降低时有概率生成故障
            if (states == PlaneStates.Controlled)
            {
                // The fault chance is the share of HP lost in this hit: going from 100 to 70 gives
                // a 0.3 chance. With invincibility HP is unchanged, the ratio is 1, and no fault
                // is rolled.
                float possibility = CurrentHp / preHp;

                if (UnityEngine.Random.Range(0f, 1f) > possibility)
                {
                    GenerateFault();
                }

                stageManager.BattlePanel.SetBloodBar(CurrentHp / Hp);

                GotHitShiftInfo info = new GotHitShiftInfo();

                // Push distance grows with the attacker's force; the sign of the force is dropped.
                info.magnitude = Mathf.Abs(_force) * Cfg.PlaneImpactRatio * Cfg.CollisionRatio;
                info.direction = Vector3.up;

                // Without a source the push points toward the middle line: down when the plane is
                // above it, up otherwise.
                if (source == null)
                {
                    // 强制反弹方向
                    float dis = Cfg.PlaneMiddleLine - transform.position.y;

                    if (dis < 0)
                    {
                        info.direction = Vector3.up * -1f;
                    }
                    else
                    {
                        info.direction = Vector3.up;
                    }
                }
                else
                {
                    // With a source the plane is pushed directly away from it.
                    info.direction = (transform.position - source.transform.position).normalized;
                }


                ChangeStatus(PlaneStates.GotHit, info);
            }
        }else if (CurrentHp <= 0)
        {
            stageManager.BattlePanel.SetBloodBar(0.01f);
            ChangeStatus(PlaneStates.Dying, null);
        }
    }

    /// <summary>
    /// Same HP, armor and fault rules as ApplyDamage, but it also runs in GotHit and pushes along
    /// the arrow's flight from start to end.
    /// </summary>
    public override void ApplyArrowDamage(uint damage, float _force, Vector3 startPoint, Vector3 endPoint, Transform arrowTransform, bool shootShiled = false)
    {
        if (CurrentHp <= 0 || StageManager.States != StageManager.StageManagerStates.Play)
        {
            return;
        }

        // 记录之前的HP
        float preHp = CurrentHp;
        if (invincible == false)
        {
            float finalDamage = damage - Armor;
            if (finalDamage < 1f)
            {
                finalDamage = 1f;
            }

            CurrentHp -= finalDamage;
        }

        if (CurrentHp > 0)
        {
            // 生命值降低时有概率生成故障
            if (states == PlaneStates.Controlled || states == PlaneStates.GotHit)
            {
                float possibility = CurrentHp / preHp;

                if (UnityEngine.Random.Range(0f, 1f) > possibility)
                {
                    GenerateFault();
                }

                stageManager.BattlePanel.SetBloodBar(CurrentHp / Hp);

                GotHitShiftInfo info = new GotHitShiftInfo();

                info.magnitude = Mathf.Abs(_force) * Cfg.PlaneImpactRatio * Cfg.CollisionRatio;
                info.direction = Vector3.up;
                info.direction = (endPoint - startPoint).normalized;
                ChangeStatus(PlaneStates.GotHit, info);
            }
        }else if (CurrentHp <= 0)
        {
            stageManager.BattlePanel.SetBloodBar(0.01f);
            ChangeStatus(PlaneStates.Dying, null);
        }
    }

    /// <summary>
    /// Ground or ceiling contact: a fixed Cfg amount of HP is lost with no armor, no stage-state
    /// check and no fault roll.
    /// </summary>
    void HitGround()
    {
        if (invincible == false)
        {
            CurrentHp -= Cfg.PlaneHitGroundDamage;
        }

        if (CurrentHp > 0)
        {
            // 规定摔落后反弹回10高度
            float height = Cfg.PlaneMiddleLine - transform.position.y;

            stageManager.BattlePanel.SetBloodBar(CurrentHp / Hp);
            ChangeStatus(PlaneStates.Bounce, height);
        }
        else
        {
            stageManager.BattlePanel.SetBloodBar(0.01f);
            ChangeStatus(PlaneStates.Dying, null);
        }
    }

    /// <summary>
    /// Sweeps a sphere of m_Radius from the start along the direction for the given distance
    /// against the ground layer.
    /// </summary>
    public bool IsGrounded(Vector3 startPoint, Vector3 direction, float distance)
    {
        RaycastHit hit;
        bool result = Physics.SphereCast(startPoint, m_Radius, direction, out hit, distance, m_GroundLayer);

        return result;
    }

    public bool IsGrounded(Vector3 startPoint, Vector3 direction, float distance, out RaycastHit hitInfo)
    {
        bool result = Physics.SphereCast(startPoint, m_Radius, direction, out hitInfo, distance, m_GroundLayer);
        return result;
    }

    public bool IsCeiled(Vector3 startPoint, Vector3 direction, float distance)
    {
        RaycastHit hit;
        bool result = Physics.SphereCast(startPoint, m_Radius, direction, out hit, distance, m_CeilLayer);
        return result;
    }

    public bool IsCeiled(Vector3 startPoint, Vector3 direction, float distance, out RaycastHit hitInfo)
    {
        bool result = Physics.SphereCast(startPoint, m_Radius, direction, out hitInfo, distance, m_CeilLayer);
        return result;
    }

    /// <summary>
    /// Walks the list backwards because SwapRemoveAt moves the last element into slot i, and that
    /// element has already been visited. Gold and Unused bonuses are skipped.
    /// </summary>
    public void CheckBonusCollide(float minx, float miny, float maxx, float maxy)
    {
        List<Bonus> bonusList = stageManager.Bonuses;

        for (int i = bonusList.Count - 1; i >= 0; i--)
        {
            Bonus b = bonusList[i];

            if (b.Type == Bonus.BonusType.Gold)
            {
                continue;
            }

            if (b.States == Bonus.BonusStates.Unused)
            {
                continue;
            }

            if (b.IsPlaneCollided(minx, miny, maxx, maxy))
            {
                b.Absorb();
                Helper.SwapRemoveAt(bonusList, i);
            }
        }
    }

    public override bool IsCollided(Vector2 startPoint, Vector2 endPoint)
    {
        bool i = false;
        return IsCollided(startPoint, endPoint, ref i);
    }

    /// <summary>
    /// Segment test against the plane for projectiles: reject when both ends are on one side of the
    /// radius box in y or x, accept when either end is inside the box, and otherwise test the
    /// segment against the circle. The plane never reports a shield hit.
    /// </summary>
    public override bool IsCollided(Vector2 startPoint, Vector2 endPoint, ref bool shootShield)
    {
        shootShield = false;

        if (dead)
        {
            return false;
        }

        float baseMinY = transform.position.y - Radius;
        float baseMaxY = transform.position.y + Radius;
        if ((startPoint.y < baseMinY && endPoint.y < baseMinY) ||
            (startPoint.y > baseMaxY && endPoint.y > baseMaxY))
        {
            return false;
        }

        float baseMinX = transform.position.x - Radius;
        float baseMaxX = transform.position.x + Radius;
        if ((startPoint.x < baseMinX && endPoint.x < baseMinX) ||
            (startPoint.x > baseMaxX && endPoint.x > baseMaxX))
        {
            return false;
        }

        if (startPoint.x >= baseMinX && startPoint.x <= baseMaxX && startPoint.y <= baseMaxY &&
            startPoint.y >= baseMinY)
        {
            return true;
        }

        if (endPoint.x >= baseMinX && endPoint.x <= baseMaxX && endPoint.y <= baseMaxY && endPoint.y >= baseMinY)
        {
            return true;
        }

        Vector2 center = new Vector2(transform.position.x, transform.position.y);
        return MathHelper.CircleSegmentIntersection(center, Radius, startPoint, endPoint);
    }

    /// <summary>
    /// Swept test for bodies: the box runs from the plane's y up to y + Height, and the hit circle
    /// is centered at mid height. Its radius is the average of half height and Radius plus the
    /// other body's radius: Height 40 and Radius 20 give 20, plus 5 gives 25, compared as squared
    /// distance against 625.
    /// </summary>
    public override bool IsCollided(Vector2 startPoint, Vector2 endPoint, float _radius, float minx, float miny,
        float maxx, float maxy)
    {
        if (dead)
        {
            return false;
        }

        float boundMinX = transform.position.x - Radius;
        float boundMaxX = transform.position.x + Radius;
        float boundMinY = transform.position.y;
        float boundMaxY = transform.position.y + Height;

        if (boundMinX > maxx || boundMaxX < minx || boundMaxY < miny || boundMinY > maxy)
        {
            return false;
        }

        Vector2 center = new Vector2(transform.position.x, transform.position.y + Height * 0.5f);

        double shortestSqrDistance = MathHelper.SqrMinDistanceFromPointToSegment(startPoint, endPoint, center);

        float centerMax = (Height * 0.5f + Radius) * 0.5f;
        float shootBulletMax = centerMax + _radius;

        if (shortestSqrDistance <= shootBulletMax * shootBulletMax)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// eulerAngles.z is in 0 to 360; this maps it to -180 to 180, so 350 becomes -10.
    /// </summary>
    public float GetEulerRoll()
    {
        float angle = transform.eulerAngles.z;
        if (angle > 180)
        {
            angle -= 360;
        }

        return angle;
    }

    /// <summary>
    /// Turns toward level by AngularSpeed times deltaTime without passing zero: at 10 degrees with
    /// 90 degrees per second and a 0.1 second frame, 9 degrees is removed, leaving 1. The transform
    /// is only written when the angle was not already 0.
    /// </summary>
    void ResetAngle(ref float angle)
    {
        // 归正角度
        if (angle > 0)
        {
            angle = angle - AngularSpeed * Time.deltaTime;

            if (angle < 0)
            {
                angle = 0;
            }

            transform.eulerAngles = new Vector3(0, 0, angle);
        }
        else if (angle < 0)
        {
            angle = angle + AngularSpeed * Time.deltaTime;

            if (angle > 0)
            {
                angle = 0;
            }

            transform.eulerAngles = new Vector3(0, 0, angle);
        }
    }

    /// <summary>
    /// Adds stick input times Speed times deltaTime to the frame displacement and picks the look
    /// animation. It returns true only when vertical input pitched the nose, so the caller levels
    /// the plane otherwise; with control lost or no stick steering it shows the idle animation.
    /// </summary>
    bool ControlledMovement(ref float angle, ref Vector3 velocity)
    {
        // 贡献控制量
        // 摇杆控制模式
        if (StageManager.DirectionControlled && controlled)
        {
            Vector2 dir = StageManager.Direction * Speed * Time.deltaTime;
            velocity += new Vector3(dir.x, dir.y, 0);

            // The 0.01 dead zone means small vertical input counts as horizontal; then moving back
            // shows the look-up animation and moving forward the look-down one.
            if (dir.y >= 0.01f)
            {
                angle += AngularSpeed * Time.deltaTime;
                if (angle >= StageManager.Angle)
                {
                    angle = StageManager.Angle;
                }

                transform.eulerAngles = new Vector3(0, 0, angle);
                if (SkeletonAnimation.AnimationState.GetCurrent(0).Animation.Name != m_LookUp)
                {
                    SkeletonAnimation.AnimationState.SetAnimation(0, m_LookUp, true);
                }

                return true;
            }
            else if (dir.y <= -0.01f)
            {
                angle -= AngularSpeed * Time.deltaTime;
                if (angle < StageManager.Angle)
                {
                    angle = StageManager.Angle;
                }

                transform.eulerAngles = new Vector3(0, 0, angle);
                if (SkeletonAnimation.AnimationState.GetCurrent(0).Animation.Name != m_LookDown)
                {
                    SkeletonAnimation.AnimationState.SetAnimation(0, m_LookDown, true);
                }

                return true;
            }
            else
            {
                if (dir.x < 0)
                {
                    if (SkeletonAnimation.AnimationState.GetCurrent(0).Animation.Name != m_LookUp)
                    {
                        SkeletonAnimation.AnimationState.SetAnimation(0, m_LookUp, true);
                    }
                }
                else
                {
                    if (SkeletonAnimation.AnimationState.GetCurrent(0).Animation.Name != m_LookDown)
                    {
                        SkeletonAnimation.AnimationState.SetAnimation(0, m_LookDown, true);
                    }
                }
            }
        }
        else
        {
            if (SkeletonAnimation.AnimationState.GetCurrent(0).Animation.Name != m_IdleAnim)
            {
                SkeletonAnimation.AnimationState.SetAnimation(0, m_IdleAnim, true);
            }
        }

        return false;
    }

    /// <summary>
    /// Fuel burns oilScale per elapsed second, with the leftover time carried into the next tick;
    /// each call handles at most one tick. While invincible the clock is held at now, so no fuel is
    /// used and nothing builds up.
    /// </summary>
    public void UpdateOil()
    {
        if (invincible)
        {
            lastOilTime = Time.time;
            return;
        }

        // 燃油消耗
        float passedTime = Time.time - lastOilTime;

        if (passedTime > 1.0f)
        {
            oil -= 1f * oilScale;
            lastOilTime = Time.time - (passedTime - 1.0f);

            float percent = oil / maxOil;
            if (percent > 1)
            {
                percent = 1;
            }

            stageManager.BattlePanel.SetOilBar(percent);

            // 燃油消耗完飞机坠毁
            if (oil <= 0)
            {
                stageManager.BattlePanel.SetOilBar(0f);
                ChangeStatus(PlaneStates.Dying, null);
            }
        }
    }

    /// <summary>
    /// Adds fuel capped at maxOil, so 50 plus 20 with a maximum of 60 stays at 60.
    /// </summary>
    public void AddOil(float amount)
    {
        oil += amount;
        if (oil > maxOil)
        {
            oil = maxOil;
        }

        float percent = oil / maxOil;
        stageManager.BattlePanel.SetOilBar(percent);
    }

    /// <summary>
    /// Called once per frame from Controlled, Bounce and GotHit; a fault's Update can end in
    /// Dismiss, which removes it from this list.
    /// </summary>
    public void UpdateFaults()
    {
        for (int i = 0; i < faults.Count; i++)
        {
            faults[i].Update();
        }
    }

    // 血量低时有概率生成故障，故障等级提升有连带伤害
    public void GenerateFault()
    {
        // At most three faults at a time, and none while the stage has faults disabled.
        if (faults.Count >= 3 || stageManager.FaultEnabled == false)
        {
            return;
        }

        int totalWeight = faultsTotalWeight;
        FaultTypes faultType = FaultTypes.Normal;

        // 剔除已产生的故障类型
        Dictionary<FaultTypes, int> faultWeightsTmp = faultWeights;

        // Types already active are left out of the roll, and the total is recomputed from the
        // types that remain.
        if (currentFault > 0)
        {
            totalWeight = 0;
            faultWeightsTmp = new Dictionary<FaultTypes, int>();

            foreach (FaultTypes t in faultWeights.Keys)
            {
                if ((currentFault & (int) t) == 0)
                {
                    int weight = faultWeights[t];
                    faultWeightsTmp.Add(t, weight);
                    totalWeight += weight;
                }
            }
        }

        // Integer Random.Range excludes its maximum, so the roll is from 0 to total minus 1.
        // Weights are subtracted in the order the dictionary yields its keys until the result goes
        // negative. If the keys come in declaration order with no faults active, a roll of 230
        // goes to 130, then 30, stays 30, then -20 and picks LeakOil.
        int possibility = UnityEngine.Random.Range(0, totalWeight);

        foreach (FaultTypes type in faultWeightsTmp.Keys)
        {
            int weight = faultWeightsTmp[type];
            possibility -= weight;
            if (possibility < 0)
            {
                faultType = type;
                break;
            }
        }

        // The fault panel replaces the skill panel when the first fault appears; FaultRepaired
        // swaps them back once the list is empty.
        if (faults.Count == 0)
        {
            stageManager.BattlePanel.SkillPanel.Hide();
            stageManager.BattlePanel.FaultPanel.Show();
        }

        PlaneFault fault = null;
        switch (faultType)
        {
            case FaultTypes.Broken:
                fault = new BrokenFault(this);
                break;
            case FaultTypes.Fire:
                fault = new FireFault(this);
                break;
            case FaultTypes.LeakOil:
                fault = new LeakOilFault(this);
                break;
            case FaultTypes.LoseControl:
                fault = new LoseControlFault(this);
                break;
            case FaultTypes.WeaponSmoke:
                fault = new WeaponSmokeFault(this);
                break;
            case FaultTypes.WingSmoke:
                fault = new WingSmokeFault(this);
                break;
        }

        if (fault != null)
        {
            // The fault is recorded in the mask and list only if the panel had a handler to bind
            // it to.
            bool bindRet = stageManager.BattlePanel.FaultPanel.BindHandler(fault);

            if (bindRet)
            {
                currentFault = currentFault | (int) faultType;
                faults.Add(fault);
                AudioManager.Instance.PlaySound(m_FaultClip);
            }

            // 第一次产生故障，暂停并进入教学模式
            if (stageManager.FirstFault)
            {
                stageManager.FirstFault = false;
                stageManager.ChangeStatus(StageManager.StageManagerStates.Tutorial, TutorialSlider.tutorialFaultPrefabPath);
            }
        }
    }

    public void FaultRepaired(PlaneFault fault)
    {
        // XOR clears the bit because the mask lets only one fault of each type exist at a time.
        currentFault = currentFault ^ (int) fault.Type;
        for (int i = 0; i < faults.Count; i++)
        {
            if (faults[i].Type == fault.Type)
            {
                Helper.SwapRemoveAt(faults, i);
            }
        }

        if (faults.Count == 0)
        {
            stageManager.BattlePanel.FaultPanel.Hide();
            stageManager.BattlePanel.SkillPanel.Show();
        }
    }

    void TurnOnParticles(ParticleSystem[] particles)
    {
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Play();
        }
    }

    void TurnOffParticles(ParticleSystem[] particles)
    {
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Stop();
        }
    }

    // 切换武器
    public void SwitchWeapon(PlaneWeaponTypes type, int amount = 0, float cooldown = 1)
    {
        // 相同的武器只补充可发射次数
        if (currentAttackType == type &&
            (currentAttackType != m_DefaultWeaponType || shootInterval != m_DefaultWeaponCooldown))
        {
            shootAmount = amount;
        }
        else
        {
            currentAttackType = type;
            shootInterval = cooldown;

            m_SkeletonAnimation.skeleton.SetSkin(m_Weapons[(int) type]);
            m_SkeletonAnimation.skeleton.SetSlotsToSetupPose();

            lastShootBulletTime = Time.time;
            shootCooldown = 0;
            shootAmount = amount;

            stageManager.BattlePanel.WeaponPanel.SetShootBtn(type);
        }

        stageManager.BattlePanel.SetWeaponType(type, amount, shootCooldown);
    }

    /// <summary>
    /// Returns to the unlimited default weapon, marked by a shootAmount of -1, and restarts its
    /// cooldown.
    /// </summary>
    public void SwitchDefaultWeapon()
    {
        currentAttackType = m_DefaultWeaponType;
        shootInterval = m_DefaultWeaponCooldown;

        m_SkeletonAnimation.skeleton.SetSkin(m_Weapons[(int) m_DefaultWeaponType]);
        m_SkeletonAnimation.skeleton.SetSlotsToSetupPose();

        lastShootBulletTime = Time.time;
        shootCooldown = 0;
        shootAmount = -1;

        stageManager.BattlePanel.WeaponPanel.SetShootBtn(m_DefaultWeaponType);

        stageManager.BattlePanel.SetWeaponType(m_DefaultWeaponType, -1, 0);
    }

    /// <summary>
    /// Cooldown is elapsed time over the scaled interval: with a 0.5 second interval doubled by
    /// weapon smoke, 0.25 seconds gives 0.25. It stops updating at 1 until the next shot resets it.
    /// </summary>
    public void UpdateWeaponCooldown()
    {
        if (currentAttackType == PlaneWeaponTypes.None)
        {
            return;
        }

        if (shootCooldown < 1f)
        {
            shootCooldown = (Time.time - lastShootBulletTime) / (shootInterval * shootCoolDownScale);
            if (shootCooldown > 1f)
            {
                shootCooldown = 1f;
            }

            stageManager.BattlePanel.SetWeaponCooldown(shootCooldown);
        }
    }

    /// <summary>
    /// Fires only when control is held, a weapon is set and the cooldown is full. A shootAmount of
    /// -1 or less fires the default weapon without using up anything; otherwise one special shot is
    /// used, and reaching 0 switches back to the default weapon, so 3 shots are followed by the
    /// default.
    /// </summary>
    public void Shoot()
    {
        if (controlled == false)
        {
            return;
        }

        if (currentAttackType == PlaneWeaponTypes.None)
        {
            return;
        }

        if (shootCooldown < 1f)
        {
            return;
        }

        if (shootAmount <= -1)
        {
            ShootDefaultWeapon();
            shootCooldown = 0;
            lastShootBulletTime = Time.time;
            stageManager.BattlePanel.SetWeaponCooldown(shootCooldown);

            return;
        }

        switch (currentAttackType)
        {
            case PlaneWeaponTypes.Cannon:
                ShootPlaneBullet();
                break;
            case PlaneWeaponTypes.CobblestoneMachineGun:
                ShootCobblestones();
                break;
            case PlaneWeaponTypes.PaperPlaneBomb:
                ShootPaperPlanes();
                break;
            case PlaneWeaponTypes.ExplosionTyre:
                ShootExplosionTyres();
                break;
        }

        shootAmount--;
        shootCooldown = 0;
        lastShootBulletTime = Time.time;
        if (shootAmount <= 0)
        {
            SwitchDefaultWeapon();
        }
        else
        {
            stageManager.BattlePanel.SetWeaponAmount(shootAmount);
            stageManager.BattlePanel.SetWeaponCooldown(shootCooldown);
        }
    }

    /// <summary>
    /// Reuses the first pooled projectile that is Unused; only when none is free is a new one
    /// created and added, so the pool grows to the largest number in flight and never shrinks.
    /// </summary>
    public void ShootPlaneBullet()
    {
        AudioManager.Instance.PlaySound(m_CannonShoot);

        // 引用池技术， 射击频繁，避免垃圾回收
        if (planeBullets.Count > 0)
        {
            for (int i = 0; i < planeBullets.Count; i++)
            {
                PlaneShootObject pso = planeBullets[i];

                if (pso.States == PlaneShootObject.PlaneShootObjectStates.Unused)
                {
                    pso.Shoot(m_ShootPoints[(int) currentAttackType].position);
                    return;
                }
            }
        }

        GameObject p = GameObject.Instantiate(m_Bullets[(int) currentAttackType]);
        PlaneBullet b = p.GetComponent<PlaneBullet>();
        b.Initialize(m_ShootPoints[(int) currentAttackType].position, this);

        planeBullets.Add(b);
    }

    /// <summary>
    /// Same pooling as the cannon, using the cobblestone prefab and pool.
    /// </summary>
    public void ShootCobblestones()
    {
        AudioManager.Instance.PlaySound(m_CobblestoneShoot);

        // 引用池技术， 射击频繁，避免垃圾回收
        if (cobblestones.Count > 0)
        {
            for (int i = 0; i < cobblestones.Count; i++)
            {
                PlaneShootObject pso = cobblestones[i];

                if (pso.States == PlaneShootObject.PlaneShootObjectStates.Unused)
                {
                    pso.Shoot(m_ShootPoints[(int) currentAttackType].position);
                    return;
                }
            }
        }

        GameObject p = GameObject.Instantiate(m_Bullets[(int) currentAttackType]);
        Cobblestone b = p.GetComponent<Cobblestone>();
        b.Initialize(m_ShootPoints[(int) currentAttackType].position, this);

        cobblestones.Add(b);
    }

    public void ShootPaperPlanes()
    {
    }

    public void ShootExplosionTyres()
    {
    }

    /// <summary>
    /// Same pooling with the default prefab and muzzle, independent of currentAttackType.
    /// </summary>
    public void ShootDefaultWeapon()
    {
        AudioManager.Instance.PlaySound(m_DefaultShoot);

        // 引用池技术， 射击频繁，避免垃圾回收
        if (defaultWeapon.Count > 0)
        {
            for (int i = 0; i < defaultWeapon.Count; i++)
            {
                PlaneShootObject pso = defaultWeapon[i];

                if (pso.States == PlaneShootObject.PlaneShootObjectStates.Unused)
                {
                    pso.Shoot(m_ShootPoints[(int) m_DefaultWeaponType].position);
                    return;
                }
            }
        }

        GameObject p = GameObject.Instantiate(m_DefaultBullet);
        PlaneShootObject b = p.GetComponent<PlaneShootObject>();
        b.Initialize(m_ShootPoints[(int) m_DefaultWeaponType].position, this);

        defaultWeapon.Add(b);
    }

    // 技能 - 空投
    public void GenerateAirdrop(int id)
    {
        // The airdrop comes from the stage's object pool and is shown at the plane's current
        // position.
        Airdrop airdrop = stageManager.ObjectPool.CreateAirdorp(id);
        airdrop.Show(transform.position);
    }

    // 技能
    public void UseSkill(int id)
    {
        if (dead)
        {
            return;
        }
        
        AudioManager.Instance.PlaySound(m_BuffClip, 1f, false);

        
        switch (id)
        {
            case 16:
                //支援
                stageManager.SkillSummon();
                summonFlagCounter = summonFlagTimer;
                m_SummonFlag.enabled = true;
                break;
            case 17:
                break;
            case 18:
                //无敌
                Buff p = Buff.CreateBuff(BuffTypes.Invincible, HandleRepetitionPatterns.Refresh, 8f);
                GetBuff(p);
                break;
            case 19:
                break;
            case 20:
                //野性的呼唤，回血
                Buff b = Buff.CreateBuff(BuffTypes.Recover, HandleRepetitionPatterns.Overlying, 10f,20f);
                GetBuff(b);
                break;
        }

        // The icon goes into the first idle slot, positioned by how many slots are already busy;
        // when every slot is busy, no icon is shown.
        if (skillIdIndexDict.ContainsKey(id))
        {
            int activeCnt = 0;
            for (int i = 0; i < m_SkillIcons.Length; i++)
            {
                if (m_SkillIcons[i].State != PlaneSkillIcon.States.idle)
                {
                    activeCnt += 1;
                }
            }

            for (int i = 0; i < m_SkillIcons.Length; i++)
            {
                PlaneSkillIcon icon = m_SkillIcons[i];

                if (icon.State == PlaneSkillIcon.States.idle)
                {
                    icon.Show(m_SkillSprites[skillIdIndexDict[id]], activeCnt);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Maps skill ids 16 to 20 to indices in m_SkillSprites.
    /// </summary>
    Dictionary<int, int> skillIdIndexDict = new Dictionary<int, int>()
    {
        {16, 0},
        {17, 1},
        {18, 2},
        {19, 3},
        {20, 4},
    };

    /// <summary>
    /// Seconds the summon flag stays visible after skill 16.
    /// </summary>
    float summonFlagTimer = 10f;
    float summonFlagCounter = 0;

    /// <summary>
    /// Counts down while the flag is shown and hides it at zero; runs in Idle, Controlled, Bounce
    /// and GotHit.
    /// </summary>
    public void UpdateSummonFlag()
    {
        if (!m_SummonFlag.enabled)
        {
            return;
        }

        summonFlagCounter -= Time.deltaTime;

        if (summonFlagCounter <= 0)
        {
            m_SummonFlag.enabled = false;
        }
    }
}
