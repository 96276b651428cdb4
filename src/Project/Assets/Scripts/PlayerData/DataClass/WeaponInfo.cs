/*
 * Saved weapon records keyed by id; each new weapon starts with three level entries, all set to 1.
 */
using System.Collections.Generic;

namespace PlayerDataClass
{
    public class WeaponInfo : ISaveable
    {
        public Dictionary<int, Weapon> Items = new Dictionary<int, Weapon>();
    }
    public class Weapon
    {
        public int Id;
        public int[] Level;
        public Weapon(int id)
		{
            Id = id;
            Level = new int[] { 1, 1, 1 };
		}
    }
}
