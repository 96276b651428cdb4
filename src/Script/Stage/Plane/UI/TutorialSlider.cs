/*
 * A tutorial overlay that shows one page at a time. After the last page it sets the stage back to
 * Play and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

// 教学界面: 逐页显示, 最后一页之后回到游戏 (游戏暂停中, 不使用缩放时间)
public class TutorialSlider : MonoBehaviour
{
    public static string tutorialFaultPrefabPath = "Prefabs/Tutorial/TutorialFault";

    [SerializeField]
    GameObject[] m_Pages = new GameObject[0];
    [SerializeField]
    Button m_NextBtn;

    StageManager stageManager;
    int pageIndex;

    void Start()
    {
        m_NextBtn.onClick.AddListener(OnNextBtnClick);
        ShowPage(0);
    }

    public void Initialize(StageManager _stageManager)
    {
        stageManager = _stageManager;
        SetScreenSize();
    }

    public void SetScreenSize()
    {
        GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
    }

    public void OnNextBtnClick()
    {
        // With three pages, clicks move from page 0 to 1 to 2, and the third click resumes play.
        // With no pages, the first click resumes play at once.
        if (pageIndex + 1 < m_Pages.Length)
        {
            ShowPage(pageIndex + 1);
            return;
        }
        // If Initialize was never called, stageManager is null and the panel closes without
        // changing the stage state.
        if (stageManager != null)
        {
            stageManager.ChangeStatus(StageManager.StageManagerStates.Play);
        }
        Destroy(gameObject);
    }

    void ShowPage(int index)
    {
        pageIndex = index;
        // Hides every page except index, so exactly one page is visible when index is in range.
        for (int i = 0; i < m_Pages.Length; i++)
        {
            m_Pages[i].SetActive(i == index);
        }
    }
}
