/*
 * Pop-up listing link options from a LinkVo, placed near where the player clicked. Show registers
 * a creation callback that passes the click position, the source panel names and the hide mode,
 * then shows the view with the LinkVo. OnShow keeps the LinkVo and the role, and defers layout
 * until the background sprite initialises. That callback then shrinks the frame for short lists,
 * fills the grid with one index per option and positions the frame by screen quadrant. A selected
 * row is checked against its open condition and routed to a panel or a secret scene, after which
 * the source panels and this panel may be destroyed.
 */
using UnityEngine;

public class LinkTipPanel : IView {
	public ClickLinkItem onClickLinkItem;
	private UIGrid mGrid;
	private UISprite bgFrame;
	private GameObject blackBg;
	private UILabel titleLabel;
	private Transform itemBox;
	private Transform mainPart;
	private LinkVo mLinkVo;
	private string sourcePanelName;

	private Vector3 clickPos;
	/// <summary>
	/// The frame's art is sized for this many rows; fewer rows make AdjustItemCount shrink it.
	/// </summary>
	private int adjustItemCount = 4; //UIGrid默认最大显示item
	private CGameObject Role;

	public LinkTipPanel() : base("LinkTipPanel") {
		this.isPop = true;
		this.isBgReceiveEvent = false;
	}

	public string SourcePaneName {
		set {
			sourcePanelName = value;
		}
	}

	public Vector3 ClickPositon {
		set {
			clickPos = value;
		}
	}

	public override void OnStart() {
		mGrid = this.GetChild<UIGrid>("BgFrame/MainPart/LinkScrollView/UIGrid");
		bgFrame = this.GetChild<UISprite>("BgFrame");
		mainPart = this.GetChild("BgFrame/MainPart").transform;
		blackBg = this.GetChild("BlackBg");
		titleLabel = this.GetChild<UILabel>("BgFrame/MainPart/TitleLabel");
		itemBox = this.GetChild("BgFrame/MainPart/Item").transform;
		
		// The grid holds option indices, and UpdatePetGrid turns each one into row text from the
		// LinkVo arrays.
		mGrid.BindCustomCallBack(UpdatePetGrid);
		mGrid.SelectItem = ClickPetTabItem;
		mGrid.StartCustom();
	}

	public override void OnShow(object arge) {
		base.OnShow();
		mLinkVo = arge as LinkVo;
		// Without a LinkVo the panel shows an alert and registers no layout callback, so it stays
		// empty.
		if (null == mLinkVo) {
			if (null == mLinkVo) {
				PetTool.Alert(TextManager.GetUIString("UI210110"));
				return;
			}
		}
		Role = ObjectManager.mRole;
		if (Role == null) {
			return;
		}

		// Layout waits for this callback because it reads the sprite's drawing dimensions.
		bgFrame.AddInitCallback(OnBgSpriteInitCallback);
	}

	private void OnBgSpriteInitCallback(UISprite bgSprite) {
		int itemCount = mLinkVo.desArray.Length;
		//默认对话框可容纳4个选项,少于时需要调整位置
		AdjustItemCount(itemCount); 
		
		titleLabel.text = TextManager.GetUIString(mLinkVo.title);
		
		// Each grid item's data is just its index into the LinkVo's parallel arrays.
		for (int i = 0; i < itemCount; i++) {
			mGrid.AddCustomData(i);
		}
		mGrid.UpdateCustomView();

		//定位到鼠标点击处
		Camera uiCamera = GUIManager.GetCurrentCamera();
		// The screen position of the click decides which quadrant the frame opens toward.
		Vector3 mousePos = uiCamera.WorldToScreenPoint(clickPos);
		float screenWidth = uiCamera.pixelWidth;
		float screenHeight = uiCamera.pixelHeight;
		// Scales the world click position by the inverse of the camera parent's x scale to match
		// the frame's local position.
		Vector3 currentPos = clickPos / uiCamera.transform.parent.localScale.x;
		
		Vector4 frame = bgFrame.drawingDimensions;
		// The frame's right (z) and top (w) extents are used as half sizes, as AdjustItemCount's
		// doubling assumes. The offset pushes the frame away from the nearer screen edges; for
		// example, a click in the top-right quadrant moves it left by z and down by w.
		if (mousePos.x > screenWidth / 2 && mousePos.y > screenHeight / 2) {
			Vector3 offset = (Vector3)frame;
			offset.x = frame.z * -1f;
			offset.y = frame.w * -1f;
			offset.z = 0f;
			currentPos += offset;
		} else if (mousePos.x > screenWidth / 2 && mousePos.y <= screenHeight / 2){
			Vector3 offset = (Vector3)frame;
			offset.x = frame.z * -1f;
			offset.y = frame.w;
			offset.z = 0f;
			currentPos += offset;
		} else if (mousePos.x <= screenWidth / 2 && mousePos.y > screenHeight / 2){
			Vector3 offset = (Vector3)frame;
			offset.x = frame.z;
			offset.y = frame.w * -1f;
			offset.z = 0f;
			currentPos += offset;
		} else if (mousePos.x <= screenWidth / 2 && mousePos.y <= screenHeight / 2) { 
			Vector3 offset = (Vector3)frame;
			offset.x = frame.z;
			offset.y = frame.w;
			offset.z = 0f;
			currentPos += offset;
		}
		bgFrame.transform.localPosition = currentPos;

		string configID = mLinkVo.configID;
		// For link type 3 the item box shows the "Exp" item instead of the configured id.
		if (mLinkVo.linkObjType == 3) {
			configID = "Exp";
		}
		PackItemInfo gameJewel = Instance.Get<ShowTip>().GetItemInfo(configID, 1);
		ItemObjectShow.SingleItemShow(gameJewel, itemBox, 0, null, false, 0f, 0f);
	}

