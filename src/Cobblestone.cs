/*
 * Runs a stone projectile fired from a plane. Initialize builds the three state objects and fires
 * the stone, and Shoot aims its velocity from the plane's roll angle. Each frame, Update forwards
 * to the current state. The flight state moves the stone under gravity and tests the path it
 * covers this frame against live enemies, then neutrals, then ground layers. On the first hit it
 * deals damage and passes a direction vector to the explosion state, which aims the spark from it.
 * Once the particles stop, the unused state deactivates the object.
 */
using DG.Tweening;
using UnityEngine;

public class Cobblestone : PlaneShootObject
{
    // Inspector.
    [SerializeField]
    private float m_Speed;  // 飞行速度
    [SerializeField]
    private float m_Damage; // 伤害值

    [SerializeField]
    private float m_Force;  // 力量值

    [SerializeField]
    private float m_Weight; // 重量
    [SerializeField]
    private LayerMask m_LayerMask;  // 响应碰撞的物体

    [SerializeField]
    private ParticleSystem m_Spark; // 落地清脆的火花

    [SerializeField]
    private TrailRenderer m_Trail;

    [SerializeField]
    private AudioClip m_Hit;    // 石子击中地面的声音

    SpriteRenderer spriteRenderer; // 石子的Sprite.

    //===============各个状态===============
    // 飞行
    private ShootingStatus shootingStatus;
    // 爆炸.
    private ExplodeStatus explodeStatus;
    // 无效.
    private UnusedStatus unusedStatus;

    // 计算量.
    private Vector3 velocity = Vector3.right;
    /// <summary>
    /// Read by the flight state each frame; the field behind it is written in Shoot and after each
    /// flight step that hits nothing.
    /// </summary>
    public Vector3 Velocity
    {
        get { return velocity; }
    }

    // Methods.

    //==============以下是状态机===================
    
    public override void Initialize(Vector3 point, Plane _plane)
    {
        // The plane supplies the roll angle and speed used in Shoot and, through StageManager, the
        // enemy and neutral lists the flight state checks.
        owner = _plane;

        // 获得组件.
        spriteRenderer = GetComponent<SpriteRenderer>();

        // The state objects exist only after this, so Initialize must run before Shoot or
        // ChangeStatus. Each keeps a reference back to this stone and is reused on every later
        // shot.
        shootingStatus = new ShootingStatus(this);
        explodeStatus = new ExplodeStatus(this);
        unusedStatus = new UnusedStatus(this);

        Shoot(point);
    }

    public override void Shoot(Vector3 point)
    {
		// The launch angle, in degrees, is the plane's roll plus up to 6 degrees of random spread
		// either way.
		float euler = owner.GetEulerRoll ();
		euler += Random.Range (-6f, 6f);

		float rad = euler * Mathf.Deg2Rad;
		// A unit direction from the angle, scaled by the plane's speed plus the stone's own. For
		// example, roll 30 with no spread gives (0.866, 0.5), so a plane at 10 with m_Speed 5
		// launches at about (13, 7.5).
		velocity = new Vector3 (Mathf.Cos (rad), Mathf.Sin (rad), 0) * (owner.Speed + m_Speed);

        // 赋值.
        transform.position = point;

        // 切换到飞行状态.
        ChangeStatus(PlaneShootObjectStates.Shooting);
    }

    /// <summary>
    /// Forwards to whichever state ChangeStatus last set; the states only exist once Initialize has
    /// run.
    /// </summary>
    private void Update()
    {
        // 状态机更新.
        currStatus.Update();
    }

