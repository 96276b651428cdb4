/// <summary>
/// token类型, 未知/操作符/数值
/// </summary>
public enum TokenTypes
{
    Unknown,
    Operator,
    Operand,
}
