/*
 * A pooled arrow driven by three nested state objects. Initialize sets up the renderer and the
 * states on first use; Reuse reactivates the object with new damage, force and velocity; and
 * Update forwards each frame to the current state. While Shooting, the arrow integrates gravity,
 * turns along its path and checks, in order, the stage's plane (for Evil owners), the opposing
 * side's list, neutrals and ground. The first hit applies damage and switches to Hitting. Hitting
 * waits ArrowHideDelayTime of real time, then Unused deactivates the object and clears IsUsing.
 * Initialize must run before Reuse or Update, since only it creates the states.
 */
using DG.Tweening;
using System;
using UnityEngine;

/// <summary>
/// 箭矢.
/// </summary>
public class Arrow : MonoBehaviour
{
    /// <summary>
    /// 箭矢状态.
    /// </summary>
    public enum ArrowStates
    {
        Shooting, // 射击中
        Hitting, // 已命中
        Unused, // 未使用
    }

    #region 内部类

    /// <summary>
    /// 状态父类
    /// </summary>
    private class ArrowStatus
    {
        private Arrow arrow;
        private ArrowStates states;

        /// <summary>
        /// Each state keeps a back reference to its arrow and works on the arrow's private fields
        /// through it.
        /// </summary>
        public ArrowStatus(Arrow _arrow, ArrowStates _states)
        {
            arrow = _arrow;
            states = _states;
        }

        public Arrow Arrow
        {
            get { return arrow; }
        }

        public ArrowStates States
        {
            get { return states; }
        }

        /// <summary>
        /// The base Enter and Update do nothing, so each state overrides only what it needs.
        /// </summary>
        public virtual void Enter(System.Object param)
        {
        }

        public virtual void Update()
        {
        }
    }

    /// <summary>
    /// 飞向目标-状态
    /// </summary>
    private class ShootStatus : ArrowStatus
    {
        public ShootStatus(Arrow _arrow) :
            base(_arrow, ArrowStates.Shooting)
        {
        }

        /// <summary>
        /// Entering flight clears any mask interaction left from an earlier hit.
        /// </summary>
        public override void Enter(object param)
        {
            // 取消遮罩交互
            Arrow.spriteRenderer.maskInteraction = SpriteMaskInteraction.None;

            // m_Trail is optional; it emits only when assigned.
            if(Arrow.m_Trail != null)
            {
                Arrow.m_Trail.emitting = true;
            }
        }

