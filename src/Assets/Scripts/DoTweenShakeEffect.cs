/*
 * Starts an endless rotation shake on this object when it starts, building the tween only once and
 * then playing it.
 */
using DG.Tweening;
using UnityEngine;

public class DoTweenShakeEffect : MonoBehaviour
{
    Tweener tween;

    #region OverrideMethod
    void Start()
    {
        if (tween == null)
        {
            tween = transform.DOShakeRotation(1, new Vector3(10, 10, 10), 5, 180).SetLoops(-1, LoopType.Incremental).Pause();
        }
        tween.Play();
    }
    #endregion
}
