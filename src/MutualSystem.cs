/*
 * MutualSystem passes server messages that arrive through an IGameReceiver on to game-side
 * handlers. RegistCallback binds four message names to static dispatchers. on_system_info, on_menu
 * and on_speech each call every delegate in their own static list, which other scripts fill and
 * empty through the Regist and UnRegist methods, while on_from_gmcc hands its data to GMCCPanel.
 * The lists are static and shared by every receiver, and Clear runs by default during
 * registration, so handlers should be added after RegistCallback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SysUtils;
using ZenvaLor.Interface;

public class MutualSystem
{
    /*
     * 
     * 
     * 这部分work委托回调函数定义
     * 用于业务脚本模块扩展这部分work的时候，向主线上注册work处理回调函数
     * 
     * 
     * 
     * */
    public delegate void OnMenu(VarList args);
    public delegate void OnSystemInfo(VarList args);
    public delegate void OnSpeech(VarList args);

    /*
    ***********************************************************
    * 
    * 这部分work委托回调申明
    * 
    * 
    * *************************************************************
    * */
    static List<OnMenu>   mMenus      = new List<OnMenu>();
    /// <summary>
    /// Each list holds at most one equal delegate, where equal means the same target and method,
    /// because every Regist method checks Contains before adding.
    /// </summary>
    static List<OnSystemInfo> mSystemInfos = new List<OnSystemInfo>();
    static List<OnSpeech> mSpeechs = new List<OnSpeech>();

    public static void Clear()
    {
        mMenus.Clear();
        mSystemInfos.Clear();
        mSpeechs.Clear();
    }

    //向指定的net.dll对象注册callback函数
    //MutualSystem默认注册所有的mutual信息到对应的net.dll对象
    public static void RegistCallback(IGameReceiver iGameRecv, bool bClear = true)
    {
        //把几个系统内定制的函数注册无处理回调.res3.7.0增加
        if (bClear)
        {
            // Emptying the lists here drops every handler registered earlier, so a caller that
            // wants to keep them must pass bClear as false.
            MutualSystem.Clear();
        }
        iGameRecv.RegistCallBack("on_system_info", new CallBack(on_system_info));
        iGameRecv.RegistCallBack("on_menu", new CallBack(on_menu));
        iGameRecv.RegistCallBack("on_speech", new CallBack(on_speech));
        iGameRecv.RegistCallBack("on_from_gmcc", new CallBack(on_from_gmcc));
    }

    /*
     * 
     * @fnCallback :OnSystemInfo委托函数
     * 
     * desc :把指定的work处理函数OnSystemInfo委托函数收入到mSystemInfos处理List
     *       work响应时，可以调用所有收入到mSystemInfos处理List的work处理函数
     * 
     * 
     * */

    public static void RegistSystemInfoCallback(OnSystemInfo fnCallback)
    {
        // A handler registered twice is still called only once per message, and a single UnRegist
        // call removes it completely.
        if (!mSystemInfos.Contains(fnCallback))
        {
            mSystemInfos.Add(fnCallback);
        }
    }
    public static void UnRegistSystemInfoCallback(OnSystemInfo fnCallback)
    {
        if (mSystemInfos.Contains(fnCallback))
        {
            mSystemInfos.Remove(fnCallback);
        }
    }

    public static void RegistMenuCallback(OnMenu fnCallback)
    {
        if (!mMenus.Contains(fnCallback))
        {
            mMenus.Add(fnCallback);
        }
    }
    public static void UnRegistMenuCallback(OnMenu fnCallback)
    {
        if (mMenus.Contains(fnCallback))
        {
            mMenus.Remove(fnCallback);
        }
    }

    public static void RegistSpeechCallback(OnSpeech fnCallback)
    {
        if (!mSpeechs.Contains(fnCallback))
        {
            mSpeechs.Add(fnCallback);
        }
    }

    /// <summary>
    /// Despite its name, this overload takes an OnSpeech handler and removes it from mSpeechs;
    /// overload resolution chooses between the two versions by the argument's delegate type.
    /// </summary>
    public static void UnRegistSystemInfoCallback(OnSpeech fnCallback)
    {
        if (mSpeechs.Contains(fnCallback))
        {
            mSpeechs.Remove(fnCallback);
        }
    }
    /*
     * 
     * @args :server下发的参数
     * 
     * desc :server下发的work响应函数
     *       响应时，可以调用所有收入到处理List的work处理函数
     * 
     * 
     * */
    public static void on_system_info(VarList args)
    {
        // Count is read again on each pass, so a handler that removes itself shifts the later
        // entries down and the next one is not called, while one that adds a handler lengthens the
        // loop.
        for (int i = 0; i < mSystemInfos.Count; i++)
        {
            if (mSystemInfos[i] != null)
                mSystemInfos[i](args);
        }
    }

    public static void on_menu(VarList args)
    {
        for (int i = 0; i < mMenus.Count; i++)
        {
            if (mMenus[i] != null)
                mMenus[i](args);
        }
    }

    public static void on_speech(VarList args)
    {
        for (int i = 0; i < mSpeechs.Count; i++)
        {
            if (mSpeechs[i] != null)
                mSpeechs[i](args);
        }
    }
    
    /// <summary>
    /// 处理服务器发送的GMCC功能调用指令
    /// on_from_gmcc function_name from_app_name data
    /// function_name : 游戏客户端中支持的功能名，如支付、播放视频等功能
    /// from_app_name : 传输数据发送方应用名
    /// data : JSON方式的数据，具体数据结构由应用的调用约定
    /// 
    /// 游戏客户端需要处理以下格式的数据并调用相应的功能
    /// GMCC_PAY：{"gmcc_param":"1", "appid":..., "backurl":..., "data1":"test_data1", "cp_order_no":...}，
    ///                GMCC_PAY为功能名，{}对应的是数据，对应多个key/value对
    ///
    /// </summary>
    /// <param name="args"></param>
    public static void on_from_gmcc(VarList args)
    {
        //功能名
        string fnName = args.GetWideStr(1);
        //数据，JSON格式
        string strData = args.GetWideStr(2);

        // Index 1 holds the function name and index 2 the JSON data, and the call passes them in
        // the reverse order, data first.
        GMCCPanel.dataFromGmcc(strData, fnName);
    }
}
