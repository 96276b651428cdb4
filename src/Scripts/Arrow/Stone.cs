/*
 * Moves a pooled thrown projectile through Shooting, Hitting and Unused states. Initialize builds
 * the states on first use, and Reuse reactivates an existing stone with a new owner and launch
 * values. While shooting, each frame steps the stone under gravity and sweeps its path against the
 * plane, enemies or allies, and neutrals, damaging each target at most once. The flight ends on a
 * ground raycast hit or on leaving the play area. After a delay in Hitting, the stone deactivates
 * itself and reports IsUsing false so the pool can hand it out again.
 */
using System.Collections.Generic;
using UnityEngine;

public class Stone : MonoBehaviour
{
	public enum StoneStates
    {
		Shooting,
		Hitting,
		Unused,
    }

	private class StoneStatus
	{
		private Stone stone;
		public Stone Stone => stone;

		private StoneStates states;
		public StoneStates States => states;

		public StoneStatus(Stone _Stone, StoneStates _states)
		{
			stone = _Stone;
			states = _states;
		}

		public virtual void Enter(object param) { }

		public virtual void Update() { }
	}

	private class ShootStatus : StoneStatus
    {
		/// <summary>
		/// isCollide marks that the owner has been told of a first hit; isCollidePlane limits plane
		/// damage to one hit per flight.
		/// </summary>
		private bool isCollide;
		private bool isCollidePlane;
		/// <summary>
		/// Ids of targets already hit this flight; the stone passes through targets, so this stops
		/// repeat damage on later frames.
		/// </summary>
		private List<uint> collidedIds = new List<uint>();

		public ShootStatus(Stone _Stone) : base(_Stone, StoneStates.Shooting) { }

        public override void Enter(object param)
        {
			Stone.spriteRenderer.maskInteraction = SpriteMaskInteraction.None;
			if (Stone.m_Trail != null)
			{
				Stone.m_Trail.emitting = true;
			}

			isCollidePlane = false;
			isCollide = false;
			collidedIds.Clear();
		}

        public override void Update()
        {
			var deltaTime = Time.deltaTime;
			var gravity = Cfg.Gravity * deltaTime;
			// Uses the velocity halfway through the frame's gravity step for the move. Example:
			// with vy 10, gravity −20 and dt 0.1, the stone moves 0.9 in y, then vy becomes 8.
			var velocity = new Vector3(Stone.velocity.x, Stone.velocity.y + gravity * 0.5f, Stone.velocity.z);
			var distance = velocity * deltaTime;
			var curPosition = Stone.transform.position;
			var newPosition = curPosition + distance;
			var radians = Mathf.Atan2(distance.y, distance.x);
			var angle = radians * Mathf.Rad2Deg;

			// Axis-aligned box that covers both endpoints padded by the radius, passed to every
			// IsCollided check as a broad bound for the swept segment.
			var minX = curPosition.x > newPosition.x ? newPosition.x - Stone.m_Radius : curPosition.x - Stone.m_Radius;
			var maxX = curPosition.x > newPosition.x ? curPosition.x + Stone.m_Radius : newPosition.x + Stone.m_Radius;

			var minY = curPosition.y > newPosition.y ? newPosition.y - Stone.m_Radius : curPosition.y - Stone.m_Radius;
			var maxY = curPosition.y > newPosition.y ? curPosition.y + Stone.m_Radius : newPosition.y + Stone.m_Radius;

			// Only stones thrown by the Evil side test against the plane.
			if (Stone.owner.Side == Side.Evil && !isCollidePlane)
			{
				var plane = Stone.owner.StageManager.Plane;
				if (plane.IsCollided(curPosition, newPosition, Stone.m_Radius, minX, minY, maxX, maxY))
				{
					Stone.owner.StageManager.ObjectPool.CreateCollisionEffect(newPosition, -angle);

					AudioManager.Instance.PlaySound(Stone.m_AtkHitClip);

					plane.ApplyArrowDamage((uint)Stone.damage, Stone.force, curPosition, newPosition, Stone.transform);

					isCollidePlane = true;
					if (!isCollide)
					{
						isCollide = true;
						Stone.owner.GotHitTarget(plane);
					}
				}
			}

			// Player-owned stones test enemies; any other owner tests the actor group's actors.
			var targets = Stone.owner.Side == Side.Player ? Stone.stageManager.Enemies : Stone.stageManager.ActorGroupManager.GetActorList();
			for (var i = 0; i < targets.Count; ++i)
			{
				var target = targets[i];
				if (target.dead)
				{
					continue;
				}

				var hitted = false;
				foreach (var id in collidedIds)
				{
					if (id == target.Id)
					{
						hitted = true;
						break;
					}
				}
				if (hitted)
				{
					continue;
				}

				
				if (target.IsCollided(curPosition, newPosition, Stone.m_Radius, minX, minY, maxX, maxY))
				{
					Stone.owner.StageManager.ObjectPool.CreateCollisionEffect(newPosition, -angle);

					AudioManager.Instance.PlaySound(Stone.m_AtkHitClip);

					target.ApplyArrowDamage((uint)Stone.damage, Stone.force, curPosition, newPosition, Stone.transform);
					collidedIds.Add(target.Id);

					// The owner's GotHitTarget fires once per flight, for the first target struck,
					// even if later targets are also damaged.
					if (!isCollide)
					{
						isCollide = true;
						Stone.owner.GotHitTarget(target);
					}
				}
			}

			// Neutrals are tested for every owner side, with the same once-per-target rule.
			var neutrals = Stone.stageManager.Neutrals;
			for (var i = 0; i < neutrals.Count; ++i)
			{
				var target = neutrals[i];
				if (target.dead)
				{
					continue;
				}

				var hitted = false;
				foreach (var id in collidedIds)
				{
					if (id == target.Id)
					{
						hitted = true;
						break;
					}
				}
				if (hitted)
				{
					continue;
				}


				if (target.IsCollided(curPosition, newPosition, Stone.m_Radius, minX, minY, maxX, maxY))
				{
					Stone.owner.StageManager.ObjectPool.CreateCollisionEffect(newPosition, -angle);

					AudioManager.Instance.PlaySound(Stone.m_AtkHitClip);

					target.ApplyArrowDamage((uint)Stone.damage, Stone.force, curPosition, newPosition, Stone.transform);
					collidedIds.Add(target.Id);

					if (!isCollide)
					{
						isCollide = true;
						Stone.owner.GotHitTarget(target);
					}
				}
			}

			// Checked after the damage sweeps, so targets crossed in the same frame as the ground
			// are still hit. The non-null param makes the stone stick and start the hide timer.
			if (Stone.IsGrounded(curPosition, newPosition, out var hitInfo))
			{
				Stone.ChangeStatus(StoneStates.Hitting, true);
				return;
			}

			// Position advances before velocity gets the full gravity step, matching the half-step
			// used above.
			Stone.transform.position = newPosition;

			Stone.velocity = new Vector3(Stone.velocity.x, Stone.velocity.y + gravity, Stone.velocity.z);

			var cameraPosition = Stone.owner.StageManager.CameraController.transform.position;
			// Outside ±200 in y, or more than a screen width plus radius from the camera in x, the
			// flight stops without the stick effect.
			if (Stone.transform.position.y < -200 || 
				Stone.transform.position.y > 200 ||
				Mathf.Abs(cameraPosition.x - Stone.transform.position.x) > Cfg.ScreenUnitsWidth + Stone.m_Radius)
			{
				Stone.ChangeStatus(StoneStates.Hitting, null);
				return;
			}
		}
	}

