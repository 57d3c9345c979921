/*
 * Manages the auto-smelt filter panel nested in EquipmenetMain: one toggle per quality plus a
 * high-level toggle, and an arrow button that slides the container between two positions. Toggle
 * states are read from the SystemSetting.FuseConfig bitmask at construction, and a mask built from
 * them is written back in OnDestroy, which EquipmenetMain.OnHide calls. filterDic mirrors the
 * toggles, keyed by QUALITYTYPE value; GetQualitySelect refreshes it from the toggles and returns
 * the checked keys to ChooseEquipForAutoFuse. Turning on the orange or high-level toggle opens a
 * confirm prompt whose answer sets the toggle.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class EquipmenetMain
{
    private class FuseConfiger
    {
        /// <summary>
        /// IN is the resting position and OUT the slid-left one; TWEENING blocks arrow clicks while
        /// the container moves.
        /// </summary>
        private enum ARROWBTNSTATE
        {
            IN,
            OUT,
            TWEENING
        }

        private const float slideDuration = 0.2f;

        /// <summary>
        /// Container targets for IN (x 50) and OUT (x -110), reached in slideDuration seconds.
        /// </summary>
        Vector3 rightContainerPos = new Vector3(50, 0, 0);
        Vector3 leftContainerPos = new Vector3(-110, 0, 0);

        /// <summary>
        /// Set only when every child is found; until then, OnClick ignores clicks.
        /// </summary>
        bool init;
        Transform m_container;
        UIButton uibtn_Arrow;
        ARROWBTNSTATE arrowState;
        Dictionary<UIToggle, QUALITYTYPE> dic_Toggle;
        /// <summary>
        /// Filled by LoadFuseConfig and by the prompt answers; GetQualitySelect only updates keys
        /// already present in it.
        /// </summary>
        Dictionary<int, bool> filterDic = new Dictionary<int, bool>();

        /// <summary>
        /// Finds the container, the arrow and the five toggles in order. A missing child returns
        /// early with init false and LoadFuseConfig not run, so filterDic stays empty and
        /// GetQualitySelect returns nothing, which auto mode treats as no quality chosen.
        /// </summary>
        public FuseConfiger(Transform mainTransform)
        {
            init = false;
            if (mainTransform == null)
            {
                return;
            }
            m_container = mainTransform.FindChild("Container");
            if (m_container == null)
            {
                return;
            }
            Transform child = m_container.FindChild("arrowBtn");
            if (child == null)
            {
                return;
            }
            uibtn_Arrow = child.GetComponent<UIButton>();
            dic_Toggle = new Dictionary<UIToggle, QUALITYTYPE>();
            child = m_container.FindChild("OrangeToggle");
            if (child == null)
            {
                return;
            }
            UIToggle orangeToggle = child.GetComponent<UIToggle>();
            dic_Toggle.Add(orangeToggle, QUALITYTYPE.ORANGE);
            // Only the orange and high-level toggles get change handlers, for their confirm
            // prompts.
            SetOnChangeHandle(orangeToggle, OnClickOrangeToggle);
            child = m_container.FindChild("PurpleToggle");
            if (child == null)
            {
                return;
            }
            dic_Toggle.Add(child.GetComponent<UIToggle>(), QUALITYTYPE.PURPLE);
            child = m_container.FindChild("BlueToggle");
            if (child == null)
            {
                return;
            }
            dic_Toggle.Add(child.GetComponent<UIToggle>(), QUALITYTYPE.BLUE);
            child = m_container.FindChild("GreenToggle");
            if (child == null)
            {
                return;
            }
            dic_Toggle.Add(child.GetComponent<UIToggle>(), QUALITYTYPE.GREEN);
			child = m_container.FindChild("HighLevelToggle");
			if(child == null)
			{
				return;
			}
			UIToggle highLevelToggle = child.GetComponent<UIToggle>();
			dic_Toggle.Add(highLevelToggle, QUALITYTYPE.HighLevel);
			SetOnChangeHandle(highLevelToggle, OnClickHighLevelToggle);

            LoadFuseConfig();
            init = true;
            arrowState = ARROWBTNSTATE.IN;
        }

        /// <summary>
        /// Returns true when the click was on the arrow, telling EquipmenetMain to stop checking
        /// other buttons.
        /// </summary>
        public bool OnClick(GameObject sender)
        {
            if (!init)
            {
                return false;
            }
            if (sender == uibtn_Arrow.gameObject)
            {
                ClickArrowBtnHandle();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Saves the toggles; called from EquipmenetMain.OnHide.
        /// </summary>
        public void OnDestroy()
        {
            SaveFuseConfig();
        }

        #region 融炼配置加载与保存
        /// <summary>
        /// Bits: 0x08 is orange, 0x04 purple, 0x02 blue and 0x01 green. Example: a saved 0x05
        /// checks purple and green. HighLevel has no bit and starts unchecked on every load.
        /// </summary>
        private void LoadFuseConfig()
        {
            int val = SystemSetting.FuseConfig;

            var enumer = dic_Toggle.GetEnumerator();
            while (enumer.MoveNext())
            {
                switch (enumer.Current.Value)
                {
                    case QUALITYTYPE.ORANGE:
                        enumer.Current.Key.value = (val & 0x08) == 0 ? false : true;
                        break;
                    case QUALITYTYPE.PURPLE:
                        enumer.Current.Key.value = (val & 0x04) == 0 ? false : true;
                        break;
                    case QUALITYTYPE.BLUE:
                        enumer.Current.Key.value = (val & 0x02) == 0 ? false : true;
                        break;
                    case QUALITYTYPE.GREEN:
                        enumer.Current.Key.value = (val & 0x01) == 0 ? false : true;
                        break;
                    case QUALITYTYPE.HighLevel:
                        enumer.Current.Key.value = false;
                        break;
                }
                int key = (int)enumer.Current.Value;
                if (filterDic.ContainsKey(key))
                {
                    filterDic[key] = enumer.Current.Key.value;
                }
                else
                {
                    filterDic.Add(key, enumer.Current.Key.value);
                }

            }
        }
        /// <summary>
        /// Builds the mask from the checked toggles; HighLevel has no case here and is not stored.
        /// </summary>
        private void SaveFuseConfig()
        {
            int val = 0;
            var enumer = dic_Toggle.GetEnumerator();
            while (enumer.MoveNext())
            {
                switch (enumer.Current.Value)
                {
                    case QUALITYTYPE.ORANGE:
                        if (enumer.Current.Key.value)
                        {
                            val |= 0x00;
                        }
                        break;
                    case QUALITYTYPE.PURPLE:
                        if (enumer.Current.Key.value)
                        {
                            val |= 0x04;
                        }
                        break;
                    case QUALITYTYPE.BLUE:
                        if (enumer.Current.Key.value)
                        {
                            val |= 0x02;
                        }
                        break;
                    case QUALITYTYPE.GREEN:
                        if (enumer.Current.Key.value)
                        {
                            val |= 0x01;
                        }
                        break;
                }
            }
            SystemSetting.FuseConfig = val;
        }
        #endregion

        #region 隐藏与移出按钮处理
        /// <summary>
        /// Slides left from IN and right from OUT; the tween callback then sets the final state and
        /// the arrow rotation.
        /// </summary>
        private void ClickArrowBtnHandle()
        {
            if (arrowState == ARROWBTNSTATE.TWEENING)
            {
                return;
            }
            if (arrowState == ARROWBTNSTATE.IN)
            {
                CTweenPosition ctPosition = TweenerManager.Instance.BeginPosition(m_container.gameObject, slideDuration, leftContainerPos, string.Empty);
                SetArrowBtnState(ARROWBTNSTATE.TWEENING);
                ctPosition.callback = SetOnFinishedOUT;
            }
            else if (arrowState == ARROWBTNSTATE.OUT)
            {
                CTweenPosition ctPosition = TweenerManager.Instance.BeginPosition(m_container.gameObject, slideDuration, rightContainerPos, string.Empty);
                SetArrowBtnState(ARROWBTNSTATE.TWEENING);
                ctPosition.callback = SetOnFinishedIN;
            }
        }

        private void SetOnFinishedOUT()
        {
            SetArrowBtnState(ARROWBTNSTATE.OUT);
        }
        private void SetOnFinishedIN()
        {
            SetArrowBtnState(ARROWBTNSTATE.IN);
        }

        /// <summary>
        /// Used when auto mode finds no quality selected; it starts the slide unless the panel is
        /// already OUT, including while a tween is running.
        /// </summary>
        public void ForceArrowBtnOut()
        {
            if(arrowState == ARROWBTNSTATE.OUT)
            {
                return;
            }
            CTweenPosition ctPosition = TweenerManager.Instance.BeginPosition(m_container.gameObject, slideDuration, leftContainerPos, string.Empty);
            SetArrowBtnState(ARROWBTNSTATE.TWEENING);
            ctPosition.callback = SetOnFinishedOUT;
        }
        /// <summary>
        /// Mirror of ForceArrowBtnOut, sliding back to the resting position unless the panel is
        /// already IN.
        /// </summary>
        public void ForceArrowBtnIn()
        {
            if(arrowState == ARROWBTNSTATE.IN)
            {
                return;
            }
            CTweenPosition ctPosition = TweenerManager.Instance.BeginPosition(m_container.gameObject, slideDuration, rightContainerPos, string.Empty);
            SetArrowBtnState(ARROWBTNSTATE.TWEENING);
            ctPosition.callback = SetOnFinishedIN;
        }

        /// <summary>
        /// OUT flips the arrow 180 degrees around Y and IN restores it; TWEENING only records the
        /// state.
        /// </summary>
        private void SetArrowBtnState(ARROWBTNSTATE state)
        {
            Vector3 rota = Vector3.one;
            arrowState = state;
            if (state == ARROWBTNSTATE.TWEENING)
            {
                return;
            }
            else if (state == ARROWBTNSTATE.OUT)
            {
                rota.x = 0;
                rota.y = 180;
                rota.y = 0;
                uibtn_Arrow.transform.localRotation = Quaternion.Euler(0, 180, 0);
            }
            else if (state == ARROWBTNSTATE.IN)
            {
                uibtn_Arrow.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
        }
        #endregion

        #region 品质筛选处理
        /// <summary>
        /// Copies each toggle's value into filterDic, then lists the checked keys in filterDic
        /// order. A toggle still awaiting its prompt answer already reads as checked here.
        /// </summary>
        public List<int> GetQualitySelect()
        {
            List<int> stock = new List<int>();
            if (dic_Toggle == null)
            {
                return stock;
            }

            var enumer = dic_Toggle.GetEnumerator();
            while (enumer.MoveNext())
            {
                int key = (int)enumer.Current.Value;
                if (filterDic.ContainsKey(key))
                {
                    filterDic[key] = enumer.Current.Key.value;
                }
            }

            var enumerFilter = filterDic.GetEnumerator();
            while (enumerFilter.MoveNext())
            {
                if (enumerFilter.Current.Value)
                {
                    stock.Add(enumerFilter.Current.Key);
                }
            }
            return stock;
        }
        #endregion

        /// <summary>
        /// Adds the callback to the toggle's onChange list, so it fires on every value change.
        /// </summary>
        private void SetOnChangeHandle(UIToggle toggle, EventDelegate.Callback callback)
        {
            toggle.onChange.Add(new EventDelegate(callback));
        }

		/// <summary>
		/// Runs on every change of the orange toggle. Turning it off needs no prompt; turning it on
		/// opens a cancel-style prompt that carries the toggle in both its OK and cancel params.
		/// </summary>
		private void OnClickOrangeToggle()
        {
            UIToggle orangeToggle = UIToggle.current;
            if (!orangeToggle.value)
            {
                return;
            }
            string msg = TextManager.GetUIString("UI120037");

            PromptType _promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            _promptType.layer = 3;
            _promptType.title = string.Empty;
            _promptType.content = msg;
            _promptType.style = PromptType.Style.CANCEL;
            _promptType.callback_ok = ConfirmOrangeToggle;
            _promptType.okParam = orangeToggle;
            _promptType.callback_cancel = CancelOrangeToggle;
            _promptType.cancelParam = orangeToggle;
            GUIManager.ShowView<SystemPrompt>(_promptType);
        }

        /// <summary>
        /// Same flow for the high-level toggle, with its own message.
        /// </summary>
        private void OnClickHighLevelToggle()
        {
            UIToggle highLevelToggle = UIToggle.current;
            if (!highLevelToggle.value)
            {
                return;
            }
            string msg = TextManager.GetUIString("UI120044");

            PromptType _promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            _promptType.layer = 3;
            _promptType.title = string.Empty;
            _promptType.content = msg;
            _promptType.style = PromptType.Style.CANCEL;
            _promptType.callback_ok = ConfirmHighLevelToggle;
            _promptType.okParam = highLevelToggle;
            _promptType.callback_cancel = CancelHighLevelToggle;
            _promptType.cancelParam = highLevelToggle;
            GUIManager.ShowView<SystemPrompt>(_promptType);
        }

        /// <summary>
        /// OK keeps the toggle checked and records orange as enabled, adding the key if it is
        /// absent.
        /// </summary>
        private void ConfirmOrangeToggle(PromptType data)
        {
            UIToggle toggle = (UIToggle)data.okParam;
            toggle.value = true;
			if (!filterDic.ContainsKey((int)QUALITYTYPE.ORANGE))
			{
				filterDic.Add((int)QUALITYTYPE.ORANGE, false);
			}
			filterDic[(int)QUALITYTYPE.ORANGE] = true;
        }

        /// <summary>
        /// Cancel reads the toggle from okParam, which holds the same toggle as cancelParam, then
        /// unchecks it and records orange as off.
        /// </summary>
        private void CancelOrangeToggle(PromptType data)
        {
			UIToggle toggle = (UIToggle)data.okParam;
            toggle.value = false;
			if (!filterDic.ContainsKey((int)QUALITYTYPE.ORANGE))
			{
				filterDic.Add((int)QUALITYTYPE.ORANGE, false);
			}
			filterDic[(int)QUALITYTYPE.ORANGE] = false;
        }

        /// <summary>
        /// OK for high level: the toggle stays checked and the flag is recorded as on.
        /// </summary>
        private void ConfirmHighLevelToggle(PromptType data)
        {
            UIToggle toggle = (UIToggle)data.okParam;
            toggle.value = true;
            if (!filterDic.ContainsKey((int)QUALITYTYPE.HighLevel))
            {
                filterDic.Add((int)QUALITYTYPE.HighLevel, false);
            }
            filterDic[(int)QUALITYTYPE.HighLevel] = true;
        }

        /// <summary>
        /// Cancel for high level: the toggle is unchecked and the flag is recorded as off.
        /// </summary>
        private void CancelHighLevelToggle(PromptType data)
        {
            UIToggle toggle = (UIToggle)data.okParam;
            toggle.value = false;
            if (!filterDic.ContainsKey((int)QUALITYTYPE.HighLevel))
            {
                filterDic.Add((int)QUALITYTYPE.HighLevel, false);
            }
            filterDic[(int)QUALITYTYPE.HighLevel] = false;
        }
    }
}
