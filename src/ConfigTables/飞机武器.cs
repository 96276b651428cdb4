/*
 * Holds a fixed lookup table of four aircraft weapon entries keyed by integer id, filled once by
 * the static constructor before the class is first used.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ConfigTables
{
    public static class 飞机武器
    {
        /// <summary>
        /// Each key repeats the first constructor argument of its entry.
        /// </summary>
        public static Dictionary<int , ConfigData.飞机武器Data> Items = new Dictionary<int , ConfigData.飞机武器Data>();
        /// <summary>
        /// Dictionary.Add throws on a repeated key, so every added id must be unique.
        /// </summary>
        static 飞机武器()
        {
		Items.Add(1, new ConfigData.飞机武器Data(1,"Aircraft_weapon_001","Aircraft_weapon_attribute1_001","Aircraft_weapon_attribute2_001","Aircraft_weapon_attribute3_001","Aircraft_weapon_TXT_001"));
		Items.Add(2, new ConfigData.飞机武器Data(2,"Aircraft_weapon_002","Aircraft_weapon_attribute1_002","Aircraft_weapon_attribute2_002","Aircraft_weapon_attribute3_002","Aircraft_weapon_TXT_002"));
		Items.Add(3, new ConfigData.飞机武器Data(3,"Aircraft_weapon_003","Aircraft_weapon_attribute1_003","Aircraft_weapon_attribute2_003","Aircraft_weapon_attribute3_003","Aircraft_weapon_TXT_003"));
		Items.Add(4, new ConfigData.飞机武器Data(4,"Aircraft_weapon_004","Aircraft_weapon_attribute1_004","Aircraft_weapon_attribute2_004","Aircraft_weapon_attribute3_004","Aircraft_weapon_TXT_004"));
        }
    }
}
