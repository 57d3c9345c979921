/// <summary>
/// Lazily created singleton that, while log is true, appends one line per damage event to
/// HurtOutPut.txt in the folder above the data path. The private constructor deletes any existing
/// file, so the first Instance access of a run starts it afresh. The file stream and writer open
/// with the first written line and are then reused.
/// </summary>
public class  HurtOutPut
{
    public bool log;
    System.IO.FileStream fs;
    System.IO.StreamWriter sw;
    private string path = UnityEngine.Application.dataPath + "/../HurtOutPut.txt";
    HurtOutPut()
    {
        if (System.IO.File.Exists(path))
        {
            System.IO.File.Delete(path);            
        }
        log = false;
    }
    static HurtOutPut _instance = null;
    public static HurtOutPut Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new HurtOutPut();
            }
            return _instance;
        }
    }
    public void InPutHurt(string title,string hurt,SysUtils.ObjectID obj)
    {
        if (!log)
        {
            return;
        }
        // Null IDs and objects not found are skipped; NPCs are named from their config text, and
        // other objects by Name.
        if (obj.IsNull())
        {
            return;
        }
        if (fs == null)
        {
            fs = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate);
        }
        if (sw == null)
        {
            sw = new System.IO.StreamWriter(fs, System.Text.Encoding.Default);
        }
        string name = string.Empty;
        CGameObject src = ObjectManager.FindObject(obj);
        if (src != null)
        {
            if (src is CNpcObject)
            {
                name = TextManager.GetNameString(src.mConfig);
            }
            else
            {
                name = src.Name;
            }
            sw.WriteLine(UtilTools.StringBuilder(title, "  -->  ", name, "：", "\t", hurt));
            // Flushed after every line so each entry reaches the file at once.
            sw.Flush();
        }
    }   
}
