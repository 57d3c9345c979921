/*
 * Switches the master/apprentice tab between an error message and one of three containers, chosen
 * by the player's relation value. OnStart finds the normal and error roots and creates the
 * application, teacher and pupil containers, all inactive. ShowView shows the error root when
 * there is no relation; otherwise it hides the previous container and shows the matching one. The
 * shown container is kept in current, which receives forwarded clicks and is hidden and cleared by
 * OnHide.
 */
using UnityEngine;

public class TeacherPupilView: SubUIObject
{
    GameObject normal;
    GameObject error;
    UILabel prompt;
    /// <summary>
    /// The container now shown, or null; ShowView hides it before choosing another.
    /// </summary>
    SubUIObject current;
    TeacherAndPupilApplyContainer applyList;
    TeacherContainer teacher;
    PupilContainer pupil;
    public TeacherPupilView(GameObject go):base(go)
    {

    }
    public override void OnStart()
    {
         prompt = GetChild<UILabel>("error/Label");
         normal = GetChild("normal");
         error = GetChild("error");
        //申请据列表
        GameObject g = GetChild("normal/TeacherPupil");
        if (g != null)
        {
            applyList = new TeacherAndPupilApplyContainer(g);
            applyList.Active = false;
        }
		//我的师傅
        GameObject p = GetChild("normal/Teacher");
        if (p != null)
        {
            teacher = new TeacherContainer(p);
            teacher.Active = false;
        }
		//我的徒弟
        GameObject q = GetChild("normal/Pupil");
        if (q != null)
        {
            pupil = new PupilContainer(q);
            pupil.Active = false;
        }
    }

    public override void OnDestroy()
    {
        if (applyList != null)
        {
            applyList.OnDestroy();
        }
		if (teacher != null) {
			teacher.OnDestroy();
		}
		if (pupil != null) {
			pupil.OnDestroy();
		}
        normal = null;
        error = null;
        prompt = null;
    }

    public override void OnShow(params object[] args)
    {
        this.Active = true;
        // On a plain show the relation is read from the local role rather than passed in.
        TeacherPupilEm rela = TeacherAndPupilRela.GetTeacherPupilRela(ObjectManager.mRole);
        ShowView(rela,true);
    }
    //设置tab刷新这个界面
    public override void OnUpdate(params object[] args)
    {
        if(args == null)
            return;
        this.Active = true;
        // args[0] must be the TeacherPupilEm chosen by the tab.
        TeacherPupilEm rela = (TeacherPupilEm)args[0];
        ShowView(rela, true);
    }
    public override bool OnClick(GameObject go)
    {
        // Clicks go only to the shown container; with none shown the click is reported as
        // unhandled.
        if (current != null)
            return current.OnClick(go);
        return false;
    }

    void ShowView(TeacherPupilEm rela, bool force)
    {
        // Zero and NO_PUPIL_AND_TEACHER both show the error root, each with its own prompt text.
        if (rela == TeacherPupilEm.NO_PUPIL_AND_TEACHER || rela == 0)
        {
            if (normal != null)
            {
                normal.SetActive(false);
            }
            if (error != null)
            {
                error.SetActive(true);
            }
            if (prompt != null)
            {
                if (rela == TeacherPupilEm.NO_PUPIL_AND_TEACHER)
                    prompt.text = TextManager.GetUIString("UI340076");
                else
                    prompt.text = TextManager.GetUIString("UI340100");
            }
        }
        else
        {
            if (normal != null)
            {
                normal.SetActive(true);
            }
            if (error != null)
            {
                error.SetActive(false);
            }
            if (current != null)
            {
                current.OnHide();
            }
            // MAY_PUPIL and MAY_TEACHER share the application list, PUPIL and MAY_GRADUATION show
            // the pupil container, and TEACHER shows the teacher container.
            if (rela == TeacherPupilEm.MAY_PUPIL || rela == TeacherPupilEm.MAY_TEACHER)
            {
                if (applyList != null)
                    current = applyList;
                else
                    current = null;
            }
            else if (rela == TeacherPupilEm.PUPIL || rela == TeacherPupilEm.MAY_GRADUATION)
            {
                if (applyList != null)
                    current = pupil;
                else
                    current = null;
                
            }
            else if (rela == TeacherPupilEm.TEACHER)
            {
                if (applyList != null)
                    current = teacher;
                else
                    current = null;
            }
            if (current != null)
            {
                // The chosen container receives the relation and the force flag, which both
                // callers set to true.
                current.OnShow(rela,force);
            }
        }
    }
    public override void OnHide()
    {
        if (current != null)
        {
            current.OnHide();
            // Clearing current stops a later ShowView from hiding the same container a second
            // time.
            current = null;
        }
        this.Active = false;
    }
}
