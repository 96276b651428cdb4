/*
 * A popup that shows a unit reward and, when its button is clicked, adds the units to the player's
 * reserve and saves. Show must run before the click: it stores the button, gets the unit id from
 * btn.GetActorID and fills the portrait and count label. The click then calls mRewardBtn.Reset and
 * hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterRewardPanel : MonoBehaviour
{
    [SerializeField]
    private UIAnimateUnit m_ActorUnit;
    [SerializeField]
    private Text m_CharacterNumLbl;
    [SerializeField]
    private Button m_Button;

    private CharacterRewardBtn mRewardBtn;
    private int mActorId;
    private int mCount;

    void Start()
    {
        m_Button.onClick.AddListener(OnClickBtn);
    }

    public void Show(CharacterRewardBtn btn, int actorType, int count)
    {
        mRewardBtn = btn;
        mActorId = btn.GetActorID(actorType);
        mCount = count;
        m_ActorUnit.SetCharacter(mActorId);
        m_CharacterNumLbl.text = "+" + count;
        gameObject.SetActive(true);
    }

    private void OnClickBtn()
    {
        // 奖励的士兵进入储备队伍
        if (PlayerData.Battle.ReserveUnits.ContainsKey(mActorId))
        {
            // Adding to an existing key avoids the exception Dictionary.Add throws on a duplicate
            // key.
            PlayerData.Battle.ReserveUnits[mActorId] += mCount;
        }
        else
        {
            PlayerData.Battle.ReserveUnits.Add(mActorId, mCount);
        }
        PlayerData.Battle.Save();
        mRewardBtn.Reset();
        gameObject.SetActive(false);
    }
}
