// Prefabs/Plane, Prefabs/Items/* and the fault tutorial.
using System;
using Spine.Unity;
using UnityEngine;
using Object = UnityEngine.Object;
using Weapon = Plane.PlaneWeaponTypes;

namespace Host
{
    public static partial class Prefabs
    {
        /// <summary>
        /// Each path maps to a factory that builds the object when it is loaded; the Items paths
        /// are the ones Members builds from "/ItemGroup-" paths and Tagged loads through Resources.
        /// </summary>
        static void RegisterPlaneAndItems()
        {
            Engine.RegisterPrefab("Prefabs/Plane", BuildPlane);
            // Only the weapon pickups name a weapon and a non-zero cooldown; coins and the barrel
            // use Weapon.None and 0.
            Engine.RegisterPrefab("Prefabs/Items/Gold", () => Item(1, Bonus.BonusType.Gold, Weapon.None, 1f, 0f));
            Engine.RegisterPrefab("Prefabs/Items/Barrel", () => Item(100, Bonus.BonusType.Barrel, Weapon.None, 1000f, 0f));
            Engine.RegisterPrefab("Prefabs/Items/Cannon", () => Item(101, Bonus.BonusType.Weapon, Weapon.Cannon, 6f, 0.5f));
            Engine.RegisterPrefab("Prefabs/Items/Cobblestone", () => Item(102, Bonus.BonusType.Weapon, Weapon.CobblestoneMachineGun, 20f, 0.2f));
            // Crates take ids 11 to 15. Invincible lasts 5 with amount 0, the two group buffs give
            // 10 for 10, and Recure has neither amount nor duration.
            Engine.RegisterPrefab("Prefabs/Items/Airdrop_Invincible", () => Crate(11, BuffTypes.Invincible, BuffTargets.AllSoldiers, 0f, 5f));
            Engine.RegisterPrefab("Prefabs/Items/Airdrop_IncreateForce", () => Crate(12, BuffTypes.IncreaseForce, BuffTargets.GroupSoldiers, 10f, 10f));
            Engine.RegisterPrefab("Prefabs/Items/Airdrop_IncreaseAgility", () => Crate(13, BuffTypes.IncreaseAgility, BuffTargets.GroupSoldiers, 10f, 10f));
            Engine.RegisterPrefab("Prefabs/Items/Airdrop_Recure", () => Crate(14, BuffTypes.Recure, BuffTargets.AllSoldiers, 0f, 0f));
            Engine.RegisterPrefab("Prefabs/Items/Airdrop_Moraleup", () => Crate(15, BuffTypes.MoraleUp, BuffTargets.AllSoldiers, 0f, 10f));
            // The path comes from TutorialSlider's own constant, so the registered path and the
            // one it loads are the same string.
            Engine.RegisterPrefab(TutorialSlider.tutorialFaultPrefabPath, FaultTutorial);
        }

        // A one-shot effect (a particle system that ends), or a looping one.
        internal static ParticleSystem Particles(Transform parent, string name, bool loop = false)
        {
            // Every system gets a 0.5 duration; only the loop flag tells the one-shot and looping
            // kinds apart.
            return Build.Set(Build.Add<ParticleSystem>(Build.Go(name, parent)), "m_Loop", loop, "m_Duration", 0.5f);
        }

