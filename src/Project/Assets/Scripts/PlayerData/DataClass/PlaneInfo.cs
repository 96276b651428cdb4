/*
 * Saved plane records keyed by plane id; each new plane starts with no mods and two zero loadout
 * slots.
 */
using System.Collections.Generic;

namespace PlayerDataClass
{
    public class PlaneInfo : ISaveable
    {
        //id: Cfg_Planes
        public Dictionary<int, Plane> Items = new Dictionary<int, Plane>();
    }
    public class Plane
    {
        public int Id;
        public List<int> Mods;
        public List<int> Loadout;
        public Plane(int id)
		{
            Id = id;
            Mods = new List<int>();
            Loadout = new List<int>() { 0, 0 };
		}
    }
    
}
