/*
 * Runs a bomb dropped from a plane. Initialize builds three state objects and fires the bomb, and
 * Shoot gives it the plane's orientation times the combined speeds. In flight it falls under
 * gravity with a fall sound and tests this frame's path against live enemies, then neutrals, then
 * the ground. A hit calls one of two Explode overloads, which damage every live enemy and neutral
 * within m_Range of the hit point on both x and y. The explosion state then hides the sprite,
 * plays the particles and sound, and deactivates the bomb once the particles finish.
 */
using UnityEngine;

public class PlaneBullet : PlaneShootObject
{
    [SerializeField, Header("爆炸范围, 只考虑 x 轴上的距离")]
    private float m_Range;

    [SerializeField, Header("初始速度")]
    private float m_Speed;

    [SerializeField, Header("伤害值")]
    private float m_Damage;

    [SerializeField, Header("力量值")]
    private float m_Force;

    [SerializeField, Header("重量")]
    private float m_Weight;


    [SerializeField]
    private LayerMask m_LayerMask;

    [SerializeField]
    private ParticleSystem m_Explosion;

    [SerializeField]
    private TrailRenderer m_Trail;

    [SerializeField]
    private AudioClip m_FallClip;

    [SerializeField]
    private AudioClip m_ExplodeClip;

    // 图片的 Renderer, 用于隐藏和显示.
    SpriteRenderer spriteRenderer;

    //===============各个状态===============
    // 飞行
    private ShootingStatus shootingStatus;
    // 爆炸.
    private ExplodeStatus explodeStatus;
    // 无效.
    private UnusedStatus unusedStatus;

    Vector3 velocity = Vector3.right;

    // 设置和获取.
    public Vector3 Velocity
    {
        get { return velocity; }
        // The setter lets the flight state store each frame's end velocity.
        set { velocity = value; }
    }

    //==============以下是状态机===================

    // 初始化.
    public override void Initialize(Vector3 point, Plane _plane)
    {
        owner = _plane;

        // 获得组件.
        spriteRenderer = GetComponent<SpriteRenderer>();

        // The state objects exist only after this, so Initialize must precede Shoot or
        // ChangeStatus. They hold a reference back to this bomb and are reused on every later
        // shot.
        shootingStatus = new ShootingStatus(this);
        explodeStatus = new ExplodeStatus(this);
        unusedStatus = new UnusedStatus(this);

        Shoot(point);
    }

    /// <summary>
    /// The velocity is the plane's Oriention vector scaled by the plane's speed plus m_Speed. For
    /// example, (1, 0, 0) with speeds 8 and 4 gives (12, 0, 0).
    /// </summary>
    public override void Shoot(Vector3 point)
    {
        // 计算速度.
        velocity = owner.Oriention * (owner.Speed + m_Speed);

        // 赋值.
        transform.position = point;
        // Clears any rotation the bomb carries before it flies again.
        transform.rotation = Quaternion.identity;

        // 切换到飞行状态.
        ChangeStatus(PlaneShootObjectStates.Shooting);
    }

    private void Update()
    {
        // 状态机更新.
        currStatus.Update();
    }

    /// <summary>
    /// Sets the current state before calling its Enter with param, so a nested switch from Enter
    /// leaves the newer state current. An unhandled value returns without entering anything.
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
    /// The ray runs only along this frame's segment, with length equal to its distance, so only
    /// layers in m_LayerMask crossed on the way count.
    /// </summary>
    private bool IsGrounded(Vector3 startPoint, Vector3 endPoint, out RaycastHit hitInfo)
    {
        Vector3 dir = endPoint - startPoint;
        return Physics.Raycast(startPoint, dir.normalized, out hitInfo, dir.magnitude, m_LayerMask);
    }

