/*
 * Evaluates arithmetic formulas over doubles with +, -, *, /, parentheses and named unknowns.
 * ExcuteFormula first tokenizes the string with ParseTokens, which also collects the distinct
 * unknown names in order of first appearance. It then binds the params values to those names in
 * that order and calls Evaluate. Evaluate collapses each top-level bracket group into one operand,
 * recursing when groups nest, and passes the flat list to EvaluateWithoutBrackets. That step
 * applies * and / before + and -, each left to right. There is no unary minus, and every failure
 * is logged and yields 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 公式标记
/// </summary>
public class Token
{
    /// <summary>
    /// token类型, 未知/操作符/数值
    /// </summary>
    private TokenTypes type;

    /// <summary>
    /// 操作符类型
    /// </summary>
    private OperationTypes operation;

    /// <summary>
    /// 数值
    /// </summary>
    private Double operand;

    /// <summary>
    /// 字符串类型的未知数/符号
    /// </summary>
    private string sign;

    /// <summary>
    /// A parameterless token is an unknown named "x", awaiting Assignment.
    /// </summary>
    public Token()
    {
        type = TokenTypes.Unknown;
        sign = "x";
    }

    /// <summary>
    /// 构造操作符token
    /// </summary>
    /// <param name="_operation"></param>
    public Token(OperationTypes _operation)
    {
        type = TokenTypes.Operator;
        operation = _operation;
    }

    /// <summary>
    /// 构造纯数值token
    /// </summary>
    /// <param name="_operand"></param>
    public Token(Double _operand)
    {
        type = TokenTypes.Operand;
        operand = _operand;
    }

    /// <summary>
    /// 构造字符token
    /// </summary>
    /// <param name="_sign"></param>
    public Token(string _sign)
    {
        // Unknown tokens keep their identifier text in sign, which ExcuteFormula matches against
        // the unknowns list.
        type = TokenTypes.Unknown;
        sign = _sign;
    }

    /// <summary>
    /// token类型
    /// </summary>
    public TokenTypes Type => type;

    public OperationTypes Operation => operation;

    public Double Operand => operand;

    public string Sign => sign;

    /// <summary>
    /// 若为未知数, 则赋值
    /// </summary>
    /// <param name="_operand"></param>
    public void Assignment(Double _operand)
    {
        // Only unknowns are bound, and the token turns into an operand in place. A second call, or
        // a call on an operator or number, does nothing.
        if (type != TokenTypes.Unknown)
            return;
        type = TokenTypes.Operand;
        operand = _operand;
    }

    public override string ToString()
    {
        // Shows operand, operation or sign depending on type, e.g. "type = Operand, value = 3".
        var sb = new System.Text.StringBuilder($"type = {type.ToString()}, value = ");
        if (type == TokenTypes.Operand)
        {
            sb.Append(operand.ToString());
        }
        else if (type == TokenTypes.Operator)
        {
            sb.Append(operation.ToString());
        }
        else
        {
            sb.Append(sign);
        }

        return sb.ToString();
    }

}

/// <summary>
/// 公式执行
/// </summary>
public static class FormulaExcuter
{
    /// <summary>
    /// 执行公式, 返回结果
    /// </summary>
    /// <param name="formula">公式, 未知数以任意区分于数值和运算符的字符串表示</param>
    /// <param name="p">依次赋值的数值</param>
    /// <returns></returns>
    public static double ExcuteFormula(string formula, params Double[] p)
    {
        // Null or empty input is logged and yields 0, the same value every other failure returns.
        if (string.IsNullOrEmpty(formula))
        {
            Debug.LogError("公式解析错误, 公式为空.");
            return 0;
        }

        //获取tokens

        if (!ParseTokens(formula, out var tokens, out var unknowns))
        {
            Debug.LogError($"公式: {formula}, 词法分析失败");
            return 0;
        }

        //处理未知数
        if (unknowns.Count > 0)
        {
            // Fewer params than distinct unknowns fails; extra params are ignored.
            if (unknowns.Count > p.Length)
            {
                Debug.LogError($"公式: {formula}, 解析失败, 未知数数量和参数数量不匹配");
                return 0;
            }

            // The i-th distinct unknown gets p[i], and every occurrence of a repeated name gets
            // the same value. E.g. "a*2+b" with p = (3, 4) binds a = 3 and b = 4 and evaluates to
            // 10.
            for (int i = 0; i < unknowns.Count; i++)
            {
                var unknown = unknowns[i];
                var operand = p[i];
                for (int j = 0; j < tokens.Count; j++)
                {
                    var token = tokens[j];
                    if (token.Type == TokenTypes.Unknown && token.Sign == unknown)
                    {
                        token.Assignment(operand);
                    }
                }
            }
        }

        //执行运算
        if (!Evaluate(tokens, out var result))
        {
            // Division by zero, bad bracketing or an unbound unknown all end here.
            Debug.LogError($"公式计算时发生错误");
            return 0;
        }

        return result;
    }

    private static bool Evaluate(List<Token> tokens, out Double result)
    {
        result = 0;
        // A well-formed list alternates operand and operator, and brackets come in pairs, so the
        // count is odd. An even count is rejected early, e.g. "1+" or "(1+2".
        if (tokens.Count % 2 == 0)
        {
            return false;
        }

        var newTokens = new List<Token>();

        //处理括号
        int i = 0;
        // In the outer scan, operands and non-bracket operators are copied to newTokens, and each
        // left bracket is replaced by one operand holding the value of its group.
        while (i < tokens.Count)
        {
            var token = tokens[i];
            i++;
            if (token.Type == TokenTypes.Operand)
            {
                newTokens.Add(token);
            }
            else if (token.Type == TokenTypes.Operator)
            {
                if (token.Operation == OperationTypes.LB)
                {
                    var tempTokens = new List<Token>();
                    // count tracks bracket depth. existComplexCal records that the group contains
                    // a nested bracket and so needs the full Evaluate rather than the flat
                    // evaluator.
                    int count = 1;
                    bool existComplexCal = false;

                    //从左括号开始遍历, 将其所属的括号视为一个数, 遇到右括号终止

                    if (i == tokens.Count) //最后一个token是左括号, 错误
                        return false;

                    // Inner tokens, nested brackets included, are gathered until the right bracket
                    // that brings depth back to 0; that closing bracket is consumed but not kept.
                    while (i < tokens.Count)
                    {
                        token = tokens[i];
                        i++;
                        if (token.Type == TokenTypes.Operand)
                        {
                            tempTokens.Add(token);
                        }
                        else if (token.Type == TokenTypes.Operator)
                        {
                            if (token.Operation == OperationTypes.LB)
                            {
                                tempTokens.Add(token);
                                existComplexCal = true;
                                count++;
                            }
                            else if (token.Operation == OperationTypes.RB)
                            {
                                count--;
                                if (count == 0)
                                {
                                    break;
                                }
                                else
                                {
                                    tempTokens.Add(token);
                                }
                            }
                            else
                            {
                                tempTokens.Add(token);
                            }
                        }
                        else
                        {
                            // An unknown that is still unbound here means its name received no
                            // value, so evaluation fails.
                            return false;
                        }
                    }

                    // Empty brackets "()" are an error.
                    if (tempTokens.Count <= 0) //空括号
                    {
                        return false;
                    }
                    else if (tempTokens.Count == 1) //括号内只有一个
                    {
                        // A one-token group such as "(5)" passes through as that operand, while
                        // "(+)" fails.
                        var tp = tempTokens[0];
                        if (tp.Type != TokenTypes.Operand) //括号内只有一个未知数, 错误
                        {
                            return false;
                        }

                        newTokens.Add(tp); //加入纯数值token
                    }
                    else
                    {
                        if (existComplexCal) //复杂运算
                        {
                            // Nested groups recurse into Evaluate; e.g. "((1+2)*3)" evaluates the
                            // inner "(1+2)*3" to 9 and replaces the whole group with 9.
                            if (!Evaluate(tempTokens, out var intermediateResult))
                                return false;
                            newTokens.Add(new Token(intermediateResult));
                        }
                        else
                        {
                            if (!EvaluateWithoutBrackets(tempTokens, out var intermediateResult))
                                return false;
                            newTokens.Add(new Token(intermediateResult));
                        }
                    }
                }
                else if (token.Operation == OperationTypes.RB) //多余的右括号, 错误
                {
                    // A right bracket with no open left bracket at this level is an error.
                    return false;
                }
                else
                {
                    // Arithmetic operators at the top level pass through unchanged.
                    newTokens.Add(token);
                }
            }
            else
            {
                return false;
            }
        }

        //计算去括号后的运算
        if (!EvaluateWithoutBrackets(newTokens, out result))
        {
            return false;
        }
        return true;
    }

    private static bool EvaluateWithoutBrackets(List<Token> tokens, out Double result)
    {
        result = 0;
        // Same odd-count rule as in Evaluate.
        if (tokens.Count % 2 == 0)
        {
            return false;
        }

        // Even positions must be operands and odd positions operators. This catches lists that
        // pass the parity check, e.g. "1 2 +" has three tokens but an operand at position 1.
        for (int i = 0; i < tokens.Count; i++)
        {
            var token = tokens[i];
            if (i % 2 == 1)
            {
                if (token.Type != TokenTypes.Operator)
                {
                    return false;
                }
            }
            else
            {
                if (token.Type != TokenTypes.Operand)
                {
                    return false;
                }
            }
        }

        //处理*和/
        Stack<Double> operands = new Stack<Double>();
        var operations = new Stack<OperationTypes>();
        int j = 0;
        // First pass: operands are pushed, and a * or / immediately combines the top operand with
        // the next token and skips that token. So "8/2/2" gives 4 and then 2, left to right.
        while (j < tokens.Count)
        {
            var token = tokens[j];
            j++;

            if (token.Type == TokenTypes.Operand)
            {
                operands.Push(token.Operand);
                continue;
            }

            if (token.Operation == OperationTypes.MUL || token.Operation == OperationTypes.DIV)
            {
                var operand = tokens[j];
                var leftOperand = operands.Pop();
                if (Operate(token.Operation, leftOperand, operand.Operand, out var tempResult))
                {
                    operands.Push(tempResult);
                    j++;
                    continue;
                }
                else
                {
                    return false;
                }
            }

            // + and - are deferred on their own stack; e.g. "2+3*4" leaves operands 2 and 12 and a
            // single +.
            operations.Push(token.Operation);
        }

        // A well-formed list leaves one more operand than pending operators; otherwise the pops
        // below could not all be satisfied.
        if (operations.Count >= operands.Count)
        {
            return false;
        }
        //处理加减法, 从左到右计算
        operands = new Stack<Double>(operands);
        // Building a Stack from a Stack enumerates top-first, so both stacks are reversed and pops
        // now yield the leftmost items first. This is what makes + and - run left to right.
        operations = new Stack<OperationTypes>(operations);
        while (operations.Count > 0)
        {
            // Each step pops the leftmost operator and the two leftmost operands, then pushes the
            // result back on top. E.g. "10-2+3" computes 10-2 = 8, then 8+3 = 11.
            var operation = operations.Pop();
            var leftOperand = operands.Pop();
            var rightOperand = operands.Pop();
            if (Operate(operation, leftOperand, rightOperand, out var tempResult))
            {
                operands.Push(tempResult);
            }
            else
            {
                return false;
            }
        }

        // The single remaining operand is the value of the expression.
        result = operands.Pop();
        return true;
    }

    private static bool Operate(OperationTypes operation, Double leftOperand, Double rightOperand, out Double result)
    {
        switch (operation)
        {
            case OperationTypes.Add:
                result = leftOperand + rightOperand;
                return true;

            case OperationTypes.SUB:
                result = leftOperand - rightOperand;
                return true;

            case OperationTypes.MUL:
                result = leftOperand * rightOperand;
                return true;

            case OperationTypes.DIV:
                // Division by zero fails the whole formula rather than producing infinity.
                if (rightOperand == 0)
                {
                    result = 0;
                    return false;
                }
                result = leftOperand / rightOperand;
                return true;

            // Bracket operations reaching here are treated as an error.
            default:
                result = 0;
                return false;
        }
    }

    /// <summary>
    /// Tokens are read one at a time until the input is used up; any character that cannot be
    /// parsed aborts the whole parse.
    /// </summary>
    private static bool ParseTokens(string formula, out List<Token> tokens, out List<string> unknowns)
    {
        tokens = new List<Token>();
        unknowns = new List<string>();

        var charArray = formula.ToCharArray();
        int index = 0;

        while (index < charArray.Length)
        {
            if (ParseToken(charArray, ref index, out var token))
            {
                // A null token returned with success means only trailing spaces remained.
                if (token == null)
                    continue;

                tokens.Add(token);
                if (token.Type == TokenTypes.Unknown)
                {
                    // Each unknown name is kept once, in order of first appearance, which fixes
                    // which params value it receives.
                    if (!unknowns.Contains(token.Sign))
                    {
                        unknowns.Add(token.Sign);
                    }
                }
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 解析字符串得到token
    /// </summary>
    /// <param name="charArray"></param>
    /// <param name="index"></param>
    /// <param name="token"></param>
    /// <returns></returns>
    private static bool ParseToken(char[] charArray, ref int index, out Token token)
    {
        // The caller's loop guarantees index is in range here, and index moves past each consumed
        // character.
        char c = charArray[index++];

        // Only the space character is skipped; tabs and other whitespace fall to the final branch
        // and fail.
        while (c == ' ') //忽略空格
        {
            if (index == charArray.Length)
            {
                token = null;
                return true;
            }

            c = charArray[index++];
        }

        if (c == '(')
        {
            token = new Token(OperationTypes.LB);
        }
        else if (c == ')')
        {
            token = new Token(OperationTypes.RB);
        }
        else if (c == '+')
        {
            token = new Token(OperationTypes.Add);
        }
        else if (c == '-')
        {
            token = new Token(OperationTypes.SUB);
        }
        else if (c == '*')
        {
            token = new Token(OperationTypes.MUL);
        }
        else if (c == '/')
        {
            token = new Token(OperationTypes.DIV);
        }
        else if (IsNumber(c))
        {
            // Digits and dots are gathered greedily. The first non-number character is left for
            // the next call because index is not advanced past it.
            var sb = new System.Text.StringBuilder();
            sb.Append(c);

            if (index == charArray.Length)
            {
                // A number character that ends the input is parsed on its own, and a lone '.'
                // there becomes 0.
                if (c == '.')
                {
                    token = new Token(0d);
                    return true;
                }

                token = new Token(Double.Parse(sb.ToString()));
                return true;
            }

            c = charArray[index];
            //直到非数字结束
            while (IsNumber(c))
            {
                sb.Append(c);

                index++;

                if (index == charArray.Length)
                    break;

                c = charArray[index];
            }

            // Parsing uses the invariant culture so '.' is always the decimal point. A run such as
            // "1.2.3" fails and aborts the formula.
            if (Double.TryParse(sb.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double num))
            {
                token = new Token(num);
            }
            else
            {
                Debug.LogError($"解析数值失败, token = {sb.ToString()}");
                token = null;
                return false;
            }
        }
        else if (IsUnknownFirstChar(c))
        {
            // Identifiers start with a letter or underscore and continue with letters, digits or
            // underscores. So "x2" is one unknown, while "2x" lexes as the number 2 followed by
            // the unknown x.
            var sb = new System.Text.StringBuilder();
            sb.Append(c);

            if (index == charArray.Length)
            {
                token = new Token(sb.ToString());
                return true;
            }

            c = charArray[index];
            //直到非好不再末尾或空格结束
            while ((IsUnknown(c)))
            {
                sb.Append(c);

                index++;

                if (index == charArray.Length)
                    break;

                c = charArray[index];
            }
            token = new Token(sb.ToString());
        }
        else
        {
            // Any other character, such as '^' or '%', makes the parse fail.
            token = null;
            return false;
        }

        return true;
    }

    private static bool IsOperater(char c)
    {
        if (c == '(' || c == ')' || c == '+' || c == '-' || c == '*' || c == '/')
            return true;
        return false;
    }

    private static bool IsNumber(char c)
    {
        // A '.' counts as part of a number, so a number may start with it.
        if (c == '.' || (c >= '0' && c <= '9'))
            return true;
        return false;
    }

    private static bool IsUnknown(char c)
    {
        // Digits are allowed only after the first character, since IsUnknownFirstChar governs how
        // an identifier starts.
        if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == '_' || (c >= '0' && c <= '9'))
            return true;
        return false;
    }

    private static bool IsUnknownFirstChar(char c)
    {
        if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == '_')
            return true;
        return false;
    }

}
