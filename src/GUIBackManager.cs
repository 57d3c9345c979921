/*
 * Keeps a stack of view names to reopen when returning from a secondary view, plus an optional
 * parameter for each name. AddSign closes a running copy of the view, pushes its name once and
 * stores its parameter. ShowBack pops the newest name, destroys any running copy so that it
 * rebuilds, and reopens it with the stored parameter, which it removes so each parameter is used
 * once.
 */
using System.Collections.Generic;
using UnityEngine;



/// <summary>
/// 界面返回器，主要是作为从二级界面返回，刷新之前打开的界面
/// </summary>
public class GUIBackManager
{
    static Stack<string> mStack = new Stack<string>();
    static Dictionary<string, object> mParams = new Dictionary<string, object>();

    /// <summary>
    /// 增加一个返回界面标识
    /// </summary>
    ///<param name="type">类型</param>
    public static void AddSign(string type, object param = null)
    {
        // A name already anywhere in the stack is ignored completely, including any new parameter
        // passed with it.
        if (!mStack.Contains(type))
        {
            if (GUIManager.GetViewRuning(type) != null)
            {
                GUIManager.DestroyView(type);
            }
            mStack.Push(type);
            // A null parameter stores nothing, so ShowBack later opens that view without a
            // parameter.
            if (param != null)
            {
                if (mParams.ContainsKey(type))
                {
                    mParams[type] = param;
                }
                else
                {
                    mParams.Add(type, param);
                }
            }
        }
    }

    /// <summary>
    /// 显示返回界面
    /// </summary>
    public static void ShowBack()
    {
        if (mStack.Count > 0)
        {
            string lastView = mStack.Pop();
            // Empty names that are popped are discarded without opening anything.
            if (!string.IsNullOrEmpty(lastView))
            {
                if (GUIManager.GetViewRuning(lastView) != null)
                {//先关闭在重新打开,强制刷新界面
                    GUIManager.DestroyView(lastView);
                }
                if (mParams.ContainsKey(lastView))
                {
                    object param = mParams[lastView];
                    mParams.Remove(lastView);
                    GUIManager.ShowView(lastView, param);
                }
                else
                {
                    GUIManager.ShowView(lastView);
                }
            }
        }
    }

    /// <summary>
    /// 清空栈
    /// </summary>
    public static void Clear()
    {
        if (mStack != null)
        {
            mStack.Clear();
            mParams.Clear();
        }
    }
}
