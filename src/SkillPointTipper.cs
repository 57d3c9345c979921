/*
 * Keeps the skill red dot in sync by recomputing ShowRed from SkillData.BPromptUpGradeSkill at the
 * role's level. The recompute runs when the role's Level changes, when the money record changes
 * for certain units, or when the Xinfa data changes. OnClean undoes the three subscriptions made
 * in OnInit.
 */
using ZenvaLor.Interface;

public class SkillPointTipper : RedPointTipper
{
	public SkillPointTipper()
	{
	}

	public void Initialize()
	{
		// The handler is assigned before OnInit subscribes anything.
		mRedPointSwitch = ShowRedPointHandle;
		OnInit();
	}

	private void OnInit()
	{
		if (ObjectManager.mRole != null)
		{
			// The Level binding is skipped when no role exists, and nothing in this class binds it
			// later.
			BindPropManager.BindProp(ObjectManager.mRole, "Level", RoleLevelChange, true);
		}

		Instance.Get<MoneyData>().RegistCallback(OnUpdateMoney);

        SkillManager manager = Instance.Get<SkillManager>();
        manager.RegistXinfaModifyCallBack(XinfaModify);
    }

    private void XinfaModify(params object[] args)
    {
        if (ObjectManager.mRole == null)
        {
            return;
        }
        ShowRed=SkillData.BPromptUpGradeSkill(ObjectManager.mRole.mLevel);
    }



	private void RoleLevelChange(IGameSceneObj sceneObj)
	{
		if (ObjectManager.mRole == null)
		{
			return;
		}

		ShowRed = SkillData.BPromptUpGradeSkill(ObjectManager.mRole.mLevel);
	}

	private void OnUpdateMoney(RecordMode mode, Record<MoneyData.MoneyDataUnit> rec, MoneyData.MoneyDataUnit item, int row)
	{
		if (ObjectManager.mRole == null)
		{
			return;
		}

		// 금전변화
		if (mode == RecordMode.ADD || mode == RecordMode.UPDATE || mode == RecordMode.REMOVE)
		{
			// Only units whose m_flag is 0 or 1 affect the result; all other money changes are
			// ignored.
			if (item.m_flag == 0 || item.m_flag == 1)
			{
				ShowRed = SkillData.BPromptUpGradeSkill(ObjectManager.mRole.mLevel);
			}
		}
	}

	/// <summary>
	/// Passes the state on as main view red value 2.
	/// </summary>
	private void ShowRedPointHandle(bool active)
	{
		MainViewRedPointManager.SetRedValue(2, active, false);
	}

	public override void OnClean()
	{
		if (ObjectManager.mRole != null)
		{
			BindPropManager.UnBindProp(ObjectManager.mRole, "Level", RoleLevelChange);
		}

		Instance.Get<MoneyData>().UnRegistCallback(OnUpdateMoney);

        SkillManager manager = Instance.Get<SkillManager>();
        manager.UnRegistXinfaModifyCallBack(XinfaModify);
	}
}
