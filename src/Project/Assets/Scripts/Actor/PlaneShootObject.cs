/*
 * Base component for objects a plane fires, with a nested status type that carries one
 * PlaneShootObjectStates value. Initialize and Shoot are empty virtual hooks for derived types to
 * fill.
 */
using UnityEngine;

public class PlaneShootObject : MonoBehaviour
{
    public enum PlaneShootObjectStates
    {
        Shooting = 0,
        Suspending,
        Falling,
        Rolling,
        Bouncing,
        Explode,
        Unused
    }

	protected class PlaneShootObjectStatus
	{
		private PlaneShootObjectStates states;

		public PlaneShootObjectStatus(PlaneShootObjectStates _states)
		{
			states = _states;
		}

		public PlaneShootObjectStates States { get { return this.states; } }
		public virtual void Enter(object param) { }
		public virtual void Update() { }
	}

    protected Plane owner;
    protected PlaneShootObjectStatus currStatus;

    /// <summary>
    /// Reads through currStatus, so this throws until a derived type has assigned a status.
    /// </summary>
    public PlaneShootObjectStates States { get { return currStatus.States; } }

    public virtual void Initialize(Vector3 point, Plane _plane)
    {
    }

    public virtual void Shoot(Vector3 point)
	{
    }
}