        static Object BuildPlane()
        {
            GameObject go = Build.Go("Plane");
            Plane plane = Build.Add<Plane>(go);
            SkeletonAnimation skeleton = Build.Add<SkeletonAnimation>(Build.Go("Skeleton", go.transform));
            Build.Add<MeshRenderer>(skeleton.gameObject);
            // This order is shared: m_Weapons, m_Bullets and m_ShootPoints are all built from it,
            // so entry i of each belongs to skin i (the cannonball to Cannon, the pellet to
            // Cobblestone, none to PaperPlane and Tyre).
            string[] skins = { "Cannon", "Cobblestone", "PaperPlane", "Tyre" };
            skeleton.skeletonDataAsset = Build.Spine(plane);
            foreach (string skin in skins) skeleton.skeletonDataAsset.AddSkin(skin);
            // Three icon slots, each with a SpriteRenderer; the five sprites Skill16 to Skill20
            // are set separately in m_SkillSprites.
            PlaneSkillIcon[] icons = new PlaneSkillIcon[3];
            for (int i = 0; i < icons.Length; i++)
            {
                icons[i] = Build.Add<PlaneSkillIcon>(Build.Go("SkillIcon" + i, go.transform));
                Build.Add<SpriteRenderer>(icons[i].gameObject);
            }
            SpriteRenderer flag = Build.Add<SpriteRenderer>(Build.Go("SummonFlag", go.transform, 0f, 6f));
            // Each damage effect gets a pair of looping systems named name0 and name1, while its
            // upgrade effect is a single one-shot.
            Func<string, ParticleSystem[]> loops = name => new[] { Particles(go.transform, name + "0", true), Particles(go.transform, name + "1", true) };
            // Build.Set takes field names and values in pairs, so each name must be followed by
            // its value.
            Build.Set(plane, "m_SkeletonAnimation", skeleton, "m_Weapons", skins,
                "m_Bullets", new[] { Bomb("Cannonball", 120f, 12f), Pellet(), null, null },
                "m_ShootPoints", Array.ConvertAll(skins, s => Build.Go(s + "Point", go.transform, 2f, -3f).transform),
                "m_DefaultWeaponCooldown", 1f, "m_DefaultBullet", Bomb("Bomb", 50f, 8f), "m_DefaultWeaponType", Weapon.Cannon,
                "m_Radius", 4, "m_ExplosionRange", 20, "m_ExplosionDamage", 200, "m_ExplosionForce", 50, "m_Explosion", new[] { Particles(go.transform, "Explosion") },
                "m_BounceSpeed", 60f, "m_Gravity", 30f, "m_AngularSpeed", 90f, "m_TopLimit", 45f, "m_FrontLimitRate", 0.8f, "m_BackLimitRate", 0.8f,
                "m_GroundLayer", Scenes.GroundMask, "m_CeilLayer", Scenes.CeilMask, "m_SpriteMask", Build.Go("SpriteMask", go.transform).transform,
                "m_SkillIcons", icons, "m_SkillSprites", Array.ConvertAll(new[] { 16, 17, 18, 19, 20 }, id => Build.Sprite("Skill" + id)), "m_SummonFlag", flag,
                "m_OilLeakParticles", loops("OilLeak"), "m_OilLeakUpgradeParticle", Particles(go.transform, "OilLeakUp"),
                "m_WeaponSmokeParticles", loops("WeaponSmoke"), "m_WeaponSmokeUpgradeParticle", Particles(go.transform, "WeaponSmokeUp"),
                "m_WingSmokeParticles", loops("WingSmoke"), "m_WingSmokeUpgradeParticle", Particles(go.transform, "WingSmokeUp"),
                "m_FireParticles", loops("Fire"), "m_FireUpgradeParticle", Particles(go.transform, "FireUp"),
                "m_BlowUpParticles", loops("BlowUp"), "m_BlowupUpgradeParticle", Particles(go.transform, "BlowUpUp"),
                "m_CannonShoot", Build.Clip("CannonShoot"), "m_CobblestoneShoot", Build.Clip("CobblestoneShoot"), "m_DefaultShoot", Build.Clip("DefaultShoot"),
                "m_Hit", Build.Clip("PlaneHit"), "m_FallClip", Build.Clip("PlaneFall"), "m_CrashClip", Build.Clip("PlaneCrash"),
                "m_FaultClip", Build.Clip("Fault"), "m_FlyClip", Build.Clip("Fly"), "m_BuffClip", Build.Clip("Buff"));
            return go;
        }

        // A falling bomb: area damage where it hits.
        static GameObject Bomb(string name, float damage, float range)
        {
            GameObject go = Build.Go(name);
            Build.Add<SpriteRenderer>(go);
            // All bombs fall at speed 20 with force 30 and weight 10; only name, damage and range
            // differ.
            Build.Set(Build.Add<PlaneBullet>(go), "m_Range", range, "m_Speed", 20f, "m_Damage", damage, "m_Force", 30f, "m_Weight", 10f,
                "m_LayerMask", Scenes.GroundMask, "m_Explosion", Particles(go.transform, "Explosion"), "m_Trail", Build.Add<TrailRenderer>(go),
                "m_FallClip", Build.Clip("BombFall"), "m_ExplodeClip", Build.Clip("BombExplode"));
            return go;
        }

