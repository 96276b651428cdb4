/*
 * Defines the states a BuffIcon switches between, each holding its icon and its enum value.
 * Working plays a pop-in animation and, once the life delay has passed, switches the icon to
 * Unused, which detaches and hides it.
 */
using DG.Tweening;
using UnityEngine;

public class BuffIconStatus
{
    private BuffIcon buffIcon;
    private BuffIconStates states;

    public BuffIconStatus(BuffIcon _buffIcon, BuffIconStates _states)
    {
        buffIcon = _buffIcon;
        states = _states;
    }

    public BuffIcon BuffIcon
    {
        get
        {
            return buffIcon;
        }
    }

    public BuffIconStates States
    {
        get
        {
            return states;
        }
    }

    public virtual void Enter(object param) { }

    public virtual void Update() { }
}

public class WorkingStatus : BuffIconStatus
{
    public WorkingStatus(BuffIcon _buffIcon)
        : base(_buffIcon, BuffIconStates.Working)
    {
    }

    public override void Enter(object param)
    {
        // The cast needs a boxed float; Show and Initialize pass their _life argument.
        float life = (float)param;
        BuffIcon.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        BuffIcon.transform.localPosition = new Vector3(0, -10, 0);
        BuffIcon.gameObject.SetActive(true);
        // The timeline runs as follows: for 0.3s the icon rises 10 units while scaling from 0.5 to
        // 1. The 0.01s scale to 2 is joined at the start of the 0.2s interval, so it begins at
        // 0.3s. TweenOver fires life seconds after that interval ends, at 1.0s with the default
        // life of 0.5.
        Sequence seq = DOTween.Sequence().SetLink(BuffIcon.gameObject);
        seq.Append(BuffIcon.transform.DOLocalMoveY(0, 0.3f));
        seq.Join(BuffIcon.transform.DOScale(1, 0.3f));
        seq.AppendInterval(0.2f);
        seq.Join(BuffIcon.transform.DOScale(2, 0.01f));
        seq.AppendInterval(life);
        seq.AppendCallback(TweenOver);
    }

    public override void Update()
    {

    }

    public void TweenOver()
    {
        BuffIcon.ChangeStatus(BuffIconStates.Unused, null);
    }
}

public class UnusedStatus : BuffIconStatus
{
    public UnusedStatus(BuffIcon _buffIcon)
        : base(_buffIcon, BuffIconStates.Unused)
    {
    }

    public override void Enter(object param)
    {
        BuffIcon.transform.SetParent(null);
        BuffIcon.gameObject.SetActive(false);
    }
}
