/*
 * Routes clicks on the character's equipment boxes and on the tab strip to the active tab executor
 * in m_panelTabExecutor. It keeps the role panel's selection frame, the remembered box index
 * iSelectEquipBoxIndex and the tab highlights in step with that executor. A selection or tab
 * change can be held back when a refine executor is in its EndRefineBtn click state, or a cast
 * executor is in its OnClickChangeSoul state. In that case a SystemPrompt is shown and the real
 * change runs from the prompt's OK callback, while cancel leaves things as they were. Switching
 * tabs disposes the old executor, builds a new one and then re-selects an equipment box so the new
 * tab opens on an item. Red-point badges and background pads are toggled here too.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class StrengthenPanel : IView
{
    #region OnClick  
    /// <summary>
    /// Invoked through GUIManager.CallViewFunc by the Transform overload of OnClickEquipmentBox,
    /// with arguments ordered (index, RefineExecutor, PackItemInfo). It only fills the prompt; the
    /// selection happens if the user confirms.
    /// </summary>
    public void CallOnClickEquipmentBox(IView view, params object[] args)
    {
        if (args != null)
        {
            // args[0] is unboxed directly, so anything but a boxed int throws here, while the
            // other two use as and become null on a type mismatch.
            int index = (int)args[0];
            RefineExecutor refineExe = args[1] as RefineExecutor;
            PackItemInfo packinfo = args[2] as PackItemInfo;

            SystemPrompt prompt = view as SystemPrompt;

            if (prompt != null)
            {
                // Prompt data is taken from the PoolManager pool instead of being constructed;
                // title and body text are looked up by key through TextManager.
                PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                data.layer = 3;
                data.title = TextManager.GetUIString("UI30108");
				string tmpStr = TextManager.GetUIString("UI170040");
				data.content = tmpStr;

                data.style = PromptType.Style.CANCEL;
                data.callback_ok = delegate (PromptType prompt_data)
                {
                    // Resetting mClickType to BeforeRefineBtn means later box clicks or tab
                    // switches no longer match EndRefineBtn and go straight through without
                    // another prompt. Then the deferred selection runs with the captured index and
                    // item, and the prompt is destroyed.
                    refineExe.mClickType = RefineClickType.BeforeRefineBtn;
                    m_panelTabExecutor.OnSelectItem(index, packinfo);
                    m_rolePanelController.ActiveSelectFrame(packinfo == null ? false : true);
                    m_rolePanelController.SetSelectFramePos(index);

                    GUIManager.DestroyView<SystemPrompt>();
                };
                // Cancel only closes the prompt; the executor, its click state and the selection
                // frame stay on the previous item.
                data.callback_cancel = delegate (PromptType prompt_data)
                {

                    GUIManager.DestroyView<SystemPrompt>();
                };
                prompt.UpdateContent(data);
            }
        }
    }

    /// <summary>
    /// Cast counterpart of CallOnClickEquipmentBox, with the same argument order (index,
    /// CastExecutor, PackItemInfo) and the same deferred selection, using the change-soul text as
    /// the body.
    /// </summary>
    public void CallOnClickEquipmentBoxCast(IView view, params object[] args)
    {
        if (args != null)
        {
            int index = (int)args[0];
            CastExecutor castExe = args[1] as CastExecutor;
            PackItemInfo packinfo = args[2] as PackItemInfo;

            SystemPrompt prompt = view as SystemPrompt;

            if (prompt != null)
            {
                PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                data.layer = 3;
                data.title = TextManager.GetUIString("UI30108");
                string keyStr = TextManager.GetUIString("UI_ChangeSoulTips");
                data.content = keyStr;

                data.style = PromptType.Style.CANCEL;
                data.callback_ok = delegate (PromptType prompt_data)
                {
                    // On confirm the cast executor's isOpen is cleared and OnSelectSureHandler
                    // gets a freshly created PromptType, not the pooled one, before the selection
                    // moves. If args[1] was not a CastExecutor, castExe is null and only the
                    // selection moves.
                    if (castExe != null)
                    {
                        castExe.isOpen = false;
                        PromptType prompts = new PromptType();
                        castExe.OnSelectSureHandler(prompts);
                    }
                    m_panelTabExecutor.OnSelectItem(index, packinfo);
                    m_rolePanelController.ActiveSelectFrame(packinfo == null ? false : true);
                    m_rolePanelController.SetSelectFramePos(index);

                    GUIManager.DestroyView<SystemPrompt>();
                };
                data.callback_cancel = delegate (PromptType prompt_data)
                {

                    GUIManager.DestroyView<SystemPrompt>();
                };
                prompt.UpdateContent(data);
            }
        }

    }



    /// <summary>
    /// Handles a click on an equipment box widget. The transform is mapped to a box index by the
    /// role panel controller, and -1 only logs. An empty box, where GetEquipDataByIndex returns
    /// null, is ignored with no change. A null transform or no active executor hides the selection
    /// frame instead.
    /// </summary>
    public void OnClickEquipmentBox(Transform trans)
    {
        if (m_panelTabExecutor != null && trans != null)
        {
            int index = m_rolePanelController.GetEquipBoxIndex(trans);
            if (index != -1)
            {
                PackItemInfo packInfo = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(index);
                if (packInfo == null)
                {
                    return;
                }
                // Box 11 is special on the SOUL, REFINE and CAST tabs. Each shows the SystemText
                // view, creating it only if absent, fills it with a tab-specific callback and
                // returns without selecting the box. On any other tab box 11 is selected like the
                // rest.
                if (index == 11)
                {
                    #region hero soul change
                    if (m_panelTabExecutor.GetTabType == TABNAME.SOUL)
                    {
                        if (!GUIManager.HasView<SystemText>())
                        {
                            GUIManager.ShowView<SystemText>();
                        }
                        // The soul tab uses OnCallSystemText2 here, while the int overload uses
                        // OnCallSystemText for the same case.
                        GUIManager.CallViewFunc<SystemText>(OnCallSystemText2);
                        return;
                    }
                    #endregion
                    else if (m_panelTabExecutor.GetTabType == TABNAME.REFINE)
                    {
                        if (!GUIManager.HasView<SystemText>())
                        {
                            GUIManager.ShowView<SystemText>();
                        }
                        GUIManager.CallViewFunc<SystemText>(OnCallSystemText3);
                        return;
                    }
                    else if (m_panelTabExecutor.GetTabType == TABNAME.CAST)
                    {
                        // On the CAST tab the remembered selection becomes the first castable
                        // equip from RoleEquipmentInfo rather than box 11; the frame is not moved
                        // in this path.
                        iSelectEquipBoxIndex = Instance.Get<RoleEquipmentInfo>().GetFirstCastEquipIndex();
                        if (!GUIManager.HasView<SystemText>())
                        {
                            GUIManager.ShowView<SystemText>();
                        }
                        GUIManager.CallViewFunc<SystemText>(OnCallSystemText4);
                        return;
                    }
                }
                // Stored before the branches, so the index is remembered even when the selection
                // below is deferred to a prompt that is later cancelled.
                iSelectEquipBoxIndex = index;
                // Both conditions must hold for the refine path; otherwise the click falls through
                // to the plain selection at the end. Only the EndRefineBtn click state asks for
                // confirmation, and any other state selects the box at once.
                if (m_panelTabExecutor.GetTabType == TABNAME.REFINE && m_dicTabs.ContainsKey(m_Refine.transform))
                {
                    RefineExecutor refineExe = m_panelTabExecutor as RefineExecutor;
                    if (refineExe.mClickType == RefineClickType.EndRefineBtn)
                    {
                        if (!GUIManager.HasView<SystemPrompt>())
                        {
                            GUIManager.ShowView<SystemPrompt>();
                        }
                        // The prompt view is created only if not already open, then CallViewFunc
                        // hands it CallOnClickEquipmentBox with (index, refineExe, packInfo).
                        GUIManager.CallViewFunc<SystemPrompt>(CallOnClickEquipmentBox, index, refineExe, packInfo);
                    }
                    else
                    {
                        m_panelTabExecutor.OnSelectItem(index, packInfo);
                        // packInfo cannot be null here because a null item returned earlier, so
                        // the frame is shown and then moved onto the clicked box.
                        m_rolePanelController.ActiveSelectFrame(packInfo == null ? false : true);
                        m_rolePanelController.SetSelectFramePos(index);
                    }
                }
                else if (m_panelTabExecutor.GetTabType == TABNAME.CAST && m_dicTabs.ContainsKey(m_Cast.transform))
                {
                    CastExecutor castExe = m_panelTabExecutor as CastExecutor;
                    if (castExe.changeSoulState == CastExecutor.ChangeSoulState.OnClickChangeSoul)
                    {
                        if (!GUIManager.HasView<SystemPrompt>())
                        {
                            GUIManager.ShowView<SystemPrompt>();
                        }
                        GUIManager.CallViewFunc<SystemPrompt>(CallOnClickEquipmentBoxCast, index, castExe, packInfo);
                    }
                    else
                    {
                        m_panelTabExecutor.OnSelectItem(index, packInfo);
                        m_rolePanelController.ActiveSelectFrame(packInfo == null ? false : true);
                        m_rolePanelController.SetSelectFramePos(index);
                    }
                }
                else
                {
                    m_panelTabExecutor.OnSelectItem(index, packInfo);
                    m_rolePanelController.ActiveSelectFrame(packInfo == null ? false : true);
                    m_rolePanelController.SetSelectFramePos(index);
                }
            }
            else
            {
                LogSystem.Log("can not find equipBox index");
                return;
            }
        }
        else
        {
            // Reached with a null transform or no executor, so nothing is selected and the frame
            // is hidden.
            m_rolePanelController.ActiveSelectFrame(false);
        }




    }

    /// <summary>
    /// Prompt filler for the int overload of OnClickEquipmentBox. It behaves like
    /// CallOnClickEquipmentBox but reads its arguments as (RefineExecutor, index, PackItemInfo),
    /// matching that overload's call. Mixing up the two orders would make the int unboxing of
    /// args[1] throw.
    /// </summary>
    public void CallSystemPrompt(IView view, object[] args)
    {
        if (args != null)
        {
            RefineExecutor refineExe = args[0] as RefineExecutor;
            // args[1] must be a boxed int; args[0] and args[2] fall back to null through as on a
            // type mismatch.
            int index = (int)args[1];
            PackItemInfo packinfo = args[2] as PackItemInfo;

            SystemPrompt prompt = view as SystemPrompt;

            if (prompt != null)
            {
                PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                data.layer = 3;
                data.title = TextManager.GetUIString("UI30108");
                string tmpStr = TextManager.GetUIString("UI170040");
                data.content = tmpStr;

                data.style = PromptType.Style.CANCEL;
                data.callback_ok = delegate (PromptType prompt_data)
                {
                    refineExe.mClickType = RefineClickType.BeforeRefineBtn;
                    m_panelTabExecutor.OnSelectItem(index, packinfo);
                    m_rolePanelController.ActiveSelectFrame(packinfo == null ? false : true);
                    m_rolePanelController.SetSelectFramePos(index);

                    GUIManager.DestroyView<SystemPrompt>();
                };
                data.callback_cancel = delegate (PromptType prompt_data)
                {

                    GUIManager.DestroyView<SystemPrompt>();
                };
                prompt.UpdateContent(data);
            }
        }
    }

    /// <summary>
    /// Cast prompt filler for the int overload, reading (CastExecutor, index, PackItemInfo); its OK
    /// and cancel behave like CallOnClickEquipmentBoxCast.
    /// </summary>
    public void CallSystemPromptCast(IView view, object[] args)
    {
        if (args != null)
        {

            CastExecutor castExe = args[0] as CastExecutor;
            int index = (int)args[1];
            PackItemInfo packinfo = args[2] as PackItemInfo;

            SystemPrompt prompt = view as SystemPrompt;

            if (prompt != null)
            {
                PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                data.layer = 3;
                data.title = TextManager.GetUIString("UI30108");
                string keyStr = TextManager.GetUIString("UI_ChangeSoulTips");
                data.content = keyStr;

                data.style = PromptType.Style.CANCEL;
                data.callback_ok = delegate (PromptType prompt_data)
                {
                    if (castExe != null)
                    {
                        castExe.isOpen = false;
                        PromptType prompts = new PromptType();
                        castExe.OnSelectSureHandler(prompts);
                    }
                    m_panelTabExecutor.OnSelectItem(index, packinfo);
                    m_rolePanelController.ActiveSelectFrame(packinfo == null ? false : true);
                    m_rolePanelController.SetSelectFramePos(index);
                    GUIManager.DestroyView<SystemPrompt>();
                };
                data.callback_cancel = delegate (PromptType prompt_data)
                {

                    GUIManager.DestroyView<SystemPrompt>();
                };
                prompt.UpdateContent(data);
            }
        }
    }

    /// <summary>
    /// Index-based selection, used when a tab is set up and a box index is already remembered.
    /// Unlike the Transform overload it does not write iSelectEquipBoxIndex, and it passes prompt
    /// arguments with the executor first.
    /// </summary>
    public void OnClickEquipmentBox(int index)
    {
        if (m_panelTabExecutor != null)
        {
            PackItemInfo packInfo = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(index);
            if (packInfo == null)
            {
                return;
            }
            // For box 11, SOUL and REFINE show SystemText and return. The CAST branch shows
            // SystemText with OnCallSystemText1 but does not return, so execution continues into
            // the CAST branch below. There the box is also selected, or the change-soul prompt is
            // raised.
            if (index == 11)
            {
                #region hero soul change
                if (m_panelTabExecutor.GetTabType == TABNAME.SOUL)
                {
                    if (!GUIManager.HasView<SystemText>())
                    {
                        GUIManager.ShowView<SystemText>();
                    }
                    GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
                    return;
                }
                #endregion
                else if (m_panelTabExecutor.GetTabType == TABNAME.REFINE)
                {
                    if (!GUIManager.HasView<SystemText>())
                    {
                        GUIManager.ShowView<SystemText>();
                    }
                    GUIManager.CallViewFunc<SystemText>(OnCallSystemText3);
                    return;
                }
                else if (m_panelTabExecutor.GetTabType == TABNAME.CAST)
                {
                    if (!GUIManager.HasView<SystemText>())
                    {
                        GUIManager.ShowView<SystemText>();
                    }
                    GUIManager.CallViewFunc<SystemText>(OnCallSystemText1);
                }
            }
            // Same refine gating as the Transform overload: a registered refine tab in the
            // EndRefineBtn state raises a prompt, and otherwise the item is selected at once.
            if (m_panelTabExecutor.GetTabType == TABNAME.REFINE && m_dicTabs.ContainsKey(m_Refine.transform))
            {
                RefineExecutor refineExe = m_panelTabExecutor as RefineExecutor;
                if (refineExe.mClickType == RefineClickType.EndRefineBtn)
                {
                    if (!GUIManager.HasView<SystemPrompt>())
                    {
                        GUIManager.ShowView<SystemPrompt>();
                    }
                    // Argument order here is (refineExe, index, packInfo), which is what
                    // CallSystemPrompt reads.
                    GUIManager.CallViewFunc<SystemPrompt>(CallSystemPrompt, refineExe, index, packInfo);
                }
                else
                {
                    m_panelTabExecutor.OnSelectItem(index, packInfo);
                    m_rolePanelController.ActiveSelectFrame(packInfo == null ? false : true);
                    m_rolePanelController.SetSelectFramePos(index);
                }
            }
            else if (m_panelTabExecutor.GetTabType == TABNAME.CAST && m_dicTabs.ContainsKey(m_Cast.transform))
            {
                CastExecutor castExe = m_panelTabExecutor as CastExecutor;
                if (castExe.changeSoulState == CastExecutor.ChangeSoulState.OnClickChangeSoul)
                {
                    if (!GUIManager.HasView<SystemPrompt>())
                    {
                        GUIManager.ShowView<SystemPrompt>();
                    }
                    // Order (castExe, index, packInfo), matching what CallSystemPromptCast reads.
                    GUIManager.CallViewFunc<SystemPrompt>(CallSystemPromptCast, castExe, index, packInfo);
                }
                else
                {
                    m_panelTabExecutor.OnSelectItem(index, packInfo);
                    m_rolePanelController.ActiveSelectFrame(packInfo == null ? false : true);
                    m_rolePanelController.SetSelectFramePos(index);
                }
            }
            else
            {
                m_panelTabExecutor.OnSelectItem(index, packInfo);
                m_rolePanelController.ActiveSelectFrame(packInfo == null ? false : true);
                m_rolePanelController.SetSelectFramePos(index);
                // While the inscription mount is active in the hierarchy, the frame shown just
                // above is hidden again, so on that layout the item is selected with no frame
                // visible.
                if (m_InscriptionMount != null && m_InscriptionMount.gameObject.activeInHierarchy)
                {
                    m_rolePanelController.ActiveSelectFrame(false);
                }

            }
        }
        else
        {
            m_rolePanelController.ActiveSelectFrame(false);
        }
    }
    #endregion
    #region Switch Tabs

    /// <summary>
    /// Walks every registered tab and sets Selected true only on the one whose transform equals
    /// targetTab. A targetTab that is not a key leaves every tab deselected.
    /// </summary>
    private void SelectTabHandle(Transform targetTab)
    {
        foreach (Transform curTab in m_dicTabs.Keys)
        {
            if (curTab == targetTab)
            {                
                m_dicTabs[curTab].Selected = true;
            }
            else
            {
                m_dicTabs[curTab].Selected = false;
            }
        }
    }

    /// <summary>
    /// Toggles between the inscription layout and the normal one. True turns the inscription mount
    /// on and the item slots, circular arrow, soul sprite button and switch buttons off, and false
    /// reverses it. Each widget is null-checked, so missing ones are skipped.
    /// </summary>
    private void SetInscriptionActive(bool bShow)
    {
        if (m_InscriptionMount != null)
        {
            m_InscriptionMount.gameObject.SetActive(bShow);
        }
        if (itemSlots != null && itemSlots.Count > 0)
        {
            for (int i = 0; i < itemSlots.Count; i++)
            {
                itemSlots[i].gameObject.SetActive(!bShow);
            }
        }
        if (circleArrow != null)
        {
            circleArrow.gameObject.SetActive(!bShow);
        }
        if (m_soulSpriteBtn != null)
        {
            m_soulSpriteBtn.gameObject.SetActive(!bShow);
        }
		if(mSwitchBtns != null)
		{
			mSwitchBtns.gameObject.SetActive(!bShow);
		}
    }

    /// <summary>
    /// Builds the executor for a tab. A request for the type already active returns at once;
    /// otherwise the old executor is disposed and cleared before the new one is created. Afterwards
    /// the role panel is told the tab, and an equipment box is re-selected through
    /// OnClickEquipmentBox.
    /// </summary>
    private void SetupTabExecutor_childFun(TABNAME type)
    {
        if (m_panelTabExecutor != null)
        {
            if (m_panelTabExecutor.GetTabType == type)
            {
                return;
            }
            else
            {
                // Dispose runs before the reference is dropped, and the replacement is created
                // only after this.
                m_panelTabExecutor.Dispose();
                m_panelTabExecutor = null;
            }
        }
        // Resets to the normal layout first; only the INSCRIPTION case switches the inscription
        // layout back on after its executor is made.
        SetInscriptionActive(false);

        // A type matching none of the cases leaves m_panelTabExecutor null and m_Title unchanged.
        // Either OnClickEquipmentBox call below then only hides the selection frame.
        switch (type)
        {
            case TABNAME.STRENGTHEN:
                m_panelTabExecutor = new StrengthenExecutor(m_StrengthenInfo);
                m_Title.text = TextManager.GetUIString("UI60000");
                break;
            case TABNAME.GEMMOUNT:
                m_panelTabExecutor = new GemMountExecutor(m_GemMount);
                m_Title.text = TextManager.GetUIString("UI60001");
                break;
            case TABNAME.SOUL:
                m_panelTabExecutor = new SoulMountExecutor(m_SoulMount);
                m_Title.text = TextManager.GetUIString("UI60002");
                break;
            case TABNAME.CAST:
                // The CAST case also stores the same instance in the panel's castExe field, which
                // the OK callback in CallSetupTabExecutorCast later reads.
                m_panelTabExecutor = new CastExecutor(m_CastMount);
                if (m_panelTabExecutor != null)
                {
                    castExe = m_panelTabExecutor as CastExecutor;
                }
                m_Title.text = TextManager.GetUIString("UI17011");
                break;
            case TABNAME.REFINE:
                m_panelTabExecutor = new RefineExecutor(m_RefineMount);
                m_Title.text = TextManager.GetUIString("UI170019");
                break;
            case TABNAME.INSCRIPTION:
                m_panelTabExecutor = new InscriptionExecutor(m_InscriptionMount);
                m_Title.text = TextManager.GetUIString("ui_Inscription_001");
                SetInscriptionActive(true);
                break;
        }

        if (m_rolePanelController != null)
        {
            // REFINE is reported to the role panel as STRENGTHEN; every other type is passed
            // through unchanged.
            if (type == TABNAME.REFINE)
            {
                m_rolePanelController.OnSelectStrenTab(TABNAME.STRENGTHEN);
            }
            else
            {
                m_rolePanelController.OnSelectStrenTab(type);
            }

            // -1 means no box is remembered. The first equipped item is found, its index stored
            // and its box clicked through the Transform overload, and with no equipment nothing is
            // selected. A remembered index goes through the int overload instead. That overload
            // may raise a prompt if the new executor's state calls for one, and it ignores an
            // index whose slot is now empty.
            if (iSelectEquipBoxIndex == -1)
            {
                PackItemInfo firstEquipData = Instance.Get<RoleEquipmentInfo>().GetFirstEquipData();
                if (firstEquipData != null)
                {
                    iSelectEquipBoxIndex = firstEquipData.index;
                    OnClickEquipmentBox(m_rolePanelController.GetEquipBoxTrans(firstEquipData.index));
                }
            }
            else
            {
                OnClickEquipmentBox(iSelectEquipBoxIndex);
            }
        }
    }

    /// <summary>
    /// Prompt filler raised by SetupTabExecutor when leaving the refine tab while it is in its
    /// EndRefineBtn state; args[0] carries the target tab type.
    /// </summary>
    private void CallSetupTabExecutor(IView view, params object[] args)
    {
        if (args != null)
        {
            // args[0] is unboxed as int and then converted to TABNAME.
            TABNAME type = (TABNAME)(int)args[0];
            SystemPrompt prompt = view as SystemPrompt;

            if (prompt != null)
            {
                PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                data.layer = 3;
                data.title = TextManager.GetUIString("UI30108");
                string tmpStr = TextManager.GetUIString("UI170040");
                data.content = tmpStr;

                data.style = PromptType.Style.CANCEL;
                data.callback_ok = delegate (PromptType prompt_data)
                {
                    // On confirm the highlight moves to the sprite for the target type and the
                    // executor is rebuilt. GetSpirteByType falls back to m_Refine for unlisted
                    // types, so confirming a switch to INSCRIPTION highlights the refine tab.
                    SelectTabHandle(GetSpirteByType(type).transform);
                    SetupTabExecutor_childFun(type);
                    GUIManager.DestroyView<SystemPrompt>();
                };
                data.callback_cancel = delegate (PromptType prompt_data)
                {
                    // Cancel keeps the refine executor and puts the highlight back on the refine
                    // tab, so the strip matches the executor that stays active.
                    SelectTabHandle(m_Refine.transform);
                    GUIManager.DestroyView<SystemPrompt>();
                };
                prompt.UpdateContent(data);
            }
        }
    }

    /// <summary>
    /// Cast twin of CallSetupTabExecutor, raised when leaving the cast tab while the cast executor
    /// is in its OnClickChangeSoul state.
    /// </summary>
    private void CallSetupTabExecutorCast(IView view, params object[] args)
    {
        if (args != null)
        {
            TABNAME type = (TABNAME)(int)args[0];
            SystemPrompt prompt = view as SystemPrompt;

            if (prompt != null)
            {
                PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                data.layer = 3;
                data.title = TextManager.GetUIString("UI30108");
                string keyStr = TextManager.GetUIString("UI_ChangeSoulTips");
                data.content = keyStr;

                data.style = PromptType.Style.CANCEL;
                // This castExe is the panel field set when the CAST executor was built. It gets
                // isOpen cleared and OnSelectSureHandler called on a new PromptType before
                // SetupTabExecutor_childFun disposes it.
                data.callback_ok = delegate (PromptType prompt_data)
                {
                    if (castExe != null)
                    {
                        castExe.isOpen = false;
                        PromptType prompts = new PromptType();
                        castExe.OnSelectSureHandler(prompts);
                    }
                    SelectTabHandle(GetSpirteByType(type).transform);
                    SetupTabExecutor_childFun(type);
                    GUIManager.DestroyView<SystemPrompt>();
                };
                data.callback_cancel = delegate (PromptType prompt_data)
                {
                    SelectTabHandle(m_Cast.transform);
                    GUIManager.DestroyView<SystemPrompt>();
                };
                prompt.UpdateContent(data);
            }
        }
    }


    /// <summary>
    /// Entry for switching tabs. While the panel is not hidden and an executor exists, the same
    /// type is a no-op. A refine or cast executor in its pending click state sends the switch
    /// through a confirmation prompt, and any other case switches at once. With isHide true, or no
    /// executor, the switch never prompts.
    /// </summary>
    private void SetupTabExecutor(TABNAME type)
    {
        if (this == null)
        {
            return;
        }
        if (isHide == false && m_panelTabExecutor != null)
        {
            if (m_panelTabExecutor.GetTabType == type)
            {
                return;
            }
            else if (m_panelTabExecutor.GetTabType == TABNAME.REFINE && m_dicTabs.ContainsKey(m_Refine.transform))
            {
                RefineExecutor refineExe = m_panelTabExecutor as RefineExecutor;
                if (refineExe.mClickType == RefineClickType.EndRefineBtn)
                {
                    if (!GUIManager.HasView<SystemPrompt>())
                    {
                        GUIManager.ShowView<SystemPrompt>();
                    }
                    // The type travels through CallViewFunc and is read back as args[0] by
                    // CallSetupTabExecutor; the executor stays unchanged until the user confirms.
                    GUIManager.CallViewFunc<SystemPrompt>(CallSetupTabExecutor, type);
                }
                else
                {
                    SetupTabExecutor_childFun(type);
                }
            }
            else if (m_panelTabExecutor.GetTabType == TABNAME.CAST && m_dicTabs.ContainsKey(m_Cast.transform))
            {
                // This local castExe shadows the panel's castExe field; only the local is read in
                // this branch.
                CastExecutor castExe = m_panelTabExecutor as CastExecutor;
                if (castExe.changeSoulState == CastExecutor.ChangeSoulState.OnClickChangeSoul)
                {
                    if (!GUIManager.HasView<SystemPrompt>())
                    {
                        GUIManager.ShowView<SystemPrompt>();
                    }
                    // Same deferral for the cast executor, with the prompt filled by
                    // CallSetupTabExecutorCast.
                    GUIManager.CallViewFunc<SystemPrompt>(CallSetupTabExecutorCast, type);
                }
                else
                {
                    SetupTabExecutor_childFun(type);
                }
            }
            else
            {
                SetupTabExecutor_childFun(type);
            }
        }
        else
        {
            SetupTabExecutor_childFun(type);
        }
    }
    #endregion
    #region link

    /// <summary>
    /// Maps a tab type to its strip sprite; any type not listed, INSCRIPTION included, returns
    /// m_Refine.
    /// </summary>
    private UISprite GetSpirteByType(TABNAME type)
    {
        switch (type)
        {
            case TABNAME.STRENGTHEN:
                return m_Strengthen;
            case TABNAME.GEMMOUNT:
                return m_Gems;
            case TABNAME.CAST:
                return m_Cast;
            case TABNAME.REFINE:
                return m_Refine;
            case TABNAME.SOUL:
                return m_Soul;
            default:
                return m_Refine;
        }
    }
    /// <summary>
    /// 1 shows the first pad and hides the second, 2 does the opposite, and any other value leaves
    /// both as they are.
    /// </summary>
    public void SetBackGround(int type)
    {
        switch (type)
        {
            case 1:
                m_BackPad_1.gameObject.SetActive(true);
                m_BackPad_2.gameObject.SetActive(false);
                break;
            case 2:
                m_BackPad_1.gameObject.SetActive(false);
                m_BackPad_2.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sets the strengthen and cast red points from current state. If the tip manager's list is
    /// null or empty, the method returns before either point is touched, the cast point included.
    /// </summary>
    void InitRedPoint()
    {
        RedTipManager manager = Instance.Get<RedTipManager>();
        if (manager.list_Tippers == null || manager.list_Tippers.Count == 0)
        {
            return;
        }
        for (int i = 0; i < manager.list_Tippers.Count; i++)
        {
            var item = manager.list_Tippers[i];
            // The strengthen point takes the static StrengthenPointTipper.isShowStrength. The loop
            // only checks that such a tipper is registered and stops at the first one; with none
            // registered the strengthen point is left unchanged.
            if (item is StrengthenPointTipper)
            {
                SetRedPoint(TABNAME.STRENGTHEN, StrengthenPointTipper.isShowStrength);
                break;
            }
        }

        // The cast point stays off when RoleEquipmentInfo is unavailable; otherwise
        // IsEquipCanCondition decides it.
        bool bVal = false;
        RoleEquipmentInfo eq = Instance.Get<RoleEquipmentInfo>();
        if (eq != null)
        {
            bVal = eq.IsEquipCanCondition();
        }

        SetRedPoint(TABNAME.CAST, bVal);

    }

    /// <summary>
    /// Only STRENGTHEN, GEMMOUNT and CAST have badge sprites; any other type, or a badge that is
    /// null, makes the call a no-op.
    /// </summary>
    public void SetRedPoint(TABNAME type, bool active)
    {
        UISprite point = null;
        switch (type)
        {
            case TABNAME.STRENGTHEN:
                point = redPoint_strengthen;
                break;
            case TABNAME.GEMMOUNT:
                point = redPoint_gem;
                break;
            case TABNAME.CAST:
                point = redPoint_cast;
                break;
            default:
                break;
        }

        if (point != null)
        {
            point.gameObject.SetActive(active);
        }
    }
    #endregion

    #region cast
    #region inherited class
    public partial class CastExecutor : IStrengthenPanelTab
    {

        const int maxRedStarLv = 10;    //max red level
        const float endureTime = 0.5f;
        /// <summary>
        /// Nine entries, so valid indices run from 0 to 8.
        /// </summary>
        static readonly string[] _stageLv = { 
                                            "weijinjie" , "yijie" , "erjie" , 
                                            "sanjie" , "sijie" , "wujie" , 
                                            "liujie" , "qijie" , "bajie" };
        static readonly float BTN_CLICK_INTERVAL = 1.5f;

        #region 铸魂模式组变量
        /// <summary>
        /// Public so the owning panel can read it. While it is OnClickChangeSoul, equipment box
        /// clicks and tab switches are held behind the change-soul prompt. Starts at None.
        /// </summary>
        public ChangeSoulState changeSoulState = ChangeSoulState.None;

        /// <summary>
        /// Cleared by the panel's prompt callbacks just before OnSelectSureHandler is invoked.
        /// </summary>
        public bool isOpen;//子面板打开状态
        private int StoneBag = 0;//背包内石头数量
        private int curQuality;//当前装备品质
        private bool isMax = false;//当前装备生灵等级红装？

        private GameObject castCosumeItem;
        private GameObject castCosumeCorpper;
        UITexture xuehunTex;
        private UILabel luckyLabel, xuehunLbl;
        private UISprite halfConsumeSprite;

        private EquipCastInfo originalEquipInfo;
        private EquipCastInfo outEquipInfo;
        private EquipCastConsume cosumeItemInfo;
        private EquipCastConsume cosumeCorpperInfo;


        private CastConfigData castData;
        private RedCastConfigData data;
        private CastConfigData tmpCastData;
        private long mSmelt;
        private long mBloodSoul;//红装消耗的血魂石数量
        private long mSmeltValue;
        private int equipIndex;
        //镕炼模式组
        GameObject castParent;
        private int mSmeltAmount = 0;
        private int mBloodCastStoneCount = 0;
        int needConsume = 0;
        long bagHasCount = 0;
        string pNeedItemID;
        #region 镕炼模式面板成员
        private UILabel castOriginalAdd1 = null;
        private UILabel castOriginalAdd2 = null;
        private UILabel castOriginalAdd3 = null;
        private UILabel castOriginalAdd4 = null;

        private UILabel castNewAdd1 = null;
        private UILabel castNewAdd2 = null;
        private UILabel castNewAdd3 = null;
        private UILabel castNewAdd4 = null;

        UILabel redEquipmentName;
        private List<UISprite> castStarsList = new List<UISprite>();
        private List<UILabel> castOriginalList = new List<UILabel>();
        private List<UILabel> castNewList = new List<UILabel>();
        #endregion
        //逆转模式面板成员
        GameObject parent = null;
        GameObject changeSoulParent = null;
        GameObject changeSoulStone = null;
        GameObject changeSoulStarParent = null;
        private UITexture changeSoulStoneItemTex = null;//道具icon
        private UISprite changeSoulStoneItemQuality = null;//道具品质底色
        private UILabel changeSoulStoneItemNum = null;//道具数量
        private UISprite changeSoulRedItemQuality = null;//道具品质底色
        private UITexture changeSoulRedItemTex = null;//道具icon
        private UISprite changeSoulSubScript = null;//角标
        private UISprite changeSoulSoulStep = null;//魂值
        private UISprite addSoulStoneParent = null;
        private UISprite addSoulStoneQuality = null;
        private UITexture addSoulStoneTex = null;
        private bool isAddSoulStoneActive = false;//是否点击加石头按钮
        private bool isClickStone = false;//英魂石浮动效果

        #region 铸魂模式面板成员
        private UILabel changeOriginalAdd1 = null;
        private UILabel changeOriginalAdd2 = null;
        private UILabel changeOriginalAdd3 = null;
        private UILabel changeOriginalAdd4 = null;

        private UILabel changeNewAdd1 = null;
        private UILabel changeNewAdd2 = null;
        private UILabel changeNewAdd3 = null;
        private UILabel changeNewAdd4 = null;
        private List<UISprite> changeSoulStarsList = new List<UISprite>();
        private List<UILabel> changeOriginalList = new List<UILabel>();
        private Dictionary<string, string> changeSoulDic = new Dictionary<string, string>();
        private List<UILabel> changeNewList = new List<UILabel>();
        #endregion
        #endregion
        #region infuse red soul
        GameObject infuseSoulParent;
        UILabel infuseOriginalAdd1;
        UILabel infuseOriginalAdd2;
        UILabel infuseOriginalAdd3;
        UILabel infuseOriginalAdd4;
        UILabel infuseNewAdd1;
        UILabel infuseNewAdd2;
        UILabel infuseNewAdd3;
        UILabel infuseNewAdd4;
        UISprite infuseSoulBtn;
        List<UISprite> infuseSoulStarsList = new List<UISprite>();
        List<UILabel> infuseOriginalList = new List<UILabel>();
        List<UILabel> infuseNewList = new List<UILabel>();

        int mCapitalAmount;
        int bloodCastStoneCount;
        int curBloodCastStone;
        UIButton mInfuseSoulHelpBtn;
        string curEquipId = string.Empty;
        string bloodCastStone = "Item2020003";
        RedCastConfigData infuseSoulRedData;
        #endregion

        #region RedEquipGo

        GameObject redEquipParent;

        Transform oldTran;
        UITexture oldTex;
        UILabel oldStackNum;
        GameObject oldStars;
        UISprite oldSubScript;
        UILabel oldName;
        UISprite oldStage;
        UILabel oldBase1;
        UILabel oldBase2;
        UILabel oldBase3;
        UILabel oldBase4;
        UILabel oldAdd1;
        UILabel oldAdd2;
        UILabel oldAdd3;
        UILabel oldAdd4;
        UILabel oldAddDics;
        List<UISprite> oldStarList = new List<UISprite>();
        List<UILabel> oldBasePropList = new List<UILabel>();
        List<UILabel> oldAddPropList = new List<UILabel>();

        Transform newTran;
        UITexture newTex;
        GameObject newStars;
        UISprite newSubScript;
        UILabel newName;
        UISprite newStage;
        UILabel newBase1;
        UILabel newBase2;
        UILabel newBase3;
        UILabel newBase4;
        UILabel newAdd1;
        UILabel newAdd2;
        UILabel newAdd3;
        UILabel newAdd4;
        UILabel newAddDics;
        List<UISprite> newStarList = new List<UISprite>();
        List<UILabel> newBasePropList = new List<UILabel>();
        List<UILabel> newAddPropList = new List<UILabel>();
        #endregion
        //窗体资源控件
        private UITexture BgTexture = null;
        private Material mat = null;
        private UITexture itemConsumeIcon = null;
        private UILabel itemConsumeLabel = null;
        private UITexture corpperIcon = null;
        private UILabel corpperLabel = null;
        private UILabel luckyLbl = null;

        private GameObject originalEquipObj = null;
        private GameObject outEquioObj = null;
        private GameObject canCastPart = null;
        private GameObject canNotCastPart = null;
        GameObject canCastRedtPart;
        private GameObject castButton = null;
        public UISprite changeSoulBtn = null;
        private UISprite raiseStarBtn = null;
        private UISprite bloodCastBtn = null;
        private UISprite redCastBtn = null;
        private UISprite ArrowBtn = null;
        CTweenPosition arrowTP;
        //逆转模式组控件
        UISprite changeBtn = null;//铸魂

        GameObject btnParent = null;
        UISprite sureBtn = null;
        UISprite cancelBtn = null;
        UIButton mChangeSoulHelpBtn;

        CastConfigData tempCastData;
        RedChangeSoulConfigData changeSoulRedData;

        /// <summary>
        /// Root GameObject of the cast tab, taken from the transform handed to the constructor.
        /// </summary>
        private GameObject m_prefab;

        public CastExecutor(Transform castTrans)
        {
            if (castTrans == null)
            {
                LogSystem.LogWarning("Cast transform is null,please check StrengthenPanel prefab!");
            }
            // m_prefab is assigned before OnStart is called.
            m_prefab = castTrans.gameObject;
            OnStart();

        }
    }
    #endregion
    #endregion
}
