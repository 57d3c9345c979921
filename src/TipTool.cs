/*
 * Replaces {@n:...} placeholders in a string with param[n], dropping whatever follows the colon.
 */
using System.Text.RegularExpressions;

public class TipTool
{
    /// <summary>
    /// 文本格式化
    /// </summary>
    /// <param name="format">格式字符串</param>
    /// <param name="param">参数</param>
    /// <returns>返回格式化后的字符串</returns>
    /// <example>
    /// 如：format = "{@0:#ff0000}连击数：{@1:#ffffff}\n", param = string[2] { "10", "5" }
    /// 结果：返回为：10连击数：5\n
    /// </example>
    public static string FormatStringByIndex(string format, string[] param)
    {
        // With a null format, a null param or an empty param, the format comes back unchanged,
        // placeholders included.
        if (format == null || param == null || param.Length <= 0)
        {
            return format;
        }
        
        // Pattern: "{@", digits, ":", any characters except "}", then "}". The first run of digits
        // in a match is the index. E.g. "{@1:#ffffff}" with param {"10", "5"} becomes "5". Replace
        // swaps every copy of the matched text at once. An index beyond param throws
        // IndexOutOfRangeException.
        MatchCollection collec = Regex.Matches(format, "\\{\\@\\d+:[^\\}]*\\}");
        string result = format;
        string strBuf;
        string strValue;
        int index = 0;

        foreach (Match m in collec)
        {
            strBuf = m.Value;
            Match indexMatch = Regex.Match(strBuf, "\\d+");
            index = int.Parse(indexMatch.Value);
            strValue = param[index];
            result = result.Replace(strBuf, strValue);           
        }
        return result;
    }
}
