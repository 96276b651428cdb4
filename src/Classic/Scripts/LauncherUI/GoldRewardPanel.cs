/*
 * A popup that shows a gold reward. Show stores the button and the amount, and the click credits
 * and saves the gold, plays the coin animation, calls mRewardBtn.Reset and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldRewardPanel : MonoBehaviour
{
    [SerializeField]
    private Text m_GoldNumLbl;
    [SerializeField]
    private Button m_Button;

    private GoldRewardBtn mRewardBtn;
    private int mGoldNum;

    private void Start()
    {
        m_Button.onClick.AddListener(OnClickBtn);
    }

    public void Show(GoldRewardBtn btn, int gold)
    {
        mRewardBtn = btn;
        mGoldNum = gold;
        m_GoldNumLbl.text = "+" + gold;
        gameObject.SetActive(true);
    }

    private void OnClickBtn()
    {
        PlayerData.Account.Gold += mGoldNum;
        PlayerData.Account.Save();
        //金币动画最多30个
        UIManager.Main.ShowGoldAni(Mathf.Min(mGoldNum, 30), false);
        mRewardBtn.Reset();
        gameObject.SetActive(false);
    }
}
