/// <summary>
/// Keeps a red-dot flag for the role's cloth: Initialize installs ShowRedPointHandle as the switch,
/// registers the reply callback and sends a request with sub-code 8; OnClean unregisters that
/// callback.
/// </summary>
public class ClothPointTipper : RedPointTipper
{
    private const int ClothCustomMessage = 424;

    public void Initialize()
    {
        mRedPointSwitch = this.ShowRedPointHandle;
        OnInit();
    }

    private void OnInit()
    {
        CustomSystem.RegistCustomCallback(ClothCustomMessage, OnClothMessageCallback);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, new object[] { 8 });
    }

    private void ShowRedPointHandle(bool active)
    {
        MainViewRedPointManager.SetRedValue((int)RedType.Role, active);
    }

    public override void OnClean()
    {
        CustomSystem.UnRegistCustomCallback(ClothCustomMessage, OnClothMessageCallback);
    }

    private void OnClothMessageCallback(SysUtils.VarList args)
    {
        int subMsg = args.GetInt(2);
        // Only replies with sub-code 8 count; a count of 0 or less clears ShowRed and the open
        // CharacterPanel's cloth dot.
        if (subMsg == 8)
        {
            int showNum = args.GetInt(3);
            ShowRed = (showNum > 0);
            if(GUIManager.HasView<CharacterPanel>()  && GUIManager.GetViewRuning<CharacterPanel>("CharacterPanel") != null)
            {
                GUIManager.GetViewRuning<CharacterPanel>("CharacterPanel").setClothRed(showNum > 0);
            }
        }
    }
}
