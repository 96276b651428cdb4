/*
 * Paged stage picker that shows five stages at a time through a fixed pool of StageItem objects
 * reused on every page. Awake builds the pool, and OnShow opens the page holding the player's
 * current stage. The previous and next buttons move PageIndex and let SetPageInfo reassign stage
 * numbers with a flip in the matching direction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Panel_StageList : FadeUI
{
    [SerializeField]
    private int m_StageCount;
    [SerializeField]
    private Transform m_ItemGroupTransf;
    [SerializeField]
    private GameObject m_ItemObj;
    [SerializeField]
    private Button m_TipsBtn;
    [SerializeField]
    private Button m_NextBtn;
    [SerializeField]
    private Button m_PreviousBtn;

    private int ItemsPerPage = 5;
    /// <summary>
    /// 1-based page number; page p covers the 0-based stages (p-1)*5 to p*5-1.
    /// </summary>
    private int PageIndex = 1;

    private List<StageItem> mStageItems = new List<StageItem>();

    private void Awake()
    {
        // The pool is built only when the container is empty, and its size is the smaller of five
        // and the stage count.
        if (m_ItemGroupTransf.childCount == 0)
        {
            mStageItems.Clear();
            int count = m_StageCount > ItemsPerPage ? ItemsPerPage : m_StageCount;
            for (int i = 0; i < count; i++)
            {
                GameObject obj = Instantiate(m_ItemObj);
                obj.transform.SetParent(m_ItemGroupTransf);
                StageItem stageItem = obj.GetComponent<StageItem>();
                stageItem.UpdateInfo(i, StageItemTweenType.None);
                mStageItems.Add(stageItem);
            }
        }
        m_PreviousBtn.gameObject.SetActive(false);
        m_NextBtn.gameObject.SetActive(false);
    }

    void Start()
    {
        m_TipsBtn.onClick.AddListener(OnTipsBtnClick);
        m_PreviousBtn.onClick.AddListener(OnPreviousBtnClick);
        m_NextBtn.onClick.AddListener(OnNextBtnClick);
    }

    public override void OnShow()
    {
        int stageLv = PlayerData.Account.StageLv;
        // Clamped to the last 0-based stage, e.g. 12 stages and StageLv 20 give 11.
        stageLv = stageLv >= m_StageCount ? m_StageCount - 1 : stageLv;

        // e.g. stage 11 gives page 1 + 11/5 = 3.
        PageIndex = 1 + stageLv / ItemsPerPage;
        m_PreviousBtn.gameObject.SetActive(PageIndex > 1);
        // Next shows only when stages remain past this page.
        m_NextBtn.gameObject.SetActive(m_StageCount > ItemsPerPage * PageIndex);

        SetPageInfo(StageItemTweenType.None);
    }

    private void SetPageInfo(StageItemTweenType _type)
    {
        for (int i = 0; i < mStageItems.Count; i++)
        {
            mStageItems[i].gameObject.SetActive(false);
        }

        // On page 3 of 12 stages the range is 10 to 15, clamped to 12, so pool slots 0 and 1 show
        // stages 10 and 11 and the rest stay hidden.
        int iStart = (PageIndex - 1) * ItemsPerPage;
        int iEnd = iStart + ItemsPerPage;
        iEnd = iEnd > m_StageCount ? m_StageCount : iEnd;
        for (int i = iStart; i < iEnd; i++)
        {
            // The stage index modulo five picks its pool slot, so each page reuses the same
            // objects.
            StageItem stageItem = mStageItems[i%ItemsPerPage];
            stageItem.UpdateInfo(i, _type);
            stageItem.gameObject.SetActive(true);
        }
    }

    public void OnTipsBtnClick()
    {
        UIManager.ShowTips("Thank you for playing our game, we will make it better.");
    }

    private void OnPreviousBtnClick()
    {
        PageIndex--;
        if (PageIndex <= 1)
        {
            PageIndex = 1;
            m_PreviousBtn.gameObject.SetActive(false);
        }
        m_NextBtn.gameObject.SetActive(true);

        SetPageInfo(StageItemTweenType.Previous);
    }

    private void OnNextBtnClick()
    {
        PageIndex++;
        m_PreviousBtn.gameObject.SetActive(true);
        // Next hides once this page reaches the last stage, e.g. page 3 of 12 stages since 15 >=
        // 12.
        if(PageIndex * ItemsPerPage >= m_StageCount)
        {
            m_NextBtn.gameObject.SetActive(false);
        }
        
        SetPageInfo(StageItemTweenType.Next);
    }
}
