/// <summary>
/// 阵营
/// </summary>
public enum Side
{
    /// <summary>
    /// Bird and cage drop bonuses for any non-Player side; TrollJavelin drops one only for Evil.
    /// </summary>
    Player = 0,
    Evil = 1,
    Neutral = 2,
}
