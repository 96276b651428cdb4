/// <summary>
/// 重复获得BUFF时的处理方式
/// </summary>
public enum HandleRepetitionPatterns
{
    Overlying,          // 叠加一个新的
    Replace,            // 替换
    Additive,           // 延长持续时间
    Refresh,            // 取数值大的, 数值相同取时间长的
}
