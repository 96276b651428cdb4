using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Spine;
using UnityEngine;
using Xunit;
using static HostFixture;
using Object = UnityEngine.Object;

// Stage 1 picked in the stage list, as the soldiers' and the enemies' tests play it.
static class Battlefield
{
    // Home, the stage list, stage 1; the barracks' knights join group 3 before the battle reads the troops; the plane flies in
    // and, under its invincibility skill held longer, lets the fight below go on whatever hits it.
    public static StageManager Start(int knights = 2)
    {
        Launch();
        Run("click Battle", "wait 2", "click Stage(Clone)");
        PlayerData.Battle.Group3[10103] = knights;
        Run("wait 6");
        StageManager sm = Object.FindObjectOfType<StageManager>();
        sm.Plane.GetBuff(Buff.CreateBuff(BuffTypes.Invincible, HandleRepetitionPatterns.Refresh, 100f));
        return sm;
    }

    // Spawns an enemy group `dx` ahead of the camera as Block.GenerateStatus does; returns its enemies and neutrals.
    public static List<AttackableObject> Place(StageManager sm, string group, float dx)
    {
        GameObject go = Object.Instantiate(Resources.Load<GameObject>("Prefabs/EnemyGroup/EnemyGroup" + group),
            new Vector3(sm.CameraController.transform.position.x + dx, 6f, 0f), Quaternion.identity);
        List<Actor> enemies = new List<Actor>();
        List<Bonus> bonuses = new List<Bonus>();
        List<AttackableObject> neutrals = new List<AttackableObject>();
        go.GetComponent<SpawnGroup>().Initialize(ref enemies, ref bonuses, ref neutrals, sm);
        // The stage's lists are extended below with what the group filled in, so the battle counts
        // these as its enemies and neutrals.
        Object.Destroy(go);
        sm.Enemies.AddRange(enemies);
        sm.Neutrals.AddRange(neutrals);
        return enemies.Concat(neutrals).ToList();
    }

    // The state an actor's machine is in, e.g. "Knight:Charge".
    public static string State(AttackableObject a)
    {
        // GetField with these flags finds only fields declared on the runtime type itself, so each
        // soldier class must declare its own currStatus; otherwise this throws a
        // NullReferenceException.
        object state = a.GetType().GetField("currStatus", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(a);
        // Every "Status" in the state's class name is removed, so a state class named ChargeStatus
        // on a Knight reads "Knight:Charge".
        return a.GetType().Name + ":" + state.GetType().Name.Replace("Status", "");
    }
}

public class SoldierTests : IDisposable
{
    public void Dispose()
    {
        // A further second of play lets errors raised just after the test's last step reach
        // Engine.Exceptions too.
        Run("wait 1");
        Assert.Empty(Engine.Exceptions);
    }

    // Warriors, archers and knights march with the formation, fight what they meet, fall back to their slots, pick up the two
    // items on their way and the plane's two airdrops, and die.
    [Fact]
    public void SoldiersMarchFightPickUpAndDie()
    {
        StageManager sm = Battlefield.Start();
        List<Actor> troops = sm.ActorGroupManager.GetActorList().Cast<Actor>().ToList();
        sm.Plane.GenerateAirdrop(12); // as the airdrop slots do: +force, then +agility, to the picker's group
        sm.Plane.GenerateAirdrop(13);
        HashSet<string> seen = new HashSet<string>();
        HashSet<Bonus> thrown = new HashSet<Bonus>();
        // 150 samples of 0.2 s give 30 s of battle.
        for (int i = 0; i < 150; i++)
        {
            Run("wait 0.2");
            foreach (Actor a in troops)
            {
                seen.Add(Battlefield.State(a));
                // Force above the table's base shows the +force pickup reached the soldier.
                if (a.ForceValue > ConfigTables.角色.Items[a.ConfigID].力量) seen.Add("stronger");
                if (a.GetActionTimeScale() > 1f) seen.Add("quicker");
            }
            // A set, so a bonus seen throwing across several samples counts once.
            thrown.UnionWith(sm.Bonuses.Where(b => b.States == Bonus.BonusStates.Throwing));
        }
        Assert.Subset(seen, new HashSet<string> { "Warrior:Walk", "Warrior:Run", "Warrior:Attack", "Warrior:GoBack", "Warrior:PickUp",
            "Archer:Walk", "Archer:Aim", "Archer:Shoot", "Archer:GoBack", "Knight:Walk", "Knight:Charge", "Knight:GoBack", "stronger", "quicker" });
        // No airdrops left means both drops were picked up.
        Assert.True(thrown.Count >= 2 && sm.KillEnemyCount >= 3 && sm.Airdrops.Count == 0);
        Assert.All(troops.Where(a => !a.dead), a => Assert.InRange(a.transform.position.x, sm.CameraController.transform.position.x - 150f, sm.CameraController.transform.position.x + 96f));

        Actor[] fallen = { troops.OfType<Warrior>().First(), troops.OfType<Archer>().First(), troops.OfType<Knight>().First() };
        foreach (Actor a in fallen) a.ApplyDamage(5000, null, 60f);
        Run("wait 3");
        // Dead soldiers no longer appear in the actor list.
        int alive = sm.ActorGroupManager.GetActorList().Count;
        Assert.Equal(troops.Count - 3, alive);
        Assert.All(fallen, a => Assert.Equal(a.GetType().Name + ":Dead", Battlefield.State(a)));
    }

