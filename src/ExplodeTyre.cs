/*
 * Drives a tyre bomb that falls straight down, rolls forward along the ground and explodes after a
 * set time. Initialize builds six state objects without entering any, so a caller then picks Shoot
 * to drop the tyre or Suspending to hold it; Start does both itself when no plane owner is set.
 * Falling and rolling share the velocity field and find the ground through CheckGround. Rolling
 * spins the sprite, damages the first enemy its swept box touches, and switches to bouncing, or
 * explodes once m_RollingTime has passed. The explosion particles then play, and the unused state
 * deactivates the object.
 */
using UnityEngine;
using DG.Tweening;

public class ExplodeTyre : PlaneShootObject
{
    // Inspector.
    [SerializeField, Header("半径")]
    private float m_Radius;
    [SerializeField, Header("滚动速度")]
    private float m_Speed;
    [SerializeField, Header("爆炸范围")]
    private float m_ExplodeRange;
    [SerializeField, Header("爆炸伤害值")]
    private float m_ExplodeDamage;
    [SerializeField, Header("冲撞伤害值")]
    private float m_CollisionDamage;
    [SerializeField, Header("力量值")]
    private float m_Force;
    [SerializeField, Header("重量")]
    private float m_Weight;
    [SerializeField, Header("弹性系数")]
    private float m_Elasticity;

    [SerializeField, Header("落地后的存活时间")]
    private float m_RollingTime;

    [SerializeField]
    private LayerMask m_LayerMask;

    [SerializeField]
    private SpriteRenderer m_SpriteRenderer;

    [SerializeField]
    private ParticleSystem m_Explosion;

    [SerializeField]
    private TrailRenderer m_Trail;

    // 图片未旋转是上方朝外，旋转180度的话是下方朝外.
    Transform spriteTransform;

    //===============各个状态===============
    // 悬挂
    private SuspendingStatus suspendingStatus;
    // 下落.
    private FallingStatus fallingStatus;
    // 滚动.
    private RollingStatus rollingStatus;
    // 弹起.
    private BouncingStatus bouncingStatus;
    // 爆炸.
    private ExplodeStatus explodeStatus;
    // 无效.
    private UnusedStatus unusedStatus;

    // 计算量.
    Vector3 velocity = Vector3.down;
    public Vector3 Velocity
    {
        get { return velocity; }
    }

    /// <summary>
    /// If a plane owner is already set, this does nothing. Otherwise the tyre initializes with a
    /// null plane at its own position and starts falling.
    /// </summary>
    private void Start()
    {
        // 调试: 未由飞机初始化时自行下落.
        if (owner != null)
            return;
        Initialize(transform.position, null);
        Shoot(transform.position);
    }

    // Methods.
    public override void Initialize(Vector3 point, Plane _plane)
    {
        owner = _plane;

        spriteTransform = m_SpriteRenderer.transform;

        // Places the trail one radius below the centre, where the tyre touches the ground.
        m_Trail.transform.localPosition = new Vector3(0f, -m_Radius, 0f);

        // The states are created here but none is entered, so Shoot or Suspending must follow
        // before Update can run a state.
        suspendingStatus = new SuspendingStatus(this);
        fallingStatus = new FallingStatus(this);
        rollingStatus = new RollingStatus(this);
        bouncingStatus = new BouncingStatus(this);
        explodeStatus = new ExplodeStatus(this);
        unusedStatus = new UnusedStatus(this);
    }

    public override void Shoot(Vector3 point)
    {
        // 开始下落.
        ChangeStatus(PlaneShootObjectStates.Falling);
    }

    /// <summary>
    /// Holds the tyre active but disables this component, so Unity stops calling Update until the
    /// falling state re-enables it on a later Shoot.
    /// </summary>
    public void Suspending(Vector3 point)
    {
        // 悬挂.
        ChangeStatus(PlaneShootObjectStates.Suspending);
    }

