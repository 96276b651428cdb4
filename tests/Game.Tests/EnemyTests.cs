using System;
using System.Collections.Generic;
using System.Linq;
using Spine;
using UnityEngine;
using Xunit;
using static HostFixture;

public class EnemyTests : IDisposable
{
    /// <summary>
    /// Any exception the engine caught during the test fails it here.
    /// </summary>
    public void Dispose()
    {
        Run("wait 1");
        Assert.Empty(Engine.Exceptions);
    }

    // Each kind the stages spawn, three groups at a time ahead of our troops:
    // ogres and trolls fight, throw and cast; the balloon's and the tower's archers shoot and fall with them; the bird flies into
    // the plane; the bush lets out an ambush; barricades fall; the killed drop coins. First a cage breaks and frees a soldier of ours.
    [Fact]
    public void EachKindDoesItsPartAndTheKilledDropTheirBonus()
    {
        StageManager sm = Battlefield.Start();
        EnemyCage cage = (EnemyCage)Battlefield.Place(sm, "1-22-1", 60f)[0];
        Run("wait 0.5");
        cage.ApplyDamage(10, sm.Plane, 10f); // a pellet breaks it: the soldier inside jumps out and joins us
        cage.ApplyDamage(10, sm.Plane, 10f); // hitting it again frees no one more
        // Exactly one summoned soldier: the second hit freed no one.
        Assert.Single(sm.ActorGroupManager.GetActorList(), a => ((Actor)a).isSummonActor);
        HashSet<string> seen = new HashSet<string>();
        List<AttackableObject> placed = new List<AttackableObject>();
        foreach (string[] groups in new[] { new[] { "1-12-1", "1-11-1", "1-11-2" }, new[] { "1-12-2", "1-12-3", "1-10-5" },
            new[] { "1-20-1", "1-20-3", "1-21-1" }, new[] { "1-20-5", "1-20-6" } })
        {
            // Groups stand at 110, 140 and 170.
            for (int i = 0; i < groups.Length; i++) placed.AddRange(Battlefield.Place(sm, groups[i], 110f + 30f * i));
            // 450 steps per wave, 15 s at 1/30 s a step.
            for (int t = 0; t < 450; t++)
            {
                Engine.Step();
                foreach (AttackableObject a in sm.Enemies.Concat(sm.Neutrals).ToList())
                    seen.Add((a is Archer r && r.ParentTransform != null ? "Rider" : "") + Battlefield.State(a));
                seen.UnionWith(sm.Bonuses.Select(b => "Bonus:" + b.Type));
            }
        }
        // Except leaves what was never seen. That list must be empty.
        Assert.Empty(new HashSet<string> { "OrgeWarrior:Attack", "OrgeWizard:Release", "TrollWarrior:Attack", "TrollJavelin:Throw",
            "TrollWizard:Release", "EnemyBalloon:Dead", "RiderArcher:Shoot", "EnemyWatchtower:Dead", "EnemyBird:Dead",
            "EnemyGrass:Dead", "Warrior:Jump", "EnemyRack:Dead", "EnemyStake:Dead", "Bonus:Gold" }.Except(seen));
        // Every archer ends off its mount.
        Assert.All(placed.OfType<Archer>(), a => Assert.Null(a.ParentTransform));
    }

    // An archer killed on its balloon falls with the balloon when that is shot down, and once on the ground sinks into it as any
    // dead archer does.
    [Fact]
    public void AnArcherKilledOnItsBalloonFallsWithItAndSinks()
    {
        StageManager sm = Battlefield.Start();
        List<AttackableObject> placed = Battlefield.Place(sm, "1-10-5", 60f);
        Run("wait 0.5");
        Archer rider = placed.OfType<Archer>().First();
        // Kills the rider while its balloon still flies.
        rider.ApplyDamage(20000, null, 1f);
        Run("wait 1");
        placed.OfType<EnemyBalloon>().Single().ApplyDamage(200000, null, 60f);
        Run("wait 3");
        Assert.True(rider.transform.position.y < -2f);
    }

    // The ogre wizard's wave runs along the ground into our soldiers (given, as a stage's effects would, 100 more wave HP, so that it
    // goes on after a hit); one it kills leaves the list the wave walks, and the wave goes on over the rest without reading past its end.
    [Fact]
    public void TheOgreWizardsWaveKillsTheSoldiersItRunsInto()
    {
        StageManager sm = Battlefield.Start();
        OrgeWizard wizard = (OrgeWizard)Battlefield.Place(sm, "1-11-2", 60f)[0];
        wizard.Attribute(1126, 10000);
        Run("wait 0.5");
        // Up to 10 s for the wizard to cast.
        for (int i = 0; i < 300 && Battlefield.State(wizard) != "OrgeWizard:Release"; i++) Engine.Step();
        List<Actor> troops = sm.ActorGroupManager.GetActorList().Cast<Actor>().ToList();
        // 1 HP so any hit from the wave kills.
        foreach (Actor a in troops) a.CurrentHp = 1f;
        Run("wait 2");
        Assert.Contains(troops, a => a.dead);
    }

    // The ogre throws its stone once per life, however often it meets a target (given, as stage effects would, 8000 more HP
    // and a home-run rate over 1); a hit that does not kill lands it back in Walk; a lethal one enters Dead once (one kill, one fall).
    [Fact]
    public void TheOgreThrowsOnceGetsUpAndDiesOnce()
    {
        StageManager sm = Battlefield.Start();
        OrgeWarrior ogre = (OrgeWarrior)Battlefield.Place(sm, "1-11-1", 160f)[0];
        ogre.Attribute(1113, 1000);
        ogre.Attribute(1117, 160);
        HashSet<TrackEntry> throws = new HashSet<TrackEntry>();
        // About 5 s for the ogre to meet targets.
        for (int i = 0; i < 150; i++)
        {
            Engine.Step();
            TrackEntry now = ogre.SkeletonAnimation.AnimationState.GetCurrent(0);
            // A new throw would be a new TrackEntry, so one entry means one throw.
            if (now.Animation.Name == ogre.m_BaseballAttackShoot) throws.Add(now);
        }
        Assert.Single(throws);

        ogre.ApplyDamage(100, null, 150f);
        Assert.Equal("OrgeWarrior:GotHit", Battlefield.State(ogre));
        // Up to 2 s for the hit reaction to end.
        for (int i = 0; i < 60 && Battlefield.State(ogre) == "OrgeWarrior:GotHit"; i++) Engine.Step();
        Assert.Equal("OrgeWarrior:Walk", Battlefield.State(ogre));

        int kills = sm.KillEnemyCount;
        ogre.ApplyDamage(20000, null, 150f);
        // The death animation's entry is kept to check that later hits do not restart it.
        TrackEntry fall = ogre.SkeletonAnimation.AnimationState.GetCurrent(0);
        ogre.ApplyDamage(20000, null, 150f);
        // An explosion after death must not count a second kill either.
        ogre.ExplodeDamage(20000, 150f, ogre.transform.position);
        Assert.Equal("OrgeWarrior:Dead", Battlefield.State(ogre));
        Assert.Same(fall, ogre.SkeletonAnimation.AnimationState.GetCurrent(0));
        Assert.Equal(kills + 1, sm.KillEnemyCount);
    }
}
