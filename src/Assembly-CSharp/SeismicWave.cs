/*
 * Drives a ground wave that travels left or right, follows the terrain and damages each grounded
 * target on the opposing side once as it passes. Initialize creates the status objects and hands
 * off to Reuse, which reactivates the wave, stores its parameters and enters Waving. Waving moves
 * the wave, hits nearby targets and wears down a strength budget. Running out of distance or
 * strength, or losing a random roll, switches to Unused, which deactivates the object until Reuse
 * starts it again.
 */
using UnityEngine;
using System.Collections.Generic;

public class SeismicWave : MonoBehaviour {
    public enum SeismicWaveStates
    {
        Waving = 0,
		Unused = 1,
    }

	public enum Direction 
	{
		Right = 0,
		Left = 1,
	}

	abstract class SeismicWaveStatus
	{
		private SeismicWave seismicWave;
		private SeismicWaveStates states;

		public SeismicWaveStatus(SeismicWave _seismicWave, SeismicWaveStates _states)
		{
			seismicWave = _seismicWave;
			states = _states;
		}

		public SeismicWave SeismicWave
		{
			get {
				return seismicWave;
			}
		}

		public SeismicWaveStates States
		{
			get {
				return states;
			}
		}

		abstract public void Enter (object param);

		abstract public void Update();
	}

	class WavingStatus : SeismicWaveStatus
	{
        int currHp;
        int maxHp = 100;
        int dekayValue = 30;

		float totalDistance = 350f;
		float moveDistance = 350f;

		List<uint> collidedIds = new List<uint> ();

		public WavingStatus (SeismicWave _owner) : base(_owner, SeismicWaveStates.Waving)
		{

        }

		override public void Enter(object param)
		{
			// Resets travel to 350 units, sets strength to 100 plus the supplied bonus, and
			// forgets earlier hits.
			moveDistance = totalDistance;
            currHp = maxHp + SeismicWave.addHpValue;

			collidedIds.Clear ();
			collidedIds = new List<uint> ();
		}

		override public void Update()
		{
			Vector3 position = SeismicWave.transform.position;

			Vector3 direction = (SeismicWave.direction == Direction.Right) ? Vector3.right : Vector3.left;
			direction *= SeismicWave.m_Speed * Time.deltaTime;
			// At speed 100, the 350-unit budget lasts 3.5 s.
			moveDistance -= Mathf.Abs (direction.x);
			SeismicWave.transform.position += direction;
			
			RaycastHit hitInfo;
			// A 60-unit ray cast down from height 0 at the wave's x; on a hit the wave sits
			// m_Height above the ground and tilts to the slope.
			if (Physics.Raycast (new Ray () { origin = new Vector3 (SeismicWave.transform.position.x, 0f, 0f) , direction = Vector3.down }, out hitInfo, 60f, SeismicWave.m_LayerMask)) {
				SeismicWave.transform.position = hitInfo.point + Vector3.up * SeismicWave.m_Height;
				SeismicWave.transform.rotation = Quaternion.LookRotation (-hitInfo.normal, Vector3.forward);
			}
			
			// Player-side owners hit enemies; any other side hits the actor list.
			List<AttackableObject> cols = (SeismicWave.owner.Side == Side.Player) ? SeismicWave.stageManager.Enemies : SeismicWave.stageManager.ActorGroupManager.GetActorList();
			for (int i = 0; i < cols.Count; i++) {
				AttackableObject col = cols [i];
				if (col == null || col.dead || !col.IsInit) {
					continue;
				}
				if (!col.IsGrounded ()) {
					continue;
				}
				bool existed = false;
				foreach (uint cid in collidedIds) {
					if (cid == col.Id) {
						existed = true;
						break;
					}
				}
				if (existed) {
					continue;
				}
				// Within 5 units after rounding counts as a hit; the hit effect appears where the
				// wave was before this frame's move.
				int d = Mathf.RoundToInt (Mathf.Abs (col.transform.position.x - SeismicWave.transform.position.x));
				if (d <= 5) {
					SeismicWave.owner.StageManager.ObjectPool.CreateArrowHit (position);
					col.ExplodeDamage ((uint)SeismicWave.damage, SeismicWave.force, new Vector3(col.transform.position.x, col.transform.position.y - 10f, col.transform.position.z));
					collidedIds.Add (col.Id);
                    // Below 100 strength, each hit rolls 0–99 and ends the wave if the roll
                    // exceeds strength. With a bonus of 0, the strength after each surviving hit
                    // is 70, then 40, then 10, then -20, which stops the loop. The rolls that end
                    // the wave early are 71–99 (29%), then 41–99, then 11–99.
                    if (currHp < 100) {
                        int d2 = Random.Range(0, 100);
                        if (d2 > currHp) {
                            SeismicWave.ChangeStatus(SeismicWaveStates.Unused, null);
                            return;
                        }
                    }
                    currHp -= dekayValue;
                }
                if (currHp <= 0) { break; }
            }
			if (moveDistance <= 0f || currHp <= 0) {
                
                SeismicWave.ChangeStatus (SeismicWaveStates.Unused, null);
			}
		}
	}

	class UnusedStatus : SeismicWaveStatus
	{
		public UnusedStatus (SeismicWave _owner) : base(_owner, SeismicWaveStates.Unused)
		{

		}

		override public void Enter(object param)
		{
			SeismicWave.gameObject.SetActive (false);
		}

		override public void Update()
		{
			SeismicWave.gameObject.SetActive (false);
		}
	}




	[SerializeField]
	private LayerMask m_LayerMask;

	[SerializeField]
	private float m_Speed;

	[SerializeField]
	private float m_Height;

	private StageManager stageManager;

	private float damage;
	private float force;
    private int addHpValue;
	private SeismicWaveStatus currStatus;
	private WavingStatus wavingStatus;
	private UnusedStatus unusedStatus;

	private Actor owner;
	public Actor Owner {
		get {
			return owner;
		}
	}

	private Direction direction;
	public Direction MoveDirection {
		get {
			return direction;
		}
	}


	public SeismicWaveStates States {
		get {
			return currStatus.States;
		}
	}

	void Start () {
		
	}

    /// <summary>
    /// Builds the status objects; later launches go through Reuse.
    /// </summary>
    public void Initialize(int _damage, float _force, int _addHpValue, Vector3 _position, Direction _direction, StageManager _stageManager, Actor _owner)
    {
		stageManager = _stageManager;

		wavingStatus = new WavingStatus (this);
		unusedStatus = new UnusedStatus (this);

		Reuse (_damage, _force, _addHpValue, _position, _direction, _owner);
    }

    public void Reuse(int _damage, float _force, int _addHpValue, Vector3 _position, Direction _direction, Actor _owner)
    {
        gameObject.SetActive (true);
		owner = _owner;
        damage = _damage;
        force = _force;
        addHpValue = _addHpValue;
        transform.position = _position;
        direction = _direction;

        ChangeStatus (SeismicWaveStates.Waving, null);
    }
	
	void Update () {
		currStatus.Update ();
    }

	public void ChangeStatus(SeismicWaveStates states, object param = null)
	{
		switch (states) {
		case SeismicWaveStates.Waving:
			currStatus = wavingStatus;
			break;
		case SeismicWaveStates.Unused:
			currStatus = unusedStatus;
			break;
		}

		currStatus.Enter (param);
	}
}
