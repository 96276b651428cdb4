// Prefabs/Hero*: the player's troops, one prefab per 角色 资源路径 (ActorGroup.CreateActor keeps the prefab's 角色 id and side);
// and the enemies: the same classes with the enemy ids and Side.Evil, built into the groups SpawnGroup instantiates.
using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;

namespace Host
{
    public static partial class Prefabs
    {
        // The troops a player can field: 101xx, the enemy's id plus 10000 (CharacterRewardBtn.GetActorID). The gunner (Hero4) has no class.
        static readonly Dictionary<int, Func<int, Side, GameObject>> Troops = new Dictionary<int, Func<int, Side, GameObject>>
        {
            { 101, Warrior }, { 102, Archer }, { 103, Knight }, { 111, OrgeWarrior }, { 112, OrgeWizard },
            { 121, TrollWarrior }, { 122, TrollJavelin }, { 123, TrollWizard },
        };

        // The units the 对象组生成 descriptions name (哨塔 watchtower, 平台 platform, 木桩 stake, 拒马 barricade, 笼子 cage, 草丛 bush).
        static readonly Dictionary<string, Func<GameObject>> Units = new Dictionary<string, Func<GameObject>>
        {
            { "哥布林战士", () => Warrior(101, Side.Evil) },
            { "哥布林射手", () => Archer(102, Side.Evil) },
            { "哥布林骑兵", () => Knight(103, Side.Evil) },
            { "食人魔战士", () => OrgeWarrior(111, Side.Evil) },
            { "食人魔巫师", () => OrgeWizard(112, Side.Evil) },
            { "巨魔狂战士", () => TrollWarrior(121, Side.Evil) },
            { "巨魔猎手", () => TrollJavelin(122, Side.Evil) },
            { "巨魔巫师", () => TrollWizard(123, Side.Evil) },
            { "哥布林气球", () => Carrier<EnemyBalloon>(105, 6f, 16f, 0f, 2, 20f) },
            { "哥布林哨塔", () => Carrier<EnemyWatchtower>(202, 6f, 20f, 20f, 2, 0f) },
            { "哥布林平台", () => Carrier<EnemyWatchtower>(203, 8f, 12f, 12f, 3, 0f) },
            { "哥布林木桩", () => Actor<EnemyStake>(204, Side.Evil, 4f, 6f).gameObject },
            { "哥布林拒马", () => Actor<EnemyRack>(205, Side.Evil, 4f, 6f).gameObject },
            { "哥布林战士笼子", () => Hideout<EnemyCage>(210, Warrior(10101, Side.Player)) },
            { "哥布林射手笼子", () => Hideout<EnemyCage>(210, Archer(10102, Side.Player)) },
            { "哥布林战士草丛", () => Hideout<EnemyGrass>(206, Warrior(101, Side.Evil)) },
            { "哥布林射手草丛", () => Hideout<EnemyGrass>(206, Archer(102, Side.Evil)) },
            { "呆头鸟左飞", () => Bird(false) },
            { "呆头鸟右飞", () => Bird(true) },
        };

        static void RegisterActors()
        {
            foreach (var troop in Troops)
                Engine.RegisterPrefab(ConfigTables.角色.Items[troop.Key + 10000].资源路径, () => troop.Value(troop.Key + 10000, Side.Player));
        }

