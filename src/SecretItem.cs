/*
 * Represents one selectable scene card. The constructor clones a template GameObject, fills in the
 * name, level range, picture and lock or star state from the scene data and the star dictionary,
 * and wires clicks. Selection is static: the current card lives in AngleItem.SelectSecretItem, and
 * one static mCallBack is shared by every card, set by the last card constructed. OnDragFinished
 * springs the scroll panel to centre the selected card and then invokes that callback. Destroy
 * removes the card's GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
public class SecretItem
{
	public delegate void SelectedCallBack(SecretItem data);

	private UILabel labelName;
	private UISprite background;
	private UITexture texture;
	private UISprite locks;
	private UILabel labelStatus;
	private UIButton btnAward;
	public GameObject gameObject;
    public SecretItemVo data;
    public GameObject stars;

    private AngleItem angleItem;
	/// <summary>
	/// Static, so each new card overwrites it with the callback it was given, and Destroy on any
	/// card clears it for all of them.
	/// </summary>
	private static SelectedCallBack mCallBack = null;
	private SelectedCallBack mShowAwardCallBack = null;

    public int SecretSceneStar;
    
	public static AngleScrollView angleScrollView;

	public SecretItem(SecretItemVo data, GameObject item, Dictionary<int, int> dic, SelectedCallBack callBack,  UIEventListener.VoidDelegate OnClickEnterHandler, SelectedCallBack OnShowAwardInfos)
	{
		mCallBack = callBack;
		mShowAwardCallBack = OnShowAwardInfos;
		this.data = data;
		// The clone is parented next to the template and its transform is reset, leaving placement
		// to the grid.
		gameObject = Object.Instantiate(item) as GameObject;
		gameObject.SetActive(true);
		gameObject.transform.parent = item.transform.parent;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localRotation = Quaternion.identity;

		// The clone is named after its scene id, e.g. "2001".
		gameObject.name = data.sceneId.ToString();
		angleItem = gameObject.GetComponent<AngleItem>();
		angleItem.SetSecretItem(this);

		labelName = IView.GetChild<UILabel>("labName", gameObject);

		background = IView.GetChild<UISprite>("background", gameObject);
		
		texture = IView.GetChild<UITexture>("pic", gameObject);

		locks = IView.GetChild<UISprite>("lock", gameObject);

		labelStatus = IView.GetChild<UILabel>("labStatus", gameObject);

		btnAward = IView.GetChild<UIButton>("award", gameObject);

        stars = IView.GetChild("stars", gameObject);

		int sceneId = data.sceneId;
        labelName.text = TextManager.GetString(UtilTools.StringBuilder("scene_name_", data.sceneId));

        string statusName = "UI18023";
        // UI18023 is formatted with the scene's minimum and maximum level.
        labelStatus.text = TextManager.GetString(statusName, new object[] { data.minLevel, data.maxLevel });

		if (data.type == (int)SecretManager.SecretType.AWARD_FUDI || data.type == (int)SecretManager.SecretType.HELL)
		{
			btnAward.gameObject.SetActive(true);
			UIEventListener.Get(btnAward.gameObject).onClick = OnShowAwardClick;
		}
		else
		{
			btnAward.gameObject.SetActive(false);
		}

        {
            // Star mode for ALONE, AWARD_FUDI and HELL: a scene missing from dic is locked with a
            // black picture and no stars. Otherwise the stored value shows up to three stars, e.g.
            // 2 shows star0 and star1, and 4 shows all three.
            if(data.type == (int)SecretManager.SecretType.ALONE || data.type == (int)SecretManager.SecretType.AWARD_FUDI 
                || data.type == (int)SecretManager.SecretType.HELL)
            {
                stars.gameObject.SetActive(true);
                if (!dic.ContainsKey(sceneId))
                {
                    SecretSceneStar = 0;
                    locks.gameObject.SetActive(true);
                    texture.color = Color.black;
				    SetStarBlackColor(false, IView.GetChild<UISprite>("stars/star0", gameObject));
				    SetStarBlackColor(false, IView.GetChild<UISprite>("stars/star1", gameObject));
				    SetStarBlackColor(false, IView.GetChild<UISprite>("stars/star2", gameObject));
			    }
			    else
			    {
                    SecretSceneStar = dic[sceneId];
				    SetStarBlackColor(SecretSceneStar > 0, IView.GetChild<UISprite>("stars/star0", gameObject));
				    SetStarBlackColor(SecretSceneStar > 1, IView.GetChild<UISprite>("stars/star1", gameObject));
				    SetStarBlackColor(SecretSceneStar > 2, IView.GetChild<UISprite>("stars/star2", gameObject));
				
				    locks.gameObject.SetActive(false);
				    texture.color = Color.white;
			    }
            }
            else if(data.type == (int)SecretManager.SecretType.SCORE_FIGHT
                || data.type == (int)SecretManager.SecretType.JIBAO
                || data.type == (int)SecretManager.SecretType.EXPERIENCE)
            {
                stars.gameObject.SetActive(false);
                if (!dic.ContainsKey(sceneId))
                {
                    locks.gameObject.SetActive(true);
                    texture.color = Color.black;
                }
                else
                {
                    locks.gameObject.SetActive(false);
                    if (ObjectManager.mRole == null)
                    {
                        texture.color = Color.white;
                        return;
                    }
                    int level = ObjectManager.mRole.mLevel;
                    if (data.minLevel <= level && level <= data.maxLevel)
                    {
                        texture.color = Color.white;
                    }
                    else
                    {
                        texture.color = Color.black;
                    }
                }
            }
        }

		UtilTools.SetMainTexture(texture, ResourceDefine.SecretTextures + data.photo);

		// Clicking the card background makes it the selection and springs the panel with strength
		// 13.
		UIEventListener.Get(background.gameObject).onClick = OnSelectedClick;

	}

	private void OnShowAwardClick(GameObject go)
	{
		if (mShowAwardCallBack != null)
		{
			mShowAwardCallBack(this);
		}
	}
	
	private void OnSelectedClick(GameObject go)
	{
		SetSelectedItem(this);
        OnDragFinished(13);
	}

	private void SetStarBlackColor(bool isblack, UISprite star)
	{
		if (star == null) 
			return;
		// Despite the parameter name, true shows the star and false hides it.
		if (isblack)
		{
            star.gameObject.SetActive(true);
		}
		else
		{
            star.gameObject.SetActive(false);
		}
	}

	public static void Destory()
	{
		angleScrollView = null;
		AngleItem.SelectSecretItem = null;
	}

	public static SecretItem GetSelectedItem()
	{
		return AngleItem.SelectSecretItem as SecretItem;
	}

	public static void SetSelectedItem(SecretItem selected)
	{
		AngleItem.SelectSecretItem = selected;
	}

	public static void OnDragFinished(float strength)
	{
		SecretItem selected = AngleItem.SelectSecretItem as SecretItem;
		if (selected == null) 
			return;
		// Moving the panel to minus the card's local x brings that card to the panel origin; the
		// panel's y is kept.
		AngleScrollView panel = NGUITools.FindInParents<AngleScrollView>(selected.gameObject);
		TweenAlpha tweenalpha = NGUITools.FindInParents<TweenAlpha>(selected.gameObject);
		Vector3 temp = Vector3.zero;
		temp.x = -selected.gameObject.transform.localPosition.x;
		temp.y = panel.gameObject.transform.localPosition.y;
		SpringPanel SP = SpringPanel.Begin(panel.gameObject, temp, strength);
		if (tweenalpha != null)
		{
			// When the spring finishes, a TweenAlpha found among the card's parents is replayed
			// from the start and then destroyed once it completes.
			SP.onFinished = () =>
			{
				if (tweenalpha != null)
				{
					tweenalpha.ResetToBeginning();
					tweenalpha.PlayForward();
					tweenalpha.onFinished.Add(new EventDelegate(() =>
					{
						DestroyUtils.GameDestory(tweenalpha);
					}));
				}
			};
		}
		// The selection callback runs at once, without waiting for the spring to finish.
		if (mCallBack != null)
		{
			mCallBack(selected);
		}
	}

	public void Destroy()
	{
		if (gameObject != null)
		{
			// Clearing the static callback here affects every card, not just this one.
			mCallBack = null;
			DestroyUtils.GameDestory(gameObject);
		}
	}
}
