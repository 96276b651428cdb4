/*
 * A troll wizard projectile driven by its own three-state machine. Shooting moves the bullet each
 * frame, sweeps its path against targets, the Plane and the ground layers, and applies damage.
 * Hitting stops the trail and waits out a delay. Unused deactivates the bullet and clears IsUsing
 * so it can be handed out again. Initialize must run before the first Update because it builds the
 * status objects and sets currStatus; later launches go through Reuse, which keeps those objects.
 */
using UnityEngine;

public class TrollWizardBullet : MonoBehaviour
{
    public enum WizardBulletStates
    {
        Shooting,
        Hitting,
        Unused
    }

    /// <summary>
    /// Padding added around each frame's swept path and to the off-screen distance test.
    /// </summary>
    [SerializeField]
    private float m_Radius = 1f;
    /// <summary>
    /// Layers that end the flight when this frame's movement ray hits them.
    /// </summary>
    [SerializeField]
    private LayerMask m_LayerMask;
    [SerializeField]
    private TrailRenderer m_Trail;
    [SerializeField]
    private AudioClip m_AtkHitClip;

    private StageManager stageManager;
    private Actor owner;

    private SpriteRenderer spriteRenderer;

    private WizardBulletStatus currStatus;

    /// <summary>
    /// Exposed through IsUsing. UnusedStatus sets it to false and Reuse sets it back to true.
    /// </summary>
    private bool isUsing = true;
    public bool IsUsing { get { return isUsing; } }

    private ShootStatus shootStatus;
    private HitStatus hitStatus;
    private UnusedStatus unusedStatus;

    /// <summary>
    /// Set on each launch and passed to every ApplyArrowDamage call; damage is cast to uint there.
    /// </summary>
    private float damage = 1f;
    private float force = 1f;

    public WizardBulletStates States { get { return currStatus.States; } }

    /// <summary>
    /// In units per second; ShootStatus multiplies it by deltaTime each frame.
    /// </summary>
    private Vector3 velocity = Vector3.zero;

    public void Initialize(float _damage,float _force,Vector3 _position,Vector3 _velocity,StageManager _stageManager,Actor _owner)
    {
        velocity = _velocity;
        transform.position = _position;
        this.stageManager = _stageManager;
        this.owner = _owner;
        this.damage = _damage;
        this.force = _force;

        // Fetched only here, and Reuse relies on this cached renderer.
        spriteRenderer = GetComponent<SpriteRenderer>();

        shootStatus = new ShootStatus(this);
        hitStatus = new HitStatus(this);
        unusedStatus = new UnusedStatus(this);

        ChangeStatus(WizardBulletStates.Shooting, null);
    }

    /// <summary>
    /// Reactivates a bullet with new launch values. ShootStatus.Enter then clears the list of
    /// targets hit in the previous flight.
    /// </summary>
    public void Reuse(float _damage,float _force,Vector3 _position, Vector3 _velocity, Actor _owner)
    {
        gameObject.SetActive(true);
        isUsing = true;

        velocity = _velocity;
        transform.position = _position;
        this.owner = _owner;
        this.damage = _damage;
        this.force = _force;

        ChangeStatus(WizardBulletStates.Shooting, null);
    }

    private void Update()
    {
        currStatus.Update();
    }

    /// <summary>
    /// The param goes to the new state's Enter, and only HitStatus reads it. Enter runs even when
    /// the state does not change.
    /// </summary>
    public void ChangeStatus(WizardBulletStates states,object param=null)
    {
        switch (states)
        {
            case WizardBulletStates.Shooting:
                currStatus = shootStatus;
                break;
            case WizardBulletStates.Hitting:
                currStatus = hitStatus;
                break;
            case WizardBulletStates.Unused:
                currStatus = unusedStatus;
                break;
        }
        currStatus.Enter(param);
    }

    /// <summary>
    /// Casts a ray along this frame's step, limited to the step's length and to m_LayerMask, so any
    /// collider on those layers in the path counts.
    /// </summary>
    private bool IsGrounded(Vector3 startPoint, Vector3 endPoint, out RaycastHit hitInfo)
    {
        Vector3 move = endPoint - startPoint;
        return Physics.Raycast(startPoint, move.normalized, out hitInfo, move.magnitude, m_LayerMask);
    }

    public void Hide()
    {
        ChangeStatus(WizardBulletStates.Unused, null);
    }

