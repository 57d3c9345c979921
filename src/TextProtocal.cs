using System.Globalization;
using System.Text;
using SysUtils;

/// <summary>
/// The text form of the global rank server's messages (GlobalRankQuery): the values of a VarList
/// on one line, separated by spaces; numbers as they are (invariant culture), strings in double
/// quotes with \" and \\ escaped. A reply is read back the same way: whole numbers become ints
/// (int64 past the int range), other numbers doubles, quoted values strings.
/// </summary>
public class TextProtocal
{
    // False when the list holds a value with no text form (an object id).
    public static bool EncodeMessage(VarList args, ref string message)
    {
        if (args == null)
        {
            return false;
        }
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < args.GetCount(); i++)
        {
            if (i > 0)
            {
                sb.Append(' ');
            }
            Var v = args.GetVar(i);
            switch ((Var.VType)v.Type)
            {
                case Var.VType.VTYPE_BOOL:
                case Var.VType.VTYPE_INT:
                case Var.VType.VTYPE_INT64:
                    sb.Append(v.GetInt64().ToString(CultureInfo.InvariantCulture));
                    break;
                case Var.VType.VTYPE_FLOAT:
                case Var.VType.VTYPE_DOUBLE:
                    sb.Append(v.GetDouble().ToString("R", CultureInfo.InvariantCulture));
                    break;
                case Var.VType.VTYPE_STRING:
                case Var.VType.VTYPE_WIDESTR:
                    sb.Append('"');
                    sb.Append(v.GetString().Replace("\\", "\\\\").Replace("\"", "\\\""));
                    sb.Append('"');
                    break;
                default:
                    return false;
            }
        }
        message = sb.ToString();
        return true;
    }

    // Adds the values of the message to args; reading stops at the end of the first line.
    public static bool DeocdeMessage(string message, ref VarList args)
    {
        if (message == null || args == null)
        {
            return false;
        }
        int i = 0;
        int len = message.Length;
        while (i < len)
        {
            char c = message[i];
            if (c == '\r' || c == '\n' || c == '\0')
            {
                break;
            }
            if (c == ' ' || c == '\t')
            {
                i++;
                continue;
            }
            if (c == '"')
            {
                StringBuilder sb = new StringBuilder();
                i++;
                while (i < len && message[i] != '"')
                {
                    if (message[i] == '\\' && i + 1 < len)
                    {
                        i++;
                    }
                    sb.Append(message[i]);
                    i++;
                }
                if (i >= len)
                {
                    return false;
                }
                i++;
                args.AddString(sb.ToString());
                continue;
            }
            int start = i;
            while (i < len && message[i] != ' ' && message[i] != '\t' && message[i] != '\r' && message[i] != '\n' && message[i] != '\0')
            {
                i++;
            }
            string token = message.Substring(start, i - start);
            long lValue;
            double dValue;
            if (long.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue))
            {
                if (lValue >= int.MinValue && lValue <= int.MaxValue)
                    args.AddInt((int)lValue);
                else
                    args.AddInt64(lValue);
            }
            else if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
            {
                args.AddDouble(dValue);
            }
            else
            {
                return false;
            }
        }
        return true;
    }
}