        /// <summary>
        /// One flight step: the mid-step velocity times deltaTime gives v·t + ½·a·t². With
        /// velocity.y 60, t 0.02 and gravity G, the y step is 1.2 + 0.0002·G.
        /// </summary>
        public override void Update()
        {
            // 计算加速度
            float accelerationY = Cfg.Gravity * Time.deltaTime;

            // 求当前速度 v = vo + at
            Vector3 velocity = new Vector3(
                Arrow.velocity.x,
                Arrow.velocity.y + accelerationY * 0.5f, 
                Arrow.velocity.z);

            // 上面计算出来的速度是按每帧进行计算的，为了使速度值符合单位时间，将时间引入即可
            Vector3 moveStep = velocity * Time.deltaTime;

            // 求下一帧开始运动时所处的三维坐标 x = x0 + vot + 1/2 * a * (t * t)
            Vector3 startPoint = Arrow.transform.position;
            Vector3 endPoint = startPoint + moveStep;

            // Atan2 of the step gives the heading in radians; a step of (1, 1) becomes 45 degrees,
            // so the sprite points along its path.
            float rotation_z = Mathf.Atan2(moveStep.y, moveStep.x);
            float angle = rotation_z * (180 / Mathf.PI);

            Arrow.transform.eulerAngles = new Vector3(0f, 0f, angle);

            bool isHitShield = false;

            // Only arrows with an Evil-side owner test the stage's plane, and this test comes
            // before any actor.
            if(Arrow.owner.Side == Side.Evil)
            {
                Plane plane = Arrow.owner.StageManager.Plane;
                // IsCollided fills isHitShield through ref.
                if(plane.IsCollided(startPoint, endPoint, ref isHitShield))
                {
                    // A plane hit always plays the actor clip, even on shield contact.
                    AudioManager.Instance.PlaySound(Arrow.m_GotActor);

                    Arrow.owner.StageManager.ObjectPool.CreateArrowHit(endPoint);

                    // Parented under the plane's SpriteMask and set to local z -1, the arrow moves
                    // with the plane from now on.
                    Arrow.transform.parent = plane.SpriteMask;

                    Arrow.transform.localPosition = new Vector3(Arrow.transform.localPosition.x,
                        Arrow.transform.localPosition.y,
                        -1);

                    // When the arrow's m_isShootShield is false, shield contact is treated as a
                    // body hit.
                    isHitShield = Arrow.IsShootShield ? isHitShield : false;

                    plane.ApplyArrowDamage((uint)Arrow.damage, Arrow.force, startPoint, endPoint, Arrow.transform, isHitShield);

                    // Passing true marks a real hit: HitStatus then draws the sprite outside the
                    // mask and starts the hide timer.
                    Arrow.ChangeStatus(ArrowStates.Hitting, true);

                    Arrow.spriteRenderer.sortingOrder = 1;

                    return;
                }
            }

            // Player-owned arrows test the stage's enemies; any other owner tests the actor
            // group's list.
            System.Collections.Generic.List<AttackableObject> list = Arrow.owner.Side == Side.Player ? Arrow.stageManager.Enemies : Arrow.stageManager.ActorGroupManager.GetActorList();

            // Targets are tried in list order and only the first collision counts, so one arrow
            // damages at most one target per flight.
            for (int i = 0; i < list.Count; ++i)
            {
                AttackableObject target = list[i];

                if(target.dead)
                {
                    continue;
                }

                // Reset for each target so an earlier target's result does not carry over.
                isHitShield = false;
                // 判断下一帧是否和Actor碰撞
                if (target.IsCollided(startPoint, endPoint, ref isHitShield))                                        
                {
                    Arrow.owner.StageManager.ObjectPool.CreateArrowHit(endPoint);

                    target.PushArrow(Arrow);

                    isHitShield = Arrow.IsShootShield ? isHitShield : false;

                    if (isHitShield)
                    {
                        AudioManager.Instance.PlaySound(Arrow.m_GotShield);
                    }
                    else
                    {
                        AudioManager.Instance.PlaySound(Arrow.m_GotActor);
                    }

                    target.ApplyArrowDamage((uint)Arrow.damage,
                        Arrow.force,
                        startPoint, 
                        endPoint,
                        Arrow.transform,
                        isHitShield);

                    // Actor and neutral hits use sorting order -1, the plane hit uses 1, and
                    // ground hits use 0.
                    Arrow.ChangeStatus(ArrowStates.Hitting, true);

                    // 设置到Actor前面
                    Arrow.spriteRenderer.sortingOrder = -1;
                    
                    return;
                }
            }

            // 如果没有和Actor碰撞 判断下一帧是否和中立目标碰撞
            System.Collections.Generic.List<AttackableObject> neutrals = Arrow.stageManager.Neutrals;

            // Neutrals are tried only when neither the plane nor a side target was hit this frame,
            // and they follow the same shield and sound rules.
            for (int i = 0; i < neutrals.Count; ++i)
            {
                AttackableObject target = neutrals[i];

                if (target.dead)
                {
                    continue;
                }

                isHitShield = false;
                // 判断下一帧是否和中立目标碰撞
                if (target.IsCollided(startPoint, endPoint, ref isHitShield))
                {
                    Arrow.owner.StageManager.ObjectPool.CreateArrowHit(endPoint);

                    target.PushArrow(Arrow);

                    isHitShield = Arrow.IsShootShield ? isHitShield : false;

                    if (isHitShield)
                    {
                        AudioManager.Instance.PlaySound(Arrow.m_GotShield);
                    }
                    else
                    {
                        AudioManager.Instance.PlaySound(Arrow.m_GotActor);
                    }

                    target.ApplyArrowDamage((uint)Arrow.damage,
                        Arrow.force,
                        startPoint,
                        endPoint,
                        Arrow.transform,
                        isHitShield);

                    Arrow.ChangeStatus(ArrowStates.Hitting, true);

                    // 设置到Actor前面
                    Arrow.spriteRenderer.sortingOrder = -1;

                    return;
                }
            }

            // Ground is checked last, so an actor or neutral on this frame's path is hit before
            // the ground behind it.
            RaycastHit hitInfo;
            // 判断下一帧是否与地面碰撞
            if (Arrow.IsGrounded(startPoint, endPoint, out hitInfo))
            {
                Arrow.ChangeStatus(ArrowStates.Hitting, true);

                // 设置到Actor后面
                Arrow.spriteRenderer.sortingOrder = 0;

                return;
            }

            // 设置下一帧的位置
            Arrow.transform.position = endPoint;

            // 更新箭矢的速度（用于计算下一帧的速度）
            Arrow.velocity = new Vector3(Arrow.velocity.x,
                Arrow.velocity.y + accelerationY,
                Arrow.velocity.z);

            // 如果飞掉到Y低于-200，则消失
            if(Arrow.transform.position.y < -200)
            {
                // Without a param, HitStatus leaves timeOut as it was (0 for an arrow that never
                // hit), so the hide check measures from that earlier time.
                Arrow.ChangeStatus(ArrowStates.Hitting);
                return;
            }
        }
    }

