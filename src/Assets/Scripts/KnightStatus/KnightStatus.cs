using System.Collections.Generic;
using UnityEngine;

namespace KnightStatus
{
    public class KnightStatus
    {
        protected Knight Knight;
        
        public KnightStates States;

        protected Vector3 MovePos;

        public KnightStatus(Knight knight, KnightStates states)
        {
            this.Knight = knight;
            this.States = states;
        }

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
        bool isGrounded;
        Vector3 MoveVector = Vector3.zero;
        public CreateStatus(Knight knight) : base(knight, KnightStates.Create)
        {
        }

        public override void Enter(object param)
        {
            Knight.SkeletonAnimation.AnimationState.SetAnimation(0, Knight.m_Idle, false);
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

        public override void Update()
        {
            if (Knight.IsGameOver)
                return;

            base.Update();
            if (this.Knight.Side == Side.Good)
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

        public override void Enter(object param)
        {
            Knight.SkeletonAnimation.AnimationState.SetAnimation(0, Knight.m_Ready, false);
        }
    }

    public enum KnightChargeStates
    {
        Acc,
        Run,
        Brake,
        Stop
    }
    public class ChargeStatus : KnightStatus
    {
        public ChargeStatus(Knight knight) : base(knight, KnightStates.Charge)
        {
            MovePos = Knight.Side == Side.Good ? Vector3.right : Vector3.left;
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
        float chargeForceRate = 0.006f;

        /// <summary>
        /// 进入状态
        /// </summary>
        public override void Enter(object param)
        {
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
            if (Knight.dead)
            {
                Knight.StopSmokeParticle();
                Knight.ChangeStatus(KnightStates.Dead);
                return;
            }

            base.Update();

            #region StateMachine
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

                float timeScale = currSpeed / maxSpeed;
                if (timeScale > 0.5)
                {
                    Knight.SkeletonAnimation.timeScale = timeScale;
                }

                Vector3 oldPos = Knight.transform.position;

                Knight.CharacterController.Move(MovePos * currSpeed * Time.deltaTime);

                Vector3 newPos = Knight.transform.position;

                List<AttackableObject> targetList = Knight.Side == Side.Good ? Knight.StageManager.Enemies : Knight.StageManager.ActorGroupManager.GetActorList();

                // 攻击检测
                for (int i = 0; i < targetList.Count; i++)
                {
                    Actor target = targetList[i] as Actor;
                    if (target.dead)
                    {
                        continue;
                    }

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

                            forceSize *= (1f + Knight.AdditionalForceRate);

                            forceSize = Knight.transform.position.x > target.transform.position.x ? -forceSize : forceSize;

                            float atkResult = Knight.AtkValue * Mathf.Abs(forceSize);

                            atkResult = Mathf.Round(atkResult * UnityEngine.Random.Range(0.8f, 1.2f));

                            target.ApplyDamage((uint)atkResult, Knight, forceSize);

                            Knight.StageManager.ObjectPool.CreateCollisionEffect(newPos, Knight.Side == Side.Good ? 0 : 180);

                            AudioManager.Instance.PlaySound(Knight.AtkHitClip);

                            if (Knight.dead)
                            {
                                Knight.StopSmokeParticle();
                                Knight.ChangeStatus(KnightStates.Dead);
                            }

                            float _force = target.Weight / 2f;
                            if (currSpeed < _force)
                            {
                                float surplus = _force - currSpeed;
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
}
