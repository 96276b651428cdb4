/*
 * Plays a set of particle systems at a position and retires itself once they have all finished.
 * Initialize builds the two status objects and starts playback, so it must run once before Show,
 * which reactivates the object for reuse. The angled overloads first set each system's start
 * rotation. While working, each frame polls the systems, and when none is still playing the effect
 * switches to Unused, which deactivates the GameObject.
 */
using UnityEngine;

public class Effect : MonoBehaviour {
	public enum EffectStates
	{
		Working = 0,
		Unused = 1,
	}

	abstract class EffectStatus
	{
		private Effect owner;
		private Effect.EffectStates states;

		public EffectStatus(Effect _owner, Effect.EffectStates _states)
		{
			owner = _owner;
			states = _states;
		}

		public Effect Owner {
			get {
				return owner;
			}
		}

		public Effect.EffectStates States {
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

	class WorkingStatus : EffectStatus
	{
		public WorkingStatus(Effect _owner) : base(_owner, Effect.EffectStates.Working)
		{

		}

		override public void Enter(object param)
		{
			for (int i = 0, l = Owner.m_Particles.Length; i < l; i++) {
				Owner.m_Particles [i].Play ();
			}
		}

		override public void Update()
		{
			if (CheckParticleSystems ()) {
				Owner.ChangeStatus (EffectStates.Unused, null);
			}
		}

		/// <summary>
		/// True when no system is playing; with an empty array this holds at once, so the effect
		/// retires on its first Update.
		/// </summary>
		private bool CheckParticleSystems()
		{
			for (int i = 0, l = Owner.m_Particles.Length; i < l; i++) {
				if (Owner.m_Particles [i].isPlaying) {
					return false;
				}
			}
			return true;
		}
	}

	class UnusedStatus : EffectStatus
	{
		public UnusedStatus(Effect _owner) : base(_owner, Effect.EffectStates.Unused)
		{

		}

		override public void Enter(object param)
		{
			Owner.gameObject.SetActive (false);
		}

		override public void Update()
		{

		}
	}

	private EffectStatus currStatus;
	private WorkingStatus workingStatus;
	private UnusedStatus unusedStatus;


	[SerializeField]
	private ParticleSystem[]	m_Particles = new ParticleSystem[0];
	
	public EffectStates States {
		get {
			return currStatus.States;
		}
	}

	public void Initialize(Vector3 position)
	{
		transform.position = position;

		// Each call creates fresh status objects before starting playback.
		workingStatus = new WorkingStatus (this);
		unusedStatus = new UnusedStatus (this);

		ChangeStatus (EffectStates.Working, null);
	}

	public void Initialize(Vector3 position, float angle)
	{
		transform.position = position;

		for (int i = 0, l = m_Particles.Length; i < l; i++) {
			ParticleSystem ps = m_Particles [i];
			// MainModule is a struct, but setting its properties writes through to the particle
			// system; the degree angle is stored in radians.
			ParticleSystem.MainModule mainModule = ps.main;
			mainModule.startRotation = angle * Mathf.Deg2Rad;
		}

		workingStatus = new WorkingStatus (this);
		unusedStatus = new UnusedStatus (this);

		ChangeStatus (EffectStates.Working, null);
	}

	public void Show(Vector3 position)
	{
		gameObject.SetActive (true);
		transform.position = position;

		ChangeStatus (EffectStates.Working, null);
	}

	public void Show(Vector3 position, float angle)
	{
		gameObject.SetActive (true);
		transform.position = position;

		for (int i = 0, l = m_Particles.Length; i < l; i++) {
			ParticleSystem ps = m_Particles [i];
			ParticleSystem.MainModule mainModule = ps.main;
			mainModule.startRotation = angle * Mathf.Deg2Rad;
		}
		
		ChangeStatus (EffectStates.Working, null);
	}

	void Update()
	{
		currStatus.Update ();
	}

	public void ChangeStatus(EffectStates states, object param = null)
	{
		switch (states) {
		case EffectStates.Working:
			currStatus = workingStatus;
			break;
		case EffectStates.Unused:
			currStatus = unusedStatus;
			break;
		}

		currStatus.Enter (param);
	}
}