    // 爆炸逻辑.
    public void Explode(AttackableObject obj, Vector3 hitPoint)
    {
        // 计算范围内的怪物.
        var enemies = owner.StageManager.Enemies;
        // The area test is a square, not a circle: both |dx| and |dy| must be at most m_Range.
        // With m_Range 3, a target 2 away on x and 4 away on y is skipped. Both loops skip the
        // object that was hit, so it is damaged exactly once, at the end.
        for (int i = 0; i < enemies.Count; i++)
        {
            AttackableObject enemy = enemies[i];
            if (enemy.dead || enemy == obj)
            {
                continue;
            }

            // 计算差值.
            if (Mathf.Abs(enemy.transform.position.x - hitPoint.x) <= m_Range)
            {
                if (Mathf.Abs(enemy.transform.position.y - hitPoint.y) <= m_Range)
                {
                    // Each target rolls its own damage: m_Damage times a random rate, rounded, so
                    // 50 at a rate of 0.9 gives 45.
                    enemy.ExplodeDamage((uint)Mathf.Round(m_Damage * Random.Range(Cfg.RandomAttackMinRate, Cfg.RandomAttackMaxRate)), m_Force, hitPoint);
                }
            }
        }

        var neutrals = owner.StageManager.Neutrals;
        for (int i = 0; i < neutrals.Count; i++)
        {
            AttackableObject neutral = neutrals[i];
            if (neutral.dead || neutral == obj)
            {
                continue;
            }

            // 计算差值.
            if (Mathf.Abs(neutral.transform.position.x - hitPoint.x) <= m_Range)
            {
                if (Mathf.Abs(neutral.transform.position.y - hitPoint.y) <= m_Range)
                {
                    neutral.ExplodeDamage((uint)Mathf.Round(m_Damage * Random.Range(Cfg.RandomAttackMinRate, Cfg.RandomAttackMaxRate)), m_Force, hitPoint);
                }
            }
        }

        // The object that was hit always takes damage here, however far its position is from
        // hitPoint.
        obj.ExplodeDamage((uint)Mathf.Round(m_Damage * Random.Range(Cfg.RandomAttackMinRate, Cfg.RandomAttackMaxRate)), m_Force, hitPoint);

        // The state switches only after all damage is dealt, so the explosion effects start
        // afterwards.
        ChangeStatus(PlaneShootObjectStates.Explode);
    }

    // 空投炸弹.
    public void Explode(Vector3 hitPoint)
    {
        // 计算范围内的怪物.
        var enemies = owner.StageManager.Enemies;
        // Uses the same square test as the overload above, but no object is excluded or given a
        // guaranteed hit.
        for (int i = 0; i < enemies.Count; i++)
        {
            AttackableObject enemy = enemies[i];
            if (enemy.dead)
            {
                continue;
            }

            // 计算差值.
            if (Mathf.Abs(enemy.transform.position.x - hitPoint.x) <= m_Range)
            {
                if (Mathf.Abs(enemy.transform.position.y - hitPoint.y) <= m_Range)
                {
                    enemy.ExplodeDamage((uint)Mathf.Round(m_Damage * Random.Range(Cfg.RandomAttackMinRate, Cfg.RandomAttackMaxRate)), m_Force, hitPoint);
                }
            }
        }

        var neutrals = owner.StageManager.Neutrals;
        for (int i = 0; i < neutrals.Count; i++)
        {
            AttackableObject neutral = neutrals[i];
            if (neutral.dead)
            {
                continue;
            }

            // 计算差值.
            if (Mathf.Abs(neutral.transform.position.x - hitPoint.x) <= m_Range)
            {
                if (Mathf.Abs(neutral.transform.position.y - hitPoint.y) <= m_Range)
                {
                    neutral.ExplodeDamage((uint)Mathf.Round(m_Damage * Random.Range(Cfg.RandomAttackMinRate, Cfg.RandomAttackMaxRate)), m_Force, hitPoint);
                }
            }
        }

        ChangeStatus(PlaneShootObjectStates.Explode);
    }

    //==============以下是各个状态的状态===========

    // 炸弹状态
    private class PlaneBulletStatus : PlaneShootObjectStatus
    {
        private PlaneBullet planeBullet;
        public PlaneBulletStatus(PlaneBullet _planeBullet, PlaneShootObjectStates _states)
            : base(_states)
        {
            planeBullet = _planeBullet;
        }

        public PlaneBullet PlaneBullet
        {
            get { return planeBullet; }
        }
    }

    // 飞行状态.
    private class ShootingStatus : PlaneBulletStatus
    {
        /// <summary>
        /// Holds the handle returned for the fall sound, so every impact path can stop that sound.
        /// </summary>
        private uint soundId;
        public ShootingStatus(PlaneBullet _planeBullet)
            : base(_planeBullet, PlaneShootObjectStates.Shooting)
        { }

        public override void Enter(object param)
        {
            // 激活炸弹.
            PlaneBullet.gameObject.SetActive(true);

            // The sprite and trail come back on, because the explosion state turned them off on
            // the previous shot.
            PlaneBullet.spriteRenderer.enabled = true;

            PlaneBullet.m_Trail.emitting = true;

            // 播放炸弹的飞行声音.
            soundId = AudioManager.Instance.PlaySound(PlaneBullet.m_FallClip, 1.0f);
        }

