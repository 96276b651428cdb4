/*
 * Drives the MainScene menus with the host's command strings. Each test launches on a fresh prefs
 * file through HostFixture and clicks objects by name. It then checks PlayerData, the visible
 * texts and the JSON that PlayerPrefs saved. Some tests set PlayerData directly or load
 * AfterBattle themselves, standing in for a battle's outcome. Dispose fails a test if the engine
 * recorded any exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static HostFixture;

// The menu jobs of the MainScene, typed into the host as a player would.
public class MenuJobTests : IDisposable
{
    // Lets the last fades and tweens end in this test's scene: none of them may have failed.
    public void Dispose()
    {
        Run("wait 2");
        // Deletes the save file of the test's last Launch, so that each test leaves no prefs file
        // behind.
        File.Delete(PlayerPrefs.FilePath);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LaunchOpensTheTitleThenHome()
    {
        // Launch is not used here because it clicks Enter at once, and this test first reads the
        // loading screen.
        Host.Launcher.Setup(NewPrefs());
        Host.Launcher.Start();
        Run("wait 1");
        Assert.Equal("加载完成", Text("ProgressText"));
        Run("click Enter", "wait 2");
        Assert.Equal("Planet Overlord", Text("Logo"));
        Run("click Play", "wait 2");
        Assert.Null(Find("Logo"));
        // A new player's starting gold and diamonds.
        Assert.Equal(new[] { "1000", "20000" }, new[] { Text("Gold"), Text("Diamonds") });
        Assert.Equal("Troops<size=64> (6 / 6)</size>", Text("Troops"));
    }

    [Fact]
    public void NoticeShowsTheTipUntilClosed()
    {
        // play: false stays on the title screen, where the Notice button is.
        Launch(play: false);
        Run("click Notice");
        Assert.StartsWith("Thank you for playing", Text("TipText"));
        Run("click TipClose");
        Assert.Null(Find("TipText"));
    }

    [Fact]
    public void StageListPagesAndStartsOnlyAnOpenStage()
    {
        Launch();
        Run("click Battle", "wait 2");
        // Five stages to a page.
        Assert.Equal(new[] { "1", "2", "3", "4", "5" }, Texts("StageNumber"));
        Run("click StageNext", "wait 1");
        Assert.Equal(new[] { "6", "7", "8", "9", "10" }, Texts("StageNumber"));
        Run("click Stage(Clone)"); // stage 6 is locked
        Assert.NotNull(Find("StageList"));
        // Find returns the first active Stage(Clone), which is stage 1 once the list is back on
        // its first page.
        Run("click StagePrev", "wait 1", "click Stage(Clone)");
        Assert.Equal(1, PlayerData.CurrStageLv);
        Assert.Null(Find("StageList")); // the menus are gone: the Battle scene is loading
    }

    [Fact]
    public void TrainingUpgradesEffectsUpToTheCap()
    {
        Launch();
        Run("click Training", "wait 1", "click Train0", "wait 1");
        Assert.Equal(900, PlayerData.Account.Gold); // 训练营消耗 level 1
        // A single Train0 click raises all three of these effects to level 1.
        Assert.All(new[] { 101014, 101024, 101034 }, id => Assert.Equal(1, PlayerData.Training.EffectLevels[id]));
        Assert.Equal("(lv.1)", Text("Train0Level"));
        Run("click Ogres");
        Assert.Equal("Ogre Warrior", Text("HeroName0"));
        // Raised directly so that Train1 meets its cap: the click then only shows a tip and takes
        // no gold.
        PlayerData.Training.EffectLevels[101013] = 150;
        Run("click Goblins", "click Train1");
        Assert.True(Find("Train1Row").GetComponent<UITrainingAttr>().btn_Disable.gameObject.activeInHierarchy); // the MAX look
        Assert.Equal("already max lv", Text("TipText"));
        Assert.Equal(900, PlayerData.Account.Gold);

        Run("click Hero0", "wait 1", "click HeroTrain0");
        Assert.Equal("Goblin Warrior", Text("SubHeroName"));
        // 900 minus 200, twice the 100 the row's first level cost.
        Assert.Equal(700, PlayerData.Account.Gold); // rate 2.0
        Assert.Equal(1, PlayerData.Training.EffectLevels[101016]);
        Run("click HeroBack", "wait 1");
        Assert.NotNull(Find("TrainingMain"));
        // A large balance checks the display: 123456789 minus Train2's 100 shows as 123456689,
        // with no separators.
        PlayerData.Account.Gold = 123456789;
        Run("click Train2", "wait 1");
        Assert.Equal("123456689", Text("Gold"));
    }

    [Fact]
    public void BarracksMovesAndRecruitsWithinTheStageLimits()
    {
        Launch();
        // Moves one of Group1's three 10101 soldiers to Group3, leaving 2 and 1, and the move is
        // saved at once.
        Run("click Barracks", "wait 1", "drag Soldier(Clone) Group3");
        Assert.Equal(2, PlayerData.Battle.Group1[10101]);
        Assert.Equal(1, PlayerData.Battle.Group3[10101]);
        Assert.Contains("\"Group3\":{\"10101\":1}", PlayerPrefs.GetString("BattleInfo"));
        Run("click Recruit", "click Recruit", "click Recruit", "click Recruit", "click Recruit");
        // The six soldiers in the groups plus four in reserve reach the cap, so the fifth click
        // only shows the tip.
        Assert.Equal(4, PlayerData.Battle.ReserveUnits.Values.Sum()); // 士兵总上限 10
        Assert.Equal(990, PlayerData.Account.Gold); // 0, 0, 5, 5
        Assert.Equal("maximum soldiers", Text("TipText"));
    }

    [Fact]
    public void HangarSetsUpAndUpgradesAWeapon()
    {
        Launch();
        PlayerData.Account.Gold = 250;
        Run("click Hangar", "wait 1", "click Slot1");
        // Find gives only the first WeaponSlot(Clone), so the second one is clicked directly.
        Engine.Objects.Where(o => o.name == "WeaponSlot(Clone)").ElementAt(1).GetComponent<Button>().OnPointerClick(new PointerEventData());
        Run("click Equip", "click Upgrade0", "click Upgrade1", "click Upgrade0"); // the last one costs 200 of 50
        Assert.Equal(new List<int> { 0, 2 }, PlayerData.Planes.Items[1].Loadout);
        Assert.Equal(new[] { 2, 2, 1 }, PlayerData.Weapons.Items[2].Level);
        // 250 less the 200 the first two upgrades cost leaves 50, too little for the third.
        Assert.Equal("50", Text("HangarGold"));
        Assert.Contains("\"Level\":[2,2,1]", PlayerPrefs.GetString("WeaponInfo"));
    }

    [Fact]
    public void ShopPlusButtonsOpenTheirPagesAndGoldIsBought()
    {
        Launch();
        Run("click AddGold", "wait 1", "click BuyGold1");
        // BuyGold1 trades 20 diamonds for 1600 gold: 1000 + 1600 and 20000 - 20.
        Assert.Equal(2600, PlayerData.Account.Gold);
        Assert.Equal(19980, PlayerData.Account.Diamond);
        Assert.Contains("\"Gold\":2600", PlayerPrefs.GetString("AccountInfo"));
        Run("click ShopClose", "click AddDiamond", "wait 1");
        Assert.Equal("99", Text("BuyDiamonds0Amount"));
        // The diamond page replaces the gold page.
        Assert.Null(Find("GoldPage"));
    }

    [Fact]
    public void RewardsOnceTimeIsUpAddGoldAndSoldiers()
    {
        Launch(play: false);
        // Both reward times are set in the past, so both rewards are due when Home opens.
        PlayerData.Reward.GoldTime = DateTime.Now.AddSeconds(-301).Ticks;
        PlayerData.Reward.ActorTime = DateTime.Now.AddSeconds(-601).Ticks;
        PlayerData.Reward.ActorType = 1;
        Run("click Play", "wait 2", "click GoldReward", "wait 1");
        Assert.Equal("+200", Text("GoldRewardAmount"));
        Run("click GoldClaim", "wait 2", "click GoldReward");
        Assert.Null(Find("GoldRewardPanel")); // the next one is not due yet
        // The claimed +200 on the starting 1000.
        Assert.Equal(1200, PlayerData.Account.Gold);
        Assert.Equal("+500", Text("GoldAmount"));
        Run("click CharacterReward", "wait 1", "click CharacterClaim");
        Assert.Equal(5, PlayerData.Battle.ReserveUnits[10102]);
        Assert.Equal(2, PlayerData.Reward.ActorRewardNum);

        // the day's third gold reward, claimed; a restart the same day offers no more
        string prefs = PlayerPrefs.FilePath;
        // Relaunches on the same save file, so the reward counters set below carry over.
        Launch(prefs, play: false);
        PlayerData.Reward.GoldRewardNum = 3;
        PlayerData.Reward.GoldTime = DateTime.Now.AddSeconds(-1501).Ticks;
        Run("click Play", "wait 2", "click GoldReward", "wait 1", "click GoldClaim", "wait 2");
        // A second relaunch on the same day must hide the gold reward button.
        Launch(prefs);
        Assert.Null(Find("GoldReward"));
    }

    // A battle's end as SaveGroupInfo leaves it: one of three 10101 and none of three 10102 came back; then AfterBattle.
    static void BattleLost()
    {
        PlayerData.Battle.Group1[10101] = 1;
        PlayerData.Battle.Group2.Clear();
        // Five dead in all, two 10101 and three 10102; the reborn offer draws from these.
        PlayerData.DeadActors1[10101] = 2;
        PlayerData.DeadActors2[10102] = 3;
        // Loads AfterBattle directly, without fighting a battle.
        SceneManager.LoadScene("AfterBattle");
        Run("wait 2");
    }

    [Fact]
    public void RebornBringsBackSomeDeadSoldiersAndCancelDoesNot()
    {
        Launch();
        BattleLost();
        Assert.NotEmpty(Find("Corpses").GetComponentsInChildren<UIAnimateUnit>());
        Run("click RebornCancel");
        Assert.Null(Find("RebornPanel"));
        // Cancel revives no one: only the one surviving soldier remains.
        Assert.Equal(1, Helper.GetTotalTroopNum());
        BattleLost();
        int offered = Find("Corpses").GetComponentsInChildren<UIAnimateUnit>().Length;
        Assert.InRange(offered, 1, 5); // each of the 5 dead at 60%
        Run("click Reborn", "wait 1");
        Assert.Null(Find("RebornPanel"));
        // Each soldier offered comes back.
        Assert.Equal(1 + offered, Helper.GetTotalTroopNum());
        // The revived count is saved to BattleInfo as well.
        Assert.Contains("\"Group1\":{\"10101\":" + PlayerData.Battle.Group1[10101], PlayerPrefs.GetString("BattleInfo"));
    }

    [Fact]
    public void UnlockPopupShowsTheNewSoldier()
    {
        Launch();
        // BattleEndPanel after a first win of stage 2
        PlayerData.CurrStageLv = PlayerData.Account.StageLv = 2;
        // The 20 gold is the win's prize: 1000 + 20 shows as 1020 below.
        PlayerData.Account.Gold += 20;
        // Set as a first win of stage 2 would set it, so that AfterBattle shows the unlock popup.
        UIManager.UnlockCharacter = 10103;
        SceneManager.LoadScene("AfterBattle");
        Run("wait 3");
        Assert.Equal("Goblin Knight\n<size=32>unlocked</size>", Text("UnlockText"));
        Assert.Equal(10103, Find("UnlockUnit").GetComponent<UIAnimateUnit>().ActorId);
        Assert.Equal("1020", Text("Gold"));
        Run("click UnlockClose");
        Assert.Null(Find("UnlockText"));
        // Closing the popup unlocks the Home screen again.
        Assert.False(UIManager.LockHome);
    }

    [Fact]
    public void QuitSavesANewStartLoadsItAndDebugClearResets()
    {
        string prefs = NewPrefs();
        Launch(prefs);
        string player = PlayerData.Account.UUID;
        PlayerData.Account.Gold = 1234; // not saved yet
        // quit saves what is in memory, so the relaunch below reads 1234.
        Run("quit");
        Launch(prefs);
        Assert.Equal(player, PlayerData.Account.UUID);
        Assert.Equal(1234, PlayerData.Account.Gold);
        Run("click Training", "wait 1", "click DebugClear", "wait 1");
        // DebugClear starts a new account: a new UUID, the starting 1000 gold and no saved
        // AccountInfo.
        Assert.NotEqual(player, PlayerData.Account.UUID);
        Assert.Equal(1000, PlayerData.Account.Gold);
        Assert.False(PlayerPrefs.HasKey("AccountInfo"));
        // The menus still work after the reset.
        Run("click Training", "wait 1");
        Assert.NotNull(Find("TrainingMain"));
    }
}
