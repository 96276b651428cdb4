/*
 * One character's training page. BeforeShow gathers the training rows whose character is
 * currHeroId, fills one attribute row per entry with the effect's name, saved level and upgrade
 * cost, and hides unused rows. OnUpgradeClick checks cost and gold, raises the effect and its
 * linked effects by one level, takes the gold, saves both records and calls BeforeShow again to
 * refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 单个角色的训练营页面, 数据来自训练营表
/// </summary>
public class TrainingSub : FadeUI
{
    public UIAnimateUnit unit;
    public Text txt_Name;
    public GameObject attrs;

    [HideInInspector]
    public PanelTraining panelTraining;
    [HideInInspector]
    public int currHeroId;
    [HideInInspector]
    public RaceTypes currRace;

    /// <summary>
    /// Entry i matches the i-th child of attrs, which OnUpgradeClick relies on to map a click to a
    /// row.
    /// </summary>
    private List<ConfigData.训练营Data> trainings = new List<ConfigData.训练营Data>();

    public override void BeforeShow()
    {
        unit.SetCharacter(currHeroId, -1, Helper.GetTrainningAnimationName(currHeroId));
        // Checked so that repeated BeforeShow calls, one after each upgrade, add the unit only
        // once.
        if (!animationUnits.Contains(unit.gameObject))
        {
            animationUnits.Add(unit.gameObject);
        }
        txt_Name.text = Language.GetValue(ConfigTables.角色.Items[currHeroId].角色);

        trainings.Clear();
        foreach (var item in ConfigTables.训练营.Items.Values)
        {
            if (item.角色 == currHeroId)
            {
                trainings.Add(item);
            }
        }

        for (int i = 0; i < attrs.transform.childCount; i++)
        {
            Transform attr = attrs.transform.GetChild(i);
            attr.gameObject.SetActive(i < trainings.Count);
            if (i >= trainings.Count)
            {
                continue;
            }

            int id = trainings[i].特效;
            // An effect with no saved level counts as level 0.
            int lv = PlayerData.Training.EffectLevels.ContainsKey(id) ? PlayerData.Training.EffectLevels[id] : 0;
            string name = Language.GetValue(ConfigTables.特效.Items[id].名称);
            attr.GetComponent<UITrainingAttr>().SetAttrData(name, lv, Helper.GetEffectUpgradeCost(lv, trainings[i].倍率));
        }
    }

    public void OnUpgradeClick(int index)
    {
        UITrainingAttr tAttr = attrs.transform.GetChild(index).GetComponent<UITrainingAttr>();

        // A cost of -1 marks an effect already at its top level.
        if (tAttr.cost == -1)
        {
            UIManager.ShowTips("already max lv");
            return;
        }

        if (tAttr.cost > PlayerData.Account.Gold)
        {
            UIManager.ShowTips("not enough gold");
            return;
        }

        //特效和关联特效一起升级
        Helper.EffectLvUp(trainings[index].特效, 1);
        // Linked ids are separated by ';' with empty pieces dropped, so "3;;5;" raises effects 3
        // and 5.
        foreach (var item in trainings[index].关联特效.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
        {
            Helper.EffectLvUp(int.Parse(item), 1);
        }

        PlayerData.Account.Gold -= tAttr.cost;

        PlayerData.Training.Save();
        PlayerData.Account.Save();

        UIManager.OnCurrencyChange();
        BeforeShow();
    }
}
