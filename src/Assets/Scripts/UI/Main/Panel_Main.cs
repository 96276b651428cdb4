/*
 * Runs the main menu: it switches between four sub-panels, animates coins won in battle into the
 * gold counter, and then opens the unlock or reborn view. Awake fills the shared
 * character-animation table once per session and resets the UI unit pool. OnShow compares the gold
 * saved before battle with the current balance. A gain plays ShowGoldAni, which holds
 * UIManager.LockHome so ShowComponent ignores input until the last coin lands; otherwise
 * ShowUnlockOrReborn runs at once. lastPanel is the one piece of state shared by showing, hiding,
 * switching and the debug reset.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;

public class Panel_Main : FadeUI {

    public Text m_Txt_Gold;
    public Text m_Txt_Diamond;
    public GameObject BtnBack;

    public GameObject m_Home;
    public GameObject m_Training;
    public GameObject m_Hanger;
    public GameObject m_Barracks;

    public GameObject m_UIAnimationUnitObj;
    public List<SkeletonDataAsset> m_Animations;

    [Header("金币动画相关")]

    [SerializeField]
    private RectTransform m_GoldParentTransf;

    [SerializeField]
    private Transform m_GoldEndPosition;

    [SerializeField]
    private GameObject m_GoldObj;

    /// <summary>
    /// Pairs a spawned coin with its spawn order, so its completion callback can tell whether it is
    /// the last coin.
    /// </summary>
    private class GoldAniInfo
    {
        public GameObject mObj;
        public int index;
    }

    /// <summary>
    /// The sub-panel currently open, or null before the first ShowComponent call; it fades in and
    /// out together with this panel.
    /// </summary>
    private GameObject lastPanel;

    #region LifeCycle
    void Awake() {
        m_Home.SetActive(false);
        m_Training.SetActive(false);
        m_Hanger.SetActive(false);
        m_Barracks.SetActive(false);

        UIManager.Main = this;
        // Dictionary.Add throws on a duplicate key, so the table is filled only while it is empty.
        // Entries 10101–10103 use slots 0–2, and 10111–10123 use slots 4–8. The ids mapped to null
        // have no animation asset.
        if(UIManager.CharacterAnimations.Count <= 0) {
            UIManager.CharacterAnimations.Add(10101, m_Animations[0]);
            UIManager.CharacterAnimations.Add(10102, m_Animations[1]);
            UIManager.CharacterAnimations.Add(10103, m_Animations[2]);
            UIManager.CharacterAnimations.Add(10104, null);  // 敌人
            UIManager.CharacterAnimations.Add(10105, null);  // 敌人

            UIManager.CharacterAnimations.Add(10111, m_Animations[4]);
            UIManager.CharacterAnimations.Add(10112, m_Animations[5]);
            UIManager.CharacterAnimations.Add(10121, m_Animations[6]);
            UIManager.CharacterAnimations.Add(10122, m_Animations[7]);
            UIManager.CharacterAnimations.Add(10123, m_Animations[8]);
            UIManager.CharacterAnimations.Add(10201, null);  // 宝箱
            UIManager.CharacterAnimations.Add(10202, null);   // 城堡
        }
        UIManager.UiAnimateUnitObj = m_UIAnimationUnitObj;
        UIManager.AnimateUnitPool.Clear();
    }
    void Start() {
    }
    #endregion

    public override void OnShow() {
        if(lastPanel != null) {
            lastPanel.GetComponent<FadeUI>().Show(0.2f, null);
        }
        
        // Shows the pre-battle amount first, so the coin animation appears to fill the counter up
        // to the new balance.
        m_Txt_Gold.text = PlayerData.BeforeBattleGold.ToString();

        long goldDiff = PlayerData.Account.Gold - PlayerData.BeforeBattleGold;
        if(goldDiff > 0) {
            // Caps the coins spawned, not the gold gained: a gain of 45 still spawns only 30
            // coins.
            if(goldDiff > 30) {
                goldDiff = 30;
            }
            ShowGoldAni((int)goldDiff);
        }
        else {
            ShowUnlockOrReborn();
        }
    }

    public override void BeforeHide() {
        if(lastPanel != null) {
            lastPanel.GetComponent<FadeUI>().Hide(0.2f, null);
        }
    }

    /// <summary>
    /// Type 0 is home, 1 is training, 2 is barracks and 3 is hangar; any other value logs an error
    /// and changes nothing. The back button is hidden whenever the panel changes and reappears
    /// after the fade-in, except on home.
    /// </summary>
    public void ShowComponent(int type) {
        if(UIManager.LockHome) {
            return;
        }

        GameObject currPanel = null;
        switch(type) {
            case 0:
                currPanel = m_Home;
                break;
            case 1:
                SDKFuc.Instance.LogEvent("13", null);
                currPanel = m_Training;
                break;
            case 2:
                SDKFuc.Instance.LogEvent("12", null);
                currPanel = m_Barracks;
                break;
            case 3:
                currPanel = m_Hanger;
                break;
        }

        if(lastPanel != currPanel) {
            BtnBack.SetActive(false);
        }
        if(currPanel == null) {
            Debug.LogError("Wrong panel type = " + type);
            return;
        }

        // First open: the panel fades in directly and MainScene is not notified.
        if(lastPanel == null) {
            currPanel.GetComponent<FadeUI>().Show(0.2f, ()=>{
                BtnBack.SetActive(currPanel != m_Home);
            });
        }
        else {
            if(lastPanel == currPanel) {
                return;
            }

            // Chains the fades so the new panel appears only after the old one has finished
            // hiding, 0.2 s each.
            lastPanel.GetComponent<FadeUI>().Hide(0.2f, ()=>{
                currPanel.GetComponent<FadeUI>().Show(0.2f, ()=>{
                    BtnBack.SetActive(currPanel != m_Home);
                });
            });

            if(currPanel == m_Home) {
                transform.parent.GetComponent<MainScene>().OnOpenHome();
            }
            else {
                transform.parent.GetComponent<MainScene>().OnOpenSubPanel();
            }
        }

        // Updated at once, while the fades are still running, so a repeat request for the same
        // type returns early.
        lastPanel = currPanel;
    }

    public void OnAddGoldClick() {
        transform.parent.GetComponent<MainScene>().OnOpenShop(2);
    }

    public void OnAddDiamondClick() {
        transform.parent.GetComponent<MainScene>().OnOpenShop(1);
    }

    public void OnCurrencyChange() {
        m_Txt_Gold.GetComponent<TweenNumber>().SetNumber(PlayerData.Account.Gold, string.Empty);
        m_Txt_Diamond.GetComponent<TweenNumber>().SetNumber(PlayerData.Account.Diamond, string.Empty);
    }

    /// <summary>
    /// Wipes all saved prefs and reinitialises player data. If a sub-panel was open, it fades back
    /// to home and home becomes the remembered panel.
    /// </summary>
    public void OnDebugClear() {
        PlayerPrefs.DeleteAll();
        PlayerData.Init(true);
        BtnBack.SetActive(false);
        if(lastPanel != null) {
            lastPanel.GetComponent<FadeUI>().Hide(0.2f, () => {
                m_Home.GetComponent<FadeUI>().Show(0.2f, null);
            });
            lastPanel = m_Home;
        }
    }

    /// <summary>
    /// Scatters coins at random points inside the parent's rect, then flies each one to
    /// m_GoldEndPosition. Coin i waits 0.5 + 0.02·i s and then moves for 0.5 s; with 30 coins the
    /// last one lands about 1.58 s after the call.
    /// </summary>
    public void ShowGoldAni(int _goldCount, bool _isShowReborn = true) {
        float halfXBound = m_GoldParentTransf.sizeDelta.x * 0.5f;
        float halfYBound = m_GoldParentTransf.sizeDelta.y * 0.5f;
        UIManager.LockHome = true;
        for (int i = 0; i < _goldCount; i++) {
            GameObject go = Object.Instantiate(m_GoldObj);
            go.transform.SetParent(m_GoldParentTransf);
            float x = Random.Range(-halfXBound, halfXBound);
            float y = Random.Range(-halfYBound, halfYBound);
            go.transform.localPosition = new Vector3(x, y,0);
            GoldAniInfo Info = new GoldAniInfo();
            Info.mObj = go;
            Info.index = i;
            Sequence s = DOTween.Sequence();
            s.AppendInterval(0.5f + 0.02f *  i);
            s.Append(go.transform.DOMove(m_GoldEndPosition.position,0.5f, false));
            s.AppendCallback(() => {
                AudioManager.Instance.PlaySound(UIManager.ButtonSounds[6], 1f, false);
                Info.mObj.SetActive(false);
                // Only the coin with the highest index finishes the sequence. It unlocks the menu
                // and syncs BeforeBattleGold, so a later OnShow sees no gain.
                if (Info.index == _goldCount -1)
                {
                    UIManager.LockHome = false;
                    PlayerData.BeforeBattleGold = PlayerData.Account.Gold;
                    if (_isShowReborn) {
                        ShowUnlockOrReborn();
                    }
                    else {
                        UIManager.OnCurrencyChange();
                    }
                }
            });
        }
    }

    /// <summary>
    /// A nonzero UIManager.UnlockCharacter takes priority over reborn. In both cases the counters
    /// then tween to the current account values.
    /// </summary>
    private void ShowUnlockOrReborn() {
        if(UIManager.UnlockCharacter != 0) {
            UIManager.ShowUnlock();
        }
        else {
            UIManager.ShowReborn();
        }
        OnCurrencyChange();
    }
}
