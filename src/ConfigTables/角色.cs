/*
 * Builds a fixed in-memory lookup table of ConfigData.角色Data records, keyed by integer id. The
 * static constructor fills the dictionary once, and the runtime runs it before the first access to
 * Items. Rows are grouped by key range: 100–123, 201–210, then 10101–10202, which repeat earlier
 * rows with some numbers changed.
 */
using System.Collections.Generic;

namespace ConfigTables
{
	public static class 角色
	{
		/// <summary>
		/// Readers look up a row by id. The indexer throws KeyNotFoundException for an id that is
		/// not present, while TryGetValue returns false instead.
		/// </summary>
		public static Dictionary<int, ConfigData.角色Data> Items;

		/// <summary>
		/// Dictionary.Add throws ArgumentException on a duplicate key. Inside a static constructor
		/// that becomes a TypeInitializationException, and every later use of this class fails, so
		/// each key added here must be unique.
		/// </summary>
		static 角色()
		{
			Items = new Dictionary<int, ConfigData.角色Data>();
			// Each key equals the first constructor argument, so a record and its dictionary key
			// name the same id.
			Items.Add(100,new ConfigData.角色Data(100,"Object_100",0,300f,10f,3f,20f,300f,40f,140f,"0,0",0f,0f,"Prefabs/Plane",0,0f,0f,0f,0f));
			Items.Add(101,new ConfigData.角色Data(101,"Object_101",1,140f,10f,5f,17f,40f,12f,32f,"100,300",130f,4f,"Prefabs/Hero1",101,115f,150f,0.15f,-70f));
			Items.Add(102,new ConfigData.角色Data(102,"Object_102",1,140f,0f,4.5f,16f,40f,14f,28f,"100,300",180f,120f,"Prefabs/Hero2",102,115f,150f,0.15f,-70f));
			Items.Add(103,new ConfigData.角色Data(103,"Object_103",1,300f,5f,4f,30f,200f,15f,35f,"100,300",90f,85f,"Prefabs/Hero3",103,210f,230f,0.7f,-115f));
			Items.Add(104,new ConfigData.角色Data(104,"Object_104",1,140f,0f,4f,10f,50f,13f,26f,"100,300",180f,180f,"Prefabs/Hero4",104,0f,0f,0f,0f));
			Items.Add(105,new ConfigData.角色Data(105,"Object_201",9,200f,0f,2f,1f,180f,6f,6f,"0",0f,0f,"Prefabs/Hero1",201,0f,0f,0f,0f));
			Items.Add(111,new ConfigData.角色Data(111,"Object_111",2,1000f,5f,6f,45f,500f,15f,30f,"300,1000",145f,40f,"Prefabs/Hero11",111,290f,310f,0.4f,-150f));
			Items.Add(112,new ConfigData.角色Data(112,"Object_112",2,950f,5f,4.5f,40f,450f,15f,30f,"300,1000",150f,15f,"Prefabs/Hero12",112,290f,310f,0.4f,-150f));
			Items.Add(121,new ConfigData.角色Data(121,"Object_121",3,300f,2f,5f,28f,200f,25f,50f,"300,1000",100f,15f,"Prefabs/Hero21",121,177f,260f,0.35f,-128f));
			Items.Add(122,new ConfigData.角色Data(122,"Object_122",3,280f,2f,6f,30f,190f,26f,52f,"300,1000",160f,160f,"Prefabs/Hero22",122,177f,260f,0.35f,-128f));
			Items.Add(123,new ConfigData.角色Data(123,"Object_123",3,280f,2f,3f,26f,240f,24f,48f,"300,1000",140f,10f,"Prefabs/Hero23",123,177f,260f,0.35f,-128f));
			Items.Add(201,new ConfigData.角色Data(201,"Object_201",10,50f,0f,2f,10f,30f,30f,11f,"0",0f,0f,"Prefabs/Hero1",301,0f,0f,0f,0f));
			// Rows 202 to 206 differ only in their id, their name string and their fourth argument
			// (400, 500 or 200).
			Items.Add(202,new ConfigData.角色Data(202,"Object_202",10,400f,0f,2f,10f,30f,30f,0f,"0",0f,0f,"Prefabs/Hero1",0,0f,0f,0f,0f));
			Items.Add(203,new ConfigData.角色Data(203,"Object_203",10,500f,0f,2f,10f,30f,30f,0f,"0",0f,0f,"Prefabs/Hero1",0,0f,0f,0f,0f));
			Items.Add(204,new ConfigData.角色Data(204,"Object_204",10,200f,0f,2f,10f,30f,30f,0f,"0",0f,0f,"Prefabs/Hero1",0,0f,0f,0f,0f));
			Items.Add(205,new ConfigData.角色Data(205,"Object_205",10,200f,0f,2f,10f,30f,30f,0f,"0",0f,0f,"Prefabs/Hero1",0,0f,0f,0f,0f));
			Items.Add(206,new ConfigData.角色Data(206,"Object_206",10,200f,0f,2f,10f,30f,30f,0f,"0",0f,0f,"Prefabs/Hero1",0,0f,0f,0f,0f));
			// Row 210 is zero in every numeric argument except the twelfth, which is 10.
			Items.Add(210,new ConfigData.角色Data(210,"Object_210",10,0f,0f,0f,0f,0f,0f,0f,"0",10f,0f,"Prefabs/Hero1",0,0f,0f,0f,0f));
			// Rows from 10101 reuse the name, prefab path and trailing values of the row with the
			// last three digits as key. Some numbers change: the fourth argument of 101 is 140 but
			// here it is 280, and the fifth goes from 10 to 30.
			Items.Add(10101,new ConfigData.角色Data(10101,"Object_101",1,280f,30f,10f,17f,40f,12f,32f,"100,300",130f,4f,"Prefabs/Hero1",101,115f,150f,0.15f,-70f));
			Items.Add(10102,new ConfigData.角色Data(10102,"Object_102",1,280f,20f,9f,16f,40f,14f,28f,"100,300",130f,120f,"Prefabs/Hero2",102,115f,150f,0.15f,-70f));
			Items.Add(10103,new ConfigData.角色Data(10103,"Object_103",1,600f,25f,8f,30f,200f,15f,35f,"100,300",90f,85f,"Prefabs/Hero3",103,210f,230f,0.7f,-115f));
			Items.Add(10104,new ConfigData.角色Data(10104,"Object_104",1,280f,20f,8f,10f,50f,13f,26f,"100,300",180f,180f,"Prefabs/Hero4",104,0f,0f,0f,0f));
			Items.Add(10105,new ConfigData.角色Data(10105,"Object_201",9,400f,20f,4f,1f,180f,6f,6f,"0",0f,0f,"Prefabs/Hero1",201,0f,0f,0f,0f));
			Items.Add(10111,new ConfigData.角色Data(10111,"Object_111",2,2000f,20f,12f,45f,500f,15f,30f,"300,1000",145f,40f,"Prefabs/Hero11",111,290f,310f,0.4f,-150f));
			Items.Add(10112,new ConfigData.角色Data(10112,"Object_112",2,1900f,20f,9f,40f,450f,15f,30f,"300,1000",150f,15f,"Prefabs/Hero12",112,290f,310f,0.4f,-150f));
			Items.Add(10121,new ConfigData.角色Data(10121,"Object_121",3,600f,17f,10f,28f,250f,25f,50f,"300,1000",100f,10f,"Prefabs/Hero21",121,177f,260f,0.35f,-128f));
			Items.Add(10122,new ConfigData.角色Data(10122,"Object_122",3,560f,17f,12f,30f,240f,26f,52f,"300,1000",160f,160f,"Prefabs/Hero22",122,177f,260f,0.35f,-128f));
			Items.Add(10123,new ConfigData.角色Data(10123,"Object_123",3,560f,17f,6f,26f,240f,24f,48f,"300,1000",140f,10f,"Prefabs/Hero23",123,177f,260f,0.35f,-128f));
			// Rows 10201 and 10202 share all arguments except id and name, unlike 201 and 202,
			// which differ in their fourth, tenth and fifteenth arguments.
			Items.Add(10201,new ConfigData.角色Data(10201,"Object_201",10,200f,15f,4f,10f,30f,30f,11f,"0",0f,0f,"Prefabs/Hero1",301,0f,0f,0f,0f));
			Items.Add(10202,new ConfigData.角色Data(10202,"Object_202",10,200f,15f,4f,10f,30f,30f,11f,"0",0f,0f,"Prefabs/Hero1",301,0f,0f,0f,0f));
		}
	}
}
