/*
 * Shows a countdown on a scene overlay, starting from a configured maximum in minutes. OnStart
 * reads the config and converts it to seconds. OnShow draws once and starts a repeating timer that
 * calls CDUpdate, and OnHide stops that timer. Because endTime is kept on the instance, hiding and
 * showing again resumes from the remaining time. IsLimitPetScene is a static check of whether the
 * current scene's secret config has the Limit_Pet type.
 */
using UnityEngine;


/// <summary>
/// 和协：宠物保护 - 限时翅膀
/// </summary>
public class LimitPetTimePanel : IView
{
    UILabel m_timeleft;
    GameObject timeObj;
    GameObject bgObj;
    private long endTime;
    public LimitPetTimePanel()
        : base("LimitPetTimePanel")
    {
        isGuideDefault = true;
        isDefault = true;
    }


    public override void  OnStart()
    {
        m_timeleft = GetChild<UILabel>("TimeLeft/alonetime");
        timeObj = GetChild("TimeLeft");
        bgObj = GetChild("back");
        //显示最大携带时间的翅膀持续时间
        string configTime = GameConfigManager.GetConfigDataById("heXieLimitPet_MaxTime");
        // If the config is missing, endTime stays 0 and the countdown shows 00:00:00.
        if (string.IsNullOrEmpty(configTime))
        {
            return;
        }
        else
        {
            endTime = UtilTools.LongParse(configTime, 0);
            // The config value is in minutes. For example, 30 becomes 1800 seconds.
            endTime = 60 * endTime;
        }

       
    }
    /// <summary>
    /// 进入地图是否显示宠物携带时间提醒
    /// </summary>
    public void setTimeCountShow(bool show)
    {
        timeObj.SetActive(show);
        bgObj.SetActive(show);
    }


    public override void OnShow()
    {
        base.OnShow();
        // The immediate call draws the label before the first timer tick. It also takes one second
        // off endTime.
        CDUpdate();
        // The timer is registered under the name that OnHide destroys.
        TimerManager.AddTimerRepeat("LimitPetTimePanel", 1, CDUpdate);
    }

    public override void OnHide()
    {
        base.OnHide();
        TimerManager.DestroyTimer("LimitPetTimePanel");
    }
    
    public override void OnClick(GameObject sender, object param)
    {
    }

    void CDUpdate()
    {
        // endTime stops at zero and does not go negative.
        endTime -= 1;
        if (endTime < 0)
        {
            endTime = 0;
        }
        //剩余小时
        long _value = endTime / 3600;
        string timeleftHour = _value.ToString();
        //剩余分钟
        long _minute = (endTime - _value * 3600) / 60;
        string timeleftMinute = _minute.ToString();
        //剩余秒
        long _second = (endTime % 3600) % 60;
        string timeleftSecond = _second.ToString();
              
        //小时
        if (_value < 10)
        {
            timeleftHour = UtilTools.StringBuilder("0", timeleftHour);
        }
        if (_minute < 10)
        {
            timeleftMinute = UtilTools.StringBuilder("0", timeleftMinute);
        }
        if (_second < 10)
        {
            timeleftSecond = UtilTools.StringBuilder("0", timeleftSecond);
        }
        m_timeleft.text = TextManager.GetString("secret_panel_time_white", timeleftHour, timeleftMinute,timeleftSecond);
    }
    public static bool IsLimitPetScene()
    {
        int sceneId = GameSceneManager.sceneID;
        SecretItemVo secretConfigData = SecretManager.GetDataBySceneId(sceneId);
        // Scenes with no secret config count as not limited.
        if (secretConfigData == null)
            return false;
        if(secretConfigData.type==(int)SecretManager.SecretType.Limit_Pet)
        {
            return true;
        }
        return false;
    }

    public override void OnDestroy()
    {
        TimerManager.DestroyTimer("WorldTowerTime");
        TimerManager.DestroyTimer("LevelmoveAni");

        m_timeleft = null;
        timeObj = null;
        bgObj = null;
        base.OnDestroy();
    }
}
