/*
 * Holds a fixed lookup table, filled once by the static constructor, mapping each row id to a
 * 基础训练Data row of semicolon-separated code lists.
 */
namespace ConfigTables
{
	public static class 基础训练
	{
		public static System.Collections.Generic.Dictionary<int, ConfigData.基础训练Data> Items;

		static 基础训练()
		{
			Items = new System.Collections.Generic.Dictionary<int, ConfigData.基础训练Data>();
			// The key repeats the first constructor argument, and Add throws on a duplicate key.
			Items.Add(1, new ConfigData.基础训练Data(1, "10101;10102;10103", "101013;101023;101033", "101014;101024;101034", "101015;101025;101035"));
			Items.Add(2, new ConfigData.基础训练Data(2, "10111;10112", "101113;101123", "101114;101124", "101115;101125"));
			Items.Add(3, new ConfigData.基础训练Data(3, "10121;10122", "101213;101223", "101214;101224", "101215;101225"));
		}
	}
}