        // A machine-gun pellet: hits one target.
        static GameObject Pellet()
        {
            GameObject go = Build.Go("Pellet");
            Build.Add<SpriteRenderer>(go);
            // The pellet is a Cobblestone component, four times the bomb's speed (80 against 20),
            // with no range field.
            Build.Set(Build.Add<Cobblestone>(go), "m_Speed", 80f, "m_Damage", 30f, "m_Force", 10f, "m_Weight", 2f, "m_LayerMask", Scenes.GroundMask,
                "m_Spark", Particles(go.transform, "Spark"), "m_Trail", Build.Add<TrailRenderer>(go), "m_Hit", Build.Clip("PelletHit"));
            return go;
        }

        // Coins, the oil barrel and the weapon pickups.
        static Object Item(int id, Bonus.BonusType type, Weapon weapon, float amount, float cooldown)
        {
            GameObject go = Build.Go("Item");
            Build.Add<SpriteRenderer>(go);
            // Every item shares speed 150, radius 2, height 3 and the "Absorb" clip; only id,
            // type, weapon, amount and cooldown vary.
            Build.Set(Build.Add<Bonus>(go), "m_BonusType", type, "m_ItemId", id, "m_LayerMask", Scenes.GroundMask, "m_Speed", 150f, "m_Amount", amount,
                "m_Cooldown", cooldown, "m_WeaponType", weapon, "m_Radius", 2f, "m_Height", 3f, "m_AbsorbAudio", Build.Clip("Absorb"));
            return go;
        }

        // An airdrop crate: opens under the plane, falls, lands; a soldier who touches it gives its buff to the targets.
        static Object Crate(int id, BuffTypes buff, BuffTargets targets, float amount, float duration)
        {
            GameObject go = Build.Go("Airdrop");
            Airdrop airdrop = Build.Add<Airdrop>(go);
            SkeletonAnimation skeleton = Build.Add<SkeletonAnimation>(Build.Go("Skeleton", go.transform));
            // The crate's skeleton is on a child, with an open and a land animation of 0.5 s each.
            skeleton.skeletonDataAsset = Build.Spine(airdrop, "m_OpenAnim 0.5", "m_LandAnim 0.5");
            // With the Refresh pattern set for every crate, all five share their drop speed, size
            // and clips.
            Build.Set(airdrop, "m_ItemId", id, "m_SkeletonAnimation", skeleton, "m_DropSpeed", 40f, "m_BuffType", buff, "m_BuffTarget", targets,
                "m_HandleRepetitionPattern", HandleRepetitionPatterns.Refresh, "m_Amount", amount, "m_Duration", duration,
                "m_LayerMask", Scenes.GroundMask, "m_Height", 4f, "m_Radius", 3f, "m_OpenClip", Build.Clip("AirdropOpen"), "m_AbsorbClip", Build.Clip("AirdropAbsorb"));
            return go;
        }

        // Shown over the paused battle at the first fault: two pages, "Next" turns them and then resumes the battle.
        static Object FaultTutorial()
        {
            // The tutorial covers the screen at the size Screen reports when the prefab is built.
            GameObject go = Build.Ui("TutorialFault", null, 0f, 0f, Screen.width, Screen.height);
            // Both pages share the name "TutorialText", so while both are active Commands.Find
            // reaches the second as "TutorialText#2".
            GameObject[] pages =
            {
                Build.Text(go.transform, "TutorialText", "A fault! Tap its repair button until the bar is full.").gameObject,
                Build.Text(go.transform, "TutorialText", "Left alone, a fault gets worse and costs HP.").gameObject,
            };
            // The Next button sits at (500, -300) and gets no callbacks here.
            return Build.Set(Build.Add<TutorialSlider>(go), "m_Pages", pages, "m_NextBtn", Build.Button(go.transform, "Next", null, null, null, 500f, -300f)).gameObject;
        }
    }
}
