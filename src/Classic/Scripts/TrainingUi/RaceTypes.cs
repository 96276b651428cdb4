/// <summary>
/// 种族, 值即基础训练表的id
/// </summary>
public enum RaceTypes
{
    哥布林 = 1,
    食人魔 = 2,
    巨魔 = 3,
}
