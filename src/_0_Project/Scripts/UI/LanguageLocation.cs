/// <summary>
/// 语言, 名字即Resources/Language下的文件名
/// </summary>
public enum LanguageLocation
{
  英文,
}
