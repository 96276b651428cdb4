/*
 * Saved training state, mapping each effect key to its level.
 */
using System.Collections.Generic;

namespace PlayerDataClass
{
    public class TrainingInfo : ISaveable
    {
        //key : Cfg_Effect
        public Dictionary<int, int> EffectLevels = new Dictionary<int, int>();
    }
}
