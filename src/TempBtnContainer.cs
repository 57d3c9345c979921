/*
 * Wires four sprite buttons on the main view to their panels. OnStart finds the buttons by child
 * name and shows TeamWork only when the team record has members and the current role's entry has
 * teamDuty 1; SetBtnActive lets other code change that later. OnClick opens the matching panel and
 * returns false for any other object, so the click is not consumed.
 */
using ZenvaLor.Interface;
using UnityEngine;

public class TempBtnContainer : MainViewContainer {
    private UISprite offlineRecoup;
    private UISprite tempBtn1;
    private UISprite tempBtn2;
    private UISprite teamWork;

    public TempBtnContainer(GameObject go) : base(go, true, false, false) { }
    public override void OnStart()
    {
        offlineRecoup = GetChild<UISprite>("OfflineRecoup");
        tempBtn1 = GetChild<UISprite>("tempBtn1");
        tempBtn2 = GetChild<UISprite>("tempBtn2");
        teamWork = GetChild<UISprite>("TeamWork");

        if (Instance.Get<TeamMemRecord>().Data.Count > 0)
        {
            if (Instance.Get<TeamMemRecord>().QueryMemByName(ObjectManager.mRole.RoleName).teamDuty!=1)
            {
                teamWork.gameObject.SetActive(false);
            }
            else
            {
                teamWork.gameObject.SetActive(true);
            }
        }
        else
        {
            teamWork.gameObject.SetActive(false);
        }
    }

    public override bool OnClick(GameObject go) {
        if (go == offlineRecoup.gameObject)
        {
            if (!GUIManager.HasView<OfflineRecoupPanel>())
            {
                GUIManager.ShowView<OfflineRecoupPanel>();
            }
        }
        else if (go == tempBtn1.gameObject)
        {
            // An open AthleticsPanel is destroyed first, so every click rebuilds it instead of
            // being ignored.
            if (GUIManager.HasView<AthleticsPanel>())
            {
                GUIManager.DestroyView<AthleticsPanel>();
            }
            GUIManager.ShowView<AthleticsPanel>();
        }
        else if (go == tempBtn2.gameObject)
        {
        }
        else if (go == teamWork.gameObject)
        {
            if (!GUIManager.HasView<TeamAssistPanel>())
            {
                GUIManager.ShowView<TeamAssistPanel>();
            }
        }
        else
        {
            // Unmatched objects report false; matched ones report true, including tempBtn2, which
            // does nothing.
            return false;
        }
        return true;
    }

    public void SetBtnActive(bool active)
    {
        teamWork.gameObject.SetActive(active);
    }
}
