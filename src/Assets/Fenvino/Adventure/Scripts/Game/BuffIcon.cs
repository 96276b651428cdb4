/*
 * Runs a buff icon's show-and-hide cycle through two state objects. Initialize creates one Working
 * and one Unused state, then either parents the icon and plays its animation or parks it as
 * unused. Show reuses those same state objects to play the icon again under a new parent.
 */
using UnityEngine;
using DG.Tweening;

public class BuffIcon : MonoBehaviour
{
    private BuffIconStatus currStatus; 
    private WorkingStatus workingStatus;
    private UnusedStatus unusedStatus;

    public BuffIconStatus CurrStatus
    {
        get
        {
            return currStatus;
        }
    }

    void Start()
    {

    }

    void Update()
    {
    }

    /// <summary>
    /// Points currStatus at the shared instance for the enum value and calls its Enter. For
    /// Working, param must be a boxed float life in seconds; Unused ignores param.
    /// </summary>
    public void ChangeStatus(BuffIconStates states, object param)
    {
        switch (states)
        {
            case BuffIconStates.Working:
                currStatus = workingStatus;
                break;
            case BuffIconStates.Unused:
                currStatus = unusedStatus;
                break;
        }
        currStatus.Enter(param);
    }

    /// <summary>
    /// Relies on Initialize having created the state objects first. A null parent leaves the icon
    /// as it is.
    /// </summary>
    public void Show(Transform _parent, float _life = 0.5f)
    {
        if (_parent != null)
        {
            transform.SetParent(_parent);
            ChangeStatus(BuffIconStates.Working, _life);
        }
    }

    public void Initialize(Transform _parent, float _life = 0.5f)
    {
        workingStatus = new WorkingStatus(this);
        unusedStatus = new UnusedStatus(this);
        if (_parent != null)
        {
            transform.SetParent(_parent);
            ChangeStatus(BuffIconStates.Working, _life);
        }
        else
        {
            ChangeStatus(BuffIconStates.Unused, null);
        }
    }
}