        public override void Update()
        {
            // Uses the midpoint velocity: the position moves by the average of this frame's start
            // and end vertical speeds, and the end speed is stored only if nothing is hit.
            float downVelocity = Cfg.Gravity * Time.deltaTime;
            Vector3 lastVelocity = PlaneBullet.Velocity;
            Vector3 medianVelocity = new Vector3(lastVelocity.x, lastVelocity.y + downVelocity * 0.5f, lastVelocity.z);

            // 移动位置.
            Vector3 deltaPos = medianVelocity * Time.deltaTime;
            Vector3 curPos = PlaneBullet.transform.position;
            Vector3 nextPos = new Vector3(curPos.x + deltaPos.x, curPos.y + deltaPos.y, curPos.z);

            //=============计算碰撞
            var enemies = PlaneBullet.owner.StageManager.Enemies;
            // Enemies come first, then neutrals, then the ground. The first hit returns, so the
            // bomb explodes once per flight, centred on curPos, the start of this frame's step.
            for (int i = 0; i < enemies.Count; i++)
            {
                AttackableObject enemy = enemies[i];
                if (enemy.dead)
                {
                    continue;
                }

                if (enemy.IsCollided(curPos, nextPos))
                {
                    // 停止飞行声音.
                    AudioManager.Instance.StopSound(soundId);

                    // 爆炸.
                    PlaneBullet.Explode(enemy, curPos);
                    return;
                }
            }

            var neutrals = PlaneBullet.owner.StageManager.Neutrals;
            for (int i = 0; i < neutrals.Count; i++)
            {
                AttackableObject neutral = neutrals[i];
                // Every live neutral is a possible target here, with no filtering by type.
                if (neutral.dead)
                {
                    continue;
                }

                if (neutral.IsCollided(curPos, nextPos))
                {
                    // 停止飞行声音.
                    AudioManager.Instance.StopSound(soundId);
                    
                    // 爆炸.
                    PlaneBullet.Explode(neutral, curPos);
                    return;
                }
            }

            // 检测与地面碰撞.
            RaycastHit hitInfo;
            // On a ground hit the bomb stops the fall sound and explodes centred on nextPos, the
            // end of this frame's step, without moving.
            if (PlaneBullet.IsGrounded(curPos, nextPos, out hitInfo))
            {
                AudioManager.Instance.StopSound(soundId);

                PlaneBullet.Explode(nextPos);
            }
            else
            {
                // With no hit, the bomb moves and stores the end-of-frame velocity.
                PlaneBullet.transform.position = nextPos;
                PlaneBullet.Velocity = new Vector3(lastVelocity.x, lastVelocity.y + downVelocity, lastVelocity.z);
            }
        }
    }

    // 爆炸状态.
    private class ExplodeStatus : PlaneBulletStatus
    {
        public ExplodeStatus(PlaneBullet _planeBullet)
            : base(_planeBullet, PlaneShootObjectStates.Explode)
        { }

        /// <summary>
        /// This runs from inside Explode, after all damage has been applied.
        /// </summary>
        public override void Enter(object param)
        {
            // 播放爆炸效果.
            PlaneBullet.m_Explosion.Play();

            // 让炸弹隐藏.
            PlaneBullet.spriteRenderer.enabled = false;

            PlaneBullet.m_Trail.emitting = false;

            AudioManager.Instance.PlaySound(PlaneBullet.m_ExplodeClip, 1.0f);
        }

        public override void Update()
        {
            // Polls each frame until the particle system is no longer playing, then releases the
            // bomb.
            if (!PlaneBullet.m_Explosion.isPlaying)
            {
                PlaneBullet.ChangeStatus(PlaneShootObjectStates.Unused);
            }
        }
    }

    // 无效状态.
    private class UnusedStatus : PlaneBulletStatus
    {
        public UnusedStatus(PlaneBullet planeBullet)
            : base(planeBullet, PlaneShootObjectStates.Unused)
        { }

        public override void Enter(object param)
        {
            // The bomb stays inactive until the next Shoot, whose flight state activates it again.
            PlaneBullet.gameObject.SetActive(false);
        }

        public override void Update()
        {
            PlaneBullet.gameObject.SetActive(false);
        }
    }
}
