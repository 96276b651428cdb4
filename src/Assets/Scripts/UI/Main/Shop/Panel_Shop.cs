/*
 * Holds the shop's two price tables and binds each table row to a child button on the diamond page
 * or the gold page. Start writes the reward and cost into each button's labels and wires its click
 * to OnItemClick. Clicking an item changes the account balances and saves them. OpenPage toggles
 * the two pages and the tab highlights, and BeforeShow jumps to a page that was requested before
 * showing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Panel_Shop : FadeUI {

    private struct ShopItem {
        public int Reward;
        public float Cost;

        public ShopItem(float cost, int reward) {
            Reward = reward;
            Cost = cost;
        }
    }

    [SerializeField]
    private Transform m_ButtonMineral;
    [SerializeField]
    private Transform m_ButtonGold;

    [SerializeField]
    private Transform m_PageMineral;
    [SerializeField]
    private Transform m_PageGold;

    private List<ShopItem> Diamonds;
    private List<ShopItem> Golds;

    /// <summary>
    /// 0 means no page has been opened yet; 1 is the diamond page and 2 is the gold page.
    /// </summary>
    private int CurrentPageId;

    [HideInInspector]
    public int TargetPage;
	// Use this for initialization
	void Start () {
        Diamonds = new List<ShopItem> {
            new ShopItem(0.99f, 99),
            new ShopItem(4.99f, 550),
            new ShopItem(9.99f, 1200),
            new ShopItem(19.99f, 2600),
            new ShopItem(49.99f, 7000),
            new ShopItem(99.99f, 15000)
        };

        Golds = new List<ShopItem> {
            new ShopItem(10, 800),
            new ShopItem(20, 1600),
            new ShopItem(100, 8000),
            new ShopItem(500, 40000),
            new ShopItem(1000, 80000),
            new ShopItem(5000, 400000)
        };


        // Children past the end of the table are skipped and keep their authored contents. Each
        // row expects the reward text at child 1 and the cost text at child 2.
        for (int i = 0; i < m_PageMineral.childCount; i ++)
        {
            // 最开始几个模板
            if(i >= Diamonds.Count) {
                continue;
            }

            var trans = m_PageMineral.GetChild(i);
            var data = Diamonds[i];
            trans.GetChild(1).GetComponent<Text>().text = data.Reward + "";
            trans.GetChild(2).GetComponent<Text>().text = data.Cost + "";
            var btn = trans.GetComponent<Button>();
            // Clears any listeners so the button fires only this handler. The lambda captures
            // `data`, which is declared inside the loop, so each button keeps its own item.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() => {
                OnItemClick(1, data);
            });
        }

        for (int i = 0; i < m_PageGold.childCount; i++)
        {
            // 最开始几个模板
            if (i >= Golds.Count)
            {
                continue;
            }

            var trans = m_PageGold.GetChild(i);
            var data = Golds[i];
            trans.GetChild(1).GetComponent<Text>().text = data.Reward + "";
            trans.GetChild(2).GetComponent<Text>().text = data.Cost + "";
            var btn = trans.GetComponent<Button>();
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() => {
                OnItemClick(2, data);
            });
        }

        // Opens the diamond page only if no page was opened earlier, so a page already chosen is
        // kept.
        if(CurrentPageId == 0) OpenPage(1);
    }

	public override void BeforeShow() {
        if(TargetPage != 0) {
            OpenPage(TargetPage);
            TargetPage = 0;
        }
    }

	/// <summary>
	/// Type 1 credits the diamond reward. Any other type credits gold and takes the cost from
	/// diamonds, cast to int; gold costs are whole numbers, so 100 diamonds buy 8000 gold with
	/// nothing lost.
	/// </summary>
	void OnItemClick(int type, ShopItem item) {
        AudioManager.Instance.PlaySound(UIManager.ButtonSounds[1], 1f, false);
        Debug.Log("On Item Click Type=" + type + ", Cost=" + item.Cost + ", Reward=" + item.Reward);
        if(type == 1) {
            PlayerData.Account.Diamond += item.Reward;
        }
        else {
            PlayerData.Account.Gold += item.Reward;
            PlayerData.Account.Diamond -= (int)item.Cost;
        }

        PlayerData.Account.Save();
    }

    public void OpenPage(int id) {
        if(CurrentPageId == id) {
            return;
        }

        // Resets both tabs and pages. The chosen page is then shown with child 0 of the other
        // tab's button turned on.
        m_ButtonMineral.GetChild(0).gameObject.SetActive(false);
        m_ButtonGold.GetChild(0).gameObject.SetActive(false);
        m_PageMineral.gameObject.SetActive(false);
        m_PageGold.gameObject.SetActive(false);
        if (id == 1) {
            m_ButtonGold.GetChild(0).gameObject.SetActive(true);
            m_PageMineral.gameObject.SetActive(true);
        }
        else {
            m_ButtonMineral.GetChild(0).gameObject.SetActive(true);
            m_PageGold.gameObject.SetActive(true);
        }

        CurrentPageId = id;
    }
}
