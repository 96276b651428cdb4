using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// PlayerData, PlayerPrefs and the engine are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BattleFlowTests
{
    // Sets a field as the inspector or StageManager.Start would.
    static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    // A battle of stage currStageLv with 10101 x3 in group 1 and 10102 x3 in group 2; two 10101 survive, 37 gold, 5 of 8 enemies killed.
    static BattleEndPanel EndBattle(StageManager.StageManagerStates end, int currStageLv, int stageLv)
    {
        Engine.Reset();
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        PlayerData.Init(true);
        PlayerData.Account.StageLv = stageLv;
        PlayerData.CurrStageLv = currStageLv;
        UIManager.UnlockCharacter = 0;

        StageManager sm = new GameObject("StageManager").AddComponent<StageManager>();
        Set(sm, "m_Camera", new GameObject("Camera").AddComponent<CameraController>());
        Set(sm, "m_BattlePanel", new GameObject("BattlePanel").AddComponent<BattlePanel>());
        BattleEndPanel panel = new GameObject("BattleEndPanel").AddComponent<BattleEndPanel>();
        foreach (string f in new[] { "m_ResultText", "m_GoldText", "m_KillText", "m_SoldierText" })
        {
            GameObject text = new GameObject(f);
            text.transform.SetParent(panel.transform);
            Set(panel, f, text.AddComponent<Text>());
        }
        Set(sm, "m_BattleEndPanel", panel);

        ActorGroupManager groups = new ActorGroupManager();
        groups.InitActorGroupManager(sm);
        Set(sm, "actorGroupManager", groups);
        Set(sm, "finishStatus", new StageManager.FinishStatus(sm));
        Set(sm, "overStatus", new StageManager.OverStatus(sm));

        sm.ActorPrefabs[10101] = Engine.BuildAsset(() =>
        {
            GameObject go = new GameObject("Hero1");
            Set(go.AddComponent<Actor>(), "m_ConfigID", 10101);
            return go;
        });
        groups.Group1.CreateActor(10101, 2, 2);
        groups.SetMaxActorCount();
        sm.GoldValue = 37;
        sm.KillEnemyCount = 5;
        sm.AllEnemyCount = 8;

        sm.ChangeStatus(end);
        return panel;
    }

    [Theory]
    [InlineData(StageManager.StageManagerStates.Finish, 2, 1, "Victory", 2, 10103)] // 最新关卡胜利: 解锁下一关与新兵种
    [InlineData(StageManager.StageManagerStates.Finish, 1, 3, "Victory", 3, 0)]     // 旧关卡胜利
    [InlineData(StageManager.StageManagerStates.Over, 2, 1, "Defeat", 1, 0)]        // 失败
    public void BattleEndPanelSettlesTheBattle(StageManager.StageManagerStates end, int currStageLv, int stageLv, string result, int newStageLv, int unlock)
    {
        BattleEndPanel panel = EndBattle(end, currStageLv, stageLv);

        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(new[] { result, "37", "5 / 8", "2 / 2" }, panel.GetComponentsInChildren<Text>().Select(t => t.text));
        Assert.Equal(unlock, UIManager.UnlockCharacter);
        Assert.Equal(new Dictionary<int, int> { { 10101, 1 } }, PlayerData.DeadActors1);
        Assert.Equal(new Dictionary<int, int> { { 10102, 3 } }, PlayerData.DeadActors2);

        // 存档后读回
        PlayerData.Loaded = false;
        PlayerData.Init();
        Assert.Equal(1037, PlayerData.Account.Gold);
        Assert.Equal(newStageLv, PlayerData.Account.StageLv);
        Assert.Equal(new Dictionary<int, int> { { 10101, 2 } }, PlayerData.Battle.Group1);
        Assert.Empty(PlayerData.Battle.Group2);
        File.Delete(PlayerPrefs.FilePath);
    }

    [Fact]
    public void EveryPlaneFaultBindsToItsOwnFaultPanelIcon()
    {
        Engine.Reset();
        GameObject root = new GameObject("FaultPanel");
        FaultPanel panel = root.AddComponent<FaultPanel>();
        foreach (string f in new[] { "m_ShortRedBars", "m_ShortGreenBars", "m_LongRedBars", "m_LongGreenBars", "m_LongFrames", "m_ShortFrames", "m_LongBackgrounds", "m_ShortBackgrounds" })
        {
            Set(panel, f, Enumerable.Range(0, 3).Select(i => new GameObject(f + i).AddComponent<Image>()).ToArray());
        }
        Set(panel, "m_ShortBars", Enumerable.Range(0, 3).Select(i => new GameObject("ShortBar" + i)).ToArray());
        Set(panel, "m_LongBars", Enumerable.Range(0, 3).Select(i =>
        {
            GameObject bar = new GameObject("LongBar" + i);
            bar.transform.SetParent(root.transform);
            return bar;
        }).ToArray());
        Button[] btns = Enumerable.Range(0, 3).Select(i =>
        {
            GameObject btn = new GameObject("Btn" + i);
            btn.AddComponent<Image>();
            return btn.AddComponent<Button>();
        }).ToArray();
        Set(panel, "m_Btns", btns);
        Set(panel, "m_FaultSprites", Enumerable.Range(0, 6).Select(i => new Sprite { name = "Fault" + i }).ToArray());
        panel.Initialize(null);

        // GenerateFault 能产生的故障: 除 Normal 外的每一种
        List<Plane.FaultTypes> faults = Enum.GetValues(typeof(Plane.FaultTypes)).Cast<Plane.FaultTypes>().Where(t => t != Plane.FaultTypes.Normal).Distinct().ToList();
        Assert.Equal(6, faults.Count);
        HashSet<Sprite> icons = new HashSet<Sprite>();
        foreach (Plane.FaultTypes type in faults)
        {
            panel.Show();
            Assert.True(panel.BindHandler(new Plane.PlaneFault(null, type)));
            icons.Add(btns[0].GetComponent<Image>().sprite);
            panel.Hide();
        }
        Assert.Equal(6, icons.Count);
    }
}
