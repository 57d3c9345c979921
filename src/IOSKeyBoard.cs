/*
 * Keeps keyboard state in static fields that all instances share, and binds native functions
 * linked into the iOS player through __Internal. Text arrives through InputKeyBoard, and
 * CloseKeyBoard ends the native observation.
 */
using UnityEngine;  
using System.Runtime.InteropServices;//DLLImport  
public class IOSKeyBoard : MonoBehaviour  
{  
	//UI键盘  
	public static TouchScreenKeyboard mKeyboard;  
	public static string mKeyIn = string.Empty;
	public static string mKeyOut =string.Empty;
	public static bool done = false;
	public static bool isPassword = false;
	
	[DllImport ("__Internal")]
	public static extern void U3DKeyBoardCallBack (string game);
	[DllImport("__Internal")]
	public static extern void U3DKeyBoard();
	[DllImport("__Internal")]
	public static extern void U3DSetText(string text,bool isBool);
	[DllImport("__Internal")]
	public static extern void U3DtouchToHideKeyBoard();
	[DllImport("__Internal")]
	public static extern void U3DremoveKBObserve();
	
	public void InitCallBack(string name)
	{
	}
	
	//传入文字
	public void InputKeyBoard(string str)
	{
		mKeyOut = str;
		// Nothing in this class resets done, so whoever reads mKeyOut has to clear done
		// themselves.
		done = true;
	}
	
	//结束
	public void CloseKeyBoard()
	{
		U3DremoveKBObserve();
	}

	void Update()
	{
	}  
	
}
