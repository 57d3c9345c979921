/*
 * Plays the reveal animation for a timed-pet activation. OnShow takes a pet id string, reads a
 * comma-separated tuning entry for that pet, and borrows the pet model from the open
 * LimitTimePetPanel. It then tweens that model's position and scale, the glow texture and a star
 * effect over one shared duration. The name label and success sprite stay hidden until a named
 * timer fires at the end of that duration. Hiding hands control back to LimitTimePetPanel, and
 * destroying the view cancels the timer.
 */
using System;
using System.Text;
using UnityEngine;

class LimitTimePetActivatePanel:IView
{    
    private UILabel petNameLabel;
    private UISprite bg;
    private UISprite spActivateSucceed;
    private Transform modelParent;
    private UITexture effectTexture;
    private LimitTimePetPanel limitPetPanel;

    #region 特效
    private string UI_shouchongstar = "UI_shouchongstar";//星星
    #endregion

    /// <summary>
    /// Seconds shared by every tween here and by the reveal timer, so the text appears just as the
    /// animations finish.
    /// </summary>
    private float scaleTime = 1.6f;
    public LimitTimePetActivatePanel()
        : base("LimitTimePetActivatePanel")
    {
        isPop = true;
        bHideModel = false;
        bAdaptUIZ = true;
        MODEL_Z = 3000f;
        bClosedOnSenceChange = true;
        isHideMainView = true;
    }

    public override void OnStart()
    {
        petNameLabel = GetChild<UILabel>("LeftPart/PetNameLabel");
        bg = GetChild<UISprite>("Bg");
        spActivateSucceed = GetChild<UISprite>("LeftPart/ActivateSucceed");
        effectTexture = GetChild<UITexture>("LeftPart/EffectBg");
        modelParent = GetChild("LeftPart/ModelParent").transform;
    }



    /// <summary>
    /// Closes this view when OnShow cannot go ahead, so a half-built panel is never left on screen.
    /// </summary>
    private void SetFail()
    {
        if (GUIManager.HasView<LimitTimePetActivatePanel>())
        {
            GUIManager.DestroyView<LimitTimePetActivatePanel>();
        }
    }

    public override void OnShow(object data)
    {
        base.OnShow();
        SetMsgOnShow(false);

        // Every reason to abort is checked before anything is moved: the other panel, the id, and
        // the star-level-6 entry whose scale becomes the model's final size.
        limitPetPanel = GUIManager.GetView("LimitTimePetPanel") as LimitTimePetPanel;
        string strPetId = data as string;
        PetStarUp starUp = PetConfigManager.GetStarInfoByIDAndStarLevel(strPetId, 6);
        if (limitPetPanel == null || strPetId == null || starUp==null) { SetFail(); return; }

        //读配置
        var key = UtilTools.StringBuilder("LimitPet_", strPetId);
        var config= GameConfigManager.GetConfigDataById(key);
        // Defaults to 1 for any slot the config leaves out. Slots 0-2 are the start position, 3-5
        // the end position, 6 the Y rotation and 7 the glow's final scale.
        float[] endValue= new float[] { 1, 1, 1, 1, 1, 1, 1, 1 };
        // Given "0,-50,0,0,20,0,180,1.2", the model starts at (0,-50,0), turned 180 degrees about
        // Y. It glides to (0,20,0) over 1.6 seconds while the glow grows from 0.1 to 1.2.
        if (!string.IsNullOrEmpty(config))
        {
            string[] dataStr = UtilTools.Split(config, ',');
            for (int i = 0; i < dataStr.Length; i++)
            {
                // An empty field, as in "1,,2", aborts the whole panel. A field that fails to
                // parse becomes 0 instead.
                if (string.IsNullOrEmpty(dataStr[i])) { SetFail(); return; }
                endValue[i] = UtilTools.FloatParse(dataStr[i], 0f);               
            }
        }
        else { SetFail(); return; }
        
        //显示
        if (limitPetPanel != null)
        {
            limitPetPanel.Set_just_model_show();
        }
        //设置名字
        var petBase=PetConfigManager.GetPetBaseInfoById(strPetId);
        if (petBase != null)
        {
            petNameLabel.text = LabelTool.Quality(TextManager.GetNameString(petBase.petName), 4);
        }

        //设置宠物
        if (limitPetPanel != null)
        {
            var pet = limitPetPanel.Model;
            
            #region 精灵和特效变化
            // Reparents the model from LimitTimePetPanel into this panel, so the local position,
            // scale and rotation below are relative to modelParent.
            pet.transform.parent = modelParent;
            Vector3 startPos = Vector3.zero; startPos.x = endValue[0]; startPos.y = endValue[1]; startPos.z = endValue[2];
            pet.transform.localPosition = startPos;
            pet.transform.localScale = Vector3.one;
            startPos.x = 0f; startPos.y = endValue[6]; startPos.z = 0f;
            pet.transform.localRotation = Quaternion.Euler(startPos);
            startPos.x = 0.1f; startPos.y = 0.1f; startPos.z = 1f;
            effectTexture.transform.localScale = startPos;

            #region playTween
            // Any leftover tween is destroyed before Begin, so the animation starts fresh from the
            // values just set.
            var tween = pet.GetComponent<TweenPosition>();
            if (tween != null)
            {
                DelegateProxy.DestroyObjectImmediate(tween);
            }
            //大小、位置、时间、从UI到特效            

            startPos.x = endValue[3]; startPos.y = endValue[4]; startPos.z = endValue[5];
            tween = TweenPosition.Begin(pet, scaleTime, startPos);
            tween.method = UITweener.Method.EaseInOut;
            var scale = pet.GetComponent<TweenScale>();
            if (scale != null)
            {
                DelegateProxy.DestroyObjectImmediate(scale);
            }
            startPos.x = starUp.scale; startPos.y = starUp.scale; startPos.z = starUp.scale;
            scale = TweenScale.Begin(pet, scaleTime, startPos);
            scale.method = UITweener.Method.EaseInOut;

            // After the tweens finish, this shows the name and success sprite that
            // SetMsgOnShow(false) hid at the start of OnShow.
            TimerManager.AddDelayTimer("limitActive_scale", scaleTime, SetMsgOnShowTrue);
            var tweenPos = effectTexture.gameObject.GetComponent<TweenScale>();
            if (tweenPos != null)
            {
                DelegateProxy.DestroyObjectImmediate(tweenPos);
            }
            startPos.x = endValue[7]; startPos.y = endValue[7]; startPos.z = 1f;
            tweenPos = TweenScale.Begin(effectTexture.gameObject, scaleTime, startPos);
            tweenPos.method = UITweener.Method.EaseInOut;
            #endregion

            #region 星
            Vector3 starSca = Vector3.zero;
            starSca.x = 0.1f; starSca.y = 0.1f; starSca.z = 0.1f;
            Vector3 starPos = Vector3.zero;
            starPos.x = 0f; starPos.y = 36f; starPos.z = 0f;
            // Spawns the star effect at one tenth size, 36 units up; SetXingEffect then grows it
            // to full size.
            UtilTools.InstantiateUIEffect(m_UIPrefab.transform, UI_shouchongstar,
                       starSca, starPos, 1, SetXingEffect);
            #endregion
            #endregion
        }



        GUIManager.NormalAddLayer(this);
        TweenIn.Invoke(m_UIPrefab, null, null);
    }

