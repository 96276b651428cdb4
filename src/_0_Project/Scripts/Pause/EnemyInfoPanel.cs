/*
 * Shows the detail view for one enemy on the pause screen. Show fills in the name, one Spine
 * skeleton and the stage's attribute rows that apply to that enemy. Hide returns to the stage info
 * view through the PausePanel that opened it. The rows and their total come from the stage's 特效
 * string, which is parsed the same way as in PausePanel.GetAttributeCount.
 */
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class EnemyInfoPanel : MonoBehaviour
{
  [SerializeField]
  private Text m_EnemyName;
  [SerializeField]
  private Text m_AttributesCountLabel;
  [SerializeField]
  private Transform m_GroupTransform;
  [SerializeField]
  private List<Text> m_AttributesLabels;
  [SerializeField]
  private List<Text> m_AttributesLvs;
  [SerializeField]
  private List<GameObject> m_AttributesObjs;
  [SerializeField]
  private List<SkeletonGraphic> m_SkeletonDatas;
  [SerializeField]
  private Button m_CloseBtn;

  private int mEnemyID;
  private PausePanel mPausePanel;
  // Use this for initialization
  void Start()
  {
    m_CloseBtn.onClick.AddListener(OnCloseBtnClick);
  }

  public void Show(int _enemyId, ConfigData.关卡Data _data, PausePanel _pausePanel)
  {
    mPausePanel = _pausePanel;
    gameObject.SetActive(true);
    // The check keys only on the enemy id, not on the stage data, so reopening the same enemy
    // keeps the rows from the last fill; mEnemyID starts at 0.
    if (mEnemyID == _enemyId)
    {
      //如果是相同的ID信息，则跳过，不用刷新
      return;
    }
    mEnemyID = _enemyId;
    string enemyName = Language.GetValue(ConfigTables.角色.Items[_enemyId].角色);
    string enemyIDString = _enemyId.ToString();
    m_EnemyName.text = enemyName;
    m_AttributesCountLabel.text = "0";
    SetSkeletonDataAsset(_enemyId);
    // All rows are hidden first so that rows from the previous enemy do not remain on screen.
    foreach (var item in m_AttributesObjs)
    {
      item.SetActive(false);
    }
    // A 特效 value of "0" means there are no attributes, and the total stays at 0.
    if (_data.特效 == "0")
    {
      return;
    }
    int count = 0;
    int totalvalue = 0;
    // Entries are separated by '#' and each one is "id,value". For example, "5,2#7,3", where both
    // ids apply to this enemy, fills two rows and shows a total of 5.
    string[] attributeinfo = _data.特效.Split('#');
    foreach (var item in attributeinfo)
    {
      string[] attributevalue2Array = item.Split(',');
      int attributeid = 0;
      if (!int.TryParse(attributevalue2Array[0], out attributeid))
      {
        Debug.LogError("关卡配置表里特效信息配置不对，关卡ID:" + _data.关卡);
      }
      if (ConfigTables.特效.Items.ContainsKey(attributeid) == false)
      {
        Debug.LogError("特效配置表里没有这个ID:" + attributeid);
      }
      string suitableenemyid = ConfigTables.特效.Items[attributeid].适用角色;
      // The 适用角色 field is compared as text with the enemy id. Matching entries fill rows in order,
      // so each row list needs at least as many entries as there are matches.
      if (suitableenemyid == enemyIDString)
      {
        m_AttributesObjs[count].SetActive(true);
        m_AttributesLabels[count].text = Language.GetValue(ConfigTables.特效.Items[attributeid].名称);
        m_AttributesLvs[count].text = attributevalue2Array[1];
        int currvalue = 0;
        if (int.TryParse(attributevalue2Array[1], out currvalue) == false)
        {
          Debug.LogError("关卡配置表里特效信息配置不对，关卡ID:" + _data.关卡);
        }
        totalvalue += currvalue;
        count++;
      }
    }
    m_AttributesCountLabel.text = totalvalue.ToString();
  }

  public void Hide()
  {
    gameObject.SetActive(false);
    mPausePanel.ShowStageInfoPanel();
  }

  void OnCloseBtnClick()
  {
    Hide();
    AudioManager.Instance.PlaySound(mPausePanel.stageManager.BtnClip);
  }

  /// <summary>
  /// Uses the same id-to-index mapping as EnemyHead and shows only the chosen skeleton.
  /// </summary>
  private void SetSkeletonDataAsset(int _configid)
  {
    int _index = 0;
    switch (_configid)
    {
      case 101:
        _index = 0;
        break;
      case 102:
        _index = 1;
        break;
      case 103:
        _index = 2;
        break;
      case 104:
        _index = 0;
        break;
      case 111:
        _index = 3;
        break;
      case 112:
        _index = 4;
        break;
      case 121:
        _index = 5;
        break;
      case 122:
        _index = 6;
        break;
      case 123:
        _index = 7;
        break;
    }
    foreach (var item in m_SkeletonDatas)
    {
      item.gameObject.SetActive(false);
    }
    m_SkeletonDatas[_index].gameObject.SetActive(true);
  }
}
