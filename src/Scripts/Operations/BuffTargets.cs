/// <summary>
/// 空投BUFF的作用对象
/// </summary>
public enum BuffTargets
{
    Player,             // 飞机
    PlayerAndSoldiers,  // 飞机和所有士兵
    AllSoldiers,        // 拾取者一方的所有士兵
    GroupSoldiers,      // 拾取者所在的队伍
    SingleSoldier,      // 拾取者
    Enemies,            // 所有敌人
}
