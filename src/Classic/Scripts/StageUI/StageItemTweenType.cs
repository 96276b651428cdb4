/// <summary>
/// 关卡项翻页动画
/// </summary>
public enum StageItemTweenType
{
    None,
    Next,
    Previous,
}
