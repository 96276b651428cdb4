/*
 * Base MonoBehaviour that fades a panel in or out with a DOTween alpha tween on its CanvasGroup,
 * creating the group on demand. Show activates the object at alpha 0 with input blocked. Once the
 * fade ends, it enables animationUnits, restores raycasts, runs the callback and then OnShow. Hide
 * disables the units at once, fades out, then deactivates the object. Derived classes hook in
 * through the four virtual methods and may fill animationUnits.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FadeUI : MonoBehaviour
{
    protected CanvasGroup canvasGroup;

    protected List<GameObject> animationUnits = new List<GameObject>();


    public void Show(float duration = .2f, Action callback = null)
    {
        BeforeShow();

        SetAnimationActive(false);

        // 初始化
        gameObject.SetActive(true);
        canvasGroup = GetCanvasGroup();
        canvasGroup.alpha = 0;
        // Raycasts stay off during the fade so the half-visible panel cannot be clicked; they are
        // restored only in onComplete.
        canvasGroup.blocksRaycasts = false;

        canvasGroup
            .DOFade(1, duration)
            .onComplete = () =>
            {
                SetAnimationActive(true);

                canvasGroup.blocksRaycasts = true;

                if (callback != null)
                    callback();

                OnShow();
            };
    }

    public void Hide(float duration = .2f, Action callback = null)
    {
        BeforeHide();

        SetAnimationActive(false);

        canvasGroup = GetCanvasGroup();
        canvasGroup
            .DOFade(0, duration)
            .onComplete = () =>
            {
                // The panel keeps its raycast setting during the fade-out and is deactivated only
                // when the tween finishes.
                gameObject.SetActive(false);
                canvasGroup.blocksRaycasts = false;

                if (callback != null)
                    callback();

                OnHide();
            };
    }

    public void SetAnimationActive(bool active)
    {
        foreach (GameObject go in animationUnits)
        {
            go.SetActive(active);
        }
    }

    private CanvasGroup GetCanvasGroup()
    {
        // The group is re-fetched on every call, and a CanvasGroup is added if the object has
        // none, so Show and Hide work on any GameObject.
        canvasGroup = GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }
        return canvasGroup;
    }

    // 派生类可override下面的虚函数

    public virtual void OnShow() { }
    public virtual void OnHide() { }

    public virtual void BeforeShow() { }
    public virtual void BeforeHide() { }
}