    private void Update()
    {
        // 状态机更新.
        currStatus.Update();
    }

    /// <summary>
    /// Sets the current state before calling its Enter with param, so an Enter that switches state
    /// leaves the newer state current. An unhandled value returns without entering anything.
    /// </summary>
    public void ChangeStatus(PlaneShootObjectStates states, object param = null)
    {
        switch (states)
        {
            case PlaneShootObjectStates.Suspending:
                currStatus = suspendingStatus;
                break;

            case PlaneShootObjectStates.Falling:
                currStatus = fallingStatus;
                break;

            case PlaneShootObjectStates.Rolling:
                currStatus = rollingStatus;
                break;

            case PlaneShootObjectStates.Bouncing:
                currStatus = bouncingStatus;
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

        currStatus.Enter(param);
    }

    // 检查是否碰撞地板.
    private float CheckGround(float targetPos)
    {
        // The ray starts at height 0 at the given x and reaches 60 units down, so only ground on
        // m_LayerMask within that band is found. A hit returns the centre height at which the tyre
        // rests on it: ground at -3 with radius 0.5 gives -2.5. A miss returns the tyre's current
        // height.
        Ray ray = new Ray();

        ray.origin = new Vector3(targetPos, 0, 0);
        ray.direction = Vector3.down;

        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo, 60, m_LayerMask))
        {
            return hitInfo.point.y + m_Radius;
        }

