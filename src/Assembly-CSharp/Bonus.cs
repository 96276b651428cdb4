/*
 * Runs a collectible pickup as a small state machine whose nested status objects share the
 * component's velocity, transform and enabled flag. Show launches it along an angle. Gold rises to
 * its apex, then homes in on the stage's plane and applies its effect on contact. Other types fall
 * under gravity until a ground raycast parks them as idle. An actor's Pick throws a weapon or
 * barrel back up, and Absorb or Abandon retire the bonus. Initialize must run before any status
 * change, because it creates the status objects, and Unity's per-frame Update reaches the current
 * status only while the component is enabled.
 */
using UnityEngine;

public class Bonus : MonoBehaviour {
	public enum BonusType
	{
		Gold = 0,
		Weapon = 1,
		Barrel = 2,
		Airdrop = 3,
	}

	public enum BonusStates
	{
		Animating = 0,
		Attracting = 1,
		Throwing = 2,
		Rising = 3,
		Idle = 4,
		Unused = 5,
	}

	/// <summary>
	/// Base for the states: Enter runs once on entry with ChangeStatus's param, Update runs each
	/// frame, and States reports the enum value fixed at construction.
	/// </summary>
	abstract class BonusStatus
	{
		private Bonus owner;
		private Bonus.BonusStates states;

		public BonusStatus(Bonus _owner, Bonus.BonusStates _states)
		{
			owner = _owner;
			states = _states;
		}

		protected Bonus Owner {
			get {
				return owner;
			}
		}

		public Bonus.BonusStates States {
			get {
				return states;
			}
		}

		virtual public void Enter(object param)
		{

		}

		virtual public void Update()
		{

		}
	}

	class AnimatingStatus : BonusStatus
	{
		private float gravity = Cfg.Gravity;

		public AnimatingStatus(Bonus _owner) : base(_owner, Bonus.BonusStates.Animating)
		{

		}

		override public void Enter(object param)
		{
			Owner.enabled = true;
		}

		override public void Update()
		{
			Vector3 currPosition = Owner.transform.position;
			Vector3 velocity = Owner.velocity;

			// Constant-acceleration step: position moves by (v + g·dt/2)·dt and velocity then
			// gains g·dt. With v.y = 20, dt = 0.02 and g = -100, ddy = -2, the step is 19 × 0.02 =
			// 0.38 up, and v.y becomes 18. The z velocity is never applied.
			float ddy = gravity * Time.deltaTime;
			Vector3 ddelta = new Vector3 (velocity.x, velocity.y + (ddy * 0.5f), velocity.z);
			Vector3 delta = ddelta * Time.deltaTime;
			Owner.transform.position = new Vector3 (currPosition.x + delta.x, currPosition.y + delta.y, currPosition.z);

			Owner.velocity = new Vector3 (velocity.x, velocity.y + ddy, velocity.z);

			RaycastHit hitInfo;
			// Ground is tested only while falling, along this frame's movement; only an
			// upward-facing surface stops the bonus, snapping its centre one radius above the hit
			// and going Idle.
			if (Owner.velocity.y <= 0f && Owner.IsGrounded (currPosition, Owner.transform.position, out hitInfo)) {
				if (hitInfo.normal.y > 0f) {
					Owner.transform.position = hitInfo.point + Vector3.up * Owner.m_Radius;
					Owner.ChangeStatus (Bonus.BonusStates.Idle, null);
				}
			}
		}
	}

	class AttractingStatus : BonusStatus
	{
		private Plane target;
		private float sumRadius;

		public AttractingStatus(Bonus _owner) : base(_owner, Bonus.BonusStates.Attracting)
		{

		}

		override public void Enter(object param)
		{
			Owner.enabled = true;
			target = Owner.plane;
			sumRadius = Owner.m_Radius + target.Radius;
		}