    // A dead soldier stays dead on further hits (the knight's Dead enters once: its fall is not restarted);
    // the knight's GoBack, entered with no param, ends at its formation's x.
    [Fact]
    public void KnightsDieOnceAndGoBackToTheirSlots()
    {
        StageManager sm = Battlefield.Start();
        Knight[] knights = sm.ActorGroupManager.GetActorList().OfType<Knight>().ToArray();
        knights[1].ApplyDamage(5000, null, 60f);
        // The death track is taken right after the first kill; the same reference afterwards shows
        // the later hits did not restart the fall.
        TrackEntry fall = knights[1].SkeletonAnimation.AnimationState.GetCurrent(0);
        Run("wait 0.5");
        knights[1].ApplyDamage(5000, null, 60f);
        knights[1].ExplodeDamage(5000, 60f, knights[1].transform.position);
        Assert.Same(fall, knights[1].SkeletonAnimation.AnimationState.GetCurrent(0));
        Assert.Equal(knights[1].m_Dead, fall.Animation.Name);
        Assert.Single(sm.ActorGroupManager.GetDeadActorList());

        Knight k = knights[0];
        int returns = 0;
        // Frames are stepped one at a time so the position is read on the very frame GoBack ends;
        // the 60-second cap stops the loop if the knight never returns.
        for (string last = "", now; returns < 3 && Time.time < 60f; last = now)
        {
            Engine.Step();
            now = Battlefield.State(k);
            // Only a change out of GoBack counts as a return.
            if (last != "Knight:GoBack" || now == last) continue;
            returns++;
            Assert.InRange(k.transform.position.x, k.ActorGroup.GetLeftLimitX() - 1.5f, k.ActorGroup.GetGroupStartX() + 1.5f);
        }
        Assert.Equal(3, returns);
    }

    // A soldier the player trained enters battle with the trained figures: the menus save the 特效 table's 6-digit ids, which
    // reach the soldiers' SetAttribute cases as the 4-digit ids of the same rows.
    [Fact]
    public void TrainedSoldiersEnterBattleWithTheirTrainedFigures()
    {
        Launch();
        Run("click Training", "wait 1", "click Train1", "click Hero0", "wait 1", "click HeroTrain0", "click HeroBack", "wait 1", "click Back",
            "wait 1", "click Battle", "wait 2", "click Stage(Clone)", "wait 6");
        Warrior w = Object.FindObjectOfType<StageManager>().ActorGroupManager.GetActorList().OfType<Warrior>().First();
        // The training adds 1.2 to the table's base hit points; the comparison is to 3 decimal
        // places.
        Assert.Equal(ConfigTables.角色.Items[10101].生命值 + 1.2f, w.Hp, 3);
        Assert.Equal(0.055f, (float)typeof(Warrior).GetField("mParryTriggerRate", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(w), 3);
    }

    // Our troll hunter, with an enemy closer than its shortest throw (0.3 of its attack radius), aims that short throw ahead of
    // itself: its spears come down in front of it, at most that far off.
    [Fact]
    public void TheTrollHunterThrowsShortAheadAtACloseEnemy()
    {
        Launch();
        Run("click Battle", "wait 2", "click Stage(Clone)");
        PlayerData.Battle.Group3[10122] = 1;
        Run("wait 6");
        StageManager sm = Object.FindObjectOfType<StageManager>();
        TrollJavelin troll = sm.ActorGroupManager.GetActorList().OfType<TrollJavelin>().Single();
        AttackableObject ogre = Battlefield.Place(sm, "1-11-1", 60f)[0];
        // Up to 300 frames for the troll to start its run-up.
        for (int i = 0; i < 300 && Battlefield.State(troll) != "TrollJavelin:RunUp"; i++) Engine.Step();
        for (int i = 0; i < 60 && Battlefield.State(troll) != "TrollJavelin:Take"; i++)
        {
            // Kept 20 units ahead every frame, so the enemy is inside the short throw when the
            // throw is taken.
            ogre.transform.position = troll.transform.position + new Vector3(20f, 0f, 0f); // it comes close during the run-up
            Engine.Step();
        }
        float x = troll.transform.position.x;
        Run("wait 1");
        GameObject spear = Engine.Objects.Single(o => o.name == "Spear(Clone)");
        // The spear must land at or ahead of the throw point, no farther than 0.3 of the attack
        // radius plus a 2-unit margin.
        Assert.InRange(spear.transform.position.x, x, x + troll.AtkRadius * 0.3f + 2f);
    }

    // An arrow is tested against the other side: ours flies past our archer into theirs, and theirs the other way.
    [Fact]
    public void ArrowsHitOnlyTheOtherSide()
    {
        StageManager sm = Battlefield.Start();
        Archer ours = sm.ActorGroupManager.GetActorList().OfType<Archer>().Last(), theirs = (Archer)Battlefield.Place(sm, "1-10-2", 60f)[0];
        Run("wait 0.5");
        float x = sm.CameraController.transform.position.x;
        ours.transform.position = new Vector3(x, 0f, 0f);
        theirs.transform.position = new Vector3(x + 10f, 0f, 0f);
        float ourHp = ours.CurrentHp, theirHp = theirs.CurrentHp;
        // Starting 6 units behind our archer and flying +x at 150, the arrow crosses ours before
        // reaching theirs.
        sm.ObjectPool.CreateArrow(30, 1f, new Vector3(x - 6f, 4f, 0f), Vector3.zero, new Vector3(150f, 0f, 0f), sm, ours);
        Engine.Step(5);
        Assert.Equal(ourHp, ours.CurrentHp);
        Assert.True(theirs.CurrentHp < theirHp);
        theirHp = theirs.CurrentHp;
        sm.ObjectPool.CreateArrow(30, -1f, new Vector3(theirs.transform.position.x + 6f, 4f, 0f), Vector3.zero, new Vector3(-150f, 0f, 0f), sm, theirs);
        Engine.Step(5);
        Assert.Equal(theirHp, theirs.CurrentHp);
        Assert.True(ours.CurrentHp < ourHp);
    }
}
