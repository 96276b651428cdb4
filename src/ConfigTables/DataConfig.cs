/*
 * Holds fixed lookup tables, each a static class whose public Items dictionary maps an int id to a
 * record built from literal values. Each table is filled by its own static constructor, which the
 * runtime runs once, the first time that class is touched, so every table loads on its own and
 * only when first used. Each record repeats its dictionary key as its first argument. Some records
 * carry strings of semicolon-separated "a,b" pairs, and the first numbers in the drop-group pairs
 * match keys of the item-resource table.
 */
using ConfigData;
using System.Collections.Generic;

namespace ConfigTables
{
  public static class 对象组路径
  {
    /// <summary>
    /// Public and mutable, so code elsewhere can add or remove entries after the static constructor
    /// has filled it; reads should use TryGetValue or ContainsKey, because the indexer throws
    /// KeyNotFoundException for an id with no entry.
    /// </summary>
    public static Dictionary<int, 对象组路径Data> Items = new Dictionary<int, 对象组路径Data>();

    /// <summary>
    /// Uses Dictionary.Add, so a repeated key throws inside the static constructor; the runtime
    /// then wraps it in a TypeInitializationException and every later access to this class fails
    /// the same way.
    /// </summary>
    static 对象组路径()
    {
      // Keys 1000 to 1002 point under BonusGroup; all other keys in this table point under
      // EnemyGroup.
      Items.Add(1000, new 对象组路径Data(1000, "Prefabs/BonusGroup/ItemGroup-Barrel"));
      Items.Add(1001, new 对象组路径Data(1001, "Prefabs/BonusGroup/ItemGroup-Cannon"));
      Items.Add(1002, new 对象组路径Data(1002, "Prefabs/BonusGroup/ItemGroup-Cobblestone"));

      // Four-digit keys echo the digits of their path, e.g. 1203 reads as 1, 20, 3 and maps to
      // EnemyGroup1-20-3; from 2101 on, the path carries one more trailing digit, e.g. 2101 maps
      // to EnemyGroup2-10-12.
      Items.Add(1101, new 对象组路径Data(1101, "Prefabs/EnemyGroup/EnemyGroup1-10-1"));
      Items.Add(1102, new 对象组路径Data(1102, "Prefabs/EnemyGroup/EnemyGroup1-10-2"));
      Items.Add(1103, new 对象组路径Data(1103, "Prefabs/EnemyGroup/EnemyGroup1-10-3"));
      Items.Add(1104, new 对象组路径Data(1104, "Prefabs/EnemyGroup/EnemyGroup1-10-4"));
      Items.Add(1105, new 对象组路径Data(1105, "Prefabs/EnemyGroup/EnemyGroup1-10-5"));

      Items.Add(1111, new 对象组路径Data(1111, "Prefabs/EnemyGroup/EnemyGroup1-11-1"));
      Items.Add(1112, new 对象组路径Data(1112, "Prefabs/EnemyGroup/EnemyGroup1-11-2"));

      Items.Add(1121, new 对象组路径Data(1121, "Prefabs/EnemyGroup/EnemyGroup1-12-1"));
      Items.Add(1122, new 对象组路径Data(1122, "Prefabs/EnemyGroup/EnemyGroup1-12-2"));
      Items.Add(1123, new 对象组路径Data(1123, "Prefabs/EnemyGroup/EnemyGroup1-12-3"));

      Items.Add(1201, new 对象组路径Data(1201, "Prefabs/EnemyGroup/EnemyGroup1-20-1"));
      Items.Add(1202, new 对象组路径Data(1202, "Prefabs/EnemyGroup/EnemyGroup1-20-2"));
      Items.Add(1203, new 对象组路径Data(1203, "Prefabs/EnemyGroup/EnemyGroup1-20-3"));
      Items.Add(1204, new 对象组路径Data(1204, "Prefabs/EnemyGroup/EnemyGroup1-20-4"));
      Items.Add(1205, new 对象组路径Data(1205, "Prefabs/EnemyGroup/EnemyGroup1-20-5"));
      Items.Add(1206, new 对象组路径Data(1206, "Prefabs/EnemyGroup/EnemyGroup1-20-6"));

      Items.Add(1211, new 对象组路径Data(1211, "Prefabs/EnemyGroup/EnemyGroup1-21-1"));
      Items.Add(1212, new 对象组路径Data(1212, "Prefabs/EnemyGroup/EnemyGroup1-21-2"));

      Items.Add(1221, new 对象组路径Data(1221, "Prefabs/EnemyGroup/EnemyGroup1-22-1"));
      Items.Add(1222, new 对象组路径Data(1222, "Prefabs/EnemyGroup/EnemyGroup1-22-2"));

      Items.Add(2101, new 对象组路径Data(2101, "Prefabs/EnemyGroup/EnemyGroup2-10-12"));
      Items.Add(2102, new 对象组路径Data(2102, "Prefabs/EnemyGroup/EnemyGroup2-10-22"));
      Items.Add(2103, new 对象组路径Data(2103, "Prefabs/EnemyGroup/EnemyGroup2-10-32"));
      Items.Add(2105, new 对象组路径Data(2105, "Prefabs/EnemyGroup/EnemyGroup2-10-52"));

      Items.Add(2111, new 对象组路径Data(2111, "Prefabs/EnemyGroup/EnemyGroup2-11-12"));
      Items.Add(2112, new 对象组路径Data(2112, "Prefabs/EnemyGroup/EnemyGroup2-11-22"));

      Items.Add(2122, new 对象组路径Data(2122, "Prefabs/EnemyGroup/EnemyGroup2-12-22"));

      Items.Add(3101, new 对象组路径Data(3101, "Prefabs/EnemyGroup/EnemyGroup3-10-13"));
      Items.Add(3102, new 对象组路径Data(3102, "Prefabs/EnemyGroup/EnemyGroup3-10-23"));
      Items.Add(3103, new 对象组路径Data(3103, "Prefabs/EnemyGroup/EnemyGroup3-10-33"));
      Items.Add(3105, new 对象组路径Data(3105, "Prefabs/EnemyGroup/EnemyGroup3-10-53"));

      Items.Add(3111, new 对象组路径Data(3111, "Prefabs/EnemyGroup/EnemyGroup3-11-13"));
      Items.Add(3112, new 对象组路径Data(3112, "Prefabs/EnemyGroup/EnemyGroup3-11-23"));

      Items.Add(3122, new 对象组路径Data(3122, "Prefabs/EnemyGroup/EnemyGroup3-12-23"));

      Items.Add(4101, new 对象组路径Data(4101, "Prefabs/EnemyGroup/EnemyGroup4-10-14"));
      Items.Add(4102, new 对象组路径Data(4102, "Prefabs/EnemyGroup/EnemyGroup4-10-24"));
      Items.Add(4103, new 对象组路径Data(4103, "Prefabs/EnemyGroup/EnemyGroup4-10-34"));

      Items.Add(4111, new 对象组路径Data(4111, "Prefabs/EnemyGroup/EnemyGroup4-11-14"));
      Items.Add(4112, new 对象组路径Data(4112, "Prefabs/EnemyGroup/EnemyGroup4-11-24"));

      Items.Add(4122, new 对象组路径Data(4122, "Prefabs/EnemyGroup/EnemyGroup4-12-24"));

      Items.Add(5101, new 对象组路径Data(5101, "Prefabs/EnemyGroup/EnemyGroup5-10-15"));
      Items.Add(5102, new 对象组路径Data(5102, "Prefabs/EnemyGroup/EnemyGroup5-10-25"));
      Items.Add(5103, new 对象组路径Data(5103, "Prefabs/EnemyGroup/EnemyGroup5-10-35"));

      Items.Add(5111, new 对象组路径Data(5111, "Prefabs/EnemyGroup/EnemyGroup5-11-15"));
      Items.Add(5112, new 对象组路径Data(5112, "Prefabs/EnemyGroup/EnemyGroup5-11-25"));

      Items.Add(5122, new 对象组路径Data(5122, "Prefabs/EnemyGroup/EnemyGroup5-12-25"));

      // Seven-digit keys follow the same idea with two middle groups, e.g. 3101221 maps to
      // EnemyGroup3-10-12-21. They still fit in an int, whose maximum is 2147483647.
      Items.Add(2101121, new 对象组路径Data(2101121, "Prefabs/EnemyGroup/EnemyGroup2-10-11-21"));
      Items.Add(2101131, new 对象组路径Data(2101131, "Prefabs/EnemyGroup/EnemyGroup2-10-11-31"));

      Items.Add(3101122, new 对象组路径Data(3101122, "Prefabs/EnemyGroup/EnemyGroup3-10-11-22"));
      Items.Add(3101221, new 对象组路径Data(3101221, "Prefabs/EnemyGroup/EnemyGroup3-10-12-21"));
      Items.Add(3101231, new 对象组路径Data(3101231, "Prefabs/EnemyGroup/EnemyGroup3-10-12-31"));

      Items.Add(4101123, new 对象组路径Data(4101123, "Prefabs/EnemyGroup/EnemyGroup4-10-11-23"));
      Items.Add(4101222, new 对象组路径Data(4101222, "Prefabs/EnemyGroup/EnemyGroup4-10-12-22"));
      Items.Add(4101232, new 对象组路径Data(4101232, "Prefabs/EnemyGroup/EnemyGroup4-10-12-32"));
      Items.Add(4101321, new 对象组路径Data(4101321, "Prefabs/EnemyGroup/EnemyGroup4-10-13-21"));

      Items.Add(5101124, new 对象组路径Data(5101124, "Prefabs/EnemyGroup/EnemyGroup5-10-11-24"));
      Items.Add(5101223, new 对象组路径Data(5101223, "Prefabs/EnemyGroup/EnemyGroup5-10-12-23"));
      Items.Add(5101322, new 对象组路径Data(5101322, "Prefabs/EnemyGroup/EnemyGroup5-10-13-22"));
      Items.Add(5101232, new 对象组路径Data(5101232, "Prefabs/EnemyGroup/EnemyGroup5-10-13-32"));
      Items.Add(5101421, new 对象组路径Data(5101421, "Prefabs/EnemyGroup/EnemyGroup5-10-14-21"));
      Items.Add(5102332, new 对象组路径Data(5102332, "Prefabs/EnemyGroup/EnemyGroup5-10-23-32"));
    }
  }

