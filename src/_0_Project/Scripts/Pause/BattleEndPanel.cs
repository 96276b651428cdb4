/*
 * Shows the battle result and settles it in the same call. Show fills the labels from the
 * StageManager, adds the gold, unlocks the next stage and unit after a win on the newest stage,
 * and saves. The continue button then plays a click, stops the music and loads AfterBattle.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// 战斗结束界面: 显示结果并结算
public class BattleEndPanel : MonoBehaviour
{
  [SerializeField]
  private Text m_ResultText;
  [SerializeField]
  private Text m_GoldText;
  [SerializeField]
  private Text m_KillText;
  [SerializeField]
  private Text m_SoldierText;
  [SerializeField]
  private Button m_ContinueBtn;

  StageManager stageManager;

  void Start()
  {
    m_ContinueBtn.onClick.AddListener(OnContinueBtnClick);
  }

  public void Show(StageManager sm)
  {
    stageManager = sm;
    gameObject.SetActive(true);

    // Any state other than Finish counts as a defeat.
    bool win = sm.States == StageManager.StageManagerStates.Finish;
    m_ResultText.text = win ? "Victory" : "Defeat";
    m_GoldText.text = sm.GoldValue.ToString();
    m_KillText.text = sm.KillEnemyCount + " / " + sm.AllEnemyCount;
    m_SoldierText.text = sm.ActorGroupManager.GetActorList().Count + " / " + sm.ActorGroupManager.GetMaxActorCount();

    // 结算: 金币入账, 通过最新关卡则解锁下一关和新兵种, 保存存活与阵亡的士兵
    PlayerData.Account.Gold += sm.GoldValue;
    // Gold is added even on a defeat. Only a win while IsNewestStage is true raises StageLv to
    // CurrStageLv and may set UnlockCharacter; replaying a cleared stage only adds gold.
    if (win && PlayerData.IsNewestStage())
    {
      PlayerData.Account.StageLv = PlayerData.CurrStageLv;
      int newActor = ConfigTables.关卡.Items[PlayerData.CurrStageLv].新兵种;
      if (newActor != 0)
      {
        UIManager.UnlockCharacter = newActor;
      }
    }
    sm.ActorGroupManager.SaveGroupInfo();
    PlayerData.SaveAll();
  }

  public void OnContinueBtnClick()
  {
    AudioManager.Instance.PlaySound(stageManager.BtnClip);
    AudioManager.Instance.StopMusic();
    SceneManager.LoadScene("AfterBattle");
  }
}
