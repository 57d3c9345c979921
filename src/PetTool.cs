/*
 * Static helpers for the pet screens. Most map numeric codes for pet type, fight state, step level
 * and skill type to sprite names or to text from TextManager, each with a fallback for unknown
 * codes. Others set star sprites, format a second count as minutes and seconds, and queue an alert
 * prompt on the SystemText view. Two methods compute reLife values from config entries of four
 * comma-separated numbers through PetRlife_V. No state is kept beyond constants and static sprite
 * names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PetTool
{
    public const int PET_IDLE_INTERVAL = 10;
    public const int PET_VIEW_ID = 12;
    public const int PET_SKILL_VIEW_ID = 14;

    public static string STAR_SPRITE_NAME = "xingji1";
    public static string STAR_EMPTY_SPRITE_NAME = "xingji2";
    public static string STAR_SPRITE_HONG_NAME = "hongxing";
    public static string LEFT_ARROW_DOWN_NAME = "zuozhuan-down";
    public static string LEFT_ARROW_Up_NAME = "zuozhuan-up";
    public static string RIGHT_ARROW_DOWN_NAME = "zuozhuan-down";
    public static string RIGHT_ARROW_Up_NAME = "zuozhuan-up";
    public static string WUPINKUANG = "wupinkuang";
    public static string JINNEGKUANG = "jinengkuang";

    public static string SPRITENAME_JIHUO = "jihuo";
    public static string SPRITENAME_QIANWANG = "qianwanghuoqu";

    public static string SPRITENAME_CHUZHAN = "chuzhan";
    public static string SPRITENAME_XIUXI = "xiuxi";
    public static string SPRITENAME_CHONGZHI = "chongzhi";
    public static string SPRITENAME_ZHAOHUI = "zhaohui";

    public const int PuGong_skillI_index = 1;//主动提升类中普攻的技能序号
    /// <summary>
    /// Sizes the arrays in PetRelife_ZhanDou and PetRelife_JiaCheng and is the exact part count
    /// PetRlife_V requires before it fills them.
    /// </summary>
    const int relifeParaNums = 4;//懒人魔方的 参数总共是4个
    #region 读取表数据

    /// <summary>
    /// 通过宠物类型携带的数字，返回宠物类型图标
    /// </summary>
    /// <param name="petType"></param>
    /// <returns></returns>
    public static string GetPetTypeSpriteName(int petType)
    {
        string result = string.Empty;
        // Codes 1 to 3 map to sprite names, and any other code returns an empty string so the
        // caller can show nothing.
        switch (petType)
        {
            case 1:
                result =  "gong";
                break;
            case 2:
                result =  "fang";
                break;
            case 3:
                result =  "fu";
                break;
            default:
                result = string.Empty;
                break;
        }
        return result;
    }
    /// <summary>
    /// 通过宠物类型携带的数字，返回宠物类型名称
    /// </summary>
    /// <param name="petType"></param>
    /// <returns></returns>
    public static string GetPetTypeUIString(int petType)
    {
        string result = string.Empty;
        // Same 1 to 3 codes as GetPetTypeSpriteName, here mapped to localized names. Unknown codes
        // give an empty string.
        switch (petType)
        {
            case 1:
                result = TextManager.GetUIString("UI210017");
                break;
            case 2:
                result = TextManager.GetUIString("UI210018");
                break;
            case 3:
                result = TextManager.GetUIString("UI210019");
                break;
            default:
                result = string.Empty;
                break;
        }
        return result;
    }
    /// <summary>
    /// 通过宠物类型携带的数字，返回宠物类型的图片
    /// </summary>
    /// <param name="petType"></param>
    /// <returns></returns>
    public static string GetPetTypeSprite(int petType)
    {
        string result = string.Empty;
        switch (petType)
        {
            case 1:
                result = "gongjixing";
                break;
            case 2:
                result = "fangyuxing";
                break;
            case 3:
                result = "fuzhuxing";
                break;
            default:
                result = string.Empty;
                break;
        }
        return result;
    }
    /// <summary>
    ///计算星级
    /// </summary>
    /// <param name="starLevel"></param>
    /// <param name="starsList"></param>
    public static void ShowStars(int starLevel, int maxLevel,ref List<UISprite> starsList)
    {
        // Indices below starLevel get filled stars, indices from starLevel up to maxLevel get
        // empty stars, and the rest are hidden. For example, starLevel 2, maxLevel 3 and five
        // sprites give sprites 0 and 1 filled, sprite 2 empty and sprites 3 and 4 hidden.
        // starsList must hold at least maxLevel entries or the indexing throws.
        for (int i = 0; i < starLevel; i++)
        {
            starsList[i].spriteName = STAR_SPRITE_NAME;
            starsList[i].MakePixelPerfect();
        }
        for (int i = starLevel; i < maxLevel; i++)
        {
            starsList[i].spriteName = STAR_EMPTY_SPRITE_NAME;
            starsList[i].MakePixelPerfect();
        }
        for (int i = maxLevel; i < starsList.Count; i++)
        {
            starsList[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 宠物出战状态
    /// </summary>
    /// <param name="fightState"></param>
    /// <returns></returns>
    public static string GetPetFightStateString(int fightState)
    {
        string temp = string.Empty;
        // State 0 is red text, states 1, 3 and 4 are green text, and every other value, including
        // 2, gets the plain default text.
        switch (fightState)
        {
            case 0:
                temp = LabelTool.RedString(TextManager.GetUIString("UI210021"));
                break;
            case 1:
                temp = LabelTool.GreenString(TextManager.GetUIString("UI210020"));
                break;
            case 3:
                temp = LabelTool.GreenString(TextManager.GetUIString("UIPExplore016"));;//探索中
                break;
            case 4:
                temp =  LabelTool.GreenString(TextManager.GetUIString("UIPExplore017"));//探索结束
                break;
            default:
                //未激活
                temp = TextManager.GetUIString("UI210001");
                break;
        }
        return temp;
    }
  

    public static string GetPetFightStateSprite(int fightState)
    {
        string sprite = string.Empty;
        // States 2, 3 and 4 share one sprite, and any value outside 0 to 4 uses the default
        // sprite.
        switch (fightState)
        {
            case 0:
                sprite = "weichuzhan";
                break;
            case 1:
                sprite = "yichuzhan";
                break;
            case 2:
                sprite = "tansuozhong";
                break;
            case 3:
                sprite = "tansuozhong";
                break;
            case 4:
                sprite = "tansuozhong";
                break;
            default:
                sprite = "weijihuo";
                break;
        }
        return sprite;
    }
    public static string GetPetFightStateSprite_ReLife(int fightState)
    {
        string sprite = string.Empty;
        // Same mapping as GetPetFightStateSprite with reLife sprite names, plus a separate sprite
        // for state 5.
        switch (fightState)
        {
            case 0:
                sprite = "xiuxi2";
                break;
            case 1:
                sprite = "chuzhan2";
                break;
            case 2:
                sprite = "tansuo";
                break;
            case 3:
                sprite = "tansuo";
                break;
            case 4:
                sprite = "tansuo";
                break;
            case 5:
                sprite = "lengque";
                break;
            default:
                sprite = "weijihuo2";
                break;
        }
        return sprite;
    }
    /// <summary>
    /// 宠物形象
    /// </summary>
    /// <param name="petSteps"></param>
    /// <returns></returns>
    public static string GetPetStepsSpriteName(int petSteps)
    {
        string temp = string.Empty;
        // Steps 0 to 10 each have a sprite, and any other value falls back to the same sprite as
        // step 1.
        switch (petSteps)
        {
            case 0:
                temp = "weijinjie";
                break;
            case 1:
                temp = "yijie";
                break;
            case 2:
                temp = "erjie";
                break;
            case 3:
                temp = "sanjie";
                break;
            case 4:
                temp = "sijie";
                break;
            case 5:
                temp = "wujie";
                break;
            case 6:
                temp = "liujie";
                break;
            case 7:
                temp = "qijie";
                break;
            case 8:
                temp = "bajie";
                break;
            case 9:
                temp = "9";
                break;
            case 10:
                temp = "10";
                break;
            default:
                temp = "yijie";
                break;
        }
        return temp;
    }
    /// <summary>
    /// 获取宠物技能类型名
    /// </summary>
    /// <param name="skillType"></param>
    /// <returns></returns>
    public static string GetPetSkillTypeName(int skillType)
    {
        // Only skillType 2 gets the second text, and every other value, including unknown ones,
        // shows the same text as type 1.
        if (skillType == 1)
        {
            return TextManager.GetUIString("UI210073");//"宠物主动技能描述字段";
        }
        else if (skillType == 2)
        {
            return TextManager.GetUIString("UI210074");//"宠物被动技能描述字段";
        }
        else
        {
            return TextManager.GetUIString("UI210073");//"宠物主动技能描述字段";
        }
    }
    public static string GetPetSkillTypeName_ReLife(int skillType)
    {
        // Same rule as GetPetSkillTypeName: only type 2 differs, and anything else gets the type 1
        // text.
        if (skillType == 1)
        {
            return TextManager.GetUIString("uiReLife_fushenji");//辅神技
        }
        else if (skillType == 2)
        {
            return TextManager.GetUIString("uiReLife_tupoji");//突破技
        }
        else
        {
            return TextManager.GetUIString("uiReLife_fushenji");
        }
    }
    #endregion

    /// <summary>
    /// 弹出警告
    /// </summary>
    public static void Alert(string content)
    {
        // The prompt comes from the object pool and is filled as a non-top OK-style message with a
        // fixed UI50022 title.
        PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        prompt.top = false;
        prompt.title = TextManager.GetUIString("UI50022");
        prompt.content = content;
        prompt.style = PromptType.Style.OK;

        // The view is shown first if absent, so CallViewFunc has a SystemText instance to pass to
        // the callback.
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }

        GUIManager.CallViewFunc<SystemText>(CreateAlertCallback, prompt);
    }

    /// <summary>
    /// 显示系统警告
    /// </summary>
    public static void CreateAlertCallback(IView pView, params object[] args)
    {
        // The callback does nothing unless the view is a SystemText and args[0] is a PromptType.
        SystemText text = pView as SystemText;
        if (text != null)
        {
            if (args != null)
            {
                PromptType pt = args[0] as PromptType;
                if (pt != null)
                {
                    text.AddText(pt);
                }
            }
        }
    }

    /// <summary>
    /// 将秒转化为时间
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    public static string ConvertToSeconds(int count)
    {
        // Minutes are not wrapped into hours: 3725 seconds gives 62 and 5, shown as "62:05".
        int minute = count / 60;
        int second = count % 60;

        string response = string.Format("{0:D2}:{1:D2}", minute, second);

        return response;
    }
    /// <summary>
    /// 计算战斗力加成
    /// </summary>
    /// <param name="growV"></param>
    /// <returns></returns>
    public static float PetRelife_ZhanDou(float growV)
    {
        // The config holds four numbers a,b,c,d, and the result is ((growV·a + b)·c)/d. For
        // example, "2,1,3,4" with growV 5 gives (11·3)/4 = 8.25. It returns 0 when the config
        // entry is missing or empty.
        float[] temp = new float[relifeParaNums];
        if (PetRlife_V("PetRelife_growup_mult_zhanDou",ref temp) == true)
        {
            return ((growV * temp[0] + temp[1]) * temp[2])/temp[3];
        }
        return 0;
    }
    /// <summary>
    /// 计算加成
    /// </summary>
    /// <param name="growV"></param>
    /// <returns></returns>
    public static float PetRelife_JiaCheng(float growV)
    {
        float[] temp = new float[relifeParaNums];
        // Same formula and fallback as PetRelife_ZhanDou, read from the
        // PetRelife_growup_mult_JiaCheng entry.
        if (PetRlife_V("PetRelife_growup_mult_JiaCheng", ref temp) == true)
        {
            return ((growV * temp[0] + temp[1]) * temp[2]) / temp[3];
        }
        return 0;
    }



    #region 工具
    private static bool PetRlife_V(string configName,ref float[] floatArray)
    {
        // Returns true for any non-empty config string. The array is overwritten only when the
        // string splits into exactly four parts, and each part that fails to parse becomes 0.
        string str = GameConfigManager.GetConfigDataById(configName);
        if (!string.IsNullOrEmpty(str))
        {
            string[] strSplit = UtilTools.Split(str, ',');
            if (strSplit.Length == relifeParaNums)
            {
                for (int i = 0; i < relifeParaNums; i++)
                {
                    floatArray[i] = UtilTools.FloatParse(strSplit[i], 0.0f);
                }
            }
            return true;
        }
        return false;
    }
    #endregion
}
