/*
 * Builds NGUI rich-text markup for labels: style tags such as [b]...[/b], color prefixes of the
 * form [RRGGBB] closed by [-], url tags, and quality-colored names through localized format
 * strings. All helpers are static and return new strings, and GetUrl reads a url back from a
 * UILabel at a position.
 */
using UnityEngine;

public class LabelTool
{
	/// <summary>
	/// Fixed color prefixes; each color helper wraps the text between one of them and the "[-]"
	/// closer.
	/// </summary>
	private static string black = "[000000]";
	private static string white = "[FFFFFF]";
	private static string green = "[35D700]";
	private static string blue = "[1189E1]";
	private static string purple = "[BF00FF]";
	private static string orange = "[FF8000]";
	private static string red = "[ff0000]";
	private static string yellow = "[ffd400]";
	private static string grey = "[777777]";
    //浅蓝、青色
    private static string cyan = "[00FFFF]";

	public static string Bold(string str){
		return UtilTools.StringBuilder("[b]", str, "[/b]");
	}

	public static string Italic(string str){
		return UtilTools.StringBuilder("[i]", str, "[/i]");
	}

	public static string Underline(string str){
		return UtilTools.StringBuilder("[u]", str, "[/u]");
	}

	public static string Strikethrough(string str){
		return UtilTools.StringBuilder("[s]", str, "[/s]");
	}

	public static string Url(string url, string str){
		// The link text is underlined inside the url tag: Url("a", "b") gives
		// "[url=a][u]b[/u][/url]".
		return UtilTools.StringBuilder("[url=", url, "]", LabelTool.Underline(str), "[/url]");
	}

	public static bool GetUrl(UILabel lbl, ref string str, Vector3 pos){
		// A null label yields false with str set to empty; otherwise the result is false when no
		// url lies at pos.
		if(lbl==null){
			str = string.Empty;
			return false;
		}

		str = lbl.GetUrlAtPosition(pos);
		if(string.IsNullOrEmpty(str)){
			return false;
		}
	
		return true;
	}

	public static string BoldItalic(string str){
		// Combined styles nest the second tag outside the first: BoldItalic("x") gives
		// "[i][b]x[/b][/i]".
		return LabelTool.Italic(LabelTool.Bold(str));
	}

	public static string BoldUnderline(string str){
		return LabelTool.Underline(LabelTool.Bold(str));
	}

	public static string BoldStrikethrough(string str){
		return LabelTool.Strikethrough(LabelTool.Bold(str));
	}

	public static string ItalicUnderline(string str){
		return LabelTool.Italic(LabelTool.Underline(str));
	}
	
	public static string ItalicStrikethrough(string str){
		return LabelTool.Italic(LabelTool.Strikethrough(str));
	}
	
	public static string BlackString(string str){
		return UtilTools.StringBuilder(black, str, "[-]");
	}
	
	public static string WhiteString(string str){
		return UtilTools.StringBuilder(white, str, "[-]");
	}
	
	public static string RedString(string str){
		return UtilTools.StringBuilder(red, str, "[-]");
	}

	public static string YellowString(string str){
		return UtilTools.StringBuilder(yellow, str, "[-]");
	}

	public static string GreyString(string str){
		return UtilTools.StringBuilder(grey, str, "[-]");
	}

	public static string BlueString(string str){
		return UtilTools.StringBuilder(blue, str, "[-]");
	}

	public static string PurpleString(string str){
		return UtilTools.StringBuilder(purple, str, "[-]");
	}

	public static string GreenString(string str){
		return UtilTools.StringBuilder(green, str, "[-]");
	}

	public static string OrangeString(string str){
		return UtilTools.StringBuilder(orange, str, "[-]");
	}

    /// <summary>
    /// 浅蓝 青色
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string CyanString(string str)
    {
        return UtilTools.StringBuilder(cyan, str, "[-]");
    }

	public static string SkillDesString(string str){
		return UtilTools.StringBuilder("[CA2700]", str, "[-]");
	}

	public static string Quality(string str, int quality){
		// Looks up the format string "name_quality_<quality>" and fills it with str, so quality 3
		// uses the key "name_quality_3".
		return TextManager.GetString(UtilTools.StringBuilder("name_quality_", quality), str);
	}

	public static string CustomString(string str, int r, int g, int b){
		// Each channel becomes hex digits: 255, 128, 0 gives "[FF8000]str[-]".
		return UtilTools.StringBuilder("[", Decimal2Hexadecimal(r), Decimal2Hexadecimal(g), Decimal2Hexadecimal(b), "]", str, "[-]");
	}

	/// <summary>
	/// Uppercase hex, padded to at least two digits: 5 gives "05" and 200 gives "C8", while values
	/// above 255 keep three or more digits.
	/// </summary>
	public static string Decimal2Hexadecimal(int count){

		string decStr = count.ToString("X");

		try {
			int.Parse(decStr, System.Globalization.NumberStyles.HexNumber);
		}
		catch {
			decStr = "00";
		}

		if (decStr.Length < 2) {
			decStr = UtilTools.StringBuilder("0", decStr);
		}

		return decStr ;
	}

	public enum PetReLifeColorType{
		black,
		white,
		green,
		blue,
		orange,
		red,
		yellow,
		purple
	}
	
	//宠物的为重生颜色提供的和其他颜色都不一样。。。
	public static string SetPetReLifeColor(PetReLifeColorType type,string str)
	{
		// Maps each enum value to its color helper; a value outside the enum returns an empty
		// string.
		switch(type)
		{
		case PetReLifeColorType.black:
			return LabelTool.BlackString(str);
		case PetReLifeColorType.white:
			return LabelTool.WhiteString(str);
		case PetReLifeColorType.green:
			return LabelTool.GreenString(str);
		case PetReLifeColorType.blue:
			return LabelTool.BlueString(str);
		case PetReLifeColorType.orange:
			return LabelTool.OrangeString(str);
		case PetReLifeColorType.red:
			return LabelTool.RedString(str);
		case PetReLifeColorType.yellow:
			return LabelTool.YellowString(str);	
		case PetReLifeColorType.purple:
			return LabelTool.PurpleString(str);
		default:
			break;
		}
		return string.Empty;

	}


}