  public static class 飞机
  {
    /// <summary>
    /// Holds a single record, under key 1.
    /// </summary>
    public static Dictionary<int, 飞机Data> Items = new Dictionary<int, 飞机Data>();

    static 飞机()
    {
      // Arguments are positional, so their order must match the record's constructor. Both strings
      // use the "a,b;a,b" pair format, e.g. "16,10;18,10;20,10" splits on ';' into three pairs,
      // each splitting on ',' into two ints.
      Items.Add(1, new 飞机Data(1, "Object_100", 400f, 10f, 3f, 300f, 50f, 6500, 6500, 1, 1, 12, "16,10;18,10;20,10", 2, 1, 12, "11,10;12,10;13,10;14,10;15,10"));
    }
  }
  public static class 道具使用
  {
    /// <summary>
    /// Its keys 11 to 20 are the same ids as the item-resource entries 11 to 20.
    /// </summary>
    public static Dictionary<int, 道具使用Data> Items = new Dictionary<int, 道具使用Data>();

    static 道具使用()
    {
      // All ten records share one path and differ only in id and their text label.
      Items.Add(11, new 道具使用Data(11, "Prefabs/BonusGroup/GoldGroup1", "全面保护"));
      Items.Add(12, new 道具使用Data(12, "Prefabs/BonusGroup/GoldGroup1", "力量祝福"));
      Items.Add(13, new 道具使用Data(13, "Prefabs/BonusGroup/GoldGroup1", "敏捷祝福"));
      Items.Add(14, new 道具使用Data(14, "Prefabs/BonusGroup/GoldGroup1", "生命祝福"));
      Items.Add(15, new 道具使用Data(15, "Prefabs/BonusGroup/GoldGroup1", "士气激发"));
      Items.Add(16, new 道具使用Data(16, "Prefabs/BonusGroup/GoldGroup1", "征召信号"));
      Items.Add(17, new 道具使用Data(17, "Prefabs/BonusGroup/GoldGroup1", "故障处理"));
      Items.Add(18, new 道具使用Data(18, "Prefabs/BonusGroup/GoldGroup1", "飞机护盾"));
      Items.Add(19, new 道具使用Data(19, "Prefabs/BonusGroup/GoldGroup1", "超级武器"));
      Items.Add(20, new 道具使用Data(20, "Prefabs/BonusGroup/GoldGroup1", "超能修复"));
    }
  }
  public static class 道具资源
  {
    /// <summary>
    /// Ids 1 to 10 and 16 to 20 all share the Gold path and differ only in their label; 11 to 15
    /// each have their own path; 100 to 104 form a separate block.
    /// </summary>
    public static Dictionary<int, 道具资源Data> Items = new Dictionary<int, 道具资源Data>();

