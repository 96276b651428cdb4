/*
 * Saved reward counters and Int64 values for gold and actor rewards.
 */
using System;

namespace PlayerDataClass
{
    public class RewardInfo : ISaveable
    {
        public Int64 GoldTime;
        public int GoldRewardNum;
        public Int64 ActorTime;
        public int ActorRewardNum;
        public int ActorType;
    }
}
