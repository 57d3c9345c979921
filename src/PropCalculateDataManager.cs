/*
 * Evaluates arithmetic formula strings to a float, with optional lookups of named values from a
 * list of BasePackInfo. Expression resolves a formula with no operator characters directly.
 * Otherwise ParseExpress tokenises the text into the shared static mOpList, and CalcExpress
 * collapses bracket pairs innermost first before passing the flat remainder to CalcSubExpress.
 * CalcSubExpress folds one operator at a time, chosen by GetPriority, until a single value is
 * left. PropCalculateDataManager separately fetches one godpropdefined config entry by key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ExpressionCalculate
{
	/// <summary>
	/// Base token: operators and brackets use it directly with only op set, and its GetValue of 0
	/// is what such a token yields if it is ever read as a value.
	/// </summary>
	public class Operate
	{
		public ExpressionCalculate.OpType op;

		public virtual float GetValue()
		{
			return 0f;
		}
	}

	/// <summary>
	/// Constant operand: either a number parsed from the formula, or an intermediate result stored
	/// with SetValue while CalcSubExpress folds operators.
	/// </summary>
	public class OperateValueC : ExpressionCalculate.Operate
	{
		private float mfValue;

		public OperateValueC()
		{
			this.op = ExpressionCalculate.OpType.OT_NumC;
		}

		public OperateValueC(string strValue)
		{
			this.op = ExpressionCalculate.OpType.OT_NumC;
			if (!string.IsNullOrEmpty(strValue))
			{
				// Convert.ToSingle uses the invariant culture here and throws on text it cannot parse,
				// such as "1.2.3" or a lone "-".
				this.mfValue = Convert.ToSingle(strValue, System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		public void SetValue(float fValue)
		{
			this.mfValue = fValue;
		}

		public override float GetValue()
		{
			return this.mfValue;
		}
	}

	/// <summary>
	/// Operand standing for a named value. The value is resolved once, in the constructor, from the
	/// dataList passed in, so later changes to that list do not affect an existing token.
	/// </summary>
	public class OperateValueD : ExpressionCalculate.Operate
	{
		private float mfValue;

		/// <summary>
		/// Sigil character and name split from the token; both are used only while the constructor
		/// runs.
		/// </summary>
		private char mch = ' ';

		private string mstrProp = string.Empty;

		public OperateValueD(PropCalculateDataManager.CalculateType type, List<BasePackInfo> dataList, string strProp)
		{
			this.op = ExpressionCalculate.OpType.OT_NumD;
			if (!string.IsNullOrEmpty(strProp))
			{
				// After an optional leading '-' that negates the value, the first character is a
				// sigil and the rest is the name. Only '@' triggers a
				// lookup; any other sigil leaves the value at 0.
				float sign = 1f;
				if (strProp.Length > 1 && strProp[0] == '-')
				{
					sign = -1f;
					strProp = strProp.Remove(0, 1);
				}
				this.mch = strProp[0];
				this.mstrProp = strProp.Remove(0, 1);
				if (this.mch == '@')
				{
					this.mfValue = sign * this.GetPropValue(type, dataList, this.mstrProp);
				}
			}
		}

		public override float GetValue()
		{
			return this.mfValue;
		}

		private float GetPropValue(PropCalculateDataManager.CalculateType type, List<BasePackInfo> dataList, string strName)
		{
			if (dataList != null)
			{
				if (type == PropCalculateDataManager.CalculateType.God)
				{
					for (int i = 0; i < dataList.Count; i++)
					{
						if (dataList[i].ValueName == strName)
						{
							return UtilTools.FloatParse(dataList[i].ValueNum, 0f);
						}
					}
				}
			}
			return 0f;
		}
	}

	/// <summary>
	/// OT_NumC and OT_NumD are the only operand kinds; IsMinus treats every other kind as an
	/// operator or bracket.
	/// </summary>
	public enum OpType
	{
		OT_NumC,
		OT_NumD,
		OT_SUM,
		OT_SUB,
		OT_Mul,
		OT_DIV,
		OT_EXP,
		OT_BRACEL,
		OT_BRACER,
		OT_MAX
	}

	/// <summary>
	/// All parse and evaluation state lives in this static list and is cleared at the start of
	/// Expression, so one Expression call must finish before the next one starts.
	/// </summary>
	private static List<ExpressionCalculate.Operate> mOpList = new List<ExpressionCalculate.Operate>();

	private static bool IsDigital(char ch)
	{
		return ch > '0' && ch < '9';
	}

	/// <summary>
	/// An empty string passes, and '.' and '-' are accepted anywhere. A token such as "1e5" fails,
	/// becomes an OperateValueD whose first character '1' is not '@', and so evaluates to 0.
	/// </summary>
	private static bool IsAllDigitals(string strLine)
	{
		for (int i = 0; i < strLine.Length; i++)
		{
			char c = strLine[i];
			if (c != '.' && c != '-')
			{
				if (c < '0' || c > '9')
				{
					return false;
				}
			}
		}
		return true;
	}

	public static float Expression(PropCalculateDataManager.CalculateType type, List<BasePackInfo> dataList, string strFormula)
	{
		ExpressionCalculate.mOpList.Clear();
		// Without + - * / or ^, the formula is treated as a single value. The first attribute whose
		// name occurs anywhere in the text wins, otherwise the text is parsed as a number.
		// dataList must not be null here.
		if (!strFormula.Contains('+') && !strFormula.Contains('-') && !strFormula.Contains('*') && !strFormula.Contains('/') && !strFormula.Contains('^'))
		{
			for (int i = 0; i < dataList.Count; i++)
			{
				string valueName = dataList[i].ValueName;
				if (strFormula.Contains(valueName))
				{
					return UtilTools.FloatParse(dataList[i].ValueNum, 0f);
				}
			}
			return UtilTools.FloatParse(strFormula, 0f);
		}
		// ParseExpress fills mOpList, and CalcExpress then rewrites that same list in place.
		ExpressionCalculate.ParseExpress(type, dataList, strFormula);
		ExpressionCalculate.OperateValueC operateValueC = ExpressionCalculate.CalcExpress(ExpressionCalculate.mOpList);
		if (operateValueC != null)
		{
			return operateValueC.GetValue();
		}
		return 0f;
	}

	/// <summary>
	/// Numeric-looking text becomes a constant OperateValueC; any other non-empty token becomes an
	/// OperateValueD lookup.
	/// </summary>
	private static void AddOperate(PropCalculateDataManager.CalculateType type, List<BasePackInfo> dataList, string strOp)
	{
		if (string.IsNullOrEmpty(strOp))
		{
			return;
		}
		if (strOp == "-")
		{
			// A lone unary minus, as before a bracket, becomes -1 followed by a multiply.
			ExpressionCalculate.OperateValueC operateValueC = new ExpressionCalculate.OperateValueC();
			operateValueC.SetValue(-1f);
			ExpressionCalculate.mOpList.Add(operateValueC);
			ExpressionCalculate.Operate operate = new ExpressionCalculate.Operate();
			operate.op = ExpressionCalculate.OpType.OT_Mul;
			ExpressionCalculate.mOpList.Add(operate);
			return;
		}
		if (ExpressionCalculate.IsAllDigitals(strOp))
		{
			ExpressionCalculate.OperateValueC operand = new ExpressionCalculate.OperateValueC(strOp);
			ExpressionCalculate.mOpList.Add(operand);
		}
		else
		{
			ExpressionCalculate.OperateValueD operand = new ExpressionCalculate.OperateValueD(type, dataList, strOp);
			ExpressionCalculate.mOpList.Add(operand);
		}
	}

	/// <summary>
	/// True when mOpList is empty or its last entry is an operator or bracket, meaning a '-' here
	/// is a sign rather than subtraction. In "3*-2" the '-' follows '*', so it joins the token
	/// "-2".
	/// </summary>
	private static bool IsMinus()
	{
		if (ExpressionCalculate.mOpList != null && ExpressionCalculate.mOpList.Count > 0)
		{
			ExpressionCalculate.Operate operate = ExpressionCalculate.mOpList[ExpressionCalculate.mOpList.Count - 1];
			if (operate.op == ExpressionCalculate.OpType.OT_NumC || operate.op == ExpressionCalculate.OpType.OT_NumD)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Spaces are stripped first, so "1 + 2" tokenises like "1+2". Any character other than ( ) + -
	/// * / ^ accumulates into the current operand token.
	/// </summary>
	private static void ParseExpress(PropCalculateDataManager.CalculateType type, List<BasePackInfo> dataList, string strFormula)
	{
		strFormula = strFormula.Replace(" ", string.Empty);
		string token = string.Empty;
		// inToken marks that an operand is being collected in token; every operator or bracket flushes
		// it first.
		bool inToken = false;
		for (int i = 0; i < strFormula.Length; i++)
		{
			char c = strFormula[i];
			if (c == '(')
			{
				if (inToken)
				{
					ExpressionCalculate.AddOperate(type, dataList, token);
					token = string.Empty;
					inToken = false;
				}
				ExpressionCalculate.Operate operate = new ExpressionCalculate.Operate();
				operate.op = ExpressionCalculate.OpType.OT_BRACEL;
				ExpressionCalculate.mOpList.Add(operate);
			}
			else if (c == ')')
			{
				if (inToken)
				{
					ExpressionCalculate.AddOperate(type, dataList, token);
					token = string.Empty;
					inToken = false;
				}
				ExpressionCalculate.Operate operate = new ExpressionCalculate.Operate();
				operate.op = ExpressionCalculate.OpType.OT_BRACER;
				ExpressionCalculate.mOpList.Add(operate);
			}
			else if (c == '+')
			{
				if (inToken)
				{
					ExpressionCalculate.AddOperate(type, dataList, token);
					token = string.Empty;
					inToken = false;
				}
				ExpressionCalculate.Operate operate = new ExpressionCalculate.Operate();
				operate.op = ExpressionCalculate.OpType.OT_SUM;
				ExpressionCalculate.mOpList.Add(operate);
			}
			else if (c == '-')
			{
				if (inToken)
				{
					ExpressionCalculate.AddOperate(type, dataList, token);
					token = string.Empty;
					inToken = false;
				}
				// As a sign, '-' starts a new token. In "-(1+2)" the token holds only "-" when '('
				// flushes it, AddOperate turns that into -1 *, and the result is -3.
				if (ExpressionCalculate.IsMinus())
				{
					if (!inToken)
					{
						token = string.Empty;
						inToken = true;
					}
					token += c;
				}
				else
				{
					ExpressionCalculate.Operate operate = new ExpressionCalculate.Operate();
					operate.op = ExpressionCalculate.OpType.OT_SUB;
					ExpressionCalculate.mOpList.Add(operate);
				}
			}
			else if (c == '*')
			{
				if (inToken)
				{
					ExpressionCalculate.AddOperate(type, dataList, token);
					token = string.Empty;
					inToken = false;
				}
				ExpressionCalculate.Operate operate = new ExpressionCalculate.Operate();
				operate.op = ExpressionCalculate.OpType.OT_Mul;
				ExpressionCalculate.mOpList.Add(operate);
			}
			else if (c == '/')
			{
				if (inToken)
				{
					ExpressionCalculate.AddOperate(type, dataList, token);
					token = string.Empty;
					inToken = false;
				}
				ExpressionCalculate.Operate operate = new ExpressionCalculate.Operate();
				operate.op = ExpressionCalculate.OpType.OT_DIV;
				ExpressionCalculate.mOpList.Add(operate);
			}
			else if (c == '^')
			{
				if (inToken)
				{
					ExpressionCalculate.AddOperate(type, dataList, token);
					token = string.Empty;
					inToken = false;
				}
				ExpressionCalculate.Operate operate = new ExpressionCalculate.Operate();
				operate.op = ExpressionCalculate.OpType.OT_EXP;
				ExpressionCalculate.mOpList.Add(operate);
			}
			else
			{
				if (!inToken)
				{
					token = string.Empty;
					inToken = true;
				}
				token += c;
			}
		}
		// Flushes the final operand, since no operator follows it to trigger the flush.
		if (!string.IsNullOrEmpty(token))
		{
			ExpressionCalculate.AddOperate(type, dataList, token);
		}
	}

	private static int GetBraceR(List<ExpressionCalculate.Operate> opList)
	{
		for (int i = 0; i < opList.Count; i++)
		{
			if (opList[i].op == ExpressionCalculate.OpType.OT_BRACER)
			{
				return i;
			}
		}
		return -1;
	}

	private static int GetBraceL(List<ExpressionCalculate.Operate> opList, int iRight)
	{
		for (int i = iRight - 1; i >= 0; i--)
		{
			if (opList[i].op == ExpressionCalculate.OpType.OT_BRACEL)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Each pass takes the first ')' and the nearest '(' before it, which always form an innermost
	/// pair. For "(1+(2*3))" the list ( 1 + ( 2 * 3 ) ) first has ')' at 7 and '(' at 3, so entries
	/// 3..7 become 6; then ( 1 + 6 ) becomes 7.
	/// </summary>
	private static ExpressionCalculate.OperateValueC CalcExpress(List<ExpressionCalculate.Operate> opList)
	{
		int rightBrace = ExpressionCalculate.GetBraceR(opList);
		int leftBrace = -1;
		// The test is rightBrace > 0, so a ')' sitting at index 0 stops the loop and is left in the list.
		while (rightBrace > 0)
		{
			leftBrace = ExpressionCalculate.GetBraceL(opList, rightBrace);
			ExpressionCalculate.OperateValueC operateValueC = ExpressionCalculate.CalcBraceExpress(opList, leftBrace, rightBrace);
			if (operateValueC != null)
			{
				if (leftBrace >= 0 && rightBrace - leftBrace + 1 >= 0)
				{
					opList.RemoveRange(leftBrace, rightBrace - leftBrace + 1);
					opList.Insert(leftBrace, operateValueC);
				}
			}
			else if (leftBrace >= 0 && rightBrace - leftBrace + 1 >= 0)
			{
				// Brackets enclosing fewer than two entries, as in "(5)" or "()", are simply
				// removed, and any single operand stays in place.
				opList.RemoveAt(rightBrace);
				opList.RemoveAt(leftBrace);
			}
			else
			{
				// No '(' precedes this ')', so only the ')' is dropped.
				opList.RemoveAt(rightBrace);
			}
			rightBrace = ExpressionCalculate.GetBraceR(opList);
		}
		// Whatever remains after the bracket passes is evaluated as one flat range.
		return ExpressionCalculate.CalcSubExpress(opList, 0, opList.Count);
	}

	/// <summary>
	/// Requires at least two entries strictly between the brackets (iRight - iLeft &gt; 2), and
	/// evaluates only the inside without either bracket token.
	/// </summary>
	private static ExpressionCalculate.OperateValueC CalcBraceExpress(List<ExpressionCalculate.Operate> opList, int iLeft, int iRight)
	{
		if (iLeft >= 0 && iRight > 0 && iRight - iLeft > 2)
		{
			return ExpressionCalculate.CalcSubExpress(opList, iLeft + 1, iRight);
		}
		return null;
	}

	/// <summary>
	/// Returns the index of the first '^' if any exists, otherwise the first '*' or '/', otherwise
	/// the first '+' or '-', otherwise -1. Taking the leftmost operator within a level groups
	/// equal-priority operators left to right: 8/4/2 folds 8/4 first and gives 1, and 2^3^2 gives
	/// (2^3)^2 = 64.
	/// </summary>
	private static int GetPriority(List<ExpressionCalculate.Operate> oplist)
	{
		int result = -1;
		bool foundExp = false;
		for (int i = 0; i < oplist.Count; i++)
		{
			ExpressionCalculate.Operate operate = oplist[i];
			if (operate.op == ExpressionCalculate.OpType.OT_EXP)
			{
				result = i;
				foundExp = true;
				return result;
			}
			if (!foundExp && !oplist.Exists((ExpressionCalculate.Operate o) => o.op == ExpressionCalculate.OpType.OT_EXP))
			{
				if (operate.op == ExpressionCalculate.OpType.OT_DIV || operate.op == ExpressionCalculate.OpType.OT_Mul)
				{
					result = i;
					return result;
				}
			}
			if (result < 0)
			{
				if (operate.op == ExpressionCalculate.OpType.OT_SUM || operate.op == ExpressionCalculate.OpType.OT_SUB)
				{
					result = i;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Works on a copy of opList[iLeft..iRight), so the source list is not changed. Each fold
	/// replaces the left operand, the operator and the right operand with one OperateValueC,
	/// shrinking the copy by two: [2,+,3,*,4] becomes [2,+,12] and then [14]. An empty range leaves
	/// the result at 0.
	/// </summary>
	private static ExpressionCalculate.OperateValueC CalcSubExpress(List<ExpressionCalculate.Operate> opList, int iLeft, int iRight)
	{
		List<ExpressionCalculate.Operate> rangeOps = new List<ExpressionCalculate.Operate>();
		for (int i = iLeft; i < iRight; i++)
		{
			rangeOps.Add(opList[i]);
		}
		int opIndex = 0;
		ExpressionCalculate.OperateValueC operateValueC = new ExpressionCalculate.OperateValueC();
		while (rangeOps.Count > 0)
		{
			if (rangeOps.Count <= 1)
			{
				operateValueC.SetValue(rangeOps[0].GetValue());
				break;
			}
			opIndex = ExpressionCalculate.GetPriority(rangeOps);
			// Two or more entries with no operator among them, such as two adjacent operands,
			// evaluate to 0.
			if (opIndex < 0 || opIndex >= rangeOps.Count)
			{
				operateValueC.SetValue(0f);
				break;
			}
			ExpressionCalculate.Operate operate = rangeOps[opIndex];
			if (operate.op == ExpressionCalculate.OpType.OT_EXP)
			{
				ExpressionCalculate.OperateValueC folded = new ExpressionCalculate.OperateValueC();
				if (opIndex - 1 >= 0 && opIndex + 1 < rangeOps.Count)
				{
					ExpressionCalculate.Operate left = rangeOps[opIndex - 1];
					ExpressionCalculate.Operate right = rangeOps[opIndex + 1];
					// Math.Pow works in double, and its result is narrowed back to float.
					folded.SetValue((float)Math.Pow((double)left.GetValue(), (double)right.GetValue()));
				}
				else
				{
					folded.SetValue(0f);
				}
				// opIndex-1 can be -1 when an operator comes first, and RemoveRange then throws; the 0
				// fallback only covers the missing right operand.
				rangeOps.RemoveRange(opIndex - 1, 3);
				rangeOps.Insert(opIndex - 1, folded);
			}
			else if (operate.op == ExpressionCalculate.OpType.OT_Mul)
			{
				ExpressionCalculate.OperateValueC folded = new ExpressionCalculate.OperateValueC();
				if (opIndex - 1 >= 0 && opIndex + 1 < rangeOps.Count)
				{
					ExpressionCalculate.Operate left = rangeOps[opIndex - 1];
					ExpressionCalculate.Operate right = rangeOps[opIndex + 1];
					folded.SetValue(left.GetValue() * right.GetValue());
				}
				else
				{
					folded.SetValue(0f);
				}
				rangeOps.RemoveRange(opIndex - 1, 3);
				rangeOps.Insert(opIndex - 1, folded);
			}
			else if (operate.op == ExpressionCalculate.OpType.OT_DIV)
			{
				ExpressionCalculate.OperateValueC folded = new ExpressionCalculate.OperateValueC();
				if (opIndex - 1 >= 0 && opIndex + 1 < rangeOps.Count)
				{
					ExpressionCalculate.Operate left = rangeOps[opIndex - 1];
					ExpressionCalculate.Operate right = rangeOps[opIndex + 1];
					// Float division, so a zero divisor gives infinity or NaN rather than an
					// exception.
					folded.SetValue(left.GetValue() / right.GetValue());
				}
				else
				{
					folded.SetValue(0f);
				}
				rangeOps.RemoveRange(opIndex - 1, 3);
				rangeOps.Insert(opIndex - 1, folded);
			}
			else if (operate.op == ExpressionCalculate.OpType.OT_SUM)
			{
				ExpressionCalculate.OperateValueC folded = new ExpressionCalculate.OperateValueC();
				if (opIndex - 1 >= 0 && opIndex + 1 < rangeOps.Count)
				{
					ExpressionCalculate.Operate left = rangeOps[opIndex - 1];
					ExpressionCalculate.Operate right = rangeOps[opIndex + 1];
					folded.SetValue(left.GetValue() + right.GetValue());
				}
				else
				{
					folded.SetValue(0f);
				}
				rangeOps.RemoveRange(opIndex - 1, 3);
				rangeOps.Insert(opIndex - 1, folded);
			}
			else if (operate.op == ExpressionCalculate.OpType.OT_SUB)
			{
				ExpressionCalculate.OperateValueC folded = new ExpressionCalculate.OperateValueC();
				if (opIndex - 1 >= 0 && opIndex + 1 < rangeOps.Count)
				{
					ExpressionCalculate.Operate left = rangeOps[opIndex - 1];
					ExpressionCalculate.Operate right = rangeOps[opIndex + 1];
					// Order matters: the left neighbour minus the right neighbour.
					folded.SetValue(left.GetValue() - right.GetValue());
				}
				else
				{
					folded.SetValue(0f);
				}
				rangeOps.RemoveRange(opIndex - 1, 3);
				rangeOps.Insert(opIndex - 1, folded);
			}
		}
		return operateValueC;
	}
}

public class PropCalculateDataManager
{
	/// <summary>
	/// God is the only member; OperateValueD lookups happen only for it, while the operator-free
	/// path in Expression ignores the type.
	/// </summary>
	public enum CalculateType
	{
		God
	}

	/// <summary>
	/// Linear scan for the first entry whose mKey equals fKey exactly. Returns null when GetVoList
	/// yields no godpropdefinedList or when no key matches.
	/// </summary>
	public static godpropdefinedClass GetOnePropInfo(string fKey)
	{
		godpropdefinedList godpropdefinedList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GODPROPDEFINED) as godpropdefinedList;
		if (godpropdefinedList != null)
		{
			godpropdefinedClass[] list = godpropdefinedList.list;
			for (int i = 0; i < list.Length; i++)
			{
				if (list[i].mKey == fKey)
				{
					return list[i];
				}
			}
			return null;
		}
		return null;
	}
}