    /// <summary>
    /// 命中-状态
    /// </summary>
    private class HitStatus : ArrowStatus
    {
        /// <summary>
        /// Real-time moment of the hit. Because it is compared using realtimeSinceStartup, the hide
        /// delay ignores Time.timeScale.
        /// </summary>
        private float timeOut;
        public HitStatus(Arrow _arrow) :
            base(_arrow, ArrowStates.Hitting)
        {
        }

        public override void Enter(object param)
        {
            // In the shown code, param is non-null only for real hits from ShootStatus.
            if(param != null)
            {
                // The sprite is now drawn only outside sprite masks, such as the plane's
                // SpriteMask it may be parented under.
                Arrow.spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;

                timeOut = Time.realtimeSinceStartup;
            }

            if(Arrow.m_Trail != null)
            {
                Arrow.m_Trail.emitting = false;
            }
        }

        public override void Update()
        {
            if(Time.realtimeSinceStartup - timeOut > Cfg.ArrowHideDelayTime)
            {
                Arrow.ChangeStatus(ArrowStates.Unused);
            }
        }
    }
    /// <summary>
    /// 未使用-状态
    /// </summary>
    private class UnusedStatus : ArrowStatus
    {
        public UnusedStatus(Arrow _arrow)
            : base(_arrow, ArrowStates.Unused)
        {
        }

        /// <summary>
        /// Returning to the pool: IsUsing turns false, and the arrow is detached from any parent,
        /// deactivated and has its mask interaction cleared.
        /// </summary>
        public override void Enter(object param)
        {
            Arrow.isUsing = false;

            // 取消遮罩
            Arrow.transform.parent = null;

            Arrow.gameObject.SetActive(false);

            // 取消遮罩交互
            Arrow.spriteRenderer.maskInteraction = SpriteMaskInteraction.None;
        }

        public override void Update()
        {
        }
    }

    #endregion

    // 碰撞图层
    [SerializeField]
    private LayerMask m_LayerMask;
    /// <summary>
    /// 箭矢拖尾
    /// </summary>
    [SerializeField]
    private TrailRenderer m_Trail;

    #region 属性和字段 - 音效

    /// <summary>
    /// Both clips are played by ShootStatus on hits; the shield clip plays only when the shield
    /// flag survives the IsShootShield check.
    /// </summary>
    [Header("音效")]
    [SerializeField]
    private AudioClip m_GotShield; // 击中盾牌的音效 
    [SerializeField]
    private AudioClip m_GotActor; // 击中角色的音效

    #endregion

    /// <summary>
    /// stageManager is set only in Initialize and kept across Reuse, while owner is replaced each
    /// time.
    /// </summary>
    private StageManager stageManager;
    private Actor owner;
    /// <summary>
    /// Fetched with GetComponent in Initialize, so the GameObject needs a SpriteRenderer.
    /// </summary>
    private SpriteRenderer spriteRenderer;

    /// <summary>
    /// 是否射击到护盾
    /// </summary>
    [SerializeField]
    private bool m_isShootShield = true;

