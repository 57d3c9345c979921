/*
 * Nested types of the equipment strengthening panel: the tab enum and open parameters, the tab
 * button state, part of the strengthen tab's executor, refine-related enums, the tab interface and
 * a child-panel base class. TabObj changes its sprite, label colour and label offset on selection
 * and reports a newly selected tab through a static callback shared by every tab. The
 * StrengthenExecutor part compares costs against the player's gold and strengthen stones, sets
 * shortfall flags, and spawns copies of template effect objects for strengthen results.
 * IStrenChildPanelController ties its Active flag to its root object's active state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class StrengthenPanel : IView
{
    /// <summary>
    /// Tabs of the panel; PanelOpenParam pairs one with an index given when the panel opens.
    /// </summary>
    public enum TABNAME
    {
        STRENGTHEN,
        GEMMOUNT,
        SOUL,
        CAST,
        REFINE,
        INSCRIPTION,
    }

    public class PanelOpenParam
    {
        public TABNAME tab;
        public int index;
    }

    private class TabObj
    {
        private bool b_selected;
        private UISprite m_sp;
        private UILabel m_label;
        private TABNAME m_tabName;
        public TabObj(UISprite tabSprite, UILabel tabLabel, TABNAME tabName)
        {
            m_sp = tabSprite;
            m_label = tabLabel;
            b_selected = false;
            m_tabName = tabName;
        }

        public delegate void OnSelect(TABNAME tabName);
        /// <summary>
        /// Static, so one handler is shared by every TabObj. It fires only on a change to selected,
        /// never on deselection or on setting the current value.
        /// </summary>
        public static OnSelect onSelect = null;
        public bool Selected
        {
            get { return b_selected; }
            set
            {
                // Setting the current value returns here, so onSelect fires once per change to
                // selected.
                if (b_selected == value) return;

                b_selected = value;
                if (value)
                {
                    m_sp.spriteName = "yijiyeqianbtn-down";
                    m_label.color = UnityEngine.Color.white;
                    Vector3 childPos = Vector3.zero;
                    // Selected labels sit at y -4 and unselected ones at -6; x and z are reset to
                    // 0 in both cases.
                    childPos.y = -4;
                    m_label.transform.localPosition = childPos;

                    if (onSelect != null)
                    {
                        onSelect(m_tabName);
                    }
                }
                else
                {
                    m_sp.spriteName = "yijiyeqianbtn-up";
                    // Dividing by 255 turns byte channels into the 0 to 1 colour range; red 105
                    // becomes about 0.41.
                    m_label.color = new Vector4(105, 144, 166, 255) / 255;
                    Vector3 childPos = Vector3.zero;
                    childPos.y = -6;
                    m_label.transform.localPosition = childPos;
                }
            }
        }
    }

    #region StrengthenPanel
    private partial class StrengthenExecutor : IStrengthenPanelTab
    {
        enum EQUIP_STRENGTHEN_TYPE
        {
            EQUIP_STRENGTHEN_ONCE,
            EQUIP_STRENGTHEN_AUTO,
        }

        /// <summary>
        /// Shows owned gold over required gold and sets b_moneyRequired. With 500 owned and 800
        /// required the text is [FF0000]500[FFFFFF]/800, with the owned amount in red. Equal
        /// amounts count as enough.
        /// </summary>
        private void RefreshCoinCost()
        {
            long money = Instance.Get<MoneyData>().MGold;
            if (curReqMoneyCount > money)
            {
                m_costNum.text = UtilTools.StringBuilder("[FF0000]", money.ToString(), "[FFFFFF]/", curReqMoneyCount.ToString());
                b_moneyRequired = true;
            }
            else
            {
                m_costNum.text = UtilTools.StringBuilder("[FFFFFF]", money.ToString(), "/", curReqMoneyCount.ToString());
                b_moneyRequired = false;
            }
        }

        /// <summary>
        /// Sums the stack counts of every StrengthenStone item in the bag into strengthenStoneLeft;
        /// stacks of 3 and 5 give 8, and a null dictionary gives 0. The sum is then shown against
        /// curReqStoneCount in the same format as the gold cost. The button label gets the same
        /// text in both branches.
        /// </summary>
        private void RefreshStoneCost()
        {
            Dictionary<string, PackItemInfo> dict = PackageDataManager.Instance.GetCertainKindOfItems("StrengthenStone");
            strengthenStoneLeft = 0;
            if (null != dict)
            {
                foreach (string key in dict.Keys)
                {
                    PackItemInfo itemDataInBag = dict[key];
                    strengthenStoneLeft += itemDataInBag.stackNumber;
                }
            }
            if (curReqStoneCount > strengthenStoneLeft)
            {
                m_costmaterialNum.text = UtilTools.StringBuilder("[FF0000]", strengthenStoneLeft.ToString(), "[FFFFFF]/", curReqStoneCount.ToString());
                b_stoneRequired = true;
                lb_btnName.text = TextManager.GetUIString("UI60000");
            }
            else
            {
                m_costmaterialNum.text = UtilTools.StringBuilder("[FFFFFF]", strengthenStoneLeft.ToString(), "/", curReqStoneCount.ToString());
                b_stoneRequired = false;
                lb_btnName.text = TextManager.GetUIString("UI60000");
            }
        }

        /// <summary>
        /// Clones the template label under the same parent at the same local position with unit
        /// scale and activates the clone. The template itself is left as it is.
        /// </summary>
        private void DisplayStrenOneLv()
        {
            GameObject obj = UnityEngine.Object.Instantiate(artStrenLabelObj) as GameObject;
            obj.transform.parent = artStrenLabelObj.transform.parent;
            obj.transform.localPosition = artStrenLabelObj.transform.localPosition;
            obj.transform.localScale = Vector3.one;

            obj.SetActive(true);
        }

        /// <summary>
        /// Levels below STAGE_2, which is 2, spawn nothing. For other levels the clone's
        /// StrengthenNum sprite is named q_ plus the level, so level 3 gives q_3, and is then
        /// resized to its pixel size.
        /// </summary>
        private void DisplayStrenCritLabel(int strenLv)
        {
            if (strenLv < (int)SOUL_STAGE.STAGE_2) return;

            GameObject obj = UnityEngine.Object.Instantiate(artCritLabelObj) as GameObject;
            obj.transform.parent = artCritLabelObj.transform.parent;
            obj.transform.localPosition = artCritLabelObj.transform.localPosition;
            obj.transform.localScale = Vector3.one;

            obj.SetActive(true);
            Transform critNumTransform = obj.transform.FindChild("StrengthenNum");
            if (critNumTransform != null)
            {
                UISprite critSprite = critNumTransform.GetComponent<UISprite>();
                if (critSprite != null)
                {
                    critSprite.spriteName = UtilTools.StringBuilder("q_", strenLv.ToString());
                    critSprite.MakePixelPerfect();
                }
            }
        }

        /// <summary>
        /// Clones the one-key strengthen template and shows the strengthen-count and crit-count
        /// children only when their counts are above zero. Each count is written into that child's
        /// Num label, with g passed as the second argument.
        /// </summary>
        private void EasyStrengthDisplay(int nStrengthTimes, int nCritTimes)
        {
            GameObject obj = UnityEngine.Object.Instantiate(objEasyStrength) as GameObject;
            obj.transform.parent = objEasyStrength.transform.parent;
            obj.transform.localPosition = objEasyStrength.transform.localPosition;
            obj.transform.localScale = Vector3.one;
            obj.SetActive(true);

            if (nStrengthTimes > 0)
            {
                Transform strengthTimesTransform = obj.transform.FindChild("StrengthenTimes");
                if (strengthTimesTransform != null)
                {
                    Transform numger = strengthTimesTransform.FindChild("Num");
                    UINumLabel strenLabel = numger.GetComponent<UINumLabel>();
                    if (strenLabel != null)
                    {
                        strenLabel.WriteConstomNumText(nStrengthTimes.ToString(), "g");
                    }
                    strengthTimesTransform.gameObject.SetActive(true);
                }
            }


            if (nCritTimes > 0)
            {
                Transform critTimesTransform = obj.transform.FindChild("CritTimes");
                if (critTimesTransform != null)
                {
                    Transform numger = critTimesTransform.FindChild("Num");
                    UINumLabel critLabel = numger.GetComponent<UINumLabel>();
                    if (critLabel != null)
                    {
                        critLabel.WriteConstomNumText(nCritTimes.ToString(), "g");
                    }
                    critTimesTransform.gameObject.SetActive(true);
                }
            }
        }
        #region IStrengthenPanelTab

        /// <summary>
        /// Finalizer that nulls the widget references and every slot of propFields; it runs only
        /// when the garbage collector finalizes the executor.
        /// </summary>
        ~StrengthenExecutor()
        {
            m_MainTransform = null;
            m_itemSlot = null;
            m_itemName = null;
            m_itemLvNum = null;
            m_strengthenLvNum = null;
            m_strengthenLvNumArrow = null;
            m_strengthenLvToNum = null;
            for (int i = 0; i < propFields.Length; i++)
                propFields[i] = null;
            m_costNum = null;
            m_costmaterialNum = null;
            m_StrengthenBtn = null;
            m_EasyStrengthenBtn = null;
            strengthenPage1 = null;
            strengthenPage2 = null;
            artCritLabelObj = null;
            artStrenLabelObj = null;
        }


        #endregion
    }
#endregion


    #region ItemRefine

    //精炼材料类型
    public enum ChooseRefineType
    { 
        Normal=0, //普通材料
        GaoJi,      //高级材料
        ZhiZun ,       //至尊材料，
        /// <summary>
        /// Takes the next value, 3, because only Normal has an explicit value; GaoJi is 1 and
        /// ZhiZun is 2.
        /// </summary>
        EQUIP_BAPTISE_AUTO,//自动消耗

    }

    


    /// <summary>
    /// Values start at 1, so a field left at its default 0 matches no member.
    /// </summary>
    public enum RefineConsumeType
    { 
        GaoJiStone=1, //高级精炼使用的材料是高级精炼石
        GaoJiCopper=2,//使用高级精炼的铜币
        ZhiZunYuanBao=3,//使用至尊的元宝
       
    }

    public enum RefineClickType
    { 
        BeforeRefineBtn=0,//刚开始进入精炼界面的按钮响应，切换标签类型可以用
        EndRefineBtn=1,//精炼完毕的按钮，
        EndSave=2,//精炼完毕之后保留,
        NoRefine=3,
    }

    /// <summary>
    /// Runs from NONE = 0 to STAGE_4 = 4, with MAX an alias of STAGE_4. DisplayStrenCritLabel
    /// compares strengthen levels against STAGE_2.
    /// </summary>
    public enum SOUL_STAGE
    {
        NONE,
        STAGE_1,
        STAGE_2,
        STAGE_3,
        STAGE_4,
        MAX=STAGE_4,
    }
    #endregion

    #region IStrengthenPanelTab

    /// <summary>
    /// Contract for each tab's logic: choosing a bag item by index, routing clicks, naming the tab
    /// it serves, and disposal.
    /// </summary>
    private interface IStrengthenPanelTab
    {
        void OnSelectItem(int index, PackItemInfo packinfo);
        void OnClick(GameObject sender, object param);
        TABNAME GetTabType { get; }
        void Dispose();
    }

    /// <summary>
    /// Base for child panels that own a root Transform. The constructor hides the root so a new
    /// controller starts inactive, and Active changes the GameObject only when the value actually
    /// changes.
    /// </summary>
    private abstract class IStrenChildPanelController : IDisposable
    {
        private bool m_bActive;
        protected Transform m_MainTransform;

        public IStrenChildPanelController(Transform t)
        {
            m_MainTransform = t;
            m_MainTransform.gameObject.SetActive(false);
            m_bActive = false;
        }

        public bool Active
        {
            get
            {
                return m_bActive;
            }
            set
            {
                if (m_bActive != value)
                {
                    m_bActive = value;
                    m_MainTransform.gameObject.SetActive(m_bActive);
                }
            }
        }

        public abstract bool OnClick(GameObject sender, object param);

        /// <summary>
        /// Empty by default, for subclasses to override.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }

    #endregion
}
