/*
 * Runs a falling pickup item that lands on geometry and then waits to be collected, at which point
 * it grants a buff. Initialize builds one reusable object per state, and Show activates the item,
 * places it and enters Open. Open plays a one-shot open animation while already falling; Fall
 * loops its animation and keeps moving; each move raycasts down one frame's step and, on a hit,
 * snaps to the surface, tilts to its normal and enters Land, after whose animation the item idles.
 * External code tests overlap with IsCollided and then calls Pick, which applies the buff through
 * DoEffect; Pick, Abandon and DoEffect all end in Unused, which deactivates the object.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class Airdrop : MonoBehaviour
{
    [SerializeField]
    [Header("物品id")]
    private int m_ItemId;

    [SerializeField]
    private SkeletonAnimation m_SkeletonAnimation = null;

    [SerializeField]
    [SpineAnimation("", "m_SkeletonAnimation")]
    private string m_IdleAnim = "";

    [SerializeField]
    [SpineAnimation("", "m_SkeletonAnimation")]
    private string m_LandAnim = "";

    [SerializeField]
    [SpineAnimation("", "m_SkeletonAnimation")]
    private string m_OpenAnim = "";

    [SerializeField]
    [SpineAnimation("", "m_SkeletonAnimation")]
    private string m_FallAnim = "";

    /// <summary>
    /// Units per second moved along negative y in Movement; each frame's step is also the raycast
    /// length.
    /// </summary>
    [SerializeField]
    [Header("下落速度")]
    private float m_DropSpeed = 0.0f;

    [SerializeField]
    private PickTargets m_PickTarget = PickTargets.Soldiers;

    [SerializeField]
    private BuffTypes m_BuffType = BuffTypes.Unknown;

    [SerializeField]
    private BuffTargets m_BuffTarget = BuffTargets.Player;

    [SerializeField]
    private HandleRepetitionPatterns m_HandleRepetitionPattern;

    [SerializeField]
    private float m_Amount = 0;

    [SerializeField]
    private float m_Duration = 0;

    /// <summary>
    /// Only colliders on these layers stop the fall; anything else is passed through.
    /// </summary>
    [SerializeField]
    private LayerMask m_LayerMask = 0;

    /// <summary>
    /// This and m_Radius size the pickup box in IsCollided: the box spans radius on each side in x
    /// and runs from the pivot up by height in y.
    /// </summary>
    [SerializeField]
    private float m_Height = 0;

    [SerializeField]
    private float m_Radius = 0;

    [SerializeField]
    private AudioClip m_OpenClip = null;

    [SerializeField]
    private AudioClip m_AbsorbClip = null;

    private StageManager stageManager = null;

    /// <summary>
    /// Null until the first ChangeStatus, which only Show performs after Initialize.
    /// </summary>
    private AirdropStatus currStatus = null;
    private OpenStatus openStatus = null;
    private FallStatus fallStatus = null;
    private LandStatus landStatus = null;
    private IdleStatus idleStatus = null;
    private UnusedStatus unusedStatus = null;

    public int Id
    {
        get
        {
            return m_ItemId;
        }
    }

    public PickTargets PickTarget
    {
        get
        {
            return m_PickTarget;
        }
    }

    public BuffTypes BuffType
    {
        get
        {
            return m_BuffType;
        }
    }

    public BuffTargets BuffTarget
    {
        get
        {
            return m_BuffTarget;
        }
    }

    public HandleRepetitionPatterns HandleRepetitionPattern
    {
        get
        {
            return m_HandleRepetitionPattern;
        }
    }

    public float Radius
    {
        get
        {
            return m_Radius;
        }
    }

    public AirdropStates States
    {
        get
        {
            return currStatus.States;
        }
    }

    // Use this for initialization
    void Start ()
    {
	}
	
	/// <summary>
	/// This overload also shows the item at once, so the drop starts opening right away.
	/// </summary>
	public void Initialize(StageManager _stageManager, Vector3 _position)
    {
        stageManager = _stageManager;

        openStatus = new OpenStatus(this);
        fallStatus = new FallStatus(this);
        landStatus = new LandStatus(this);
        idleStatus = new IdleStatus(this);
        unusedStatus = new UnusedStatus(this);

        Show(_position);
    }

    /// <summary>
    /// Builds the state objects but leaves the item hidden and stateless, so Show must be called
    /// before the object gets an Update.
    /// </summary>
    public void Initialize(StageManager _stageManager)
    {
        stageManager = _stageManager;

        openStatus = new OpenStatus(this);
        fallStatus = new FallStatus(this);
        landStatus = new LandStatus(this);
        idleStatus = new IdleStatus(this);
        unusedStatus = new UnusedStatus(this);
    }

    public void Show(Vector3 _position)
    {
        gameObject.SetActive(true);

        // z is always forced to -1 whatever the caller passes. The rotation is reset so a reused
        // item loses the slope tilt from its previous landing.
        transform.position = new Vector3(_position.x, _position.y, -1.0f);
        transform.rotation = Quaternion.identity;

        ChangeStatus(AirdropStates.Open);
    }

    // Update is called once per frame
    void Update ()
    {
        // Throws if the object is active before any state has been entered, since currStatus is
        // still null.
        currStatus.Update();
	}

    /// <summary>
    /// 改变状态
    /// </summary>
    /// <param name="states">目标状态</param>
    /// <param name="param">参数</param>
    public void ChangeStatus(AirdropStates states, object param = null)
    {
        // Enter runs even when the target is already current, which restarts animations such as
        // the open clip and its sound.
        switch (states)
        {
            case AirdropStates.Open:
                currStatus = openStatus;
                break;
            case AirdropStates.Fall:
                currStatus = fallStatus;
                break;
            case AirdropStates.Land:
                currStatus = landStatus;
                break;
            case AirdropStates.Idle:
                currStatus = idleStatus;
                break;
            case AirdropStates.Unused:
                currStatus = unusedStatus;
                break;
        }

        currStatus.Enter(param);
    }

    /// <summary>
    /// The step is m_DropSpeed * deltaTime downward; for example, 5 at 0.02 s gives a 0.1-unit ray,
    /// and if it hits, the item stops exactly at the hit point instead of moving the full step.
    /// </summary>
    public void Movement()
    {
        Vector3 startpoint = transform.position;
        float speed = m_DropSpeed * Time.deltaTime;
        Vector3 endpoint = startpoint + Vector3.down * speed;

        RaycastHit hit;

        if (IsGrounded(startpoint, endpoint, out hit))
        {
            transform.position = hit.point;

            // Vector2.Angle is unsigned, from 0 to 180. Flat ground with normal (0,1) gives 90 and
            // so a z rotation of 0; a normal of (0.5,0.866) gives 60 and so -30, tilting the item
            // to match the slope.
            float angle = Vector2.Angle(new Vector2(hit.normal.x, hit.normal.y), Vector2.right);
            transform.eulerAngles = new Vector3(0, 0, angle - 90);

            ChangeStatus(AirdropStates.Land);
        }
        else
        {
            transform.position = endpoint;
        }
    }

    private bool IsGrounded(Vector3 startPoint, Vector3 endPoint, out RaycastHit hit)
    {
        Vector3 checkDir = endPoint - startPoint;
        float checkDist = checkDir.magnitude;
        Vector3 dirNormalized = checkDir.normalized;

        // The ray length is the step length, so only geometry within this frame's move counts as
        // ground.
        if (Physics.Raycast(startPoint, checkDir, out hit, checkDist, m_LayerMask))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Tests the caller's box against the item's pickup box, with touching edges counting as
    /// overlap. For example, at position (10,2) with radius 1 and height 2, the item spans x 9 to
    /// 11 and y 2 to 4. An Unused item never collides.
    /// </summary>
    public bool IsCollided(float minx, float miny, float maxx, float maxy, Actor actor)
    {
        if(States == AirdropStates.Unused)
        {
            return false;
        }

        if(transform.position.x + m_Radius < minx || transform.position.x - m_Radius > maxx)
        {
            return false;
        }

        if (transform.position.y + m_Height < miny || transform.position.y > maxy)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 被角色拾取
    /// </summary>
    public void Pick(Actor actor)
    {
        DoEffect(actor);

        ChangeStatus(AirdropStates.Unused);
    }

    /// <summary>
    /// 放弃
    /// </summary>
    public void Abandon()
    {
        ChangeStatus(AirdropStates.Unused);
    }

    public void DoEffect(Actor actor)
    {
        // The absorb sound plays before the buff is checked, so it is heard even when no buff is
        // applied.
        AudioManager.Instance.PlaySound(m_AbsorbClip);

        //创建BUFF状态
        Buff buff = Buff.CreateBuff(m_BuffType, m_HandleRepetitionPattern, m_Duration, m_Amount);

        // If the factory returns null or an Unknown buff, nobody is buffed, but the item still
        // becomes Unused below.
        if (buff != null && buff.Type != BuffTypes.Unknown)
        {
            //给玩家添加BUFF状态
            if (m_BuffTarget == BuffTargets.Player)
            {
                stageManager.Plane.GetBuff(buff);
            }
            else if (m_BuffTarget == BuffTargets.PlayerAndSoldiers)
            {
                // The first buff instance goes to the plane, and each soldier then gets its own
                // instance from a fresh CreateBuff, so no two targets share one buff object.
                stageManager.Plane.GetBuff(buff);

                //给集团添加BUFF状态
                List<AttackableObject> list = stageManager.ActorGroupManager.GetActorList();

                for (int i = 0; i < list.Count; i++)
                {
                    AttackableObject target = list[i];

                    if (target.dead)
                    {
                        continue;
                    }

                    Buff bf = Buff.CreateBuff(m_BuffType, m_HandleRepetitionPattern, m_Duration, m_Amount);
                    target.GetBuff(bf);
                }
            }
            else if (m_BuffTarget == BuffTargets.AllSoldiers)
            {
                // For a Player picker this covers every actor known to the ActorGroupManager; for
                // an Evil picker, every enemy in the stage. A picker on any other side buffs no
                // one.
                if (actor.Side == Side.Player)
                {
                    //给集团添加BUFF状态
                    List<AttackableObject> list = stageManager.ActorGroupManager.GetActorList();

                    for (int i = 0; i < list.Count; i++)
                    {
                        AttackableObject target = list[i];

                        if (target.dead)
                        {
                            continue;
                        }

                        Buff bf = Buff.CreateBuff(m_BuffType, m_HandleRepetitionPattern, m_Duration, m_Amount);
                        target.GetBuff(bf);
                    }
                }
                else if (actor.Side == Side.Evil)
                {
                    List<AttackableObject> enemies = stageManager.Enemies;

                    for (int i = 0; i < enemies.Count; i++)
                    {
                        AttackableObject target = enemies[i];

                        if (target.dead)
                        {
                            continue;
                        }

                        Buff bf = Buff.CreateBuff(m_BuffType, m_HandleRepetitionPattern, m_Duration, m_Amount);
                        target.GetBuff(bf);
                    }
                }
            }
            else if (m_BuffTarget == BuffTargets.GroupSoldiers)
            {
                // Unlike AllSoldiers, a Player picker buffs only its own ActorGroup. An Evil
                // picker still buffs every stage enemy, the same as AllSoldiers.
                if (actor.Side == Side.Player)
                {
                    List<Actor> list = actor.ActorGroup.GetActorList();

                    for (int i = 0; i < list.Count; i++)
                    {
                        Actor target = list[i];

                        if (target.dead)
                        {
                            continue;
                        }

                        Buff bf = Buff.CreateBuff(m_BuffType, m_HandleRepetitionPattern, m_Duration, m_Amount);
                        target.GetBuff(bf);
                    }
                }
                else if (actor.Side == Side.Evil)
                {
                    List<AttackableObject> enemies = stageManager.Enemies;

                    for (int i = 0; i < enemies.Count; i++)
                    {
                        AttackableObject target = enemies[i];

                        if (target.dead)
                        {
                            continue;
                        }

                        Buff bf = Buff.CreateBuff(m_BuffType, m_HandleRepetitionPattern, m_Duration, m_Amount);
                        target.GetBuff(bf);
                    }
                }
            }
            else if (m_BuffTarget == BuffTargets.SingleSoldier)
            {
                //给拾取者添加BUFF状态
                actor.GetBuff(buff);
            }
            else if (m_BuffTarget == BuffTargets.Enemies)
            {
                // This applies to stage enemies whatever the picker's side, skipping the dead like
                // the other loops.
                List<AttackableObject> enemies = stageManager.Enemies;

                for (int i = 0; i < enemies.Count; i++)
                {
                    AttackableObject target = enemies[i];

                    if (target.dead)
                    {
                        continue;
                    }

                    Buff bf = Buff.CreateBuff(m_BuffType, m_HandleRepetitionPattern, m_Duration, m_Amount);
                    target.GetBuff(bf);
                }
            }
        }

        // Ending here puts every path, with or without a buff, in Unused, which hides the item.
        ChangeStatus(AirdropStates.Unused);
    }

    /// <summary>
    /// Base for every airdrop state. It keeps the owning Airdrop so nested states can reach its
    /// private animation and audio fields, and it keeps the fixed state value reported by States.
    /// </summary>
    public class AirdropStatus
    {
        private Airdrop owner = null;

        private AirdropStates states = AirdropStates.Open;

        protected AirdropStatus(Airdrop _owner, AirdropStates _states)
        {
            owner = _owner;
            states = _states;
        }

        public Airdrop Owner
        {
            get
            {
                return owner;
            }
        }

        public AirdropStates States
        {
            get
            {
                return states;
            }
        }

        public virtual void Enter(object param)
        {

        }

        public virtual void Update()
        {

        }
    }

    public class OpenStatus : AirdropStatus
    {
        private Spine.TrackEntry trackEntry = null;

        public OpenStatus(Airdrop _owner) : base(_owner, AirdropStates.Open)
        {
        }

        public override void Enter(object param)
        {
            // Non-looping, on track 0; the returned entry is kept so Update can tell when the clip
            // has finished.
            trackEntry = Owner.m_SkeletonAnimation.AnimationState.SetAnimation(0, Owner.m_OpenAnim, false);

            //播放开启声音
            AudioManager.Instance.PlaySound(Owner.m_OpenClip);
        }

        public override void Update()
        {
            //开启状态下允许移动
            Owner.Movement();

            // Movement may already have switched the item to Land during this frame. The state
            // check stops a drop that touched ground while still opening from being sent back to
            // Fall.
            if (trackEntry.IsComplete && Owner.States == States)
            {
                Owner.ChangeStatus(AirdropStates.Fall);
            }
        }
    }

    public class FallStatus : AirdropStatus
    {
        public FallStatus(Airdrop _owner) : base(_owner, AirdropStates.Fall)
        {
        }

        public override void Enter(object param)
        {
            // Looping, since the fall lasts until the raycast hits ground, however long that
            // takes.
            Owner.m_SkeletonAnimation.AnimationState.SetAnimation(0, Owner.m_FallAnim, true);
        }

        public override void Update()
        {
            Owner.Movement();
        }
    }

    public class LandStatus : AirdropStatus
    {
        private Spine.TrackEntry trackEntry = null;

        public LandStatus(Airdrop _owner) : base(_owner, AirdropStates.Land)
        {
        }

        public override void Enter(object param)
        {
            // Non-looping; when it finishes, Update moves to Idle, whose loop replaces it.
            trackEntry = Owner.m_SkeletonAnimation.AnimationState.SetAnimation(0, Owner.m_LandAnim, false);
        }

        public override void Update()
        {
            if (trackEntry.IsComplete)
            {
                Owner.ChangeStatus(AirdropStates.Idle);
            }
        }
    }

    public class IdleStatus : AirdropStatus
    {
        public IdleStatus(Airdrop _owner) : base(_owner, AirdropStates.Idle)
        {
        }

        public override void Enter(object param)
        {
            Owner.m_SkeletonAnimation.AnimationState.SetAnimation(0, Owner.m_IdleAnim, true);
        }

        public override void Update()
        {

        }
    }

    public class UnusedStatus : AirdropStatus
    {
        public UnusedStatus(Airdrop _owner) : base(_owner, AirdropStates.Unused)
        {
        }

        public override void Enter(object param)
        {
            Owner.gameObject.SetActive(false);
        }

        public override void Update()
        {
            // Keeps the object hidden if it is reactivated without going through Show, which is
            // the only path back out of Unused.
            Owner.gameObject.SetActive(false);
        }
    }

    ///掉落物状态
    public enum AirdropStates
    {
        /// <summary>
        /// Show always starts from Open; Unused is the state in which IsCollided refuses every hit.
        /// </summary>
        Open,
        Fall,
        Land,
        Idle,
        Unused,
    }

    ///拾取者
    public enum PickTargets
    {
        Soldiers,
        Enemies,
        All,
    }

}
