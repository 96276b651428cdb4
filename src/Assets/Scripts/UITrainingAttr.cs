/*
 * Fills one training attribute button with its name, level and gold cost, and shows either the
 * enabled or the disabled button. A gold value of -1 means maxed: both buttons read MAX and only
 * the disabled one shows.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 主页面-训练属性按钮
/// </summary>
public class UITrainingAttr : MonoBehaviour
{

    /// <summary>
    /// 属性名
    /// </summary>
    public Text txt_Type;
    /// <summary>
    /// 属性等级
    /// </summary>
    public Text txt_Lv;

    public Transform btn_Enable;
    public Transform btn_Disable;

    [HideInInspector] public long cost;
    [HideInInspector] public int effectId;

    /// <summary>
    /// 是否允许升级
    /// </summary>
    [HideInInspector]
    public bool allowUpgrade = true;

    public void SetAttrData(string name, int level, long gold)
    {
        txt_Type.text = name;
        txt_Lv.text = string.Format("(lv.{0})", level);
        Text txt_Gold = btn_Enable.GetChild(1).GetComponent<Text>();

        string str_Gold = gold == -1 ? "MAX" : gold + "";
        btn_Disable.GetChild(1).GetComponent<Text>().text = str_Gold;
        txt_Gold.text = str_Gold;
        cost = gold;

        // Example: a cost of 500 with 400 gold shows the disabled button, and with 600 gold it
        // shows the enabled one.
        btn_Enable.gameObject.SetActive(gold != -1 && PlayerData.Account.Gold >= gold);
        btn_Disable.gameObject.SetActive(gold == -1 || PlayerData.Account.Gold < gold);
    }
}
