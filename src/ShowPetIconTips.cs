/*
 * Places a multi-line coloured tip label beside an icon and sizes a background sprite to fit it.
 * SetLbShow runs the steps in order: read the icon's local position, fix the label width, wrap
 * every line in its colour markup, move the label left or right of the icon, then write the joined
 * text and measure it. It then hands the padded size to SetbackTest in a VarStore through a frame
 * trigger. Lines arrive as LbInfo entries, which AddLabelInfo appends and the colouring step
 * rewrites in place. The params overloads SetLbsPos and SetBackSpriteSizeSecondTime do similar
 * positioning and sizing from untyped argument arrays.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShowPetIconTips
{
    public enum LbColorType
    {
        black,      //黑色
        white,      //白色
        green,      //绿色
        blue,       //蓝色
        orange,     //橙
        red,        //红
        yellow,     //金色
        purple,     //紫色
    }

    public enum ShowDirection
    {
        Left,       //左侧显示
        Right,      //右侧显示
    }

    /// <summary>
    /// One tip line: its text and the colour that SetColor later wraps it in.
    /// </summary>
    public class LbInfo
    {
        public LbColorType color = LbColorType.white;               //文本颜色
        public string lb = string.Empty;                            //文本内容

        public LbInfo(string str, LbColorType type)
        {
            lb = str;
            color = type;
        }
    }

    /// <summary>
    /// 将文本装载到数组
    /// </summary>
    /// <param name="infoList"></param>
    /// <param name="str"></param>
    public void AddLabelInfo(ref List<LbInfo> infoList, string str, LbColorType col)
    {
        LbInfo desInfo = new LbInfo(str, col);
        infoList.Add(desInfo);
    }

    /// <summary>
    /// 接口
    /// </summary>
    /// <param name="iconObj"></param> 图片类
    /// <param name="lbObj"></param> 文本类
    /// <param name="spBackObj"></param> 背景图
    /// <param name="lbsList"></param> 文本集
    /// <param name="lbSizeX"></param> 文本宽度
    /// <param name="addX"></param> 在文本宽度上额外添加的值
    /// <param name="addY"></param> 在文本高度上额外添加的值
    /// <param name="showDir"></param> 显示方向
    /// <param name="offsetLbX"></param> 文本调整的距离
    public void SetLbShow(ref GameObject iconObj, ref UILabel lbObj, ref UISprite spBackObj, ref List<LbInfo> lbsList, int lbSizeX, int addX, int addY, ShowDirection showDir, int offsetLbX = 0)
    {
        // When iconObj is null, GetSourcePos returns false and nothing changes: there is no size,
        // text, position or background update.
        Vector3 iconVec = Vector3.zero;
        //计算图片的位置
        if (GetSourcePos(ref iconObj, ref lbObj, ref iconVec))
        {
            //设置宽度
            SetLbsSize(ref lbObj, lbSizeX);
            //设置文本颜色
            SetLbsColor(ref lbsList);
            //设置位置
            SetLbsPos(lbObj, showDir, lbSizeX + addX, iconVec, offsetLbX);
            //设置文本
            Vector2 desVec = SetLbsContext(ref lbObj, ref lbsList);
            //进行调整
            desVec.x += addX;
            // Padding is added to the measured text size: a 200 by 60 printed area with addX 20
            // and addY 10 gives a 220 by 70 background.
            desVec.y += addY;

            //args设置
            VarStore args = VarStore.CreateVarStore();
            // Keep these four pushes in this order and count. SetbackTest reads index 0 as the
            // sprite, 1 as the size, 2 as the direction and 3 as the offset, and with any other
            // count it only calls Collect.
            args.PushParams(spBackObj);
            args.PushParams(desVec);
            args.PushParams(showDir);
            args.PushParams(offsetLbX);

            // The background resize is passed to AsyncTrigger.CreateFrameTrigger with 1 and
            // SetbackTest, so it runs from that trigger instead of inline.
            AsyncTrigger.CreateFrameTrigger(1, SetbackTest, args);
        }
    }

    /// <summary>
    /// 设置背景底图大小
    /// </summary>
    /// <param name="args"></param>
    public void SetbackTest(VarStore args)
    {
        if (args.GetParamsCount() == 4)
        {
            UISprite SpriteBack = args[0] as UISprite;
            Vector2 vecDes = (Vector2)args[1];
            ShowDirection showtype = (ShowDirection)((int)args[2]);
            int iChange = (int)args[3];
            if (SpriteBack != null)
            {
                Vector3 desVec = Vector3.zero;
                //设置相应的显示位置
                switch (showtype)
                {
                    // Both directions shift the sprite left by the label offset: offsetLbX 10 puts
                    // it at local x -10, y 0.
                    case ShowDirection.Left:
                        desVec.x = -iChange;
                        break;
                    case ShowDirection.Right:
                        desVec.x = -iChange;
                        break;
                    default:
                        break;
                }
                SpriteBack.gameObject.transform.localPosition = desVec;
                //设置图片大小
                SpriteBack.SetDimensions((int)vecDes.x, (int)vecDes.y);
            }
        }
        // Collect runs on every path, including a wrong argument count or a null sprite.
        args.Collect();
    }

    /// <summary>
    /// 获取图片的初始位置
    /// </summary>
    /// <param name="iconObj"></param> 图片类型
    /// <param name="lbObj"></param> 文本类型
    /// <param name="lbVec"></param> 文本初始设置的数据
    /// <returns></returns>
    private bool GetSourcePos(ref GameObject iconObj, ref UILabel lbObj, ref Vector3 lbVec)
    {
        // Only the icon's local x and y are copied. lbVec.z keeps its incoming value, which is
        // zero when called from SetLbShow.
        if (iconObj != null)
        {
            Vector3 iconVec = Vector3.zero;
            iconVec.x = iconObj.transform.localPosition.x;
            iconVec.y = iconObj.transform.localPosition.y;
            lbVec.x = iconVec.x;
            lbVec.y = iconVec.y;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 设置文本的大小
    /// </summary>
    /// <param name="lbObj"></param> 文本大小
    /// <param name="sizeX"></param> 设置文本的宽度
    private void SetLbsSize(ref UILabel lbObj, int sizeX)
    {
        //设置文本包围框的大小
        lbObj.SetDimensions(sizeX, lbObj.height);
    }

    /// <summary>
    /// 设置文本的颜色
    /// </summary>
    /// <param name="lbsList"></param> 文本集
    private void SetLbsColor(ref List<LbInfo> lbsList)
    {
        for (int i = 0; i < lbsList.Count; i++)
        {
            // Each entry's text is replaced by its coloured form, so the caller's list holds
            // markup afterwards and a second pass would wrap it again.
            lbsList[i].lb = SetColor(lbsList[i].color, ref lbsList[i].lb);
        }
    }

    /// <summary>
    /// 设置文本内容
    /// </summary>
    /// <param name="lbObj"></param> 文本
    /// <param name="lbsList"></param> 文本集
    /// <returns></returns>
    private Vector2 SetLbsContext(ref UILabel lbObj, ref List<LbInfo> lbsList)
    {
        string lines = string.Empty;
        foreach (LbInfo des in lbsList)
        {
            // Every line, the last one included, ends with a newline before ForceBR processes the
            // joined string.
            lines += des.lb + "\n";
        }
        string str = UILabel.ForceBR(lines);
        //text赋值
        lbObj.text = str;

        // 激活
        lbObj.gameObject.SetActive(true);
        //进行设置
        lbObj.UpdateNGUIText();
        //进行尺寸的设置
        NGUIText.fontSize = lbObj.fontSize;
        // NGUIText is set up from this label before measuring, so CalculatePrintedSize uses the
        // label's font size plus its vertical spacing as the line height. The result is the
        // printed area of the whole text, not the label's own dimensions.
        NGUIText.finalLineHeight = lbObj.fontSize + lbObj.spacingY;
        //使用NGUIText.CalculatePrintedSize，得到整体lb占用的区域
        Vector2 vecdes = NGUIText.CalculatePrintedSize(str);
        return vecdes;
    }

    private void RefreshLb()
    { }

    /// <summary>
    /// 设置文本位置
    /// </summary>
    /// <param name="lbObj"></param> 文本
    /// <param name="showDir"></param> 显示方向
    /// <param name="width"></param> 文本宽度
    /// <param name="lbVec"></param> 文本初始位置数据
    /// <param name="offestX"></param> 文本调整的距离
    public void SetLbsPos(UILabel lbObj, ShowDirection showDir, int width, Vector3 lbVec, int offestX)
    {
        if (lbObj != null)
        {
            Vector3 lbTranPos = Vector3.zero;
            //设置相应的显示位置
            switch (showDir)
            {
                case ShowDirection.Left:
                    // Left puts the label a full width left of the icon. For example, icon x 100
                    // and width 220 (lbSizeX 200 plus addX 20) with offset 10 give x -110, while
                    // Right gives 100 + 10 = 110. The y always follows the icon.
                    lbTranPos.x = lbVec.x - width + offestX;
                    break;
                case ShowDirection.Right:
                    lbTranPos.x = lbVec.x + offestX;
                    break;
                default:
                    break;
            }
            lbTranPos.y = lbVec.y;
            lbObj.gameObject.transform.localPosition = lbTranPos;
            lbObj.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 设置文本位置
    /// </summary>
    /// <param name="args"></param>
    public void SetLbsPos(params object[] args)
    {
        // Expects exactly five arguments in the order label, icon position, background sprite,
        // direction, offset. Any other count is ignored, and a null label or sprite also leaves
        // everything unchanged.
        if (args.Length == 5)
        {
            UILabel lbObj = args[0] as UILabel;
            Vector3 lbVec = (Vector3)args[1];
            UISprite lbBack = args[2] as UISprite;
            ShowDirection showdir = (ShowDirection)((int)args[3]);
            int iChange = (int)args[4];

            if (lbObj != null && lbBack != null)
            {

                Vector3 lbTranPos = Vector3.zero;
                //设置相应的显示位置
                switch (showdir)
                {
                    case ShowDirection.Left:
                        // Here the left shift uses the background sprite's current width instead
                        // of a supplied width, and Right ignores the offset.
                        lbTranPos.x = lbVec.x - lbBack.width + iChange;
                        break;
                    case ShowDirection.Right:
                        lbTranPos.x = lbVec.x;
                        break;
                    default:
                        break;
                }
                lbTranPos.y = lbVec.y;
                lbObj.gameObject.transform.localPosition = lbTranPos;
                lbObj.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 设置背景图第二次大小
    /// </summary>
    /// <param name="args"></param>
    public void SetBackSpriteSizeSecondTime(params object[] args)
    {
        // Expects six arguments: sprite, label, extra width, extra height, direction, offset. The
        // sprite is sized from the label's current width and height plus the extras. Only Left
        // shifts it, to x -offset, while Right leaves it at the origin.
        if (args.Length == 6)
        {
            UISprite SpriteBack = args[0] as UISprite;
            UILabel Lb = args[1] as UILabel;
            int addWidth = (int)args[2];
            int addHeight = (int)args[3];
            ShowDirection showtype = (ShowDirection)((int)args[4]);
            int iChange = (int)args[5];

            if (SpriteBack != null && Lb != null)
            {
                Vector3 desVec = Vector3.zero;
                //设置相应的显示位置
                switch (showtype)
                {
                    case ShowDirection.Left:
                        desVec.x = -iChange;
                        break;
                    case ShowDirection.Right:
                        break;
                    default:
                        break;
                }
                SpriteBack.gameObject.transform.localPosition = desVec;
                //设置图片大小
                SpriteBack.SetDimensions(Lb.width + addWidth, Lb.height + addHeight);
            }
        }
    }

    /// <summary>
    /// 文本颜色
    /// </summary>
    /// <param name="type"></param> 颜色类型
    /// <param name="str"></param> 文本
    /// <returns> 返回颜色文本 </returns>
    public string SetColor(LbColorType type, ref string str)
    {
        // str is only read. Each case returns LabelTool's result for the matching colour, and an
        // int outside the enum falls through to an empty string.
        switch (type)
        {
            case LbColorType.black:
                return LabelTool.BlackString(str);
            case LbColorType.white:
                return LabelTool.WhiteString(str);
            case LbColorType.green:
                return LabelTool.GreenString(str);
            case LbColorType.blue:
                return LabelTool.BlueString(str);
            case LbColorType.orange:
                return LabelTool.OrangeString(str);
            case LbColorType.red:
                return LabelTool.RedString(str);
            case LbColorType.yellow:
                return LabelTool.YellowString(str);
            case LbColorType.purple:
                return LabelTool.PurpleString(str);
            default:
                break;
        }
        return string.Empty;
    }
}
