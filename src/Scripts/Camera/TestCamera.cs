using UnityEngine;

/// <summary>
/// Follows only the target's x, keeping its own y and z; disables itself while the target is
/// missing.
/// </summary>
public class TestCamera : MonoBehaviour
{
    [SerializeField]
    private Transform m_Target = null;

	// Use this for initialization
	void Start ()
    {
        if(m_Target == null)
        {
            enabled = false;
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(m_Target == null)
        {
            enabled = false;
            return;
        }

        var pos = transform.position;

        transform.position = new Vector3(m_Target.position.x, pos.y, pos.z);
	}
}
