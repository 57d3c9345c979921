/*
 * Shows the results view when a manor battle ends. It loads a background texture asynchronously,
 * fills the guild name, battle scene, experience and contribution labels from a VarList passed to
 * OnShow, and the close button sends the server a leave-scene request.
 */
using UnityEngine;

public class ManorWarOverPanel : IView
{
    private UILabel mlblGuildName;
    private UILabel mlblSceneName;

    private UILabel mlblExp;
    private UILabel mlblGuildGx;
    private UIButton mCloseBtn;

    private UITexture mBg; 
    private Material mat;

    public ManorWarOverPanel() : base("ManorWarOverPanel")
    {
        uiFlag = GUIFlag.SHOW_MODEL_HIDE_UNDER;
        isDefault = true;
        isHideMainView = true;
    }

    public override void OnStart() 
    {
        base.OnStart();

        mlblGuildName = GetChild<UILabel>("finish/general/GuildName");
        mlblSceneName = GetChild<UILabel>("finish/general/Scene");
        mlblExp = GetChild<UILabel>("finish/general/Exp/labNum");
        mlblGuildGx = GetChild<UILabel>("finish/general/GX/labNum");
        mCloseBtn = GetChild<UIButton>("close");
        mBg = GetChild<UITexture>("Background/Bg");
    }

    public override void OnShow(object arge) 
    {
        base.OnShow();
        if (mBg != null)
        {
            // The load completes through a callback. The material is applied only if mBg is still
            // set, because OnDestroy clears it, and the loaded handle is then passed to
            // UnloadAsset.
            ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/di1"), (VarStore arges) =>
            {
                mat = arges[0] as Material;
                if (mat != null && mBg != null)
                {
                    mBg.material = mat;
                }
                ResourceManager.UnloadAsset(arges);
            }, null);
        }


        CharacterContainer.isShowManorWarBtn = false;

        // Fields start at PARAM_THR and are read in order: guild name, scene id, experience, then
        // contribution.
        int pIndex = (int)ParamType.PARAM_THR;

        if (arge == null)
        {
            return;
        }

        SysUtils.VarList moVlist = arge as SysUtils.VarList;

        if (ObjectManager.mRole == null)
        {
            return;
        }

        mlblGuildName.text = moVlist.GetString(pIndex++);

        int sceneId = moVlist.GetInt(pIndex++);

        // A known scene shows "(nation) region name"; the nation part is empty when no nation data
        // is found. An unknown scene id falls back to a fixed UI string.
        SceneIDComparisionData mapidData = MapConfigManager.GetSceneIDComparisionData(sceneId);
        if (mapidData != null)
        {
            string natioName = string.Empty;

           int nationNumId = MapConfigManager.QueryNationIdBySceneId(sceneId);

           NationSceneIdData data = MapConfigManager.GetNationSceneIdData(nationNumId);

           if (data != null)
           {
               natioName = TextManager.GetString(data.nationName);
           }

           mlblSceneName.text = UtilTools.StringBuilder(CKeyWords.LEFT_PARANTHESIS_KEY, natioName,
                       CKeyWords.RIGHT_PARANTHESIS_KEY, TextManager.GetString(mapidData.regionMapName));
        }
        else
        {
            mlblSceneName.text = TextManager.GetUIString(CGuildWarKeyWord.GUILDWAR002_TXT);
        }

        mlblExp.text = moVlist.GetInt(pIndex++).ToString();

        mlblGuildGx.text = moVlist.GetInt(pIndex).ToString();
    }
    /// <summary>
    /// Only sends LEAVE_SCENE to the server; this handler does not hide the panel.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mCloseBtn.gameObject)
        {
             GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_RES_BATTLE, new object[] { (int)ManorDataManager.ManorMsgType.LEAVE_SCENE});
        }
    }

    public override void OnDestroy()
    {
        mlblGuildName = null;
        mlblSceneName = null;

        mlblExp = null;
        mlblGuildGx = null;

        mBg = null;
        base.OnDestroy();
    }
}