    #region 限时宠物激活底框 
    /// <summary>
    /// 星星特效
    /// </summary>
    void SetXingEffect(GameObject effect)
    {
        if (effect != null)
        {
            // Turns off the effect's first child so only the star itself scales in.
            var glare = effect.transform.GetChild(0);//炫光
            if (glare != null)
            {
                glare.gameObject.SetActive(false);
            }

            var tween = effect.GetComponent<TweenScale>();
            if (tween != null)
            {
                DelegateProxy.DestroyObjectImmediate(tween);
            }
            tween = TweenScale.Begin(effect, scaleTime, Vector3.one);
            tween.method = UITweener.Method.EaseInOut;


        }

    }

    void SetMsgOnShowTrue()
    {
        SetMsgOnShow(true);
    }

    void SetMsgOnShow(bool bl)
    {
        // Skips the toggle if OnStart has not yet found both objects.
        if (petNameLabel != null && spActivateSucceed != null)
        {
            petNameLabel.gameObject.SetActive(bl);
            spActivateSucceed.gameObject.SetActive(bl);
        }
    }
    #endregion

    public override void OnHide()
    {
        // Releases the loaded glow material. The other panel is then reset and its Reward runs
        // after the animation is dismissed.
        if (effectTexture != null)
            CacheObjects.PopCache(effectTexture.material);
        if (limitPetPanel != null) {
            limitPetPanel.Set_all_firstScene_child_disable();
            limitPetPanel.Reward();
        }
    }

    public override void OnDestroy()
    {
        // Cancels a pending reveal so the callback never reaches the view after it is destroyed.
        if (TimerManager.IsHaveTimer("limitActive_scale"))
        {
            TimerManager.Destroy("limitActive_scale");
        }
        petNameLabel = null;
        bg = null;
        modelParent = null;
        effectTexture = null;
        base.OnDestroy();
    }

    public override void OnTextureLoaded(VarStore store)
    {
        // The loaded material is read from slot 1 before store.Collect, and is applied only if the
        // texture still exists.
        Material mat = store[1] as Material;
        store.Collect();
        if (effectTexture != null && mat != null)
        {
            effectTexture.material = mat;
        }
    }

    public override void OnCreate(object arge)
    {
        // Asks for the background texture; it arrives later through OnTextureLoaded.
        SetTexture(UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/jihuobeijingguang"));//背景
    }

    public override void OnClick(GameObject sender, object param)
    {
        // Tapping the background closes the panel, which leads to OnHide's reward step.
        if (sender == bg.gameObject && GUIManager.HasView<LimitTimePetActivatePanel>())
        {
            GUIManager.DestroyView<LimitTimePetActivatePanel>();
        }
    }
}
