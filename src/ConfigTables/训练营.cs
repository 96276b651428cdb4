/*
 * Holds a fixed table of 17 训练营Data rows keyed by row id. Each row's second value is a code listed
 * in the first string of a 基础训练 row.
 */
namespace ConfigTables
{
	public static class 训练营
	{
		public static System.Collections.Generic.Dictionary<int, ConfigData.训练营Data> Items;

		static 训练营()
		{
			Items = new System.Collections.Generic.Dictionary<int, ConfigData.训练营Data>();
			// Rows sharing a second value, such as 10101 in rows 1 to 3, form one group under that
			// code.
			Items.Add(1, new ConfigData.训练营Data(1, 10101, 101016, "101014", 2.0f));
			Items.Add(2, new ConfigData.训练营Data(2, 10101, 101017, "101014", 2.0f));
			// In groups 10101 to 10103, rows whose code list holds two codes carry 3.0, while
			// single-code rows carry 2.0.
			Items.Add(3, new ConfigData.训练营Data(3, 10101, 101018, "101013;101015", 3.0f));
			Items.Add(4, new ConfigData.训练营Data(4, 10102, 101026, "101025", 2.0f));
			Items.Add(5, new ConfigData.训练营Data(5, 10102, 101028, "101025", 2.0f));
			Items.Add(6, new ConfigData.训练营Data(6, 10102, 101027, "101023;101024", 3.0f));
			Items.Add(7, new ConfigData.训练营Data(7, 10103, 101036, "101033", 2.0f));
			Items.Add(8, new ConfigData.训练营Data(8, 10103, 101037, "101033", 2.0f));
			Items.Add(9, new ConfigData.训练营Data(9, 10103, 101038, "101034;101035", 3.0f));
			Items.Add(10, new ConfigData.训练营Data(10, 10111, 101116, "101113", 3.0f));
			Items.Add(11, new ConfigData.训练营Data(11, 10111, 101117, "101113", 3.0f));
			Items.Add(12, new ConfigData.训练营Data(12, 10112, 101126, "101124", 3.0f));
			Items.Add(13, new ConfigData.训练营Data(13, 10112, 101127, "101124", 3.0f));
			Items.Add(14, new ConfigData.训练营Data(14, 10121, 101216, "101215", 3.0f));
			Items.Add(15, new ConfigData.训练营Data(15, 10121, 101217, "101215", 3.0f));
			Items.Add(16, new ConfigData.训练营Data(16, 10122, 101226, "101225", 3.0f));
			Items.Add(17, new ConfigData.训练营Data(17, 10122, 101227, "101225", 3.0f));
		}
	}
}
