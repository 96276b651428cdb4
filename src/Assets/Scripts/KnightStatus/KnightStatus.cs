/*
 * Implements the knight's states as one object per KnightStates value. Each object holds the
 * Knight, its enum tag and a shared movement vector, MovePos. Knight.ChangeStatus calls Enter once
 * per transition and Knight.Update calls the current state's Update every frame; states switch by
 * calling Knight.ChangeStatus themselves. A normal cycle runs Create → Walk → Ready → Charge →
 * Breath → Walk, with GotHit, GoBack and Idle as detours and Dead as the end. Charge runs its own
 * sub-machine over KnightChargeStates, striking targets along the swept path and slowing or
 * bouncing the knight on each impact.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KnightStatus
{
    public class KnightStatus
    {
        protected Knight Knight;
        
        public KnightStates States;

        /// <summary>
        /// Multiplied by the state's speed and Time.deltaTime when a subclass calls Move.
        /// </summary>
        protected Vector3 MovePos;

        public KnightStatus(Knight knight, KnightStates states)
        {
            this.Knight = knight;
            this.States = states;
        }

        /// <summary>
        /// Calls Knight.CorrectPosition. While the knight is airborne, it puts Knight.Gravity into
        /// MovePos.y, so the next Move also pulls the knight down, scaled by the same speed as the
        /// horizontal part.
        /// </summary>
        public void CorrectPosition()
        {
            this.Knight.CorrectPosition();
            if (!Knight.CharacterController.isGrounded)
            {
                MovePos.y = this.Knight.Gravity;
            }
        }

        /// <summary>
        /// 进入状态
        /// </summary>
        public virtual void Enter(object param)
        {

        }

        /// <summary>
        /// 状态更新
        /// </summary>
        public virtual void Update()
        {
            // Subclasses that override Update call this to keep the airdrop check. Create, Dead
            // and GotHit skip it, while Ready and ChargeOver inherit it unchanged.
            this.Knight.CheckAirdrops();
        }
    }

    public enum KnightStates
    {
        Create,
        Idle,
        Ready,
        Charge,
        ChargeOver,
        Dead,
        GoBack,
        Walk,
        GotHit,
        Breath
    }

    public class CreateStatus : KnightStatus
    {
        /// <summary>
        /// Latches after the first landing; Enter does not clear it.
        /// </summary>
        bool isGrounded;
        Vector3 MoveVector = Vector3.zero;
        public CreateStatus(Knight knight) : base(knight, KnightStates.Create)
        {
        }

        public override void Enter(object param)
        {
            Knight.SkeletonAnimation.AnimationState.SetAnimation(0, Knight.m_Idle, false);
            // Falls at 100 units per second until grounded, then hands over to Walk.
            MoveVector = new Vector3(0, -100, 0);
        }

        public override void Update()
        {
            if (!isGrounded)
            {
                this.Knight.CharacterController.Move(MoveVector * Time.deltaTime);
                isGrounded = this.Knight.CharacterController.isGrounded;
                if (isGrounded)
                {
                    Knight.ChangeStatus(KnightStates.Walk);
                }
            }
        }
    }

    /// <summary>
    /// 待命状态
    /// </summary>
    public class IdleStatus : KnightStatus
    {
        public IdleStatus(Knight knight) : base(knight, KnightStates.Idle)
        {
        }

        public override void Enter(object param)
        {
            Knight.SkeletonAnimation.AnimationState.SetAnimation(0, Knight.m_Idle, true);
        }

        /// <summary>
        /// Idle lasts at most one frame unless the game is over: Update picks GoBack or Walk right
        /// away, and Walk is turned back into Idle by ChangeStatus once IsGameOver holds.
        /// </summary>
        public override void Update()
        {
            if (Knight.IsGameOver)
                return;

            base.Update();
            if (this.Knight.Side == Side.Player)
            {
                if (this.Knight.IsFallBehind(true))
                {
                    this.Knight.ChangeStatus(KnightStates.GoBack);
                }
                else
                {
                    this.Knight.ChangeStatus(KnightStates.Walk);
                }
            }
            else
            {
                this.Knight.ChangeStatus(KnightStates.Walk);
            }

        }
    }

    /// <summary>
    /// 蓄力状态
    /// </summary>
    public class ReadyStatus : KnightStatus
    {
        public ReadyStatus(Knight knight) : base(knight, KnightStates.Ready)
        {
        }

        /// <summary>
        /// Plays m_Ready once; Knight.HandleAnimationComplete starts Charge when it ends, so this
        /// state has no Update logic of its own.
        /// </summary>
        public override void Enter(object param)
        {
            Knight.SkeletonAnimation.AnimationState.SetAnimation(0, Knight.m_Ready, false);
        }
    }

    /// <summary>
    /// Phases of a charge: accelerate to maxSpeed, hold, decelerate to minSpeed, then stop and play
    /// m_Hit.
    /// </summary>
    public enum KnightChargeStates
    {
        Acc,
        Run,
        Brake,
        Stop
    }
    public class ChargeStatus : KnightStatus
    {
        /// <summary>
        /// Speeds and direction are fixed at construction from Knight.Side, Speed and MaxSpeed.
        /// Acceleration takes Speed to maxSpeed in 1 s, and braking takes maxSpeed to minSpeed in 2
        /// s. For example, MaxSpeed 10 and Speed 4 give maxSpeed 15, acceleration 11 per second and
        /// braking 5 per second.
        /// </summary>
        public ChargeStatus(Knight knight) : base(knight, KnightStates.Charge)
        {
            MovePos = Knight.Side == Side.Player ? Vector3.right : Vector3.left;
            maxSpeed = Knight.MaxSpeed * 1.5f;
            addSpeedPerSec = (maxSpeed - Knight.Speed) / 1f;
            subSpeedRate = (maxSpeed - minSpeed) / 2f;
        }

        float enterTime;
        KnightChargeStates currState;

        float currSpeed;                        // 当前速度
        float addSpeedPerSec;                   // 这个值的改变由骑士冲锋相关的强化影响

        float minSpeed = 5f;                   // 最小速度
        float maxSpeed;                         // 最大速度
        float subSpeedRate;

        public bool IsMoving;
        /// <summary>
        /// Knock-back per unit of weight times speed; see the force calculation below.
        /// </summary>
        float chargeForceRate = 0.006f;

        /// <summary>
        /// 进入状态
        /// </summary>
        public override void Enter(object param)
        {
            // Forgets last charge's targets so each can be struck again; currSpeed restarts from
            // Knight.Speed.
            Knight.AttackedObjects.Clear();
            this.enterTime = Time.time;
            Knight.SkillTimeOut = enterTime;
            currSpeed = Knight.Speed;
            currState = KnightChargeStates.Acc;
            IsMoving = true;


            this.Knight.PlaySmokeParticle();
            this.Knight.SkeletonAnimation.AnimationState.SetAnimation(0, this.Knight.m_Charge, true);
        }

        /// <summary>
        /// 更新状态
        /// </summary>
        public override void Update()
        {
            // Catches deaths from elsewhere, including a Knight killing this one mid-charge, which
            // ApplyDamage leaves for this state to handle.
            if (Knight.dead)
            {
                Knight.StopSmokeParticle();
                Knight.ChangeStatus(KnightStates.Dead);
                return;
            }

            base.Update();

            #region StateMachine
            // Timeline from entry: from 4 s to 6 s Brake is forced every frame, from 6 s to 7 s
            // the phase is left alone, and from 7 s on the phase is set to Stop and Update returns
            // before moving or running the Stop case.
            float deltaTime = Time.time - enterTime;

            if (deltaTime >= 4f && deltaTime <= 6f)
            {
                currState = KnightChargeStates.Brake;
            }
            else if (deltaTime >= 7f)
            {
                currState = KnightChargeStates.Stop;
                return;
            }

            switch (currState)
            {
                case KnightChargeStates.Acc:
                    currSpeed += addSpeedPerSec * Time.deltaTime;
                    if (currSpeed >= maxSpeed)
                    {
                        currSpeed = maxSpeed;
                        currState = KnightChargeStates.Run;
                    }
                    break;
                case KnightChargeStates.Run:
                    break;
                case KnightChargeStates.Brake:
                    currSpeed -= subSpeedRate * Time.deltaTime;
                    if (currSpeed <= minSpeed)
                    {
                        currSpeed = minSpeed;
                        currState = KnightChargeStates.Stop;
                    }
                    break;
                case KnightChargeStates.Stop:
                    // Starts m_Hit once, stopping the smoke and restoring normal animation speed;
                    // HandleAnimationComplete moves to Breath when it finishes. While this case
                    // keeps running, it calls IsEndurance on every frame.
                    if (Knight.SkeletonAnimation.AnimationState.GetCurrent(0).Animation.Name != Knight.m_Hit)
                    {
                        Knight.SkeletonAnimation.timeScale = 1f;
                        Knight.StopSmokeParticle();
                        Knight.SkeletonAnimation.AnimationState.SetAnimation(0, Knight.m_Hit, false);
                    }
                    IsMoving = false;

                    Knight.IsEndurance();

                    break;
            }
            #endregion

            if (IsMoving)
            {
                CorrectPosition();

                // Animation speed follows currSpeed but is only applied above half of maxSpeed;
                // below that the last value stays. With maxSpeed 15, speed 9 gives 0.6, while
                // speed 6 gives 0.4 and is ignored.
                float timeScale = currSpeed / maxSpeed;
                if (timeScale > 0.5)
                {
                    Knight.SkeletonAnimation.timeScale = timeScale;
                }

                // The positions before and after Move give the path that IsStrook tests with the
                // knight's radius and height.
                Vector3 oldPos = Knight.transform.position;

                Knight.CharacterController.Move(MovePos * currSpeed * Time.deltaTime);

                Vector3 newPos = Knight.transform.position;

                List<AttackableObject> targetList = Knight.Side == Side.Player ? Knight.StageManager.Enemies : Knight.StageManager.ActorGroupManager.GetActorList();

                // 攻击检测
                for (int i = 0; i < targetList.Count; i++)
                {
                    Actor target = targetList[i] as Actor;
                    if (target.dead)
                    {
                        continue;
                    }

                    // Below minSpeed the charge no longer strikes anything.
                    if (currSpeed < minSpeed)
                    {
                        continue;
                    }

                    if (target.IsStrook(oldPos, newPos, Knight.Radius, Knight.Height))
                    {
                        if (!Knight.AttackedObjects.Contains(target))
                        {
                            Knight.AttackedObjects.Add(target);

                            // 击飞力度                            
                            float forceSize = Knight.Weight * currSpeed * chargeForceRate;

                            // Knock-back is Weight × currSpeed × 0.006, scaled by (1 +
                            // AdditionalForceRate). For example, Weight 100, speed 15 and rate 0.2
                            // give 9 × 1.2 = 10.8.
                            forceSize *= (1f + Knight.AdditionalForceRate);

                            // The force is negative when the knight is to the right of the target,
                            // so the target is pushed away from the knight.
                            forceSize = Knight.transform.position.x > target.transform.position.x ? -forceSize : forceSize;

                            // Damage grows with the unsigned force, is scaled by a random factor
                            // between Cfg.RandomAttackMinRate and Cfg.RandomAttackMaxRate, and is
                            // rounded before the cast to uint.
                            float atkResult = Knight.AtkValue * Mathf.Abs(forceSize);

                            atkResult = Mathf.Round(atkResult * UnityEngine.Random.Range(Cfg.RandomAttackMinRate, Cfg.RandomAttackMaxRate));

                            target.ApplyDamage((uint)atkResult, Knight, forceSize);

                            Knight.StageManager.ObjectPool.CreateCollisionEffect(newPos, Knight.Side == Side.Player ? 0 : 180);

                            AudioManager.Instance.PlaySound(Knight.AtkHitClip);

                            // The target may have hit back (EnemyRack returns damage to Knight
                            // sources), so the knight can be dead here.
                            if (Knight.dead)
                            {
                                Knight.StopSmokeParticle();
                                Knight.ChangeStatus(KnightStates.Dead);
                                return;
                            }

                            // Half the target's weight acts as resistance. If it exceeds
                            // currSpeed, the knight bounces: target weight 40 gives 20, speed 15
                            // leaves a surplus of 5, and a 100-weight knight gets HitData.force
                            // 100 × 5 × 0.03 = 15, directed away from the target. Otherwise the
                            // resistance comes off the speed, and dropping below minSpeed stops
                            // the charge.
                            float _force = target.Weight / 2f;
                            if (currSpeed < _force)
                            {
                                float surplus = _force - currSpeed;
                                // The surplus is capped at currSpeed, so the bounce is never
                                // stronger than the knight's own speed.
                                if (surplus > currSpeed)
                                {
                                    surplus = currSpeed;
                                }

                                int _direction = Knight.transform.position.x > target.transform.position.x ? 1 : -1;
                                Knight.HitData.force = Knight.Weight * surplus * 0.03f * _direction;
                                Knight.StopSmokeParticle();
                                Knight.ChangeStatus(KnightStates.GotHit);
                            }
                            else
                            {
                                currSpeed -= _force;
                                if (currSpeed < minSpeed)
                                {
                                    currState = KnightChargeStates.Stop;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 冲锋结束状态
    /// </summary>
    public class ChargeOverStatus : KnightStatus
    {
        public ChargeOverStatus(Knight knight) : base(knight, KnightStates.ChargeOver)
        {
        }

        public override void Enter(object param)
        {
            // Passes straight through to Breath on entry.
            Knight.ChangeStatus(KnightStates.Breath);
        }
    }

    /// <summary>
    /// 死亡状态
    /// </summary>
    public class DeadStatus : KnightStatus
    {
        bool isEntered;
        bool isGrounded;
        bool isCreateGold;
        Vector3 velocity;
        public DeadStatus(Knight knight) : base(knight, KnightStates.Dead)
        {
        }

        public override void Enter(object param)
        {
            // 尸体再被击中时不重新进入
            if (isEntered)
                return;
            isEntered = true;

            Knight.StopSmokeParticle();
            Knight.SkeletonAnimation.AnimationState.SetAnimation(0, Knight.m_Dead, false);
            // Radian 0 means HitData held no angle: a positive force launches at 45° (up and
            // right), otherwise at 135°. The strength is twice the GotHit value, and y is taken as
            // absolute so the body always rises first: 45° with force 10 gives roughly (7.07,
            // 7.07).
            float radian = Knight.HitData.radian == 0 ? (Knight.HitData.force > 0 ? Mathf.PI / 4 : Mathf.PI * 3 / 4) : Knight.HitData.radian;
            float force = Mathf.Abs(Knight.GetHitForce(Knight.HitData.force) * Cfg.GotHitValue * 2f);
            velocity = new Vector3(Mathf.Cos(radian) * force, Mathf.Abs(Mathf.Sin(radian) * force), 0);
            AudioManager.Instance.PlaySound(Knight.DeadClip);
        }

        public override void Update()
        {
            if (!isGrounded)
            {
                // Moves by the velocity plus half of this frame's gravity change, then adds the
                // full change, so the arc follows constant acceleration across the frame.
                float G = Cfg.Gravity * Time.deltaTime;
                Knight.CharacterController.Move(new Vector3(velocity.x, velocity.y + G * 0.5f, velocity.z) * Time.deltaTime);
                velocity.y += G;
                isGrounded = Knight.CharacterController.isGrounded;
            }
            else if (!isCreateGold && Knight.mSide == Side.Evil)
            {
                // After landing, an Evil knight creates its bonus once; isEntered is never
                // cleared, so this state runs only once per knight.
                isCreateGold = true;
                Knight.CreateBonus();
            }
            else
            {
                // Every later frame the body sinks along its local down axis at 1 unit per second
                // through Translate, outside the CharacterController. Player knights start sinking
                // right after landing.
                Knight.transform.Translate(Vector3.down * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// 归队状态
    /// </summary>
    public class GoBackStatus : KnightStatus
    {
        float endX;
        float speed;
        float timeScale;
        float direction;
        public GoBackStatus(Knight knight) : base(knight, KnightStates.GoBack)
        {
        }

        /// <summary>
        /// The target x is the camera x minus a random offset from ActorGroup. direction is -1 when
        /// the knight is already right of the target, and the skeleton is flipped to face that way.
        /// With camera x 20 and offset 5 the target is 15, so a knight at 10 walks right.
        /// </summary>
        public override void Enter(object param)
        {
            Knight.SkeletonAnimation.AnimationState.SetAnimation(0, Knight.m_Walk, true);
            timeScale = Knight.GetActionTimeScale(1.5f);
            speed = Knight.Speed;
            endX = Knight.ActorGroup.GetRandomPointX();
            direction = Knight.transform.position.x > Knight.GetCameraPosition.x - endX ? -1 : 1;
            Knight.SkeletonAnimation.Skeleton.ScaleX = direction;
        }

        public override void Update()
        {
            base.Update();
            // Speed grows by 0.2 per frame up to MaxSpeed, and the walk animation speeds up in
            // proportion to speed / Knight.Speed.
            speed = Mathf.Min(speed + 0.2f, Knight.MaxSpeed);
            Knight.SkeletonAnimation.timeScale = timeScale * (speed / Knight.Speed);

            MovePos = new Vector3(direction, 0, 0);
            CorrectPosition();
            Knight.CharacterController.Move(MovePos * speed * Time.deltaTime);

            // Passing the target while heading right resumes Walk; passing it while heading left
            // goes to Idle, which reroutes on the next frame.
            if (direction == 1 && Knight.transform.position.x > Knight.GetCameraPosition.x - endX)
            {
                Knight.ChangeStatus(KnightStates.Walk);
            }
            else if (direction == -1 && Knight.transform.position.x < Knight.GetCameraPosition.x - endX)
            {
                Knight.ChangeStatus(KnightStates.Idle);
            }
        }
    }

    /// <summary>
    /// 行走状态
    /// </summary>
    public class WalkStatus : KnightStatus
    {
        public WalkStatus(Knight knight) : base(knight, KnightStates.Walk)
        {
        }

        public override void Enter(object param)
        {
            Knight.SkeletonAnimation.AnimationState.SetAnimation(0, Knight.m_Walk, true);
            // The facing set here is what Update reads back as the x direction of travel.
            Knight.SkeletonAnimation.Skeleton.ScaleX = Knight.Side == Side.Player ? 1 : -1;
        }

        public override void Update()
        {
            if (Knight.IsGameOver)
                return;

            base.Update();
            // A Player knight that IsFallBehind reports as behind stands still and does not
            // engage.
            if (Knight.Side == Side.Player && Knight.IsFallBehind(true))
                return;

            // z drifts toward the knight's lane PointZ at up to Speed per second: PointZ 3 and z
            // 2.5 give 0.5.
            MovePos = new Vector3(Knight.SkeletonAnimation.Skeleton.ScaleX, 0, Mathf.Clamp(Knight.PointZ - Knight.transform.position.z, -1f, 1f));
            CorrectPosition();
            Knight.CharacterController.Move(MovePos * Knight.Speed * Time.deltaTime);

            // 技能时间到了且有目标则蓄力冲锋
            Knight.Engage();
        }
    }

    /// <summary>
    /// 被撞飞状态
    /// </summary>
    public class GotHitStatus : KnightStatus
    {
        bool isGrounded;
        Vector3 velocity;
        public GotHitStatus(Knight knight) : base(knight, KnightStates.GotHit)
        {
        }

        public override void Enter(object param)
        {
            // A knight already at zero HP goes to Dead instead of bouncing.
            if (Knight.CurrentHp <= 0)
            {
                Knight.ChangeStatus(KnightStates.Dead);
                return;
            }

            Knight.SkeletonAnimation.AnimationState.SetAnimation(0, Knight.m_Idle, false);
            // Same launch as DeadStatus at half the strength. isGrounded is reset on every entry,
            // so each hit gets a full arc that ends in Walk on landing.
            float radian = Knight.HitData.radian == 0 ? (Knight.HitData.force > 0 ? Mathf.PI / 4 : Mathf.PI * 3 / 4) : Knight.HitData.radian;
            float force = Mathf.Abs(Knight.GetHitForce(Knight.HitData.force) * Cfg.GotHitValue);
            velocity = new Vector3(Mathf.Cos(radian) * force, Mathf.Abs(Mathf.Sin(radian)) * force, 0);
            isGrounded = false;
        }

        public override void Update()
        {
            if (!isGrounded)
            {
                float G = Cfg.Gravity * Time.deltaTime;
                Knight.CharacterController.Move(new Vector3(velocity.x, velocity.y + G * 0.5f, velocity.z) * Time.deltaTime);
                velocity.y += G;
                isGrounded = Knight.CharacterController.isGrounded;
            }
            else
            {
                Knight.ChangeStatus(KnightStates.Walk);
            }
        }
    }

    /// <summary>
    /// 喘气状态
    /// </summary>
    public class BreathStatus : KnightStatus
    {
        float timeOut;
        public BreathStatus(Knight knight) : base(knight, KnightStates.Breath)
        {
        }

        public override void Enter(object param)
        {
            Knight.StopSmokeParticle();
            Knight.SkeletonAnimation.AnimationState.SetAnimation(0, Knight.m_Idle, true);
            // The rest time comes from Knight.GetRangeWaitTime and is counted from entry.
            timeOut = Time.time + Knight.GetRangeWaitTime();
        }

        public override void Update()
        {
            base.Update();
            // A Player knight that is behind keeps waiting here even after timeOut has passed.
            if (Knight.Side == Side.Player && Knight.IsFallBehind(true))
                return;

            if (Time.time >= timeOut)
                Knight.ChangeStatus(KnightStates.Walk);
        }
    }
}