	/// <summary>
	/// 需要调整的大小包括：
	///     背景窗口的高度
	///     微调UIGrid所在区域的Y轴坐标，以保证效果到位
	/// </summary>
	/// <param name="itemCount">Item count.</param>
	private void AdjustItemCount(int itemCount) {
		// Lists of four or more rows keep the full frame.
		if (itemCount >= adjustItemCount) {
			return;
		}
		int diff = adjustItemCount - itemCount;
		int cellH = (int)mGrid.cellHeight;
		
		Vector4 wndBgFrame = bgFrame.drawingDimensions;
		// The top extent drops by half the missing rows' height, and doubling it sets the new
		// height; for example, 2 rows with a 60-unit cell give diff 2, w reduced by 60 and height
		// reduced by 120, and the main part moves down 60.
		wndBgFrame.w -= cellH * diff * 0.5f;
		bgFrame.SetDimensions((int)wndBgFrame.z * 2, (int)wndBgFrame.w * 2);

		Vector3 newPos = mainPart.transform.localPosition;
		newPos.y -= cellH * diff * 0.5f;
		mainPart.localPosition = newPos;
	}

	public override void OnCreate(object arge) {
	}

	public override void OnHide() {
		mGrid.ClearCustomGrid();
	}

	public override void OnDestroy() {
		mGrid = null;
		bgFrame = null;
		blackBg = null;
		mainPart = null;
		mLinkVo = null;
		titleLabel = null;
		base.OnDestroy();
	}

	private void UpdatePetGrid(UIGridItem item) {
		if (null == item || null == item.mScripts || null == item.oData) {
			return;
		}
		// oData carries the row index as set in OnBgSpriteInitCallback.
		int iPosition = UtilTools.IntParse(item.oData.ToString());
		string desTxt = mLinkVo.desArray[iPosition];
		UILabel lbDes = item.mScripts[0] as UILabel;
		UILabel descON = item.mScripts[1] as UILabel;

		int nOpenLevel = UtilTools.IntParse(mLinkVo.openLevels[iPosition]);
		int openCondition = UtilTools.IntParse(mLinkVo.openConditions[iPosition]);
		
		// Condition 1 shows the required level only while the role is below it; condition 2 clears
		// the note; any other value leaves the label's text as it was.
		if (openCondition == 1) {
			if (nOpenLevel > Role.mLevel) {
				descON.text = string.Format(TextManager.GetUIString("UI210109"), nOpenLevel);
			} else {
				descON.text = string.Empty;
			}
		} else if (openCondition == 2) {
			descON.text = string.Empty;
		}
		lbDes.text = TextManager.GetString(desTxt);
	}