		override public void Update()
		{
			// With no plane, or a dead one, the bonus stays where it is.
			if (target == null || target.states == Plane.PlaneStates.Dead) {
				return;
			}

			Vector3 currPosition = Owner.transform.position;
			Vector3 directionPosition = target.transform.position - currPosition;

			float deltaDistance = Owner.m_Speed * Time.deltaTime;
			// Adding this frame's step to the summed radii ends the chase as soon as the plane is
			// reachable this frame. For example, radii 2 + 3 with a step of 100 × 0.02 = 2 give 7,
			// which is squared to 49 to compare with sqrMagnitude.
			float speedRadius = sumRadius + deltaDistance;

			if (directionPosition.sqrMagnitude <= (speedRadius * speedRadius)) {
				Owner.DoEffect ();
				Owner.ChangeStatus (Bonus.BonusStates.Unused, null);
				return;
			}

			Vector3 delta = directionPosition.normalized * deltaDistance;
			Owner.transform.position = new Vector3 (currPosition.x + delta.x, currPosition.y + delta.y, currPosition.z + delta.z);
		}
	}

	class ThrowingStatus : BonusStatus
	{
		private float gravity = Cfg.Gravity;

		public ThrowingStatus(Bonus _owner) : base(_owner, Bonus.BonusStates.Throwing)
		{

		}

		override public void Enter(object param)
		{
			// Only a boxed Vector3 sets velocity and enables the component; any other param leaves
			// both as they were.
			if (param == null) {
				return;
			}

			if (!(param is Vector3)) {
				return;
			}

			Vector3 velocity = (Vector3)param;
			Owner.velocity = velocity;
			Owner.enabled = true;
		}

		override public void Update()
		{
			// Same gravity step and landing test as AnimatingStatus, so a thrown item lands and
			// goes Idle again.
			Vector3 currPosition = Owner.transform.position;
			Vector3 velocity = Owner.velocity;

			float ddy = gravity * Time.deltaTime;
			Vector3 ddelta = new Vector3 (velocity.x, velocity.y + (ddy * 0.5f), velocity.z);
			Vector3 delta = ddelta * Time.deltaTime;
			Owner.transform.position = new Vector3 (currPosition.x + delta.x, currPosition.y + delta.y, currPosition.z);

			Owner.velocity = new Vector3 (velocity.x, velocity.y + ddy, velocity.z);

			RaycastHit hitInfo;
			if (Owner.velocity.y <= 0f && Owner.IsGrounded (currPosition, Owner.transform.position, out hitInfo)) {
				if (hitInfo.normal.y > 0f) {
					Owner.transform.position = hitInfo.point + Vector3.up * Owner.m_Radius;
					Owner.ChangeStatus (Bonus.BonusStates.Idle, null);
				}
			}
		}
	}

	class RisingStatus : BonusStatus
	{
		private float gravity = Cfg.Gravity;

		public RisingStatus(Bonus _owner) : base(_owner, Bonus.BonusStates.Rising)
		{

		}

		override public void Enter(object param)
		{
			Owner.enabled = true;
		}

		override public void Update()
		{
			Vector3 currPosition = Owner.transform.position;
			Vector3 velocity = Owner.velocity;

			float ddy = gravity * Time.deltaTime;
			Vector3 ddelta = new Vector3 (velocity.x, velocity.y + (ddy * 0.5f), velocity.z);
			Vector3 delta = ddelta * Time.deltaTime;
			Owner.transform.position = new Vector3 (currPosition.x + delta.x, currPosition.y + delta.y, currPosition.z);

			Owner.velocity = new Vector3 (velocity.x, velocity.y + ddy, velocity.z);

			// Hands over to Attracting at the apex, with no ground test; the apex lies v.y²/200
			// above the launch point, e.g. 18 units for an upward speed of 60.
			if (Owner.velocity.y <= 0f) {
				Owner.ChangeStatus (Bonus.BonusStates.Attracting, null);
			}
		}
	}

	class IdleStatus : BonusStatus
	{
		public IdleStatus(Bonus _owner) : base(_owner, Bonus.BonusStates.Idle)
		{

		}

