/// <summary>
/// Holds the settings of one function button: its index, its own and parent button ids, visibility,
/// whether to check open and unlock state, a timer name and a prompt type. The constructor sets all
/// but strTimer and eActiveType, which keep their defaults.
/// </summary>
public class FunBtnData
{
    public string strTimer = string.Empty;
    public int nIndex;
    public CharacterContainer.FunBtnDefine btn;
    public CharacterContainer.FunBtnDefine parent;
    public bool isVisible;
    public bool checkOpen;
    public bool checkUnlock;  
    public ActivePromptEm eActiveType;

    public FunBtnData(int nIndex = 0,
        CharacterContainer.FunBtnDefine btn = CharacterContainer.FunBtnDefine.Invalid,
        bool isVisible = true,
        bool checkUnlock = false,
        CharacterContainer.FunBtnDefine parent = CharacterContainer.FunBtnDefine.Invalid,
        bool checkOpen = false)
    {
        this.nIndex = nIndex;
        this.btn = btn;
        this.isVisible = isVisible;
        this.parent = parent;
        this.checkUnlock = checkUnlock;
        this.checkOpen = checkOpen;
    }
}