	/// <summary>
	/// Only a click that both activates and selects a row is handled.
	/// </summary>
	private void ClickPetTabItem(int selectedItem, bool active, bool select) {
		if (!active || !select) {
			return;
		}
		UIGridItem targeSelectItem = mGrid.GetSelectedGridItem();
		int iPosition = UtilTools.IntParse(targeSelectItem.oData.ToString());
 
		string linkPanel = string.Empty;
		string linkParam = string.Empty;
		string closeSourcePanel = string.Empty;
		int openLevel = 0;
		// All per-row arrays must match desArray's length, or the click is dropped with a warning.
		if (mLinkVo.desArray.Length != mLinkVo.linkPanelArray.Length
		    || mLinkVo.desArray.Length != mLinkVo.linkParams.Length
		    || mLinkVo.desArray.Length != mLinkVo.closeSourcePanels.Length
		    || mLinkVo.desArray.Length != mLinkVo.openLevels.Length
		    || mLinkVo.desArray.Length != mLinkVo.openConditions.Length) {
			LogSystem.LogWarning("link config error");
			return;
		}
		
		linkPanel = mLinkVo.linkPanelArray[iPosition];
		linkParam = mLinkVo.linkParams[iPosition];
		closeSourcePanel = mLinkVo.closeSourcePanels[iPosition];
		openLevel = UtilTools.IntParse(mLinkVo.openLevels[iPosition]);
		int openCondition = UtilTools.IntParse(mLinkVo.openConditions[iPosition]);
		// A level-gated row below the required level ignores the click silently.
		if (openCondition == 1) {
			if (openLevel > Role.mLevel) {
				return;
			}
		} else if (openCondition == 2) {
            // For condition 2, the openLevel value is read as a FunctionType, and a locked
            // function shows an alert instead of linking.
            FunctionType type = (FunctionType)openLevel;
            if (!FunctionUnLockDataManager.CheckOpenFunction(type))
            {
                PetTool.Alert(TextManager.GetUIString("UI15045"));
                return;
            }
		}
		
		// With no target panel the click does nothing and the pop-up stays open.
		if (!string.IsNullOrEmpty(linkPanel)) {
			// A param of "null" in any letter case opens the panel with no argument, and
			// GuildInfoPanel becomes GuildListPanel when the player has no guild.
			if ("null".Equals(linkParam.ToLower())) {
				if (linkPanel.Equals("GuildInfoPanel")) {
					if (GuildDataManager.guildDate.IsJionGuild()) {
						linkPanel = "GuildInfoPanel";
					} else {
						linkPanel = "GuildListPanel";
					}
				}
				GUIManager.ShowView(linkPanel, null);
			} else if (linkPanel.StartsWith("Secret")) {
				if (linkPanel.Equals("SecretPetEnterPanel")) {
					// For SecretPetEnterPanel the param must be "a:b"; nation 1 uses a, any other
					// nation uses b.
					string[] ids = UtilTools.Split(linkParam, ':');
					if (ids.Length != 2) {
						LogSystem.LogWarning("Link config error,error id is ", mLinkVo.configID);
						return;
					}
					if (1 == Role.Nation) {
						linkParam = ids[0];
					} else {
						linkParam = ids[1];
					}
				}
				SecretManager.EnterSecretScene(UtilTools.IntParse(linkParam));
			} else {
				GUIManager.ShowView(linkPanel, linkParam);
			}
			
			if (null != onClickLinkItem) {
				onClickLinkItem();
			}
			
			// Only a close flag of "0" destroys the comma-separated source panels.
			if (!string.IsNullOrEmpty(closeSourcePanel)
			    && !string.IsNullOrEmpty(sourcePanelName)
			    && closeSourcePanel.Equals("0")) {
				string[] sourceList = UtilTools.Split(sourcePanelName, ',');
				for (int i = 0; i < sourceList.Length; i++) {
					GUIManager.DestroyView(sourceList[i]);
				}
			}
			
			GUIManager.DestroyView<LinkTipPanel>();
		}
	}

	public override void OnClick(GameObject sender, object param) {
		if (sender.Equals(blackBg)) {
			GUIManager.DestroyView<LinkTipPanel>();
		}
	}

	/// <summary>
	/// The create callback is registered before showing, so the view receives the position and
	/// source names when it is created; if a LinkTipPanel already exists, no new one is shown.
	/// </summary>
	public static void Show(LinkVo linkVo, Vector3 pos, string panelName, bool hideMode = true) {
		GUIManager.CallCreateViewFunc<LinkTipPanel>(OnCallCreateViewFunc, new object[] { pos, panelName, hideMode });
		if (!GUIManager.HasView<LinkTipPanel>()) {
			GUIManager.ShowView<LinkTipPanel>(linkVo);
		}
	}

	private static void OnCallCreateViewFunc(IView pView, params object[] args) {
		LinkTipPanel petAttrTip = pView as LinkTipPanel;
		// The args must be exactly position, source panel names and hide mode, in that order.
		if(petAttrTip == null || args == null || args.Length != 3) return;

		Vector3 pos = (Vector3) args[0];
		string sourcePanelName = (string)args[1];
		petAttrTip.ClickPositon = pos;
		petAttrTip.bHideModel = (bool)args[2];
		petAttrTip.SourcePaneName = sourcePanelName;
	}

	public delegate void ClickLinkItem();
}
