/// <summary>
/// 阵营: 玩家一方的各种写法都是同一个值
/// </summary>
public enum Side
{
    Player = 0,
    Mine = 0,
    Friendly = 0,
    Good = 0,
    Hero = 0,
    Justice = 0,
    Evil = 1,
    Neutral = 2,
}
