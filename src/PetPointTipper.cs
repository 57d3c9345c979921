/*
 * Shows the pet red dot whenever PetDataManager.CheckCanOperated reports true, asking again after
 * each event that might change the answer. Initialize connects the dot and subscribes to
 * main-package updates, to the pet manager's add, remove and change delegates when they exist, and
 * to the role's VipLevel property. It then computes the initial value. OnClean removes the package
 * and pet-delegate subscriptions.
 */
using ZenvaLor.Interface;



public class PetPointTipper : RedPointTipper
{

    public PetPointTipper()
    {
    }

    public void Initialize() 
	{
		mRedPointSwitch = ShowRedPointHandle;
        PackageDataManager.Instance.AddPackDataUpdataCallBack(OnPackDataUpdataCallBack);
		
		PetDataManager pdm = Instance.Get<PetDataManager>();
		if(pdm != null)
		{
			// Each delegate is checked on its own, so a missing one skips only that subscription.
			if (pdm.onViewAddDelegate != null)
			{
			    pdm.onViewAddDelegate.AppendCalls(on_petView_add);
			}
			if(pdm.onViewRemoveDelegate != null)
			{
			 	pdm.onViewRemoveDelegate.AppendCalls(on_petView_remove);
			}
			if(pdm.onViewChangeDelegate != null)
			{
				pdm.onViewChangeDelegate.AppendCalls(on_petView_object_property_change);
			}
		}
		
		// The VIP binding needs the role object; without it, VIP changes do not refresh the dot.
		if (null != ObjectManager.mRole)
        {
            BindPropManager.BindProp(
                ObjectManager.mRole,
                "VipLevel",
                OnRoleVIVLvChanged, true);
        }

		OnInit ();
	}
	
	void OnInit() 
	{
		// Every handler below recomputes the whole answer and ignores its event arguments.
		ShowRed = Instance.Get<PetDataManager>().CheckCanOperated();
	}

    void OnRoleVIVLvChanged(IGameSceneObj sceneObj)
    {
        ShowRed = Instance.Get<PetDataManager>().CheckCanOperated();
    }

    public void on_petView_add(params object[] args)
    {
        ShowRed = Instance.Get<PetDataManager>().CheckCanOperated();
    }

    public void on_petView_remove(params object[] args)
    {
        ShowRed = Instance.Get<PetDataManager>().CheckCanOperated();
    }

    public  void on_petView_object_property_change(params object[] args)
    {
        ShowRed = Instance.Get<PetDataManager>().CheckCanOperated();
    }

    void OnLevelChanged(IGameSceneObj sceneObj)
    {
        ShowRed = Instance.Get<PetDataManager>().CheckCanOperated();
    }

	void ShowRedPointHandle(bool active)
	{
		MainViewRedPointManager.SetRedValue(MainViewRedPointType.PetXiefu, active);
	}

    public void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name)
    {

        if (sPackViewID == (int)CacheFile.Barrack)//主背包最常更改
        {
            // Only add, remove and change updates trigger a recheck; other update types are
            // ignored.
            switch (updataType)
            {
                case UpdataType.ADD:
                case UpdataType.REMOVE:
                case UpdataType.CHANAGE:
                    ShowRed = Instance.Get<PetDataManager>().CheckCanOperated();
                    break;
            }
        }
    }

	public override void OnClean() 
	{
        PackageDataManager.Instance.RemovePackDataUpdataCallBack(OnPackDataUpdataCallBack);
		
		// Repeats the null checks from Initialize, so cleanup does not fail when the manager or a
		// delegate is absent.
		PetDataManager pdm = Instance.Get<PetDataManager>();
		if(pdm != null)
		{
			if (pdm.onViewAddDelegate != null)
			{
				pdm.onViewAddDelegate.RemoveCalls(on_petView_add);
			}
			if(pdm.onViewRemoveDelegate != null)
			{
				pdm.onViewRemoveDelegate.RemoveCalls(on_petView_remove);
			}
			if(pdm.onViewChangeDelegate != null)
			{
				pdm.onViewChangeDelegate.RemoveCalls(on_petView_object_property_change);
			}
		}
	}
}
