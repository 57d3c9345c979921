/*
 * Evaluates arithmetic formula strings containing numbers, + - * / ^, parentheses and property
 * references prefixed by '@', '#' or '$'. Express returns plain numbers directly. Otherwise
 * ParseExpress turns the text into tokens in the static mOpList, reading each property value as
 * its token is built. CalcExpress then repeatedly collapses the innermost bracket pair with
 * CalcSubExpress, which folds operators by priority until one value remains. Some malformed
 * layouts, such as two values with no operator between them, evaluate to 0.
 */
using System.Linq;

public class Expression  
{
    public enum OpType
    {
        OT_NumC = 0, //Const
        OT_NumD, //Dynamic
        OT_SUM,
        OT_SUB,
        OT_Mul,
        OT_DIV,
        OT_EXP,
        OT_BRACEL,
        OT_BRACER ,
        OT_MAX
    }

    /// <summary>
    /// Base token; plain instances carry only an operator or bracket kind and report 0 as their
    /// value.
    /// </summary>
    public class Operate
    {
        public OpType op;
        public Operate() { }
        public virtual float GetValue() { return 0.0f; }
    }

    /// <summary>
    /// Holds a fixed number, either parsed from text or set as the intermediate result of a
    /// reduction.
    /// </summary>
    public class OperateValueC : Operate  //Value
    {
        private float mfValue;
        public OperateValueC() { this.op = OpType.OT_NumC; }

