/// <summary>
/// 操作符类型, 加/减/乘/除/左括号/右括号
/// </summary>
public enum OperationTypes
{
    Add,
    SUB,
    MUL,
    DIV,
    LB,
    RB,
}
