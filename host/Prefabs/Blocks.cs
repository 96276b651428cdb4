// Prefabs/GroundBlocks/* (every 关卡模块 path), Prefabs/EnemyGroup/* and Prefabs/BonusGroup/* (every 对象组路径 path whose units exist).
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class Prefabs
    {
        const float BlockLength = 200f;

        // The special groups (对象组生成 ids) the blocks take in turn: a bird, an ambush, a stake, a barricade, a cage, then the archers'
        // tower, balloon and platform, and the others; each stage starts one back from the one before (stage 1 at the first), so that
        // every group stands on some stage.
        static readonly int[] Specials = { 1201, 1211, 1205, 1206, 1221, 1203, 1105, 1202, 1212, 1222, 1204 };

        static void RegisterBlocksAndGroups()
        {
            foreach (ConfigData.对象组路径Data row in ConfigTables.对象组路径.Items.Values)
            {
                List<string> units = Members(row.Id);
                if (units != null) Engine.RegisterPrefab(row.对象组路径, () => Group(units));
            }
            foreach (ConfigData.关卡模块Data row in ConfigTables.关卡模块.Items.Values)
                Engine.RegisterPrefab(row.模块路径, () => GroundBlock(row.Id, row.模块路径));
        }

        // A group's units: an item group holds its item (Prefabs/Items/*); an enemy group's are spelled by its 对象组生成 description,
        // "1哥布林战士" a goblin warrior, "2哥布林1战士1射手" a goblin warrior and a goblin archer. Null if one has no class (the gunner).
        static List<string> Members(int groupId)
        {
            string path = ConfigTables.对象组路径.Items[groupId].对象组路径;
            if (path.Contains("/ItemGroup-")) return new List<string> { "Prefabs/Items/" + path.Substring(path.IndexOf('-') + 1) };
            Match[] parts = Regex.Matches(ConfigTables.对象组生成.Items[groupId].备注, @"(\d+)(\D+)").Cast<Match>().ToArray();
            string race = parts.Length > 1 ? parts[0].Groups[2].Value : "";
            List<string> units = parts.Skip(parts.Length > 1 ? 1 : 0)
                .SelectMany(m => Enumerable.Repeat(race + m.Groups[2].Value, int.Parse(m.Groups[1].Value))).ToList();
            return units.All(Units.ContainsKey) ? units : null;
        }

        // SpawnGroup puts each unit on its point: in a row 8 apart, each at its prefab's own offset (a flyer's altitude). Items are tagged
        // "Neutral", as SpawnGroup sorts them (the item prefab itself serves ObjectPool's drops).
        static Object Group(List<string> units)
        {
            GameObject go = Build.Go("SpawnGroup");
            GameObject[] prefabs = units.Select(u => u.StartsWith("Prefabs/") ? Tagged(u) : Units[u]()).ToArray();
            Transform[] points = prefabs.Select((p, i) => Build.Go("Point" + i, go.transform, 8f * i + p.transform.position.x, p.transform.position.y).transform).ToArray();
            return Build.Set(Build.Add<SpawnGroup>(go), "m_Prefabs", prefabs, "m_Points", points).gameObject;
        }

        static GameObject Tagged(string path)
        {
            GameObject item = Object.Instantiate(Resources.Load<GameObject>(path));
            item.tag = "Neutral";
            return item;
        }

        // A block 200 long with its origin in the middle (where a stationary block stops the camera); its ground, on the ground layer,
        // reaches into its neighbours (and behind the start, where the troops land). Its stage is the one whose 配置 lists it (id / 100).
        // A "start" block lays out pickups; an "end" block is the stage's last fight, stationary and final, in two waves; each other block
        // sends one of the stage's 敌人兵种 (newest first) and a special group in turn, and maybe a barrel. Groups spawn beyond the
        // right edge of the screen once the camera is within the cordon.
        static Object GroundBlock(int id, string path)
        {
            GameObject go = Build.Go("GroundBlock");
            BoxCollider ground = Build.Add<BoxCollider>(Build.Go("Ground", go.transform));
            ground.gameObject.layer = Scenes.GroundLayer;
            ground.center = new Vector3(0f, -5f, 0f);
            ground.size = new Vector3(3f * BlockLength, 10f, 40f);
            ConfigData.关卡Data stage;
            if (!ConfigTables.关卡.Items.TryGetValue(id / 100, out stage)) stage = ConfigTables.关卡.Items[0];
            int[] kinds = stage.敌人兵种.Split(';').Select(k => 1000 + int.Parse(k)).Reverse().ToArray();
            int i = id % 100;
            bool final = path.EndsWith("end");
            // 对象组生成 ids: 1 a barrel, 13 a barrel, cannon or cobblestone, 16 a barrel half the time, 2101121 a goblin warrior and archer
            int[][] waves = path.EndsWith("start") ? new[] { new[] { 1, 13 } }
                : final ? new[] { new[] { kinds[0], kinds[1 % kinds.Length] }, new[] { 2101121, kinds[2 % kinds.Length] } }
                : new[] { new[] { kinds[i % kinds.Length], Specials[(i + (Specials.Length - 1) * (id / 100)) % Specials.Length], 16 } };
            List<Spawner> spawners = new List<Spawner>();
            for (int w = 0; w < waves.Length; w++)
                for (int s = 0; s < waves[w].Length; s++)
                {
                    Spawner spawner = Build.Add<Spawner>(Build.Go("Spawner", go.transform, 110f + 30f * s, 6f));
                    spawner.GetComponent<BoxCollider>().size = new Vector3(20f, 4f, 1f);
                    spawners.Add(Build.Set(spawner, "m_GroupId", waves[w][s], "m_WaveIndex", w + 1));
                }
            return Build.Set(Build.Add<Block>(go), "m_Stational", final, "m_Final", final, "m_WaveCounter", 20f, "m_StationalCounter", 20f,
                "m_LeftBorder", BlockLength / 2f, "m_RightBorder", BlockLength / 2f, "m_TotalLength", BlockLength, "m_Cordon", 150f,
                "m_Spawners", spawners.ToArray()).gameObject;
        }
    }
}
