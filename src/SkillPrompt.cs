/*
 * Handles a server AI-stage message by driving the FightPromptPanel view. The message's sub-type
 * chooses the action: show the panel with four strings, destroy it, or pass a monster-death string
 * to the running panel.
 */
using SysUtils;
using System.Collections.Generic;
public class SkillPrompt
{
    // 战斗提示 进入
    public static void OnServerAIStageCallBack(SysUtils.VarList args)
    {
        // Reading starts at index 2: secondType sits at 2 and setType at 3, and strings follow
        // from 4, with firstType advancing after each read.
        int firstType = 2;
        int secondType = args.GetInt(firstType++);
        int setType = args.GetInt(firstType++);//1进入战斗   2 战斗结束

        if (secondType == 1)
        {
            if (setType == 1)
            {
                List<string> strList = new List<string>();

                string str_1 = args.GetString(firstType++);
                strList.Add(str_1);

                string str_2 = args.GetString(firstType++);
                strList.Add(str_2);

                string str_3 = args.GetString(firstType++);
                strList.Add(str_3);

                string str_4 = args.GetString(firstType++);
                strList.Add(str_4);


                if (!GUIManager.HasView<FightPromptPanel>())
                {
                    GUIManager.ShowView<FightPromptPanel>();
                }
                

                // The list reaches the panel through OnFightPromptPanel as args[0], after the
                // panel has been shown if it was not already present.
                GUIManager.CallViewFunc<FightPromptPanel>(OnFightPromptPanel
                                               , new object[] { strList }
                                               );
            }
        }
        else if (secondType == 2)
        {
            if (setType == 1)
            {
                GUIManager.DestroyView<FightPromptPanel>();
            }
        }
        else if (secondType == 3)
        {
            if (setType == 1)
            {
                FightPromptPanel fp = GUIManager.GetViewRuning<FightPromptPanel>("FightPromptPanel");
                if (fp != null)
                {
                    string str_1 = args.GetString(firstType++);
                    fp.MonsterDeadAction(str_1);
                }
            }
        }
    }

    /// <summary>
    /// Callback for CallViewFunc: casts the view and hands the string list to ShowBossKillOrder; a
    /// view of any other type is ignored.
    /// </summary>
    private static void OnFightPromptPanel(IView view, params System.Object[] args)
    {
        if (view == null)
        {
            return;
        }

        FightPromptPanel mNode = view as FightPromptPanel;

        List<string> strList = args[0] as List<string>;
        if (mNode != null)
        {
            mNode.ShowBossKillOrder(strList);
        }
    }
}