    static 道具资源()
    {
      Items.Add(1, new 道具资源Data(1, "Prefabs/Items/Gold", "1金币"));
      Items.Add(2, new 道具资源Data(2, "Prefabs/Items/Gold", "2金币"));
      Items.Add(3, new 道具资源Data(3, "Prefabs/Items/Gold", "3金币"));
      Items.Add(4, new 道具资源Data(4, "Prefabs/Items/Gold", "4金币"));
      Items.Add(5, new 道具资源Data(5, "Prefabs/Items/Gold", "5金币"));
      Items.Add(6, new 道具资源Data(6, "Prefabs/Items/Gold", "6金币"));
      Items.Add(7, new 道具资源Data(7, "Prefabs/Items/Gold", "7金币"));
      Items.Add(8, new 道具资源Data(8, "Prefabs/Items/Gold", "8金币"));
      Items.Add(9, new 道具资源Data(9, "Prefabs/Items/Gold", "9金币"));
      Items.Add(10, new 道具资源Data(10, "Prefabs/Items/Gold", "10金币"));
      // Labels here are just numbered in order ("道具1" for id 11 through "道具10" for id 20), so they
      // don't name what each item is.
      Items.Add(11, new 道具资源Data(11, "Prefabs/Items/Airdrop_Invincible", "道具1"));
      Items.Add(12, new 道具资源Data(12, "Prefabs/Items/Airdrop_IncreateForce", "道具2"));
      Items.Add(13, new 道具资源Data(13, "Prefabs/Items/Airdrop_IncreaseAgility", "道具3"));
      Items.Add(14, new 道具资源Data(14, "Prefabs/Items/Airdrop_Recure", "道具4"));
      Items.Add(15, new 道具资源Data(15, "Prefabs/Items/Airdrop_Moraleup", "道具5"));
      Items.Add(16, new 道具资源Data(16, "Prefabs/Items/Gold", "道具6"));
      Items.Add(17, new 道具资源Data(17, "Prefabs/Items/Gold", "道具7"));
      Items.Add(18, new 道具资源Data(18, "Prefabs/Items/Gold", "道具8"));
      Items.Add(19, new 道具资源Data(19, "Prefabs/Items/Gold", "道具9"));
      Items.Add(20, new 道具资源Data(20, "Prefabs/Items/Gold", "道具10"));
      Items.Add(100, new 道具资源Data(100, "Prefabs/Items/Barrel", "油桶"));
      Items.Add(101, new 道具资源Data(101, "Prefabs/Items/Cannon", "大炮"));
      Items.Add(102, new 道具资源Data(102, "Prefabs/Items/Cobblestone", "机枪"));
      Items.Add(103, new 道具资源Data(103, "Prefabs/Items/PaperPlane", "纸飞机"));
      Items.Add(104, new 道具资源Data(104, "Prefabs/Items/Tyre", "轮胎"));
    }
  }
  public static class 掉落组
  {
    /// <summary>
    /// Each record's string lists "a,b" pairs in which the first number is matched against keys of
    /// the item-resource table.
    /// </summary>
    public static Dictionary<int, 掉落组Data> Items = new Dictionary<int, 掉落组Data>();

