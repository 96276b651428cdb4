/*
 * Plain data records for the config tables: each class has public fields and a constructor that
 * copies each argument, in order, into the field of the same name, with no checks, defaults or
 * parsing. Fields typed string keep their text as given, so any list, range or formula stored in
 * them must be parsed wherever it is read.
 */
namespace ConfigData
{
	public class 关卡模块Data
	{
		public int Id;
		public string 模块路径;

		public 关卡模块Data(int _Id, string _模块路径)
		{
			Id = _Id; 模块路径 = _模块路径;
		}
	}

	/// <summary>
	/// 名称 through 武器说明 are all strings, so the five string arguments can be swapped without a
	/// compile error and would load the wrong columns.
	/// </summary>
	public class 飞机武器Data
	{
		public int Id;
		public string 名称, 升级1, 升级2, 升级3, 武器说明;

		public 飞机武器Data(int _Id, string _名称, string _升级1, string _升级2, string _升级3, string _武器说明)
		{
			Id = _Id; 名称 = _名称; 升级1 = _升级1; 升级2 = _升级2; 升级3 = _升级3; 武器说明 = _武器说明;
		}
	}

	public class 训练营消耗Data
	{
		public int Id, 消耗;

		public 训练营消耗Data(int _Id, int _消耗)
		{
			Id = _Id; 消耗 = _消耗;
		}
	}

	public class 特效Data
	{
		public int Id;
		public string 名称, 适用角色, 备注, 公式, 说明;

		public 特效Data(int _Id, string _名称, string _适用角色, string _备注, string _公式, string _说明)
		{
			Id = _Id; 名称 = _名称; 适用角色 = _适用角色; 备注 = _备注; 公式 = _公式; 说明 = _说明;
		}
	}

	/// <summary>
	/// Mixes int fields with the string 关联特效 and the float 倍率; nothing here checks them against the
	/// other records.
	/// </summary>
	public class 训练营Data
	{
		public int Id, 角色, 特效;
		public string 关联特效;
		public float 倍率;

		public 训练营Data(int _Id, int _角色, int _特效, string _关联特效, float _倍率)
		{
			Id = _Id; 角色 = _角色; 特效 = _特效; 关联特效 = _关联特效; 倍率 = _倍率;
		}
	}

	public class 基础训练Data
	{
		public int Id;
		public string 兵种, 体质影响效果, 力量影响效果, 敏捷影响效果;

		public 基础训练Data(int _Id, string _兵种, string _体质影响效果, string _力量影响效果, string _敏捷影响效果)
		{
			Id = _Id; 兵种 = _兵种; 体质影响效果 = _体质影响效果; 力量影响效果 = _力量影响效果; 敏捷影响效果 = _敏捷影响效果;
		}
	}

	public class 对象组路径Data
	{
		public int Id;
		public string 对象组路径;

		public 对象组路径Data(int _Id, string _对象组路径)
		{
			Id = _Id; 对象组路径 = _对象组路径;
		}
	}

	public class 飞机Data
	{
		public int Id;
		public string 名称;
		public float 生命值, 免伤, 攻击力, 重量, 移动速度;
		public int 最大油量, 初始油量;
		public int 飞机道具框, 飞机道具生成器;
		public float 飞机道具生成时间;
		public string 飞机道具组;
		public int 士兵道具框, 士兵道具生成器;
		public float 士兵道具生成时间;
		public string 士兵道具组;

		/// <summary>
		/// The 17 arguments map one to one onto the fields in declaration order; swapping two of
		/// the same type, such as the floats 生命值 and 免伤 or the ints 飞机道具框 and 飞机道具生成器, still
		/// compiles and silently loads wrong data.
		/// </summary>
		public 飞机Data(int _Id, string _名称, float _生命值, float _免伤, float _攻击力, float _重量, float _移动速度, int _最大油量, int _初始油量,
			int _飞机道具框, int _飞机道具生成器, float _飞机道具生成时间, string _飞机道具组, int _士兵道具框, int _士兵道具生成器, float _士兵道具生成时间, string _士兵道具组)
		{
			Id = _Id; 名称 = _名称; 生命值 = _生命值; 免伤 = _免伤; 攻击力 = _攻击力; 重量 = _重量; 移动速度 = _移动速度; 最大油量 = _最大油量; 初始油量 = _初始油量;
			飞机道具框 = _飞机道具框; 飞机道具生成器 = _飞机道具生成器; 飞机道具生成时间 = _飞机道具生成时间; 飞机道具组 = _飞机道具组;
			士兵道具框 = _士兵道具框; 士兵道具生成器 = _士兵道具生成器; 士兵道具生成时间 = _士兵道具生成时间; 士兵道具组 = _士兵道具组;
		}
	}