    /// <summary>
    /// Sets the current state before calling its Enter with param, so an Enter that switches state
    /// again leaves the newer state current. A value not handled here returns without changing or
    /// entering anything.
    /// </summary>
    public void ChangeStatus(PlaneShootObjectStates states, object param = null)
    {
        switch (states)
        {
            case PlaneShootObjectStates.Shooting:
                currStatus = shootingStatus;
                break;

            case PlaneShootObjectStates.Explode:
                currStatus = explodeStatus;
                break;

            case PlaneShootObjectStates.Unused:
                currStatus = unusedStatus;
                break;

            default:
                return;
        }

        // 调用新状态的`Enter`.
        currStatus.Enter(param);
    }

    /// <summary>
    /// The ray runs only along the segment travelled this frame, with length equal to its distance,
    /// so surfaces beyond endPoint or outside m_LayerMask are not reported.
    /// </summary>
    private bool IsGrounded(Vector3 startPoint, Vector3 endPoint, out RaycastHit hitInfo)
    {
        Vector3 dir = endPoint - startPoint;
        return Physics.Raycast(startPoint, dir.normalized, out hitInfo, dir.magnitude, m_LayerMask);
    }

    //==============以下是各个状态的状态===========

    // 石子状态
    private class CobblestoneStatus : PlaneShootObjectStatus
    {
        private Cobblestone owner;
        public CobblestoneStatus(Cobblestone _owner, PlaneShootObjectStates _states)
            : base(_states)
        {
            owner = _owner;
        }

        public Cobblestone Owner
        {
            get { return owner; }
        }
    }

    // 飞行状态.
    private class ShootingStatus : CobblestoneStatus
    {
        public ShootingStatus(Cobblestone _owner)
            : base(_owner, PlaneShootObjectStates.Shooting)
        { }

        /// <summary>
        /// Every Shoot re-enters this state, so a stone that the unused state deactivated becomes
        /// active, unparented and visible again, with its trail on.
        /// </summary>
        public override void Enter(object param)
        {
            // 激活石子.
            Owner.gameObject.SetActive(true);

            Owner.transform.parent = null;

            Owner.spriteRenderer.enabled = true;

            Owner.m_Trail.emitting = true;
        }

        public override void Update()
        {
            // Gravity is integrated with the midpoint velocity, so the position advances by the
            // average of the start and end vertical speeds. If Cfg.Gravity were -10 with a 0.1 s
            // frame and vertical speed 0, the step would use -0.5, move 0.05 down, and store -1.
            float downVelocity = Cfg.Gravity * Time.deltaTime;
            Vector3 lastVelocity = Owner.Velocity;
            Vector3 medianVelocity = new Vector3(lastVelocity.x, lastVelocity.y + downVelocity * 0.5f, lastVelocity.z);

            // 移动位置.
            Vector3 deltaPos = medianVelocity * Time.deltaTime;
            Vector3 curPos = Owner.transform.position;
            Vector3 nextPos = new Vector3(curPos.x + deltaPos.x, curPos.y + deltaPos.y, curPos.z);

            //=============计算碰撞
            var enemies = Owner.owner.StageManager.Enemies;
            // Enemies are tested before neutrals, and the method returns on the first hit, so a
            // stone damages at most one target and does not move on that frame.
            for (int i = 0; i < enemies.Count; i++)
            {
                AttackableObject enemy = enemies[i];
                if (enemy.dead)
                {
                    continue;
                }

                bool isBody = false;
                // The collision test fills in isBody, which is passed on to the damage call.
                if (enemy.IsCollided(curPos, nextPos, ref isBody))
                {
                    // 造成伤害.
                    float damage = Mathf.Round(Random.Range(Cfg.RandomAttackMinRate, Cfg.RandomAttackMaxRate) * Owner.m_Damage);
                    // Damage is m_Damage times a random rate between the configured bounds,
                    // rounded and cast to uint; m_Damage 10 at a rate of 1.23 gives 12.
                    enemy.ApplyArrowDamage((uint)damage, Owner.m_Force, curPos, nextPos, Owner.transform, isBody);

                    // 变为爆炸状态.
                    Owner.ChangeStatus(PlaneShootObjectStates.Explode, medianVelocity);
                    return;
                }
            }

            var neutrals = Owner.owner.StageManager.Neutrals;
            for (int i = 0; i < neutrals.Count; i++)
            {
                AttackableObject neutral = neutrals[i];
                // The stone never hits neutrals of type EnemyGrass, and a neutral is always
                // damaged with isBody false.
                if (neutral.dead || neutral is EnemyGrass)
                {
                    continue;
                }

                if (neutral.IsCollided(curPos, nextPos))
                {
                    // 造成伤害.
                    float damage = Mathf.Round(Random.Range(Cfg.RandomAttackMinRate, Cfg.RandomAttackMaxRate) * Owner.m_Damage);
                    neutral.ApplyArrowDamage((uint)damage, Owner.m_Force, curPos, nextPos, Owner.transform, false);

                    // 变为爆炸状态.
                    Owner.ChangeStatus(PlaneShootObjectStates.Explode, medianVelocity);
                    return;
                }
            }

            // 检测与地面碰撞.
            RaycastHit hitInfo;
            // Ground is checked only when no target was hit. On contact the stone snaps to the hit
            // point and explodes with the reversed surface normal, which points into the surface.
            if (Owner.IsGrounded(curPos, nextPos, out hitInfo))
            {
                Owner.transform.position = hitInfo.point;
                Owner.ChangeStatus(PlaneShootObjectStates.Explode, -hitInfo.normal);
            }
            else
            {
                // Without a hit, the stone moves to nextPos and stores the full end-of-frame
                // velocity for the next step.
                Owner.transform.position = nextPos;
                Owner.velocity = new Vector3(lastVelocity.x, lastVelocity.y + downVelocity, lastVelocity.z);
            }
        }
    }