    /// <summary>
    /// 当前状态
    /// </summary>
    private ArrowStatus currStatus;

    /// <summary>
    /// 飞箭状态
    /// </summary>
    private ShootStatus shootStatus;
    /// <summary>
    /// 命中状态
    /// </summary>
    private HitStatus hitStatus;
    /// <summary>
    /// 未使用状态
    /// </summary>
    private UnusedStatus unusedStatus;

    /// <summary>
    /// 是否使用中
    /// </summary>
    private bool isUsing = true;
    /// <summary>
    /// 伤害值
    /// </summary>
    private float damage = 1;
    /// <summary>
    /// 攻击力
    /// </summary>
    private float force = 1;
    /// <summary>
    /// Velocity per second; ShootStatus adds gravity to y each frame and leaves x and z unchanged.
    /// </summary>
    private Vector3 velocity = Vector3.zero;

    public bool IsUsing { get { return isUsing; } }
    /// <summary>
    /// Throws if read before Initialize, because currStatus is still null.
    /// </summary>
    public ArrowStates States { get { return currStatus.States; } }
    public bool IsShootShield { get { return m_isShootShield; } }

    /// <summary>
    /// First-time setup: besides the values Reuse also sets, it stores the stage manager, looks up
    /// the SpriteRenderer and builds the three state objects, then enters Shooting.
    /// </summary>
    public void Initialize(float _damage, float _force, Vector3 _position, Vector3 _velocity, StageManager _stageManager, Actor _owner)
    {
        velocity = _velocity;

        transform.position = _position;

        stageManager = _stageManager;

        owner = _owner;

        damage = _damage;

        force = _force;

        spriteRenderer = GetComponent<SpriteRenderer>();

        shootStatus = new ShootStatus(this);
        hitStatus = new HitStatus(this);
        unusedStatus = new UnusedStatus(this);

        ChangeStatus(ArrowStates.Shooting);
    }

    /// <summary>
    /// Reactivates a pooled arrow. The GameObject is switched on before entering Shooting, and the
    /// stage manager and state objects from Initialize are reused.
    /// </summary>
    public void Reuse(float _damage, float _force, Vector3 _position, Vector3 _velocity, Actor _owner)
    {
        gameObject.SetActive(true);
        isUsing = true;

        velocity = _velocity;

        transform.position = _position; 
        
        owner = _owner;

        damage = _damage;

        force = _force;
        
        ChangeStatus(ArrowStates.Shooting);
    }

    /// <summary>
    /// Unity does not call Update on an inactive object, so nothing runs while the arrow is Unused.
    /// </summary>
    void Update()
    {
        currStatus.Update();
    }

    /// <summary>
    /// Swaps the current state and always calls its Enter, even when the state is unchanged; a
    /// value outside the switch keeps the current state and enters it again.
    /// </summary>
    public void ChangeStatus(ArrowStates states, System.Object param = null)
    {
        switch (states)
        {
            case ArrowStates.Shooting:
                currStatus = shootStatus;
                break;
            case ArrowStates.Hitting:
                currStatus = hitStatus;
                break;
            case ArrowStates.Unused:
                currStatus = unusedStatus;
                break;
        }

        currStatus.Enter(param);
    }

	/// <summary>
	/// 是否已经碰到地面了.
	/// <para>这里计算是根据两点来判断是否碰撞，如射击的角度比较大，前一帧在地面上方，而下一帧在地面下方，此时箭矢会穿透地面.</para>
	/// </summary>
	/// <returns>The grounded.</returns>
	private bool IsGrounded(Vector3 startPoint, Vector3 endPoint, out RaycastHit hitInfo)
    {
        // The ray runs from start toward end, only as long as this frame's step, against
        // m_LayerMask. Ground lying between two frame positions is therefore still caught on steep
        // shots.
        Vector3 direction = endPoint - startPoint;

        return Physics.Raycast(startPoint, direction.normalized, out hitInfo, direction.magnitude, m_LayerMask);
    }

	/// <summary>
	/// 隐藏箭矢.
	/// </summary>
	public void Hide()
    {
        // Forces Unused from any state, skipping the hit delay.
        ChangeStatus(ArrowStates.Unused); 
    }
}
