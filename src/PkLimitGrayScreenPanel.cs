/*
 * Counts down the player's remaining PK penalty once per second and shows it as colon-separated
 * time text. It hides itself at zero. SetTimeValue starts or restarts the single repeating timer.
 * Every 10 ticks the remaining seconds are converted to a kill value and stored in PlayerPrefs
 * under the role's uid. When the count ends, both stored keys are zeroed. The "PkLimitLv" config
 * is parsed once in OnStart.
 */
using System;
using UnityEngine;
using SysUtils;


/// <summary>
/// PK值灰度平显示器
/// </summary>
public class PkLimitGrayScreenPanel : IView
{
    string TimerManagerName = "PkLimitTimerManager";

    UILabel mlbTime = null;

    
    int mTimeValue = 0;

    /// <summary>
    /// Ticks since the last PlayerPrefs save; reset at 10.
    /// </summary>
    int countTime = 0;

    CharacterContainer.PkLimitInfo fLimitInfo = new CharacterContainer.PkLimitInfo();


    public PkLimitGrayScreenPanel()
        : base("PkLimitGrayScreenPanel")
    {
        uiFlag = (int)GUILevel.TOP_WINDOW;
        isDefault = true;
    }

	
    public override void OnStart()
    {
        mlbTime = GetChild<UILabel>("Label");
        // Fills the field in place; a malformed config line makes the method null the field
        // instead, which disables the periodic save.
        GetPkLimitCfgDate(fLimitInfo);
    }

  
    public override void OnShow(object value)
    {
        base.OnShow();
    }
    public void SetTimerMangerNull()
    {
        if (TimerManager.IsHaveTimer(TimerManagerName))
            TimerManager.DestroyTimer(TimerManagerName);
    }

    public void SetTimeValue(int fScondValue)
    {
        mTimeValue = fScondValue;
       
        if (TimerManager.IsHaveTimer(TimerManagerName))
            TimerManager.DestroyTimer(TimerManagerName);

        TimerManager.AddTimerRepeat(TimerManagerName, 1f, CDUpdate);
		
    }
	
    void CDUpdate()
    {
        // Ticks with no role are skipped entirely, so the countdown pauses.
        CRoleObject mRole = ObjectManager.mRole;
        if (mRole == null)
        {
            return;
        }

        if (mTimeValue != 0)
        {
            mTimeValue--;
            countTime++;
            if (countTime >= 10)
            {
                countTime = 0;
                //存储PK惩罚数据
                if (fLimitInfo != null && ObjectManager.mRole != null)
                {
                    string keyValue = UtilTools.StringBuilder(mRole.mstrUid, "killValue");
                    // Example: 95 seconds left with mUnitSecond 30 stores kill value 3 by integer
                    // division.
                    int KillValue = mTimeValue / fLimitInfo.mUnitSecond;
                    PlayerPrefs.SetInt(keyValue, KillValue);
                }
            }

            // Example: 3725 seconds gives hour 1, minute 2, second 5 and the text "01:02:05". For
            // 3605 the zero minute part is emptied by SetTimeStr and then restored as "00:",
            // giving "01:00:05".
            int hourValue = mTimeValue / 3600;
            string strhour = hourValue.ToString();

            int minutesValue = (mTimeValue - hourValue * 3600) / 60;
            string strminutes = minutesValue.ToString();

            int secondValue = mTimeValue % 60;
            string strsecond = secondValue.ToString();

            SetTimeStr(ref strhour, hourValue, false);
            SetTimeStr(ref strminutes, minutesValue, false);
            if (hourValue > 0 && minutesValue == 0)
                strminutes = "00:";
            SetTimeStr(ref strsecond, secondValue, true);

            mlbTime.text = UtilTools.StringBuilder(strhour, strminutes, strsecond);
        }
        else //结束播放
        {
            mTimeValue = 0;

            // Both keys are zeroed for the role read at the start of this tick.
            string keyState = UtilTools.StringBuilder(mRole.mstrUid, "killState");
            PlayerPrefs.SetInt(keyState, 0);

            string keyValue = UtilTools.StringBuilder(mRole.mstrUid, "killValue");
            PlayerPrefs.SetInt(keyValue, 0);

            Hiding();
        }
    }

    /// <summary>
    /// Values 1 to 9 get a leading zero. A zero hour or minute part becomes empty, and a zero
    /// second part becomes "0". Hour and minute parts gain a trailing colon when not empty.
    /// Example: hour 0, minute 1 and second 5 give "01:05".
    /// </summary>
    void SetTimeStr(ref string str,int value,bool isSecond)
    {
        if (value < 10 && value > 0)
            str = UtilTools.StringBuilder("0", str);
        else if (value == 0)
        {
            if (isSecond)
                str = "0";
            else
                str = string.Empty;
        }

        if ((!isSecond) && (!string.IsNullOrEmpty(str)))
        {
            str = UtilTools.StringBuilder(str, ":");
        }
    }

    /// <summary>
    /// 时间，目前拿到的配置表数据格式为如下：
    /// 75,1,3000,30
    /// str1 为存储开始时间界限 : 75等级
    /// str2 为每次单位Pk值变化的秒数 ： 每次1 pk值
    /// str3 为最大Pk值 : 3000 pk值
    /// str4 为每次改变kill值的时间秒数 : 30秒
    /// </summary>
    void GetPkLimitCfgDate(CharacterContainer.PkLimitInfo fLimitInfo)
    {
        string ConfigData = GameConfigManager.GetConfigDataById("PkLimitLv");

        string[] ConfigDataBuffer = UtilTools.Split(ConfigData, ',');
        // Fields are read only when the split yields exactly PKLIMIT_DEFINE_MAX entries; any other
        // count nulls the member field, not the parameter.
        if (ConfigDataBuffer.Length == (int)CharacterContainer.PkLimitDefine.PKLIMIT_DEFINE_MAX)
        {
            fLimitInfo.mSaveLv = UtilTools.IntParse(ConfigDataBuffer[(int)CharacterContainer.PkLimitDefine.PKLIMIT_DEFINE_SAVELV], 0);
            fLimitInfo.mUnitKillValue = UtilTools.IntParse(ConfigDataBuffer[(int)CharacterContainer.PkLimitDefine.PKLIMIT_DEFINE_UNITKILLVALUE], 0);
            fLimitInfo.mMaxKillValue = UtilTools.IntParse(ConfigDataBuffer[(int)CharacterContainer.PkLimitDefine.PKLIMIT_DEFINE_MAXKILLVALUE], 0);
            fLimitInfo.mUnitSecond = UtilTools.IntParse(ConfigDataBuffer[(int)CharacterContainer.PkLimitDefine.PKLIMIT_DEFINE_UNITSECOND], 0);
        }
        else
        {
            this.fLimitInfo = null;      
        }
    }
	
	 public override void OnHide()
    {

    }

    public override void OnDestroy()
    {
        if (TimerManager.IsHaveTimer(TimerManagerName))
            TimerManager.DestroyTimer(TimerManagerName);

        mlbTime = null;
        base.OnDestroy();
    }

}