        public OperateValueC(string strValue)
        {
            this.op = OpType.OT_NumC;
            if (!string.IsNullOrEmpty(strValue))
            {
                // Invariant culture makes '.' the decimal separator whatever the device locale; an
                // empty string leaves the value at 0.
                mfValue = System.Convert.ToSingle(strValue, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        public void SetValue(float fValue)
        {
            mfValue = fValue;
        }
        public override float GetValue()
        {
            return mfValue;
        }
    }

    /// <summary>
    /// Holds a property value read once when the token is built, so later changes to the source
    /// object are not seen by this token.
    /// </summary>
    public class OperateValueD : Operate  //Value
    {
    
        private float mfValue;
        private char mch = ' ';
        private string mstrProp = string.Empty;
        public OperateValueD(string strProp)
        {
            this.op = OpType.OT_NumD;
            if (!string.IsNullOrEmpty(strProp))
            {
                // The first character picks the source object and the rest is the property name:
                // '@' the role's data object, '#' the scene, '$' the selected object. Any other
                // prefix, or a missing source, leaves 0.
                mch = strProp[0];
                mstrProp = strProp.Remove(0, 1);
                if (mch == '@')
                {
                    if (ObjectManager.mRole != null)
                        mfValue = GetPropValue(ObjectManager.mRole.mDataObject, mstrProp);
                }
                else if (mch == '#')
                {
                    if (GameSceneManager.mScene != null)
                        mfValue = GetPropValue(GameSceneManager.mScene, mstrProp);
                }
                else if (mch == '$')
                {
                    if (CustomSelection.mSelectObj != null)
                        mfValue = GetPropValue(CustomSelection.mSelectObj.mDataObject, mstrProp);
                }
            }
        }
        public override float GetValue()
        {
            return mfValue;
        }
        /// <summary>
        /// Converts the property's variant to float: bool gives 1 or 0, and integer and double
        /// types are cast. A null object or any other type gives 0, and large Int64 values lose
        /// precision as float.
        /// </summary>
        private float GetPropValue(ZenvaLor.Interface.IGameObj gameObj, string strName)
        {
            if (gameObj == null)
                return 0;
            SysUtils.Var value = gameObj.QueryProp(strName);
            switch ((SysUtils.Var.VType)value.Type)
            {
                case SysUtils.Var.VType.VTYPE_BOOL:
                    {
                        if (value.GetBool() == true)
                            return 1.0f;
                        return 0f;
                    }
                case SysUtils.Var.VType.VTYPE_INT:
                    {
                        return value.GetInt();
                    }
                case SysUtils.Var.VType.VTYPE_INT64:
                    {
                        return value.GetInt64();
                    }
                case SysUtils.Var.VType.VTYPE_FLOAT:
                    {
                        return value.GetFloat();
                    }
                case SysUtils.Var.VType.VTYPE_DOUBLE:
                    {
                        return (float)value.GetDouble();
                    }
            }
            return 0;
        }
    }

    static bool IsDigital(char ch)
    {
        if (ch > '0' && ch < '9')
            return true;
        return false;
    }
    /// <summary>
    /// Decides whether a token is a numeric constant; '.' and '-' are accepted anywhere, so "1.5"
    /// and "-3" pass, and any token with other characters becomes a property token.
    /// </summary>
    static bool IsAllDigitals(string strLine)
    {
        for (int i = 0; i < strLine.Length; i++)
        {
            if (strLine[i] == '.' || strLine[i] == '-')
                continue;
            if (strLine[i] < '0' || strLine[i] > '9')
                return false;
        }
        return true;
    }
    public static float Express(string strFormula)
    {
        // mOpList is static and shared by every call, so calls to Express must not overlap.
        mOpList.Clear();
        // Without an operator (a leading '-' is a sign) or a property prefix, the whole string goes
        // to UtilTools.FloatParse with 0 as the fallback.
        if (!strFormula.Contains('+') && !strFormula.Contains('*') && !strFormula.Contains('/') && !strFormula.Contains('^') && strFormula.LastIndexOf('-') <= 0 && strFormula.IndexOfAny(new char[] { '@', '#', '$' }) < 0){
            return UtilTools.FloatParse(strFormula, 0.0f);
        }
        // Fills mOpList with tokens, which CalcExpress then reduces in place.
        ParseExpress(strFormula);
        OperateValueC ret = CalcExpress(mOpList);
        if (ret != null)
            return ret.GetValue();
        return 0.0f;
    }
    static void AddOperate(string strOp)
    {
        if (string.IsNullOrEmpty(strOp))
            return;
        if (IsAllDigitals(strOp))
        {
            OperateValueC opc = new OperateValueC(strOp);
            mOpList.Add(opc);
        }
        else
        {
            OperateValueD opd = new OperateValueD(strOp);
            mOpList.Add(opd);
        }
    }
    /// <summary>
    /// A '-' is unary when it starts the formula or follows any token that is not a value or ')'; it then
    /// becomes the first character of the next operand.
    /// </summary>
    static bool IsMinus()
    {
        if (mOpList == null || mOpList.Count <= 0)
            return true;

        Operate op = mOpList[mOpList.Count - 1];
        if (op.op != OpType.OT_NumC && op.op != OpType.OT_NumD && op.op != OpType.OT_BRACER)
            return true;
        return false;
    }
    /// <summary>
    /// Scans left to right, collecting runs of non-operator characters in strContent and flushing
    /// them as value tokens when an operator or bracket appears. For example, "3*-2" becomes [3, *,
    /// -2] and "5-2" becomes [5, -, 2].
    /// </summary>
    private static void ParseExpress(string strFormula)
    {
        strFormula = strFormula.Replace(" ", string.Empty);
        string strContent = string.Empty;
        char ch;
        bool bNumber = false;
        for (int i = 0; i < strFormula.Length; i++ )
        {
            ch = strFormula[i];
            if (ch == '(')
            {
                if (bNumber)
                {
                    // A lone '-' before '(' can't become a number, so "-(1+2)" is tokenised as -1
                    // * (1+2).
                    bool bNegate = strContent == "-";
                    AddOperate(bNegate ? "-1" : strContent);
                    if (bNegate)
                    {
                        Operate opMul = new Operate();
                        opMul.op = OpType.OT_Mul;
                        mOpList.Add(opMul);
                    }
                    strContent = string.Empty;
                    bNumber = false;
                }
                Operate op = new Operate();
                op.op = OpType.OT_BRACEL;
                mOpList.Add(op);
                continue;
            }
            else if (ch == ')')
            {
                if (bNumber)
                {
                    AddOperate(strContent);
                    strContent = string.Empty;
                    bNumber = false;
                }
                Operate op = new Operate();
                op.op = OpType.OT_BRACER;
                mOpList.Add(op);
                continue;
            }
            else if (ch == '+')
            {
                if (bNumber)
                {
                    AddOperate(strContent);
                    strContent = string.Empty;
                    bNumber = false;
                }
                Operate op = new Operate();
                op.op = OpType.OT_SUM;
                mOpList.Add(op);
                continue;
            }
            else if (ch == '-')
            {
                if (bNumber)
                {
                    AddOperate(strContent);
                    strContent = string.Empty;
                    bNumber = false;
                }
                if (IsMinus())
                {
                    if (!bNumber)
                    {
                        strContent = string.Empty;
                        bNumber = true;
                    }
                    strContent += ch;
                }
                else
                {
                    Operate op = new Operate();
                    op.op = OpType.OT_SUB;
                    mOpList.Add(op);
                }
                continue;
            }
            else if (ch == '*')
            {
                if (bNumber)
                {
                    AddOperate(strContent);
                    strContent = string.Empty;
                    bNumber = false;
                }
                Operate op = new Operate();
                op.op = OpType.OT_Mul;
                mOpList.Add(op);
                continue;
            }
            else if (ch == '/')
            {
                if (bNumber)
                {
                    AddOperate(strContent);
                    strContent = string.Empty;
                    bNumber = false;
                }
                Operate op = new Operate();
                op.op = OpType.OT_DIV;
                mOpList.Add(op);
                continue;
            }
            else if (ch == '^')
            {
                if (bNumber)
                {
                    AddOperate(strContent);
                    strContent = string.Empty;
                    bNumber = false;
                }
                Operate op = new Operate();
                op.op = OpType.OT_EXP;
                mOpList.Add(op);
                continue;
            }
            else
            {
                if (!bNumber)
                {
                    strContent = string.Empty;
                    bNumber = true;
                }
                strContent += ch;
            }
        }
        // Flushes the last operand, which has no following operator to trigger it.
        if (!string.IsNullOrEmpty(strContent))
            AddOperate(strContent);
    }
   
    /// <summary>
    /// Returns the index of the first ')' in the list, or -1.
    /// </summary>
    static int GetBraceR(System.Collections.Generic.List<Operate> opList)
    {
        for (int i = 0; i < opList.Count; i++)
        {
            if (opList[i].op == OpType.OT_BRACER)
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// Finds the nearest '(' left of iRight, so paired with GetBraceR it selects an innermost
    /// bracket pair.
    /// </summary>
    static int GetBraceL(System.Collections.Generic.List<Operate> opList, int iRight)
    {
        for (int i = iRight - 1; i >= 0; i--)
        {
            if (opList[i].op == OpType.OT_BRACEL)
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// Trace of "2*(3+(4-1))": the first ')' pairs with the inner '(', so (4-1) becomes 3, then
    /// (3+3) becomes 6, leaving 2*6 = 12.
    /// </summary>
    static OperateValueC CalcExpress(System.Collections.Generic.List<Operate> opList)
    {
        int iRight = GetBraceR(opList);
        int iLeft = -1;
        while (iRight > 0)
        {
            iLeft = GetBraceL(opList, iRight);
            // ret is null for an empty pair or a ')' without a matching '('; such brackets are
            // removed without inserting a value.
            OperateValueC ret = CalcBraceExpress(opList, iLeft, iRight);
            //remove opList;
            if (ret != null)
            {
                if (iLeft >= 0 && iRight - iLeft + 1 >= 0)
                {
                    opList.RemoveRange(iLeft, iRight - iLeft + 1);
                    opList.Insert(iLeft, ret);
                }
            }
            else
                if (iLeft >= 0 && iRight - iLeft + 1 >= 0)
                    opList.RemoveRange(iLeft, iRight - iLeft + 1);
                else
                    opList.RemoveAt(iRight);
            iRight = GetBraceR(opList);
        }
        return CalcSubExpress(opList, 0, opList.Count);
    }

    /// <summary>
    /// Evaluates only the tokens strictly between the brackets; returns null when there is no '('
    /// or nothing between them.
    /// </summary>
    static OperateValueC CalcBraceExpress(System.Collections.Generic.List<Operate> opList, int iLeft, int iRight)
    {
        if (iLeft >= 0 && iRight > 0 && iRight - iLeft > 1)
        {
            return CalcSubExpress(opList, iLeft + 1, iRight);
        }
        return null;
    }
  
    /// <summary>
    /// Returns the index of the next operator to apply: the first ^, * or / found scanning left to
    /// right, or else the first + or -. [2,+,3,*,4] returns 3, giving 2+12 = 14; [8,-,3,-,1]
    /// returns 1, giving (8-3)-1 = 4. -1 means no operator.
    /// </summary>
    static int GetPriority(System.Collections.Generic.List<Operate> oplist)
    {
        int iRet = -1;
        bool bExp = false;
        for (int i = 0; i < oplist.Count; i++)
        {
            Operate op = oplist[i];
            //least process “+/-”//first 
            if (op.op == OpType.OT_EXP)
            {
                iRet = i;
                bExp = true;
                return iRet;
            }
            if (!bExp)
            {
                if (op.op == OpType.OT_DIV || op.op == OpType.OT_Mul)
                {
                    iRet = i; return iRet;
                }
            }
            if (iRet < 0)
            {
                if (op.op == OpType.OT_SUM || op.op == OpType.OT_SUB)
                {
                    iRet = i;
                }
            }
        }
        return iRet;
    }
    /// <summary>
    /// Copies the range [iLeft, iRight) into a local list so the caller's list is untouched, then
    /// replaces one operator and its two neighbours with their result per pass until one token is
    /// left. An empty range gives 0.
    /// </summary>
    static OperateValueC CalcSubExpress(System.Collections.Generic.List<Operate> opList, int iLeft, int iRight)
    {
        System.Collections.Generic.List<Operate> oplist = new System.Collections.Generic.List<Operate>();
        for (int i = iLeft; i < iRight; i++)
            oplist.Add(opList[i]);
        int index = 0;
        OperateValueC val = new OperateValueC();
        while (oplist.Count > 0)
        {
            if (oplist.Count <= 1)
            {
                val.SetValue(oplist[0].GetValue());
                break;
            }
            index = GetPriority(oplist);
            // An index of 0 or -1 means the range starts with an operator or has none, as in [2,
            // 3]; the result is then 0.
            if (index <= 0 || index >= oplist.Count)
            {
                val.SetValue(0.0f);
                break;
            }

            Operate op = oplist[index];
            if (op.op == OpType.OT_EXP)
            {
                OperateValueC retV = new OperateValueC();
                if (index - 1 >= 0 && index + 1 < oplist.Count)
                {
                    Operate opV1 = oplist[index - 1];
                    Operate opV2 = oplist[index + 1];
                    // Computed in double by Math.Pow and cast back to float.
                    retV.SetValue((float)System.Math.Pow(opV1.GetValue(), opV2.GetValue()));
                }
                else
                    retV.SetValue(0.0f);
                if (index - 1 >= 0)
                {
                    // The three tokens value, operator, value are replaced by the result at the
                    // left operand's position.
                    oplist.RemoveRange(index - 1, 3);
                    oplist.Insert(index - 1, retV);
                }
            }
            else if (op.op == OpType.OT_Mul)
            {
                OperateValueC retV = new OperateValueC();
                if (index - 1 >= 0 && index + 1 < oplist.Count)
                {
                    Operate opV1 = oplist[index - 1];
                    Operate opV2 = oplist[index + 1];
                    retV.SetValue(opV1.GetValue() * opV2.GetValue());
                }
                else
                    retV.SetValue(0.0f);
                if (index - 1 >= 0)
                {
                    oplist.RemoveRange(index - 1, 3);
                    oplist.Insert(index - 1, retV);
                }
            }
            else if (op.op == OpType.OT_DIV)
            {
                OperateValueC retV = new OperateValueC();
                if (index - 1 >= 0 && index + 1 < oplist.Count)
                {
                    Operate opV1 = oplist[index - 1];
                    Operate opV2 = oplist[index + 1];
                    // Float division, so a zero divisor yields infinity or NaN rather than an
                    // exception.
                    retV.SetValue(opV1.GetValue() / opV2.GetValue());
                }
                else
                    retV.SetValue(0.0f);
                oplist.RemoveRange(index - 1, 3);
                oplist.Insert(index - 1, retV);
            }
            else if (op.op == OpType.OT_SUM)
            {
                OperateValueC retV = new OperateValueC();
                if (index - 1 >= 0 && index + 1 < oplist.Count)
                {
                    Operate opV1 = oplist[index - 1];
                    Operate opV2 = oplist[index + 1];
                    retV.SetValue(opV1.GetValue() + opV2.GetValue());
                }
                else
                    retV.SetValue(0.0f);
                if (index - 1 >= 0)
                {
                    oplist.RemoveRange(index - 1, 3);
                    oplist.Insert(index - 1, retV);
                }
            }
            else if (op.op == OpType.OT_SUB)
            {
                OperateValueC retV = new OperateValueC();
                if (index - 1 >= 0 && index + 1 < oplist.Count)
                {
                    Operate opV1 = oplist[index - 1];
                    Operate opV2 = oplist[index + 1];
                    retV.SetValue(opV1.GetValue() - opV2.GetValue());
                }
                else
                    retV.SetValue(0.0f);
                if (index - 1 >= 0)
                {
                    oplist.RemoveRange(index - 1, 3);
                    oplist.Insert(index - 1, retV);
                }
            }
        }
        return val;
    }
    /// <summary>
    /// Token list shared by Express, ParseExpress and AddOperate; Express clears it at the start of
    /// each call.
    /// </summary>
    static System.Collections.Generic.List<Operate> mOpList = new System.Collections.Generic.List<Operate>();
}
