/*
 * Shows the pause screen. Show stops game time and fills the stage name, the description and a row
 * of EnemyHead portraits from the current stage's config, and Hide restarts time. Clicking a
 * portrait swaps the stage info view for EnemyInfoPanel, and closing that view swaps back;
 * ShowStageInfoPanel and ShowEnemyInfoPanel keep the two views exclusive. Exit stops the music,
 * restores time and loads the AfterBattle scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PausePanel : MonoBehaviour
{
  [SerializeField]
  private StageManager m_StageManager;
  [SerializeField]
  private Text m_StageLabel;
  [SerializeField]
  private Text m_StageTitle;

  [SerializeField]
  private Button m_ResumeBtn;
  [SerializeField]
  private Button m_ExitBtn;
  [SerializeField]
  private RectTransform m_EnemiesParent;
  [SerializeField]
  private ScrollRect m_ScrollRect;
  [SerializeField]
  private GameObject m_EnemyHeadPrefab;
  [SerializeField]
  private GameObject m_StageInfoPanel;
  [SerializeField]
  private EnemyInfoPanel m_EnemyInfoPanel;
  public StageManager stageManager
  {
    get
    {
      return m_StageManager;
    }
  }
  // Use this for initialization
  void Start()
  {
    m_ResumeBtn.onClick.AddListener(OnResumeBtnClick);
    m_ExitBtn.onClick.AddListener(OnExitBtnClick);
  }

  public void Show()
  {
    // A timeScale of 0 halts time-scaled updates while paused, and Hide sets it back to 1.
    Time.timeScale = 0;
    gameObject.SetActive(true);
    ShowStageInfoPanel();

    int stageId = m_StageManager.StageId;
    ConfigData.关卡Data stageData = null;
    if (ConfigTables.关卡.Items.ContainsKey(stageId))
    {
      stageData = ConfigTables.关卡.Items[stageId];
    }
    if (stageData == null)
    {
      Debug.LogError("关卡id错误, 配置表中找不到id = " + stageId + " 的关卡");
      return;
    } 
    m_StageLabel.text = Language.GetValue(stageData.关卡名);
    m_StageTitle.text = Language.GetValue(stageData.关卡说明);
    string enemiesInfo = stageData.敌人兵种;
    if (enemiesInfo == string.Empty)
    {
      Debug.LogError(" 配置表中找不到敌人兵种,id = " + stageId + " 的关卡");
      return;
    }
    // Portraits are built on the first Show only. Later calls keep whatever children the parent
    // already has, whatever the stage.
    if (m_EnemiesParent.childCount > 0)
    {
      //有缓存过，则不用再生成
      return; 
    }
    string[] enemiesIDArray = enemiesInfo.Split(';');  //怪物池
    
    // With more than eight enemies, the content is widened to 200 per enemy and scrolling is
    // turned on; for example, ten enemies give a width of 2000. Otherwise the width is fixed at
    // 1650.
    if (enemiesIDArray.Length > 8)
    {
      //怪物数量大于八个，启动横向滚动
      m_ScrollRect.horizontal = true;
      m_EnemiesParent.sizeDelta = new Vector2(enemiesIDArray.Length * 200, m_EnemiesParent.sizeDelta.y);
    }
    else
    {
      m_ScrollRect.horizontal = false;
      m_EnemiesParent.sizeDelta = new Vector2(1650, m_EnemiesParent.sizeDelta.y);
    }

    foreach (var enemyInfo in enemiesIDArray)
    {
      var objheadinfo = UnityEngine.Object.Instantiate(m_EnemyHeadPrefab);
      objheadinfo.transform.parent = m_EnemiesParent;
      objheadinfo.transform.position = Vector3.one;
      objheadinfo.transform.localScale = Vector3.one;
      var enemyheadscript = objheadinfo.GetComponent<EnemyHead>();
      int _enemyid = 101;
      // A bad id ends Show here and keeps the portraits already created. Later Shows will not
      // rebuild them, because the parent now has children.
      if (int.TryParse(enemyInfo, out _enemyid) == false)
      {
        Debug.LogError(" 配置表中敌人兵种中id不正确,id = " + stageId + " 的关卡");
        return;
      }
      int _count = GetAttributeCount(_enemyid, stageData);
      enemyheadscript.Show(_enemyid, stageData, _count, this);
    }
  }

  public void Hide()
  {
    Time.timeScale = 1;
    gameObject.SetActive(false);
  }

  public void OnResumeBtnClick()
  {
    AudioManager.Instance.PlaySound(m_StageManager.BtnClip);
    Hide();
  }

  public void OnExitBtnClick()
  {
    
    AudioManager.Instance.PlaySound(m_StageManager.BtnClip);
    AudioManager.Instance.StopMusic();
    // Hide runs before the scene load so that timeScale is back at 1 in the next scene.
    Hide();
    SceneManager.LoadScene("AfterBattle");
  }

  /// <summary>
  /// Sums the values of the stage's 特效 entries whose 特效 table row applies to this enemy. Entries
  /// are "id,value" pairs joined by '#', so "5,2#7,3" with both entries matching gives 5. A bad id,
  /// or an id missing from the table, returns 0 for the whole stage, while a bad value only adds 0.
  /// </summary>
  public int GetAttributeCount(int _enemyId, ConfigData.关卡Data _data)
  {
    int totalvalue = 0;
    string enemyIDString = _enemyId.ToString();
    if (_data.特效 == "0")
    {
      return totalvalue;
    }
    string[] attributeinfo = _data.特效.Split('#');
    foreach (var item in attributeinfo)
    {
      string[] attributevalue2Array = item.Split(',');
      int attributeid = 0;
      if (!int.TryParse(attributevalue2Array[0], out attributeid))
      {
        Debug.LogError("关卡配置表里特效信息配置不对，关卡ID:" + _data.关卡);
        return 0;
      }
      if (ConfigTables.特效.Items.ContainsKey(attributeid) == false)
      {
        Debug.LogError("特效配置表里没有这个ID:" + attributeid);
        return 0;
      }
      string suitableenemyid = ConfigTables.特效.Items[attributeid].适用角色;
      if (suitableenemyid == enemyIDString)
      {
        int currvalue = 0;
        if (int.TryParse(attributevalue2Array[1], out currvalue) == false)
        {
          Debug.LogError("关卡配置表里特效信息配置不对，关卡ID:" + _data.关卡);
        }
        totalvalue += currvalue;
      }
    }
    return totalvalue;
  }
  public void ShowStageInfoPanel()
  {
    m_StageInfoPanel.SetActive(true);
    m_EnemyInfoPanel.gameObject.SetActive(false);
  }

  public void ShowEnemyInfoPanel(int _enemyId, ConfigData.关卡Data _data, PausePanel _pausePanel)
  {
    m_StageInfoPanel.SetActive(false);
    m_EnemyInfoPanel.Show(_enemyId, _data, _pausePanel);
  }
}
