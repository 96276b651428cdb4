using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static HostFixture;
using Object = UnityEngine.Object;

// The battle's jobs, typed into the host as a player would: stage 1 picked in the stage list, then battle commands.
public class BattleJobTests : IDisposable
{
    StageManager sm;
    Plane plane { get { return sm.Plane; } }

    /// <summary>
    /// One more second lets pending frames finish. Any exception the engine caught during the test
    /// fails it here.
    /// </summary>
    public void Dispose()
    {
        Run("wait 1");
        Assert.Empty(Engine.Exceptions);
    }

    // Home, the stage list, stage 1 for a player who has cleared `stageLv` stages (StageManager.Start opens airdrops, skills and faults by it).
    void Battle(int stageLv = 0, float seconds = 6f)
    {
        Launch();
        Run("click Battle", "wait 2", "click Stage(Clone)");
        // Set after the click but before any frame runs, so the Battle scene starts with this
        // level.
        PlayerData.Account.StageLv = stageLv;
        Run("wait " + seconds);
        sm = Object.FindObjectOfType<StageManager>();
    }

    // Lets the battle go on (as "wait" does) until `done`, for at most a minute.
    static void Until(Func<bool> done)
    {
        // 1800 steps make the minute, so one step is 1/30 s. Waits of 450 or 300 steps below count
        // the same way.
        for (int i = 0; i < 1800 && !done(); i++) Engine.Step();
        Assert.True(done());
    }