		override public void Enter(object param)
		{
			// Disabling stops Unity's Update calls until Pick or Show sets another state.
			Owner.enabled = false;
		}

		override public void Update()
		{
			Owner.enabled = false;
		}
	}

	class UnusedStatus : BonusStatus
	{
		public UnusedStatus(Bonus _owner) : base(_owner, Bonus.BonusStates.Unused)
		{

		}

		override public void Enter(object param)
		{
			// Bonuses launched by the angled Show are detached and deactivated for reuse; those
			// from the other overload are destroyed.
			if (Owner.reusable) {
				Owner.transform.parent = null;
				Owner.gameObject.SetActive (false);
			} else {
				Object.Destroy (Owner.gameObject);
			}
		}
	}

	private bool reusable;
	private Vector3 velocity = Vector3.zero;
	private float speed = 100f;

	private StageManager stageManager;
	private Plane plane;

	[SerializeField]
	private BonusType m_BonusType;

	[SerializeField]
	private int m_ItemId;

	[SerializeField]
	private LayerMask m_LayerMask;

	[SerializeField]
	private float m_Speed;

	[SerializeField]
	private float m_Amount;

	[SerializeField]
	private float m_Cooldown;

	[SerializeField]
	private Plane.PlaneWeaponTypes m_WeaponType;

	[SerializeField]
	private float m_Radius;
	public float Radius {
		get {
			return m_Radius;
		}
	}

	[SerializeField]
	private float m_Height;

	[SerializeField]
	private AudioClip m_AbsorbAudio;


	/// <summary>
	/// Null until the first ChangeStatus, so Update and States depend on Show having run.
	/// </summary>
	private BonusStatus currStatus;
	private bool initialized = false;
	private AnimatingStatus animatingStatus;
	private AttractingStatus attractingStatus;
	private ThrowingStatus throwingStatus;
	private RisingStatus risingStatus;
    private IdleStatus idleStatus;
	private UnusedStatus unusedStatus;

	public int Id {
		get {
			return m_ItemId;
		}
	}

	public BonusType Type {
		get {
			return m_BonusType;
		}
	}

	public BonusStates States {
		get {
			return currStatus.States;
		}
	}

	/// <summary>
	/// Stage and plane are refreshed on every call, but the status objects are built once and
	/// reused across pooled Show calls.
	/// </summary>
	public void Initialize(StageManager _stageManager)
	{
		stageManager = _stageManager;
		plane = stageManager.Plane;

		if (!initialized) {
			animatingStatus = new AnimatingStatus (this);
			attractingStatus = new AttractingStatus (this);
			throwingStatus = new ThrowingStatus (this);
			risingStatus = new RisingStatus (this);
			idleStatus = new IdleStatus (this);
			unusedStatus = new UnusedStatus (this);

			initialized = true;
		}
	}

	void Update()
	{
		currStatus.Update ();
	}


	/// <summary>
	/// Swaps the current state and then calls its Enter with param.
	/// </summary>
	void ChangeStatus(BonusStates states, object param = null)
	{
		switch (states) {
		case BonusStates.Animating:
			currStatus = animatingStatus;
			break;
		case BonusStates.Attracting:
			currStatus = attractingStatus;
			break;
		case BonusStates.Throwing:
			currStatus = throwingStatus;
			break;
		case BonusStates.Rising:
			currStatus = risingStatus;
			break;
		case BonusStates.Idle:
			currStatus = idleStatus;
			break;
		case BonusStates.Unused:
			currStatus = unusedStatus;
			break;
		}

		currStatus.Enter (param);
	}

	/// <summary>
	/// Raycasts from the old position toward the new one, only as far as the bonus moved.
	/// </summary>
	bool IsGrounded(Vector3 startPoint, Vector3 endPoint, out RaycastHit hitInfo)
	{
		Vector3 delta = endPoint - startPoint;
		bool isGrounded = Physics.Raycast (startPoint, delta.normalized, out hitInfo, delta.magnitude, m_LayerMask);
		return isGrounded;
	}

