/*
 * Saved account record: identifier, stage level and two currency balances.
 */
namespace PlayerDataClass
{
    public class AccountInfo : ISaveable
    {
        public string UUID;
        public int StageLv;
        public long Gold;
        public long Diamond;
    }
}