    /// <summary>
    /// Shared base for the bullet states. It holds the back-reference and state tag that nested
    /// states use to reach the bullet's private fields.
    /// </summary>
    private class WizardBulletStatus
    {
        private TrollWizardBullet bullet;
        private WizardBulletStates states;

        public WizardBulletStatus(TrollWizardBullet _wizardBullet, WizardBulletStates _states)
        {
            bullet = _wizardBullet;
            states = _states;
        }

        public TrollWizardBullet WizardBullet
        {
            get
            {
                return bullet;
            }
        }

        public WizardBulletStates States { get { return states; } }

        public virtual void Enter(object param)
        {

        }

        public virtual void Update()
        {

        }
    }

    private class ShootStatus : WizardBulletStatus
    {
        /// <summary>
        /// Set once owner.GotHitTarget has been reported for this flight, so only the first hit
        /// reports.
        /// </summary>
        private bool isCollide = false;
        /// <summary>
        /// Lets the Plane be struck only once per flight.
        /// </summary>
        private bool isCollidePlane = false;

        /// <summary>
        /// Ids already damaged this flight. A target overlapped over several frames is damaged
        /// once, and the bullet can still pass on to others.
        /// </summary>
        private System.Collections.Generic.List<uint> collidedIds = new System.Collections.Generic.List<uint>();

        public ShootStatus(TrollWizardBullet _wizardBullet) : base(_wizardBullet, WizardBulletStates.Shooting)
        {

        }

        public override void Enter(object param)
        {
            WizardBullet.spriteRenderer.maskInteraction = SpriteMaskInteraction.None;

            if (WizardBullet.m_Trail != null)
            {
                WizardBullet.m_Trail.emitting = true;
            }

            isCollidePlane = false;
            isCollide = false;
            collidedIds.Clear();
        }