	public void Show(Vector3 position, float _angle, StageManager _stageManager)
	{
		if (!initialized) {
			Initialize (_stageManager);
		}

		transform.position = position;
		reusable = true;
		gameObject.SetActive (true);
		if (m_BonusType == BonusType.Gold) {
			// Angle in degrees from +x in the x-y plane: 0 points right, 90 points up. Gold
			// launches at 50–100 so it climbs before homing; other types launch at 10–25.
			float rotateAngle = _angle * Mathf.Deg2Rad;
			velocity = new Vector3 (Mathf.Cos (rotateAngle), Mathf.Sin (rotateAngle), 0f) * Random.Range (50f, 100f);
			ChangeStatus (BonusStates.Rising, null);
		} else {
			float rotateAngle = _angle * Mathf.Deg2Rad;
			velocity = new Vector3 (Mathf.Cos (rotateAngle), Mathf.Sin (rotateAngle), 0f) * Random.Range (10f, 25f);
			ChangeStatus (BonusStates.Animating, null);
		}
	}

	public void Show(StageManager _stageManager)
	{
		// Gold is destroyed at once; other types pop straight up (π/2) from their current
		// position.
		if (Type == BonusType.Gold) {
			Destroy (gameObject);
			return;
		}

		if (!initialized) {
			Initialize (_stageManager);
		}

		reusable = false;
		gameObject.SetActive (true);
		float rotateAngle = Mathf.PI * 0.5f;
		velocity = new Vector3 (Mathf.Cos (rotateAngle), Mathf.Sin (rotateAngle), 0f) * Random.Range (10f, 25f);
		ChangeStatus (BonusStates.Animating, null);
	}

	/// <summary>
	/// Box overlap test: the bonus spans x ± m_Radius and from y up to y + m_Height, and touching
	/// edges count. For example, x = 10 with r = 2 overlaps a box whose maxx is 8.
	/// </summary>
	public bool IsSoldierCollided(float minx, float miny, float maxx, float maxy)
	{
		if (transform.position.x + m_Radius < minx || transform.position.x - m_Radius > maxx) {
			return false;
		}
		if (transform.position.y + m_Height < miny || transform.position.y > maxy) {
			return false;
		}
		return true;
	}

	public bool IsPlaneCollided(float minx, float miny, float maxx, float maxy)
	{
		if (transform.position.x + m_Radius < minx || transform.position.x - m_Radius > maxx) {
			return false;
		}
		if (transform.position.y + m_Height < miny || transform.position.y > maxy) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Weapons and barrels are thrown straight up at Cfg.ThrowingInitSpeed and return true; other
	/// types return false and keep their state.
	/// </summary>
	public bool Pick(Actor actor)
	{
		if (m_BonusType == BonusType.Weapon || m_BonusType == BonusType.Barrel) {
			ChangeStatus (BonusStates.Throwing, (Vector3.up * Cfg.ThrowingInitSpeed));
			return true;
		}
		return false;
	}

	public void Absorb()
	{
		DoEffect(plane);
		ChangeStatus (BonusStates.Unused, plane);
	}

	public void Abandon()
	{
        ChangeStatus (BonusStates.Unused, null);
	}

	/// <summary>
	/// The sound plays for every type, and an Airdrop gets nothing else. Amounts are truncated to
	/// int where cast, so 2.9 gives 2.
	/// </summary>
	public void DoEffect(object param = null)
	{
		AudioManager.Instance.PlaySound (m_AbsorbAudio, 1f, false);
		
		if (m_BonusType == BonusType.Gold) {
			plane.StageManager.GoldValue += (int)m_Amount;
		} else if (m_BonusType == BonusType.Weapon) {
			plane.SwitchWeapon (m_WeaponType, (int)m_Amount, m_Cooldown);
		} else if (m_BonusType == BonusType.Barrel) {
			plane.AddOil (m_Amount);
		}
	}
}