	public class 道具使用Data
	{
		public int Id;
		public string 路径, 名称;

		public 道具使用Data(int _Id, string _路径, string _名称)
		{
			Id = _Id; 路径 = _路径; 名称 = _名称;
		}
	}

	public class 道具资源Data
	{
		public int Id;
		public string 路径, 名称;

		public 道具资源Data(int _Id, string _路径, string _名称)
		{
			Id = _Id; 路径 = _路径; 名称 = _名称;
		}
	}

	public class 掉落组Data
	{
		public int Id;
		public string 掉落组, 备注;

		public 掉落组Data(int _Id, string _掉落组, string _备注)
		{
			Id = _Id; 掉落组 = _掉落组; 备注 = _备注;
		}
	}

	/// <summary>
	/// Keyed by 编号 instead of Id; 反应时间区间 is kept as an unparsed string.
	/// </summary>
	public class 角色Data
	{
		public int 编号;
		public string 角色;
		public int 种族;
		public float 生命值, 免伤, 攻击力, 力量, 重量, 移动速度, 最大移动速度;
		public string 反应时间区间;
		public float 警戒距离, 攻击距离;
		public string 资源路径;
		public int 金币掉落;
		public float UI宽, UI高, UI缩放, UI偏移Y;

		/// <summary>
		/// Takes 19 arguments, many of them consecutive floats, so a misordered call still
		/// compiles; keep the argument order identical to the field order.
		/// </summary>
		public 角色Data(int _编号, string _角色, int _种族, float _生命值, float _免伤, float _攻击力, float _力量, float _重量, float _移动速度, float _最大移动速度,
			string _反应时间区间, float _警戒距离, float _攻击距离, string _资源路径, int _金币掉落, float _UI宽, float _UI高, float _UI缩放, float _UI偏移Y)
		{
			编号 = _编号; 角色 = _角色; 种族 = _种族; 生命值 = _生命值; 免伤 = _免伤; 攻击力 = _攻击力; 力量 = _力量; 重量 = _重量; 移动速度 = _移动速度; 最大移动速度 = _最大移动速度;
			反应时间区间 = _反应时间区间; 警戒距离 = _警戒距离; 攻击距离 = _攻击距离; 资源路径 = _资源路径; 金币掉落 = _金币掉落; UI宽 = _UI宽; UI高 = _UI高; UI缩放 = _UI缩放; UI偏移Y = _UI偏移Y;
		}
	}

	public class 对象组生成Data
	{
		public int Id;
		public string 对象组权重, 备注;

		public 对象组生成Data(int _Id, string _对象组权重, string _备注)
		{
			Id = _Id; 对象组权重 = _对象组权重; 备注 = _备注;
		}
	}

	/// <summary>
	/// Keyed by 关卡. BattleEndPanel reads 新兵种 from ConfigTables.关卡.Items[PlayerData.CurrStageLv],
	/// and a value of 0 there means no new unit to unlock.
	/// </summary>
	public class 关卡Data
	{
		public int 关卡;
		public string 关卡名, 关卡说明, 敌人兵种, 特效, 配置;
		public int 出战上限, 士兵总上限, 新兵种;
		public string 可招募兵种修改, 兵种上限修改;

		public 关卡Data(int _关卡, string _关卡名, string _关卡说明, string _敌人兵种, string _特效, string _配置,
			int _出战上限, int _士兵总上限, int _新兵种, string _可招募兵种修改, string _兵种上限修改)
		{
			关卡 = _关卡; 关卡名 = _关卡名; 关卡说明 = _关卡说明; 敌人兵种 = _敌人兵种; 特效 = _特效; 配置 = _配置;
			出战上限 = _出战上限; 士兵总上限 = _士兵总上限; 新兵种 = _新兵种; 可招募兵种修改 = _可招募兵种修改; 兵种上限修改 = _兵种上限修改;
		}
	}
}