    /// <summary>
    /// Sets the private field by name. If it is renamed, GetField gives null and SetValue throws.
    /// </summary>
    void SetOil(float oil) { typeof(Plane).GetField("oil", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(plane, oil); }

    /// <summary>
    /// A missing or inactive button gives false, not an exception.
    /// </summary>
    static bool Ready(string button) { return Find(button)?.GetComponent<Button>().enabled == true; }

    /// <summary>
    /// Throws if the button is missing or inactive.
    /// </summary>
    static string Sprite(string button) { return Find(button).GetComponent<Image>().sprite.name; }

    // An item the plane flies into, where a killed enemy drops it or a soldier throws it up.
    void Drop(int id) { sm.ObjectPool.CreateBonus(id).Show(plane.transform.position, 90f, sm); }

    [Fact]
    public void LoadingFillsTheBarLaysOutTheStageAndFliesThePlaneIn()
    {
        Launch();
        Run("click Battle", "wait 2", "click Stage(Clone)", "wait 0.3");
        // After 0.3 s the loading plane has already moved right.
        Assert.True(Find("LoadingPlane").transform.position.x > 40f);
        Run("wait 1");
        sm = Object.FindObjectOfType<StageManager>();
        Assert.Equal(6, sm.GroundBlocks.Count);
        Assert.All(sm.EnemyPrefabs.Values.Concat(sm.ActorPrefabs.Values).Concat(sm.BonusPrefabs.Values), Assert.NotNull);
        Assert.Equal(6, sm.ActorGroupManager.GetActorList().Count); // 3x10101, 3x10102
        Assert.Equal(Plane.PlaneStates.ShowUp, sm.Plane.states);
        Assert.Equal(CameraController.CameraStates.GameStart, sm.CameraController.States);
        Run("wait 4");
        Assert.Null(Find("LoadingPanel"));
        Assert.Equal(Plane.PlaneStates.Controlled, sm.Plane.states);
        Assert.Equal(CameraController.CameraStates.Moving, sm.CameraController.States);
        Assert.True(sm.CameraController.transform.position.x > 0f);
    }

    [Fact]
    public void KeysSteerThePlaneWithinTheCameraAndTheGroundCostsHp()
    {
        Battle(seconds: 2f);
        Run("key S 1"); // still flying in: no steering yet
        // Unchanged height shows the S key was ignored.
        Assert.Equal(10f, plane.transform.position.y);
        Run("wait 2", "key D 2");
        // Precision 0 compares both values rounded to whole units.
        Assert.Equal(sm.CameraController.transform.position.x + plane.FrontLimit, plane.transform.position.x, 0);
        Run("key A 4");
        Assert.Equal(sm.CameraController.transform.position.x + plane.BackLimit, plane.transform.position.x, 0);
        Run("key W 2");
        Assert.Equal(plane.TopLimit, plane.transform.position.y);
        Run("key S 3");
        Assert.Equal(0f, plane.CurrentHp); // the ground takes 1000, more than the plane has: it crashes
        Assert.Equal(Plane.PlaneStates.Dead, plane.states);
    }

    [Fact]
    public void ShootFiresOnItsCooldownAndAPickupSwitchesTheWeaponUntilItsAmmoRunsOut()
    {
        Battle();
        Run("key D 2"); // ahead of the troops
        Until(() => sm.Enemies.Count > 0);
        AttackableObject goblin = sm.Enemies[0];
        // At most 40 holds of 0.2 s, so 8 s of shooting.
        for (int i = 0; i < 40 && goblin.CurrentHp == goblin.Hp; i++) Run("hold Shoot 0.2");
        Assert.True(goblin.CurrentHp < goblin.Hp); // a bomb, far beyond the archers' reach
        // More than 120 units past the foremost soldier, so the damage was the plane's.
        Assert.True(goblin.transform.position.x - sm.ActorGroupManager.GetActorList().Max(a => a.transform.position.x) > 120f);
        Drop(101);
        Run("wait 0.1");
        Assert.Equal((Plane.PlaneWeaponTypes.Cannon, 6), (plane.CurrentAttackType, plane.ShootAmount));
        Run("hold Shoot 1.2");
        // 6 to 4 is two shells spent in the 1.2 s hold.
        Assert.Equal(4, plane.ShootAmount); // one shot each 0.5 s
        Drop(102);
        Run("wait 0.1", "hold Shoot 1");
        Assert.Equal((Plane.PlaneWeaponTypes.CobblestoneMachineGun, 16), (plane.CurrentAttackType, plane.ShootAmount));
        Run("hold Shoot 4");
        Assert.Equal((Plane.PlaneWeaponTypes.Cannon, -1), (plane.CurrentAttackType, plane.ShootAmount)); // out of pellets: the default bombs
    }

    [Fact]
    public void CoinsFlyToThePlaneAndABarrelRefuelsUpToAFullTank()
    {
        Battle();
        // Low oil makes the barrel's refill show as a jump.
        SetOil(100f);
        Bonus barrel = null;
        Until(() => (barrel = sm.Bonuses.FirstOrDefault(b => b.Type == Bonus.BonusType.Barrel && b.States == Bonus.BonusStates.Throwing)) != null);
        // At most 50 nudges of 0.1 s each toward the barrel.
        for (int i = 0; i < 50 && plane.Oil < 1000f; i++) Run((barrel.transform.position.x < plane.transform.position.x ? "key A" : "key D") + " 0.1");
        Assert.InRange(plane.Oil, 1090f, 1100f); // a soldier threw it up, the plane flew into it
        // 300 short of full: the refill must stop at MaxOil.
        SetOil(plane.MaxOil - 300f);
        Drop(100);
        Run("wait 0.1");
        Assert.Equal(plane.MaxOil, plane.Oil); // no more than a full tank
        Until(() => sm.GoldValue >= 3); // killed goblins' coins rise, then fly to the plane
        Assert.All(sm.Bonuses.Where(b => b.Type == Bonus.BonusType.Gold), b => Assert.NotEqual(Bonus.BonusStates.Idle, b.States));
    }

    [Fact]
    public void AnAirdropReachesItsTargetsAndSkillsSummonRecoverAndShield()
    {
        Battle(stageLv: 2, seconds: 1f); // airdrops open at stage level 1, skills at 2
        sm.BattlePanel.WeaponPanel.GeneratorBuff(12); // the rolls StageManager.CheckAirdrop and CheckSkill make
        sm.BattlePanel.SkillPanel.GeneratorSkill(16);
        Run("click Skill0"); // still filling: nothing to tap yet
        Until(() => Ready("Skill0") && Ready("Airdrop0"));
        Assert.Equal("AirdropBtn12", Sprite("Airdrop0"));
        Run("click Airdrop0");
        Until(() => sm.Airdrops.Count == 0); // the crate fell under the plane and a soldier picked it up
        // Three soldiers with 10 force over their table value are the group the crate reached.
        Assert.Equal(3, sm.ActorGroupManager.GetActorList().Cast<Actor>().Count(a => a.ForceValue == ConfigTables.角色.Items[a.ConfigID].力量 + 10)); // his group
        UseSkill(16, 20);
        Assert.Equal(8, sm.ActorGroupManager.GetActorList().Count); // two more soldiers
        Until(() => Ready("Skill0"));
        // Takes HP away first so the recovery skill has something to restore.
        plane.ApplyDamage(100, null); // a bird's hit
        float hp = plane.CurrentHp;
        UseSkill(20, 18);
        Run("wait 2");
        Assert.True(plane.CurrentHp >= hp + 16f); // 20% over 10 s: 8 a second
        Until(() => Ready("Skill0"));
        hp = plane.CurrentHp;
        UseSkill(18, 16);
        plane.UseSkill(16); // while the shield's icon still rises: the next icon stands in front of it
        Assert.Equal(-2f, Find("SkillIcon1").transform.localPosition.z);
        Run("key S 1"); // invincible: the ground bounces the plane back at no cost
        Assert.Equal((hp, false), (plane.CurrentHp, plane.dead));
    }

    // "click Skill0", with the next skill queued before the frame goes on, as StageManager.CheckSkill's roll would.
    void UseSkill(int id, int next)
    {
        Assert.Equal("SkillBtn" + id, Sprite("Skill0"));
        Find("Skill0").GetComponent<Button>().OnPointerClick(new PointerEventData());
        // Queued before the frame goes on, so Skill0 already shows `next` on the following call.
        sm.BattlePanel.SkillPanel.GeneratorSkill(next);
        Run("wait 0.1");
    }

    [Fact]
    public void TheFirstFaultPausesForItsTutorialATapRepairsAndANeglectedOneWorsens()
    {
        Battle(stageLv: 5); // faults open at stage level 5
        plane.GenerateFault(); // as a hit that costs HP may
        Run("wait 0.1");
        // The tutorial stops time with a time scale of 0.
        Assert.Equal((StageManager.StageManagerStates.Tutorial, 0f), (sm.States, Time.timeScale));
        Assert.Equal("A fault! Tap its repair button until the bar is full.", Text("TutorialText"));
        Run("click Next", "click Next");
        Assert.Equal((StageManager.StageManagerStates.Play, 1f), (sm.States, Time.timeScale));
        Assert.Null(Find("TutorialFault(Clone)"));
        // The key marks the tutorial as seen, so the later faults play on.
        Assert.True(PlayerPrefs.HasKey("FirstFault"));
        Assert.Equal((true, false), (Ready("Repair0"), Ready("Repair1")));
        Run("click Repair1"); // no fault there
        Run("click Repair0", "click Repair0", "click Repair0", "click Repair0", "wait 1"); // 30 + 4 x 20
        Assert.Null(Find("FaultPanel"));
        plane.GenerateFault();
        plane.GenerateFault();
        Run("wait 0.1");
        Assert.Equal((StageManager.StageManagerStates.Play, true, true), (sm.States, Ready("Repair0"), Ready("Repair1"))); // no tutorial again
        float hp = plane.CurrentHp;
        Run("wait 6"); // each bar drains 25 a second; at -100 the fault worsens
        Assert.NotNull(Find("LongBar0"));
        Assert.NotNull(Find("LongBar1"));
        Assert.True(plane.CurrentHp <= hp - 100f); // the two upgrades' damage
    }

    [Fact]
    public void PauseShowsTheStageAndItsEnemiesThenResumesOrExitsToTheMenus()
    {
        Battle();
        Run("click Pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new[] { "Stage 1", "Goblin warriors and archers block the way." }, new[] { Text("StageName"), Text("StageDesc") });
        Assert.Equal(new[] { "Head101", "Head102" }, Heads());
        Run("click EnemyHead(Clone)");
        // Text gives null because StageName is no longer active behind the enemy info.
        Assert.Equal(("Goblin Warrior", null), (Text("EnemyName"), Text("StageName")));
        Run("click InfoClose", "click Resume");
        float x = sm.CameraController.transform.position.x;
        Run("wait 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(sm.CameraController.transform.position.x > x);
        Run("click Pause"); // again: the heads are made once
        Assert.Equal(new[] { "Head101", "Head102" }, Heads());
        Run("click Exit", "wait 2");
        // Leaving from pause must restore the time scale.
        Assert.Equal(("MainScene", 1f), (Engine.ActiveScene, Time.timeScale));
    }

    /// <summary>
    /// Counts every active head, duplicates too, so a second build would show four.
    /// </summary>
    static string[] Heads() { return Engine.Objects.Where(o => o.name == "EnemyHead(Clone)").Select(o => o.GetComponent<Image>().sprite.name).ToArray(); }

    [Fact]
    public void ClearingTheLastBlockFliesThePlaneOutSavesTheWinAndReturnsToTheMenus()
    {
        Battle();
        Run("key A 3", "key W 1"); // behind and above the fights, out of the archers' reach
        // At most 20 holds of 5 s, so 100 s of bombing.
        for (int i = 0; i < 20 && sm.States == StageManager.StageManagerStates.Play; i++) Run("hold Shoot 5"); // bombs all the way
        Assert.Equal((StageManager.StageManagerStates.Finish, Plane.PlaneStates.GoOut), (sm.States, plane.states)); // flying out
        int gold = sm.GoldValue, alive = sm.ActorGroupManager.GetActorList().Count;
        // Six soldiers started the stage.
        Assert.Equal(new[] { "Victory", gold.ToString(), sm.KillEnemyCount + " / " + sm.AllEnemyCount, alive + " / 6" },
            new[] { Text("Result"), Text("EndGold"), Text("Kills"), Text("Survivors") });
        // StageLv goes from 0 to 1.
        Assert.Equal((1000 + gold, 1), (PlayerData.Account.Gold, PlayerData.Account.StageLv)); // stage 2 open
        Assert.Contains("\"StageLv\":1", PlayerPrefs.GetString("AccountInfo"));
        Assert.Equal(alive, new[] { PlayerData.Battle.Group1, PlayerData.Battle.Group2, PlayerData.Battle.Group3 }.Sum(g => g.Values.Sum())); // the survivors
        Run("click Continue", "wait 1");
        // The counter starts from the old 1000.
        Assert.Equal(("MainScene", "1000"), (Engine.ActiveScene, Text("Gold"))); // then the gold counts up
        Run("wait 3");
        Assert.Equal((1000 + gold).ToString(), Text("Gold"));
    }

    [Fact]
    public void RunningOutOfOilCrashesThePlaneAndTheLossIsSaved()
    {
        Battle();
        // 1.5 oil runs out within the 2 s wait.
        SetOil(1.5f);
        Run("wait 2");
        // Full HP shows the crash came from the empty tank.
        Assert.Equal((Plane.PlaneStates.Dead, true), (plane.states, plane.Oil <= 0f && plane.CurrentHp == plane.Hp)); // out of oil, not shot down
        float shot = plane.LastShootBulletTime;
        Run("hold Shoot 1"); // crashed: no more shots
        Assert.Equal(shot, plane.LastShootBulletTime);
        Until(() => sm.States == StageManager.StageManagerStates.Over); // hit the ground, exploded
        Assert.Equal(("Defeat", sm.GoldValue.ToString()), (Text("Result"), Text("EndGold")));
        // Gold is kept even on a loss, and StageLv stays 0.
        Assert.Equal((1000 + sm.GoldValue, 0), (PlayerData.Account.Gold, PlayerData.Account.StageLv));
        Run("click Continue", "wait 1");
        Assert.Equal("MainScene", Engine.ActiveScene);
    }
}
