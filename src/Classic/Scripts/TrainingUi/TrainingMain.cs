/*
 * Main training page for one race at a time. It fills up to three unit slots from the race's 基础训练
 * config row and shows three attribute rows, each tied to one ';'-separated effect list in that
 * row. ChangeRace swaps the race and refreshes both parts, and clicking a unit opens the sub page
 * through PanelTraining. An upgrade checks the row's cost against gold and raises every effect in
 * the row's list by one level. It then saves training and account data, refreshes the rows and
 * floats a tip text above each unit slot.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrainingMain : FadeUI
{
    public GameObject actorTypes;
    public GameObject attrs;
    public GameObject btnTypes;

    [HideInInspector]
    public PanelTraining panelTraining;

    /// <summary>
    /// Tip texts, one per slot object, kept in step by index with originalTipPos so each can return
    /// to its starting position.
    /// </summary>
    private List<GameObject> tips = new List<GameObject>();

    /// <summary>
    /// The race's int value keys the config tables and, minus one, picks its highlight under
    /// btnTypes.
    /// </summary>
    private RaceTypes currRace = RaceTypes.哥布林;

    private List<Vector3> originalTipPos = new List<Vector3>();

    //属性按钮说明所用的效果id, 随当前种族更新
    private int effectId1, effectId2, effectId3;

    private void Start()
    {
        // Each effect field may list several ids separated by ';'; only the first, e.g. 12 from
        // "12;15", names and describes the row.
        var trainingCfg = ConfigTables.基础训练.Items[(int)currRace];
        effectId1 = int.Parse(trainingCfg.力量影响效果.Split(';')[0]);
        effectId2 = int.Parse(trainingCfg.体质影响效果.Split(';')[0]);
        effectId3 = int.Parse(trainingCfg.敏捷影响效果.Split(';')[0]);

        //绑定属性按钮任意值.
        Button btn_attr1 = attrs.transform.GetChild(0).GetChild(0).GetComponent<Button>();
        // The handlers read the fields when clicked, so they follow the ids that BeforeShow
        // reloads after a race change.
        btn_attr1.onClick.AddListener(() =>
        {
            UIManager.ShowTips(Language.GetValue(ConfigTables.特效.Items[effectId1].说明));
        });

        Button btn_attr2 = attrs.transform.GetChild(1).GetChild(0).GetComponent<Button>();
        btn_attr2.onClick.AddListener(() =>
        {
            UIManager.ShowTips(Language.GetValue(ConfigTables.特效.Items[effectId2].说明));
        });

        Button btn_attr3 = attrs.transform.GetChild(2).GetChild(0).GetComponent<Button>();
        btn_attr3.onClick.AddListener(() =>
        {
            UIManager.ShowTips(Language.GetValue(ConfigTables.特效.Items[effectId3].说明));
        });

        ShowRaceUnits();
    }

    public void ShowRaceUnits()
    {
        if (!ConfigTables.基础训练.Items.ContainsKey((int)currRace))
        {
            return;
        }

        // Clears all three slots and race highlights first; the 兵种 list must hold at most three
        // ids, one per slot.
        for (int i = 0; i < 3; i++)
        {
            actorTypes.transform.GetChild(i).gameObject.SetActive(false);
            btnTypes.transform.GetChild(i).GetChild(0).gameObject.SetActive(false);
        }

        var unitIds = ConfigTables.基础训练.Items[(int)currRace].兵种;
        var heroIds = unitIds.Split(';');

        int count = 0;

        foreach (var item in heroIds)
        {
            int heroId = int.Parse(item);
            string aniName = Helper.GetTrainningAnimationName(heroId);

            Transform slot = actorTypes.transform.GetChild(count);
            slot.gameObject.SetActive(true);

            Transform unit = slot.GetChild(1);
            unit.GetComponent<UIAnimateUnit>().SetCharacter(heroId, -1, aniName);

            var nameText = slot.GetChild(0).GetChild(0).GetComponent<Text>();
            nameText.text = Language.GetValue(ConfigTables.角色.Items[heroId].角色);

            animationUnits.Add(unit.gameObject);

            var btn = slot.GetChild(2).GetComponent<Button>();
            // Cleared first because slots are reused on each race change and would otherwise stack
            // handlers. heroId is a per-iteration local, so each button keeps its own id.
            btn.onClick.RemoveAllListeners();

            btn.onClick.AddListener(() =>
            {
                panelTraining.OpenSubPanel(heroId, currRace);
            });

            //init tips
            GameObject tipGo = slot.GetChild(3).gameObject;
            tipGo.SetActive(false);

            // Slot objects are reused across races, so each tip and its start position is recorded
            // only once.
            if (!tips.Contains(tipGo))
            {
                tips.Add(tipGo);

                originalTipPos.Add(tipGo.transform.position);
            }

            count++;
        }

        // e.g. race value 2 highlights child 1.
        btnTypes.transform.GetChild((int)currRace - 1).GetChild(0).gameObject.SetActive(true);
    }

    public void ChangeRace(int type)
    {
        // Re-selecting the current race does nothing; a value outside 1 to 3 leaves the race
        // unchanged but still refreshes.
        if ((int)currRace == type)
        {
            return;
        }
        switch (type)
        {
            case 1:
                currRace = RaceTypes.哥布林;
                break;
            case 2:
                currRace = RaceTypes.食人魔;
                break;
            case 3:
                currRace = RaceTypes.巨魔;
                break;
            default:
                break;
        }

        ShowRaceUnits();

        // Reloads the effect ids and attribute rows for the new race.
        BeforeShow();
    }

    public override void BeforeShow()
    {
        if (!ConfigTables.基础训练.Items.ContainsKey((int)currRace))
        {
            Debug.LogError("race id error");
            return;
        }

        var trainingCfg = ConfigTables.基础训练.Items[(int)currRace];
        effectId1 = int.Parse(trainingCfg.力量影响效果.Split(';')[0]);
        effectId2 = int.Parse(trainingCfg.体质影响效果.Split(';')[0]);
        effectId3 = int.Parse(trainingCfg.敏捷影响效果.Split(';')[0]);

        // An effect the player has never trained counts as level 0.
        int lv1 = PlayerData.Training.EffectLevels.ContainsKey(effectId1) ? PlayerData.Training.EffectLevels[effectId1] : 0;
        int lv2 = PlayerData.Training.EffectLevels.ContainsKey(effectId2) ? PlayerData.Training.EffectLevels[effectId2] : 0;
        int lv3 = PlayerData.Training.EffectLevels.ContainsKey(effectId3) ? PlayerData.Training.EffectLevels[effectId3] : 0;

        string name1 = Language.GetValue(ConfigTables.特效.Items[effectId1].名称);
        string name2 = Language.GetValue(ConfigTables.特效.Items[effectId2].名称);
        string name3 = Language.GetValue(ConfigTables.特效.Items[effectId3].名称);


        attrs.transform.GetChild(0).GetComponent<UITrainingAttr>().SetAttrData(name1, lv1, Helper.GetEffectUpgradeCost(lv1, 1f));
        attrs.transform.GetChild(1).GetComponent<UITrainingAttr>().SetAttrData(name2, lv2, Helper.GetEffectUpgradeCost(lv2, 1f));
        attrs.transform.GetChild(2).GetComponent<UITrainingAttr>().SetAttrData(name3, lv3, Helper.GetEffectUpgradeCost(lv3, 1f));
    }

    public void OnUpgradeClick(int index)
    {
        UITrainingAttr tAttr = attrs.transform.GetChild(index).GetComponent<UITrainingAttr>();

        // A cost of -1 is treated as the maximum level.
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

        if (!ConfigTables.基础训练.Items.ContainsKey((int)currRace))
        {
            Debug.LogError("race id error");
            return;
        }

        var trainingCfg = ConfigTables.基础训练.Items[(int)currRace];
        // Locals shadowing the fields, parsed the same way and used only for the names.
        int effectId1 = int.Parse(trainingCfg.力量影响效果.Split(';')[0]);
        int effectId2 = int.Parse(trainingCfg.体质影响效果.Split(';')[0]);
        int effectId3 = int.Parse(trainingCfg.敏捷影响效果.Split(';')[0]);

        string effectIds = string.Empty;

        string tip = string.Empty;

        string name1 = Language.GetValue(ConfigTables.特效.Items[effectId1].名称);
        string name2 = Language.GetValue(ConfigTables.特效.Items[effectId2].名称);
        string name3 = Language.GetValue(ConfigTables.特效.Items[effectId3].名称);

        switch (index)
        {
            case 0:
                effectIds = trainingCfg.力量影响效果;
                tip = string.Format("{0}\nTRAINNING", name1);
                break;
            case 1:
                effectIds = trainingCfg.体质影响效果;
                tip = string.Format("{0}\nTRAINNING", name2);
                break;
            case 2:
                effectIds = trainingCfg.敏捷影响效果;
                tip = string.Format("{0}\nTRAINNING", name3);
                break;
            default:
                break;
        }

        // Every id in the row's list gains a level, not just the first one shown, e.g. "12;15"
        // raises both 12 and 15.
        foreach (var item in effectIds.Split(';'))
        {
            int id = int.Parse(item);
            Helper.EffectLvUp(id, 1);
        }

        // Gold is taken after the levels rise, and both records are saved before the refresh.
        PlayerData.Account.Gold -= tAttr.cost;

        PlayerData.Training.Save();
        PlayerData.Account.Save();

        UIManager.OnCurrencyChange();
        // Rebuilds the rows so level and cost show the new values.
        BeforeShow();

        ShowTipAnimation(tip);
    }

    private void ShowTipAnimation(string txt)
    {
        // Every tip is reset and any running float killed first, so repeated upgrades restart
        // cleanly.
        foreach (var item in tips)
        {
            item.transform.position = originalTipPos[tips.IndexOf(item)];
            item.transform.DOKill();
            item.SetActive(false);
        }

        foreach (var item in tips)
        {
            item.GetComponent<Text>().text = txt;
            item.SetActive(true);

            // Moves to local y 200, not by 200, over one second and hides on completion.
            item.transform.DOLocalMoveY(200, 1).onComplete = () => { item.SetActive(false); };
        }
    }

}
