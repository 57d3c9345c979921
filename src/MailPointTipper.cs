/*
 * Lights the mail red dot while a server-reported mail count is positive. Initialize connects the
 * dot, then OnInit subscribes to a custom message channel and asks the server for the current
 * state. OnMailMessageCallback stores the count carried by UPDATE or GETAWARDS replies and sets
 * ShowRed from it. The reds map is kept separately and does not affect the dot.
 */
using System;
using ZenvaLor.Interface;

public class MailPointTipper : RedPointTipper
{
    DictionaryEx<int, bool> reds = new DictionaryEx<int, bool>();

    private int mailCount;

    public MailPointTipper()
    {
    }

    public void Initialize() 
	{
		mRedPointSwitch = ShowRedPointHandle;
		
		OnInit ();
	}
	
	void OnInit() 
	{
	    // Subscribing before sending means a reply to the request below has a handler waiting.
	    CustomSystem.RegistCustomCallback((int)OperateCustom.CUSTOM_OPERATE_TYPE_KIN_COIN, OnMailMessageCallback);
	    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SYSTEM_MAIL, (int)MailActType.GETNEED);
	}
    
    public void SetRedProp(int keys, bool red)
    {
        reds[keys] = red;
    }

    public bool GetRedProp(int keys)
    {
        if (reds.ContainsKey(keys))
        {
            return reds[keys];
        }

        return false;
    }

    public bool GetRed()
    {
        return mailCount > 0;
    }

    void ShowRedPointHandle(bool active)
    {
        MainViewRedPointManager.SetRedValue(MainViewRedPointType.Mail, active);
    }

    public override void OnClean()
    {
        CustomSystem.UnRegistCustomCallback((int)OperateCustom.CUSTOM_OPERATE_TYPE_KIN_COIN, OnMailMessageCallback);
    }

    void OnMailMessageCallback(SysUtils.VarList args)
    {
        int index = 2;
        // Position 2 holds the action type, and the value after it holds the count.
        int type = args.GetInt(index++);

        if (type == (Int32)MailActType.UPDATE)
        {
            this.mailCount = args.GetInt(index++);
        }
        else if (type == (Int32)MailActType.GETAWARDS)
        {
            this.mailCount = args.GetInt(index++);
        }

        // Other action types leave mailCount unchanged but still push the dot again with its
        // current value.
        ShowRed = mailCount > 0;
    }
}