    // 爆炸状态.
    private class ExplodeStatus : CobblestoneStatus
    {
        public ExplodeStatus(Cobblestone _owner)
            : base(_owner, PlaneShootObjectStates.Explode)
        { }

        public override void Enter(object param)
        {
            // The sprite is hidden but the object stays active, so the spark can play out.
            AudioManager.Instance.PlaySound(Owner.m_Hit, 1.0f);

            // 让石子隐藏.
			Owner.spriteRenderer.enabled = false;

            // 爆炸效果.
            Vector3 hitNormal = (Vector3)param;

            // param must be a Vector3; a null or other type fails the cast. The vector is negated
            // and its angle from Vector2.left taken in radians. Vector2.Angle is unsigned, so the
            // sign of y chooses between the angle and 2π minus it. Direction (0, -1) gives 90
            // degrees and a start rotation of π/2, while (0, 1) gives 2π − π/2 = 3π/2.
            float angle = Vector2.Angle(Vector2.left, new Vector2(-hitNormal.x, -hitNormal.y)) * Mathf.Deg2Rad;
            var mainModule = Owner.m_Spark.main;
            if (hitNormal.y < 0)
            {
                mainModule.startRotation = angle;
            }
            else
            {
                mainModule.startRotation = 2 * Mathf.PI - angle;
            }

            Owner.m_Spark.Play();
            Owner.m_Trail.emitting = false;
        }

        public override void Update()
        {
            // Waits for the spark particle system to stop before the stone is released.
            if (Owner.m_Spark.isStopped)
            {
                Owner.ChangeStatus(PlaneShootObjectStates.Unused);
            }
        }
    }

    // 无效状态.
    private class UnusedStatus : CobblestoneStatus
    {
        public UnusedStatus(Cobblestone _owner)
            : base(_owner, PlaneShootObjectStates.Unused)
        { }

        public override void Enter(object param)
        {
            // The stone stays inactive and unparented until the next Shoot reactivates it through
            // the flight state.
            Owner.transform.parent = null;
            Owner.gameObject.SetActive(false);
        }

        public override void Update()
        {
            Owner.gameObject.SetActive(false);
        }
    }
}
