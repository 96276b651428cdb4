/*
 * Shows one enemy portrait on the pause screen. PausePanel calls Show with an enemy id, the stage
 * data and an attribute total. The button then asks that same PausePanel to open the enemy detail
 * view and plays its click sound. Show must run before any click, because the click uses the
 * stored panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyHead : MonoBehaviour
{
  [SerializeField]
  private Image m_EnemyImg;

  [SerializeField]
  private Text m_AttributeCountLable;

  [SerializeField]
  private Button m_ShowInfoBtn;

  [SerializeField]
  private List<Sprite> m_Sprites = new List<Sprite>();
  private int mConfigID;
  private ConfigData.关卡Data mData;

  private PausePanel mPausePanel;
  // Use this for initialization
  void Start()
  {
    m_ShowInfoBtn.onClick.AddListener(OnShowInfoBtnClick);
  }

  // Update is called once per frame
  void Update()
  {

  }

  public void Show(int _configid, ConfigData.关卡Data _data, int _count, PausePanel _pausePanel)
  {
    mConfigID = _configid;
    mPausePanel = _pausePanel;
    mData = _data;
    m_AttributeCountLable.text = _count.ToString();
    int _spriteIndex = 0;
    // Ids 101 and 104 share sprite 0, and any id not listed also falls back to 0, so m_Sprites
    // needs at least eight entries.
    switch (_configid)
    {
      case 101:
        _spriteIndex = 0;
        break;
      case 102:
        _spriteIndex = 1;
        break;
      case 103:
        _spriteIndex = 2;
        break;
      case 104:
        _spriteIndex = 0;
        break;
      case 111:
        _spriteIndex = 3;
        break;
      case 112:
        _spriteIndex = 4;
        break;
      case 121:
        _spriteIndex = 5;
        break;
      case 122:
        _spriteIndex = 6;
        break;
      case 123:
        _spriteIndex = 7;
        break;
    }
    m_EnemyImg.sprite = m_Sprites[_spriteIndex];
  }

  public void OnShowInfoBtnClick()
  {
    mPausePanel.ShowEnemyInfoPanel(mConfigID, mData, mPausePanel);
    AudioManager.Instance.PlaySound(mPausePanel.stageManager.BtnClip);
  }
}