        // What every actor shares: its class with the 角色 id and side, the tag SpawnGroup sorts by, a CharacterController whose foot
        // is the transform (the actors' boxes start there), the skeleton named after the class's fields, the body and buff points,
        // and the blood bar over the head (our soldiers show it).
        static T Actor<T>(int id, Side side, float radius, float height, params string[] layout) where T : Actor
        {
            GameObject go = Build.Go(typeof(T).Name);
            go.tag = side == Side.Evil ? "Evil" : side == Side.Neutral ? "Neutral" : "Player";
            T actor = Build.Add<T>(go);
            CharacterController controller = Build.Add<CharacterController>(go);
            controller.radius = radius;
            controller.height = height;
            controller.center = new Vector3(0f, height / 2f, 0f);
            Build.Add<SkeletonAnimation>(go).skeletonDataAsset = Build.Spine(actor, layout);
            Build.Add<MeshRenderer>(go);
            GameObject blood = Build.Go("ActorBlood", go.transform, 0f, height + 2f);
            ActorBlood bar = Build.Set(Build.Add<ActorBlood>(blood), "m_ActorGroupIndexLable", Build.Add<TextMesh>(Build.Go("GroupIndex", blood.transform)),
                "m_BloodImg", Build.Add<SpriteRenderer>(blood), "m_BloodSprites", new List<Sprite> { Build.Sprite("Green"), Build.Sprite("Yellow"), Build.Sprite("Red") });
            return Build.Set(actor, "m_ConfigID", id, "m_Side", side, "m_ActorBlood", bar,
                "m_BodyTransform", Point(actor, "Body", 0f, height / 2f), "m_BuffTransform", Point(actor, "Buff", 0f, height));
        }

        static Transform Point(Component owner, string name, float x, float y) { return Build.Go(name, owner.transform, x, y).transform; }

        static GameObject Warrior(int id, Side side)
        {
            Warrior w = Actor<Warrior>(id, side, 3f, 8f, "m_Attack 0.8 m_AttackEvent@0.4 m_AttackOverEvent@0.8", "m_Stand 0.6 m_StandOverEvent@0.6", "m_PickUp 0.5");
            return Build.Set(w, "m_ShieldTransform", Point(w, "Shield", 1f, 4f), "m_UpPoint", Point(w, "ShieldTop", 1f, 7f), "m_DownPoint", Point(w, "ShieldBottom", 1f, 2f),
                "m_HitPoint", Point(w, "HitPoint", 4f, 4f), "m_AtkHitClip", Build.Clip("AxeHit"), "m_DeadClip", Build.Clip("GoblinDead")).gameObject;
        }

        static GameObject Archer(int id, Side side)
        {
            Archer a = Actor<Archer>(id, side, 3f, 8f, "m_Aim 0.5", "m_Shoot 0.5 m_LaunchOverEvent@0.2", "m_Stand 0.6", "m_PickUp 0.5");
            a.GetComponent<SkeletonAnimation>().skeletonDataAsset.AddBone("ShootTarget");
            return Build.Set(a, "m_ShootTarget", "ShootTarget", "m_ShootStartTrsf", Point(a, "ShootStart", 2f, 6f), "m_Accuracy", 100f,
                "m_AtkHitClip", Build.Clip("Bow"), "m_DeadClip", Build.Clip("GoblinDead")).gameObject;
        }

        // The knight's smoke trail: a particle system at child 0 of m_SmokeParticle.
        static GameObject Knight(int id, Side side)
        {
            Knight k = Actor<Knight>(id, side, 5f, 10f, "m_Ready 0.5", "m_Hit 0.5");
            GameObject smoke = Build.Go("Smoke", k.transform, -5f, 1f);
            Particles(smoke.transform, "SmokeParticle", true);
            return Build.Set(k, "m_SmokeParticle", smoke, "m_AtkHitClip", Build.Clip("Trample"), "m_DeadClip", Build.Clip("GoblinDead")).gameObject;
        }

        static GameObject OrgeWarrior(int id, Side side)
        {
            OrgeWarrior o = Actor<OrgeWarrior>(id, side, 6f, 14f, "m_Attack 1 m_AttackEvent@0.5", "m_BaseballAttackShoot 1 m_BaseballEvent@0.5");
            return Build.Set(o, "m_ShootStartTrsf", Point(o, "ShootStart", 4f, 8f), "m_AtkHitClip", Build.Clip("Club")).gameObject;
        }

        static GameObject OrgeWizard(int id, Side side)
        {
            OrgeWizard o = Actor<OrgeWizard>(id, side, 6f, 14f, "m_Attack 1 m_AttackEvent@0.5", "m_Chant 1", "m_Release 1 m_SkillEvent@0.5");
            return Build.Set(o, "m_AtkHitClip", Build.Clip("Stomp")).gameObject;
        }

