/*
 * Saved battle setup: plane and rope ids, goblin numbers, and three unit groups plus a reserve,
 * each mapping a unit config id to a unit count.
 */
using System.Collections.Generic;

namespace PlayerDataClass
{
    public class BattleInfo : ISaveable
    {
        public int PlaneId;
        public int RopeId;
        public int GoblinCount;
        public int GoblinGroupCapacity;
        public Dictionary<int, int> Group1 = new Dictionary<int, int>();
        public Dictionary<int, int> Group2 = new Dictionary<int, int>();
        public Dictionary<int, int> Group3 = new Dictionary<int, int>();
        public Dictionary<int, int> ReserveUnits = new Dictionary<int, int>();
    }
}