	private class HitStatus : StoneStatus
    {
		private float timeOut;
		
		public HitStatus(Stone _Stone) : base(_Stone, StoneStates.Hitting) { }

        public override void Enter(object param)
        {
			// Only a ground hit passes a param. It shows the sprite outside masks and records the
			// time; otherwise timeOut keeps its earlier value.
			if (param != null)
			{
				Stone.spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
				timeOut = Time.realtimeSinceStartup;
			}
			if (Stone.m_Trail != null)
			{
				Stone.m_Trail.emitting = false;
			}
		}

        public override void Update()
        {
			// Uses real time, so the hide delay ignores Time.timeScale.
			if (Time.realtimeSinceStartup - timeOut > Cfg.ArrowHideDelayTime)
			{
				Stone.ChangeStatus(StoneStates.Unused);
			}
		}
    }

	private class UnusedStatus : StoneStatus
	{
		public UnusedStatus(Stone _Stone) : base(_Stone, StoneStates.Unused) { }

		public override void Enter(object param)
		{
			Stone.isUsing = false;
			// Detaches the stone from any parent and disables it so the pool can reuse it.
			Stone.transform.parent = null;
			Stone.gameObject.SetActive(false);
			Stone.spriteRenderer.maskInteraction = SpriteMaskInteraction.None;
		}
	}

	[SerializeField]
	private LayerMask m_LayerMask;
	[SerializeField]
	private TrailRenderer m_Trail;
	[SerializeField]
	private AudioClip m_AtkHitClip;
	[SerializeField]
	private float m_Radius = 1f;

	private StageManager stageManager;
	private Actor owner;
	private SpriteRenderer spriteRenderer;

	private StoneStatus currStatus;
	private ShootStatus shootStatus;
	private HitStatus hitStatus;
	private UnusedStatus unusedStatus;

	private bool isUsing = true;
	public bool IsUsing => isUsing;

	public StoneStates States => currStatus.States;

	private float damage = 1;
	private float force = 1;
	private Vector3 velocity = Vector3.zero;


	/// <summary>
	/// Must be called once before Reuse, because it creates the status objects and caches the
	/// SpriteRenderer; stageManager set here is kept across reuses.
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

		ChangeStatus(StoneStates.Shooting);
	}

	public void Reuse(float _damage, float _force, Vector3 _position, Vector3 _velocity, Actor _owner)
	{
		gameObject.SetActive(true);

		isUsing = true;
		velocity = _velocity;
		transform.position = _position;
		owner = _owner;
		damage = _damage;
		force = _force;
		
		ChangeStatus(StoneStates.Shooting);
	}

	private void Update()
	{
		currStatus.Update();
	}

	public void ChangeStatus(StoneStates states, object param = null)
	{
		// An unmatched value leaves currStatus as it is and enters that status again.
		switch (states)
		{
			case StoneStates.Shooting:
				currStatus = shootStatus;
				break;
			case StoneStates.Hitting:
				currStatus = hitStatus;
				break;
			case StoneStates.Unused:
				currStatus = unusedStatus;
				break;
		}

		currStatus.Enter(param);
	}

	private bool IsGrounded(Vector3 startPoint, Vector3 endPoint, out RaycastHit hitInfo)
	{
		var direction = endPoint - startPoint;
		// Casts along the frame's movement segment against m_LayerMask only.
		return Physics.Raycast(startPoint, direction.normalized, out hitInfo, direction.magnitude, m_LayerMask);
	}

	public void Hide()
    {
		ChangeStatus(StoneStates.Unused);
	}
}