        return transform.position.y;
    }

    // 爆炸.
    private void Explode()
    {
        // Only the rolling state's fuse calls this.
        ChangeStatus(PlaneShootObjectStates.Explode);
    }

    //==============以下是各个状态的状态===========

    // 轮子状态
    private class ExplodeTyreStatus : PlaneShootObjectStatus
    {
        private ExplodeTyre owner;

        public ExplodeTyreStatus(ExplodeTyre _explodeTyre, PlaneShootObjectStates _states)
            : base(_states)
        {
            owner = _explodeTyre;
        }

        public ExplodeTyre Owner
        {
            get { return owner; }
        }
    }

    // 悬挂状态.
    private class SuspendingStatus : ExplodeTyreStatus
    {
        public SuspendingStatus(ExplodeTyre _explodeTyre)
            : base(_explodeTyre, PlaneShootObjectStates.Suspending)
        { }

        public override void Enter(object param)
        {
            // 隐藏轮胎.
            Owner.gameObject.SetActive(true);
            Owner.enabled = false;

            // The trail stays off while the tyre hangs.
            Owner.m_Trail.emitting = false;
        }

        public override void Update()
        {
            // 隐藏轮胎.
            Owner.gameObject.SetActive(true);
            Owner.enabled = false;
        }
    }

    // 掉落状态.
    private class FallingStatus : ExplodeTyreStatus
    {
        public FallingStatus(ExplodeTyre _explodeTyre)
            : base(_explodeTyre, PlaneShootObjectStates.Falling)
        { }

        /// <summary>
        /// Re-enabling the component restarts Update after Suspending, and the drop always starts
        /// at rest, whatever velocity was left from before.
        /// </summary>
        public override void Enter(object param)
        {
            // 显示轮胎.
            Owner.enabled = true;

            // 设置轮胎为 0 速.
            Owner.velocity = Vector3.zero;

            Owner.transform.parent = null;

            Owner.m_Trail.emitting = false;
        }

        public override void Update()
        {
            // Only vertical motion applies here: x and z of the velocity stay 0, and the midpoint
            // velocity moves the tyre by its average speed over the frame.
            float downVelocity = Cfg.Gravity * Time.deltaTime;
            Vector3 lastVelocity = Owner.Velocity;
            Vector3 medianVelocity = new Vector3(0, lastVelocity.y + downVelocity * 0.5f, 0);

            // 判断是否接触地面.
            Vector3 deltaPos = medianVelocity * Time.deltaTime;
            Vector3 curPos = Owner.transform.position;

            // The ground is sampled at the current x, because the tyre does not move sideways
            // while falling.
            float nextPosY = Owner.CheckGround(curPos.x);
            // On reaching the ground, the tyre takes m_Speed forward and rebounds with the
            // midpoint fall speed reversed and scaled by m_Elasticity. A fall speed of -8 with
            // elasticity 0.5 leaves 4 upward, which the rolling state then pulls back down. The
            // position snaps to the rest height, so the tyre does not sink below it.
            if (curPos.y + deltaPos.y <= nextPosY)
            {
                Owner.velocity = new Vector3(Owner.m_Speed, -medianVelocity.y * Owner.m_Elasticity, 0);
                Owner.transform.position = new Vector3(curPos.x, nextPosY, curPos.z);

                // 变为滚动状态.
                Owner.ChangeStatus(PlaneShootObjectStates.Rolling);
            }
            else
            {
                // Still in the air: the tyre stores the end-of-frame speed and moves by the
                // midpoint step.
                Owner.velocity = new Vector3(0, lastVelocity.y + downVelocity, 0);
                Owner.transform.position = new Vector3(curPos.x, curPos.y + deltaPos.y, curPos.z);
            }
        }
    }

    // 滚动状态.
    private class RollingStatus : ExplodeTyreStatus
    {
        // 滚动的起始时间.
        private float startTime;

        // 每秒旋转角度.
        private float angularSpeed;

        public RollingStatus(ExplodeTyre _explodeTyre)
            : base(_explodeTyre, PlaneShootObjectStates.Rolling)
        { }

        public override void Enter(object param)
        {
            Owner.enabled = true;

            // startTime restarts the fuse on each entry. The angular speed is in degrees per
            // second for rolling without slipping: m_Speed divided by the circumference, times
            // 360. Speed 3.14 with radius 0.5 gives 360 degrees per second.
            startTime = Time.time;

            // 旋转角度.
            angularSpeed = Owner.m_Speed / (Owner.m_Radius * 2 * Mathf.PI) * 360;
        }

        public override void Update()
        {
            //======================同`FallingStatus::Update()`======================
            Vector3 lastVelocity = Owner.velocity;
            Vector3 curPos = Owner.transform.position;

            // 滚动导致的旋转.
            float downVelocity = Cfg.Gravity * Time.deltaTime;
            Vector3 medianVelocity = new Vector3(lastVelocity.x, lastVelocity.y + downVelocity * 0.5f, lastVelocity.z);

            // 图片旋转.
            float deltaAngle = angularSpeed * Time.deltaTime;
            float currAngle = Owner.spriteTransform.eulerAngles.z;

            // Subtracting turns the sprite clockwise, which matches travel toward +x. Adding 360
            // once brings a small negative result back into 0 to 360.
            currAngle -= deltaAngle;
            if (currAngle < 0)
            {
                currAngle += 360;
            }

            Owner.spriteTransform.eulerAngles = new Vector3(0, 0, currAngle);    // 是朝前反方向旋转.

            // 判断是否接触地面.
            Vector3 deltaPos = medianVelocity * Time.deltaTime;

            // Unlike falling, this step includes x, so the ground is sampled at the x the tyre
            // moves to.
            Vector3 nextPos = new Vector3(curPos.x + deltaPos.x, curPos.y + deltaPos.y, curPos.z + deltaPos.z);
            float nextPosY = Owner.CheckGround(nextPos.x);
            // At or below the ground, the tyre clamps to the rest height, drops its vertical speed
            // to 0 and shows the trail. Otherwise it keeps m_Speed forward and adds a full frame
            // of gravity to its vertical speed.
            if (nextPos.y <= nextPosY)
            {
                Owner.m_Trail.emitting = true;

                nextPos = new Vector3(nextPos.x, nextPosY, nextPos.z);
                Owner.velocity = new Vector3(Owner.m_Speed, 0, 0);
            }
            else
            {
                Owner.velocity = new Vector3(Owner.m_Speed, lastVelocity.y + Cfg.Gravity * Time.deltaTime, 0);
            }

            // 检查碰撞.
            float left = curPos.x - Owner.m_Radius;
            // The box spans from one radius left of the current x to one radius right of the next
            // x, and from the lower to the higher of the two centres widened by the radius. It
            // therefore covers the whole path for motion toward +x.
            float right = nextPos.x + Owner.m_Radius;
            float bottom = curPos.y > nextPos.y ? nextPos.y - Owner.m_Radius : curPos.y - Owner.m_Radius;
            float top = curPos.y > nextPos.y ? curPos.y + Owner.m_Radius : nextPos.y + Owner.m_Radius;

            var enemies = Owner.owner.StageManager.Enemies;
            // The first live enemy that passes the test takes m_CollisionDamage truncated to uint
            // (12.7 becomes 12), and the tyre switches to bouncing with that enemy. Returning
            // before the move keeps the tyre from passing through the enemy and skips the fuse
            // check for that frame.
            for (int i = 0; i < enemies.Count; i++)
            {
                AttackableObject enemy = enemies[i];
                if (enemy.dead)
                {
                    continue;
                }

                // 进行碰撞检测.
                if (enemy.IsCollided(curPos, nextPos, Owner.m_Radius, left, bottom, right, top))
                {
                    // 造成伤害.
                    enemy.ApplyDamage((uint)Owner.m_CollisionDamage, null, Owner.m_Force);

                    // 变为弹起状态.
                    Owner.ChangeStatus(PlaneShootObjectStates.Bouncing, enemy);

                    // 防止穿透怪物.
                    return;
                }
            }

            // 移动.
            Owner.transform.position = nextPos;

            // 超过时间，自动引爆.
            if (Time.time - startTime >= Owner.m_RollingTime)
            {
                // The fuse counts from the most recent entry into rolling and is only checked in
                // this state.
                Owner.Explode();
            }
        }
    }

    // 弹起状态.
    private class BouncingStatus : ExplodeTyreStatus
    {
        public BouncingStatus(ExplodeTyre _explodeTyre)
            : base(_explodeTyre, PlaneShootObjectStates.Bouncing)
        { }

        public override void Enter(object param)
        {
            // The trail turns off, and the enemy that was hit arrives as param.
            Owner.m_Trail.emitting = false;

            AttackableObject collider = (AttackableObject)param;

        }

        public override void Update()
        {

        }
    }

    // 爆炸状态.
    private class ExplodeStatus : ExplodeTyreStatus
    {
        public ExplodeStatus(ExplodeTyre _explodeTyre)
            : base(_explodeTyre, PlaneShootObjectStates.Explode)
        { }

        public override void Enter(object param)
        {
            // 播放爆炸效果.
            Owner.m_Explosion.Play();
            // The explosion particles started here are what Update waits on before the tyre is
            // released.
            Owner.m_Trail.emitting = false;
        }

        /// <summary>
        /// Once the explosion particles have stopped, the tyre moves to the unused state.
        /// </summary>
        public override void Update()
        {
            // 判断是否播放结束.
            if (Owner.m_Explosion.isStopped)
            {
                // 取消该物体.
                Owner.ChangeStatus(PlaneShootObjectStates.Unused);
            }
        }
    }

    // 无效状态.
    private class UnusedStatus : ExplodeTyreStatus
    {
        public UnusedStatus(ExplodeTyre _explodeTyre)
            : base(_explodeTyre, PlaneShootObjectStates.Unused)
        { }

        public override void Enter(object param)
        {
            // Deactivation stops Update. Of the states here, only suspending sets the object
            // active again.
            Owner.gameObject.SetActive(false);
        }

        public override void Update()
        {
            Owner.gameObject.SetActive(false);
        }
    }
}