    static 掉落组()
    {
      // "1,20;2,10;100,2" splits on ';' into three pairs: (1,20), (2,10), (100,2); ids 1, 2 and
      // 100 are all keys in the item-resource table.
      Items.Add(101, new 掉落组Data(101, "1,20;2,10;100,2", "哥布林战士掉落"));
      Items.Add(102, new 掉落组Data(102, "1,20;2,10;100,2", "哥布林射手掉落"));
      Items.Add(103, new 掉落组Data(103, "1,10;2,10;3,10;4,10;5,10;100,2", "哥布林骑士掉落"));
      Items.Add(104, new 掉落组Data(104, "1,10;2,10;3,10;4,10;5,10;100,2", "哥布林炮手掉落"));
      Items.Add(111, new 掉落组Data(111, "7,10;8,10;9,10;10,10", "食人魔战士掉落"));
      Items.Add(112, new 掉落组Data(112, "7,10;8,10;9,10;10,10", "食人魔巫师掉落"));
      Items.Add(121, new 掉落组Data(121, "3,10;4,10;5,10;6,10;7,10;100,2", "巨魔战士掉落"));
      Items.Add(122, new 掉落组Data(122, "3,10;4,10;5,10;6,10;7,10;100,2", "巨魔标枪手掉落"));
      Items.Add(123, new 掉落组Data(123, "3,10;4,10;5,10;6,10;100,2", "巨魔巫师掉落"));
      // These pairs start with id 0, which has no entry in the item-resource table, so a lookup
      // there finds nothing and any code reading these pairs must handle the missing id.
      Items.Add(201, new 掉落组Data(201, "0,25;100,10;101,10;102,10", "哥布林热气球掉落"));
      Items.Add(301, new 掉落组Data(301, "0,25;1,5;2,5;100,5;101,5;102,5", "呆头鸟掉落"));
    }
  }
}