        static GameObject TrollWarrior(int id, Side side)
        {
            TrollWarrior t = Actor<TrollWarrior>(id, side, 4f, 11f, "m_AttackLeft 0.8 m_AttackLeftEvent@0.4", "m_AttackRight 0.8 m_AttackRightEvent@0.4");
            return Build.Set(t, "m_HitPoint", Point(t, "HitPoint", 5f, 5f), "m_AtkHitClip", Build.Clip("AxeHit"), "m_DeadClip", Build.Clip("TrollDead")).gameObject;
        }

        static GameObject TrollJavelin(int id, Side side)
        {
            TrollJavelin t = Actor<TrollJavelin>(id, side, 4f, 11f, "m_Throw 0.6 m_AttackEvent@0.3", "m_Take 0.5");
            return Build.Set(t, "m_ShootStartTrsf", Point(t, "ShootStart", 2f, 9f), "m_Accuracy", 100f).gameObject;
        }

        // The skill's three bolts leave from three points, 0.3 s apart, while m_Release plays.
        static GameObject TrollWizard(int id, Side side)
        {
            TrollWizard t = Actor<TrollWizard>(id, side, 4f, 11f, "m_Attack 1 m_AttackEvent@0.5", "m_Chant 1", "m_Release 1.5 m_SkillEvent@0.3");
            return Build.Set(t, "m_ShootPoints", Enumerable.Range(0, 3).Select(i => Point(t, "ShootPoint" + i, 2f, 8f + 2f * i)).ToList(),
                "m_AtkHitClip", Build.Clip("Staff"), "m_SkillClip", Build.Clip("Bolt")).gameObject;
        }

        // A balloon or a tower with goblin archers on it (m_ActorParent at `deck`): they stand on it, shoot from it and fall when it dies.
        // `altitude` is where a group puts it above its spawner (the balloon flies).
        static GameObject Carrier<T>(int id, float radius, float height, float deck, int archers, float altitude) where T : Actor
        {
            T carrier = Actor<T>(id, Side.Evil, radius, height);
            carrier.transform.position = new Vector3(0f, altitude, 0f);
            Transform parent = Point(carrier, "Archers", 0f, deck);
            List<Actor> riders = new List<Actor>();
            for (int i = 0; i < archers; i++)
            {
                Archer rider = Archer(102, Side.Evil).GetComponent<Archer>();
                rider.transform.SetParent(parent, false);
                rider.transform.localPosition = new Vector3((i - (archers - 1) / 2f) * 3f, 0f, 0f);
                riders.Add(Build.Set(rider, "m_IsMove", false, "m_ParentTransform", parent, "m_LimitX", radius * 2f));
            }
            return Build.Set(carrier, "m_ActorParent", parent, "m_Children", riders).gameObject;
        }

        // A cage (prisoners of ours, freed when it breaks) or a bush (an enemy ambush that jumps out): the soldier waits inside, inactive.
        static GameObject Hideout<T>(int id, GameObject hidden) where T : Actor
        {
            T hideout = Actor<T>(id, Side.Neutral, 5f, 8f);
            Transform parent = Point(hideout, "Inside", 0f, 0f);
            hidden.transform.SetParent(parent, false);
            Actor actor = hidden.GetComponent<Actor>();
            Build.Set(actor, "m_IsAction", false);
            return Build.Set(hideout, "m_ActorParent", parent, "m_Children", new List<Actor> { actor }).gameObject;
        }

        // 呆头鸟: flies straight the way its skeleton faces (left unless flipped), at the height the plane flies in at; one flying right
        // starts on the screen, since a neutral left of it is cleared away.
        static GameObject Bird(bool right)
        {
            EnemyBird bird = Actor<EnemyBird>(201, Side.Neutral, 3f, 4f, "m_GotHit 0.5");
            bird.GetComponent<SkeletonAnimation>().initialFlipX = right;
            bird.transform.position = new Vector3(right ? -250f : 0f, 4f, 0f);
            return Build.Set(bird, "m_DeadClip", Build.Clip("BirdDead")).gameObject;
        }
    }
}