        public override void Update()
        {
            Vector3 velocity = WizardBullet.velocity * Time.deltaTime;

            Vector3 startPosition = WizardBullet.transform.position;
            Vector3 endPosition = startPosition + velocity;

            // The heading of this frame's step in degrees, used to orient the impact effect.
            float rotation = Mathf.Atan2(velocity.y, velocity.x);
            float angle = rotation * Mathf.Rad2Deg;

            // A box around this frame's movement, padded by the radius. For example, y moving from
            // 5 to 3 with radius 1 gives bottomY 2 and topY 6.
            float startFrontX = startPosition.x - WizardBullet.m_Radius;
            float endFrontX = endPosition.x + WizardBullet.m_Radius;
            float bottomY = startPosition.y > endPosition.y ? endPosition.y - WizardBullet.m_Radius : startPosition.y - WizardBullet.m_Radius;
            float topY = startPosition.y > endPosition.y ? startPosition.y + WizardBullet.m_Radius : endPosition.y + WizardBullet.m_Radius;

            // Only bullets fired by evil-side owners can strike the Plane.
            if (WizardBullet.owner.Side == Side.Evil && !isCollidePlane)
            {
                Plane plane = WizardBullet.owner.StageManager.Plane;
                if (plane.IsCollided(startPosition, endPosition, WizardBullet.m_Radius, startFrontX, bottomY, endFrontX, topY))
                {
                    WizardBullet.owner.StageManager.ObjectPool.CreateCollisionEffect(endPosition,-angle);
                    AudioManager.Instance.PlaySound(WizardBullet.m_AtkHitClip);
                    plane.ApplyArrowDamage((uint)WizardBullet.damage, WizardBullet.force, startPosition, endPosition, WizardBullet.transform, false);
                    isCollidePlane = true;

                    if (!isCollide)
                    {
                        isCollide = true;
                        WizardBullet.owner.GotHitTarget(plane);
                    }
                }
            }

            // Bullets from player-side owners test the stage's enemy list; bullets from any other
            // owner test the actor group's actors.
            System.Collections.Generic.List<AttackableObject> targets = WizardBullet.owner.Side == Side.Player ? WizardBullet.stageManager.Enemies : WizardBullet.stageManager.ActorGroupManager.GetActorList();
            for (int i = 0; i < targets.Count; i++)
            {
                AttackableObject enemy = targets[i];
                if (enemy.dead)
                {
                    continue;
                }

                bool isCollided = false;
                foreach(uint id in collidedIds)
                {
                    if (id == enemy.Id)
                    {
                        isCollided = true;
                        break;
                    }
                }

                if (isCollided)
                {
                    continue;
                }

                if (enemy.IsCollided(startPosition, endPosition, WizardBullet.m_Radius, startFrontX, bottomY, endFrontX,topY))
                {
                    WizardBullet.owner.StageManager.ObjectPool.CreateCollisionEffect(endPosition, -angle);
                    AudioManager.Instance.PlaySound(WizardBullet.m_AtkHitClip);
                    enemy.ApplyArrowDamage((uint)WizardBullet.damage, WizardBullet.force, startPosition, endPosition, WizardBullet.transform, false);
                    collidedIds.Add(enemy.Id);

                    if (!isCollide)
                    {
                        isCollide = true;
                        WizardBullet.owner.GotHitTarget(enemy);
                    }
                }
            }

            // Neutrals are tested for every bullet, whatever its owner.
            System.Collections.Generic.List<AttackableObject> neutrals = WizardBullet.stageManager.Neutrals;
            for (int i = 0; i < neutrals.Count; i++)
            {
                AttackableObject neutral = neutrals[i];
                if (neutral.dead)
                {
                    continue;
                }
                bool isCollided = false;
                foreach (uint id in collidedIds)
                {
                    if (id == neutral.Id)
                    {
                        isCollided = true;
                        break;
                    }
                }

                if (isCollided)
                {
                    continue;
                }

                if (neutral.IsCollided(startPosition, endPosition, WizardBullet.m_Radius, startFrontX, bottomY, endFrontX,topY))
                {
                    WizardBullet.owner.StageManager.ObjectPool.CreateCollisionEffect(endPosition, -angle);
                    AudioManager.Instance.PlaySound(WizardBullet.m_AtkHitClip);
                    neutral.ApplyArrowDamage((uint)WizardBullet.damage, WizardBullet.force, startPosition, endPosition, WizardBullet.transform, false);
                    collidedIds.Add(neutral.Id);

                    if (!isCollide)
                    {
                        isCollide = true;
                        WizardBullet.owner.GotHitTarget(neutral);
                    }
                }
            }

            // The target checks run before this ground test, so targets on the final step are
            // still damaged when the ray also hits ground.
            RaycastHit hitInfo;
            if (WizardBullet.IsGrounded(startPosition, endPosition, out hitInfo))
            {
                // A non-null param marks a ground hit, so HitStatus masks the sprite and restarts
                // its timer.
                WizardBullet.ChangeStatus(WizardBulletStates.Hitting, true);
                return;
            }
            else
            {
                WizardBullet.transform.position = endPosition;
                Vector3 cameraPosition = WizardBullet.owner.StageManager.CameraController.transform.position;
                // The bullet stops flying when y goes past 200 or -200, or when it is farther from
                // the camera horizontally than a screen width plus the radius.
                if (WizardBullet.transform.position.y < -200f
                    ||WizardBullet.transform.position.y > 200f||
                    Mathf.Abs(cameraPosition.x - WizardBullet.transform.position.x) > Cfg.ScreenUnitsWidth + WizardBullet.m_Radius)
                {
                    // With no param, HitStatus keeps its earlier timeOut. If that time is already
                    // older than ArrowHideDelayTime, the next Update goes straight to Unused.
                    WizardBullet.ChangeStatus(WizardBulletStates.Hitting);
                    return;
                }
            }
        }
    }

    private class HitStatus : WizardBulletStatus
    {
        private float timeOut = 0;
        public HitStatus(TrollWizardBullet _wizardBullet) : base(_wizardBullet, WizardBulletStates.Hitting)
        {
        }

        public override void Enter(object param)
        {
            if (param != null)
            {
                WizardBullet.spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;

                // Uses real time, so the hide delay does not scale with Time.timeScale.
                timeOut = Time.realtimeSinceStartup;
            }

            if (WizardBullet.m_Trail != null)
            {
                WizardBullet.m_Trail.emitting = false;
            }
        }

        public override void Update()
        {
            if (Time.realtimeSinceStartup - timeOut > Cfg.ArrowHideDelayTime)
            {
                WizardBullet.ChangeStatus(WizardBulletStates.Unused);
            }
        }
    }

    private class UnusedStatus : WizardBulletStatus
    {
        public UnusedStatus(TrollWizardBullet _wizardBullet) : base(_wizardBullet, WizardBulletStates.Unused)
        {
        }

        public override void Enter(object param)
        {
            WizardBullet.isUsing = false;
            // The bullet is detached from any parent before it is deactivated.
            WizardBullet.transform.parent=null;
            WizardBullet.gameObject.SetActive(false);
            WizardBullet.spriteRenderer.maskInteraction = SpriteMaskInteraction.None;
        }

        public override void Update()
        {

        }
    }
}
