/*
 * One stage button that stores a 0-based stage index and colours itself by whether the player has
 * unlocked it. Clicking an unlocked stage loads the Battle scene. Page changes refresh it midway
 * through a flip, so the new number appears while the item is edge-on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class StageItem : MonoBehaviour
{
    [SerializeField]
    private Image m_Bg;
    [SerializeField]
    private Sprite m_YellowSprite;
    [SerializeField]
    private Sprite m_RedSprite;
    [SerializeField]
    private Text m_StageLv;

    private int mStageLv;

    void Start()
    {
        Button btn = this.GetComponent<Button>();
        btn.onClick.AddListener(OnBeginBtnClick);
    }

    public void UpdateInfo(int _stageLv, StageItemTweenType _type)
    {
        // Stored before any tween starts, so the later SetItemInfo callback reads the new index.
        mStageLv = _stageLv;
        switch (_type)
        {
            case StageItemTweenType.None:
                SetItemInfo();
                break;
            case StageItemTweenType.Next:
                TweenRotationLeft();
                break;
            case StageItemTweenType.Previous:
                TweenRotationRight();
                break;
        }
    }

    /// <summary>
    /// 下一页关卡
    /// </summary>
    private void TweenRotationLeft()
    {
        // Turns edge-on in 0.3 s, swaps the content while it is out of view, then turns back in
        // 0.3 s.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(transform.DOLocalRotate(new Vector3(0, 90, 0), 0.3f));
        sequence.AppendCallback(() =>
        {
            SetItemInfo();
        });
        sequence.Append(transform.DOLocalRotate(new Vector3(0, 0, 0), 0.3f));
    }

    /// <summary>
    /// 上一页关卡
    /// </summary>
    private void TweenRotationRight()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(transform.DOLocalRotate(new Vector3(0, -90, 0), 0.3f));
        sequence.AppendCallback(() =>
        {
            SetItemInfo();
        });
        sequence.Append(transform.DOLocalRotate(new Vector3(0, 0, 0), 0.3f));
    }

    /// <summary>
    /// 更新关卡信息
    /// </summary>
    private void SetItemInfo()
    {
        int stageLv = PlayerData.Account.StageLv;
        // Indices up to StageLv count as unlocked, e.g. StageLv 3 shows stages 0 to 3 in yellow.
        m_Bg.sprite = mStageLv <= stageLv ? m_YellowSprite : m_RedSprite;
        m_StageLv.text = (mStageLv + 1).ToString();
    }

    public void OnBeginBtnClick()
    {
        // Locked stages ignore clicks, matching the colour rule in SetItemInfo.
        if(PlayerData.Account.StageLv < mStageLv)
        {
            return;
        }

        // The battle scene gets the 1-based stage number and the gold held before the battle.
        PlayerData.CurrStageLv = mStageLv+1;
        PlayerData.BeforeBattleGold = PlayerData.Account.Gold;

        AudioManager.Instance.PlaySound(UIManager.ButtonSounds[0]);

        SceneManager.LoadScene("Battle");
    }
}
