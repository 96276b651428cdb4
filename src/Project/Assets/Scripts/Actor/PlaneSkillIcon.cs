/*
 * Plays a short pop-up animation for a skill icon as a five-state machine driven from Unity's
 * Update. Show sets the sprite and depth and starts rising; rising ends in stop1, then scaling,
 * then stop2, and stop2 returns to idle. Idle hides the sprite and disables this component, which
 * stops Update from running until rising enables it again. Initialize must run before Show or
 * Update, because it fetches the SpriteRenderer, builds one reusable status object per state and
 * enters idle. The nested statuses read the icon's private zPos and spriteRenderer, which C#
 * allows because they are nested types.
 */
using UnityEngine;

public class PlaneSkillIcon : MonoBehaviour {

    public enum States
	{
        idle,
        rising,
        stop1,
        scaling,
        stop2,
    }

	public class Status
	{
        private PlaneSkillIcon owner;
        private States state;

        public Status(PlaneSkillIcon _owner, States _state)
		{
            owner = _owner;
            state = _state;
        }

        public PlaneSkillIcon Owner { get { return this.owner; } }
        public States State { get { return this.state; } }

        public virtual void Enter(object param) { }
        public virtual void Update() { }
    }

    public class IdleStatus : Status
	{
        public IdleStatus(PlaneSkillIcon _owner) : base(_owner, States.idle)
		{        
        }

        /// <summary>
        /// Resets scale, parks the icon at x = -2 on its own depth and clears the sprite, so the
        /// next Show starts from the same place.
        /// </summary>
        public override void Enter(object param)
        {
            Owner.transform.localScale = Vector3.one;
            Owner.transform.localPosition = new Vector3(-2, 0, Owner.zPos);
            Owner.spriteRenderer.sprite = null;
            Owner.spriteRenderer.enabled = false;
            Owner.enabled = false;
        }

        public override void Update()
		{
            Owner.transform.localScale = Vector3.one;
            Owner.transform.localPosition = new Vector3(-2, 0, Owner.zPos);
            Owner.spriteRenderer.sprite = null;
            Owner.spriteRenderer.enabled = false;
            Owner.enabled = false;
        }
    }

    public class RisingStatus : Status
    {
        float enterTime;
        float time = 0.3f; //상승 지속시간
        float speed = 50f; //상승 스피드
        public RisingStatus(PlaneSkillIcon _owner) : base(_owner, States.rising)
        {
        }

        /// <summary>
        /// Records the start time for the scale ratio and turns the renderer and this component
        /// back on so Update drives the animation.
        /// </summary>
        public override void Enter(object param)
        {
			enterTime = Time.time;
            Owner.transform.localPosition = new Vector3(-2, 0, Owner.zPos);
            Owner.spriteRenderer.enabled = true;
            Owner.enabled = true;
        }

        /// <summary>
        /// Moves up 50 units per second while scale grows linearly from 1 to 1.8 over 0.3 seconds;
        /// for example, 0.15 seconds in gives a ratio of 0.5 and a scale of 1.4. The ratio is
        /// clamped at 1, so a long frame cannot overshoot 1.8, and reaching 1 switches to stop1.
        /// </summary>
        public override void Update()
        {
            Owner.transform.localPosition += Vector3.up * speed * Time.deltaTime;
            float elapsedTime = Time.time - enterTime;
            float ratio = elapsedTime / time;
            if (ratio > 1f) ratio = 1f;
            Owner.transform.localScale = Vector3.one * (1f + ratio * 0.8f);
            if (ratio >= 1)
			{
                Owner.ChangeStatus(States.stop1);
			}
		}
    }
    public class Stop1Status : Status
    {
        float enterTime;
        float time = 0.2f; //1차 정지 시간
        public Stop1Status(PlaneSkillIcon _owner) : base(_owner, States.stop1)
        {
        }

        public override void Enter(object param)
        {
			enterTime = Time.time;
        }

        /// <summary>
        /// Holds the risen icon still for 0.2 seconds before scaling.
        /// </summary>
        public override void Update()
        {
            if(Time.time - enterTime >= time)
			{
                Owner.ChangeStatus(States.scaling);
			}
        }
    }
    public class ScalingStatus : Status
    {
        float enterTime;
        float time = 0.01f; //급하강 시간
        public ScalingStatus(PlaneSkillIcon _owner) : base(_owner, States.scaling)
        {
        }

        public override void Enter(object param)
        {
            enterTime = Time.time;
        }

        /// <summary>
        /// After 0.01 seconds the scale jumps straight to 3.6 in one step instead of being
        /// interpolated, then stop2 begins.
        /// </summary>
        public override void Update()
        {
            if(Time.time - enterTime >= time)
			{
                Owner.transform.localScale = Vector3.one * 3.6f;
                Owner.ChangeStatus(States.stop2);
            }
        }
    }
    public class Stop2Status : Status
    {
        float enterTime;
        float time = 0.2f; //2차 정지 시간
        public Stop2Status(PlaneSkillIcon _owner) : base(_owner, States.stop2)
        {
        }

        public override void Enter(object param)
        {
            enterTime = Time.time;
        }

        /// <summary>
        /// After 0.2 seconds at full size, idle hides the icon again.
        /// </summary>
        public override void Update()
        {
            if (Time.time - enterTime >= time)
            {
                Owner.ChangeStatus(States.idle);
            }
        }
    }

    private Plane owner;
    private SpriteRenderer spriteRenderer;
    private Status currStatus;

    private IdleStatus idleStatus;
    private RisingStatus risingStatus;
    private Stop1Status stop1Status;
    private ScalingStatus scalingStatus;
    private Stop2Status stop2Status;

    /// <summary>
    /// Depth for the icon's local position; Show overwrites it, and -1 matches a count of 0.
    /// </summary>
    private float zPos = -1f;

    public States State { get { return this.currStatus.State;  } }
    
    public void Initialize(Plane _owner)
    {
        owner = _owner;
        spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.enabled = false;
        
        idleStatus = new IdleStatus(this);
        risingStatus = new RisingStatus(this);
        stop1Status = new Stop1Status(this);
        scalingStatus = new ScalingStatus(this);
        stop2Status = new Stop2Status(this);
        ChangeStatus(States.idle);
    }

    private void Update()
    {
        currStatus.Update();
    }

    /// <summary>
    /// Swaps the current status and then calls its Enter, so entering a state always resets that
    /// state's timer. The status objects are reused, so Enter must reinitialise every field a state
    /// depends on.
    /// </summary>
    public void ChangeStatus(States state, object param = null)
    {
        switch (state)
        {
            case States.idle:
                currStatus = idleStatus;
                break;
            case States.rising:
                currStatus = risingStatus;
                break;
            case States.stop1:
                currStatus = stop1Status;
                break;
            case States.scaling:
                currStatus = scalingStatus;
                break;
            case States.stop2:
                currStatus = stop2Status;
                break;

        }
        currStatus.Enter(param);
    }

    /// <summary>
    /// The sprite is set before rising so the now-enabled renderer has something to draw. Depth is
    /// -(count + 1), so count 0 gives -1 and count 2 gives -3, keeping each icon at a separate z.
    /// </summary>
    public void Show(Sprite sprite, int count)
    {
        spriteRenderer.sprite = sprite;
        zPos = -(count+1);
        ChangeStatus(States.rising);
    }
}
