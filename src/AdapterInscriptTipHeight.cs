/*
 * Resizes a tip panel's background sprite to a stored base height plus an offset of count × unit
 * height, and moves the button node and the suit-property node down by that same offset from their
 * stored base Y. Callers pass the objects with InitGameobj, record base values with SaveInitVal,
 * set the offset with InitOffset and then call SetAdapter. The base values are never read back
 * from the objects, so SaveInitVal must run before SetAdapter.
 */
using UnityEngine;

/// <summary>
/// 铭文适配 -- 根据页签的数量 变更铭文提示面板的高度 
/// </summary>
public class AdapterInscriptTipHeight
{
    private UISprite mspBack = null;
    private GameObject mBtnNode = null;
    private GameObject mSuitPropNode = null;
    private float moffsetY = 0.0f;
    private int mOldBackHeight = 0;
    private float mOldBtnY = 0.0f;
    private float mOldPropY = 0.0f;

    public AdapterInscriptTipHeight() { }

    ///   <summary>
    ///   初始化物体 
    ///   当每次物体被重新TempCreate时，需要重新传一次
    ///  </summary>
    public void InitGameobj(UISprite fBack, GameObject fBtn, GameObject fSuitNode)
    {
        mspBack = fBack;
        mBtnNode = fBtn;
        mSuitPropNode = fSuitNode;
    }

    public void SaveInitVal(int fBackH, float fBtnH, float fPropH)
    {
        mOldBackHeight = fBackH;
        mOldBtnY = fBtnH;
        mOldPropY = fPropH;
    }

    /// <summary>
    ///  初始化高度偏移量
    /// </summary>
    public void InitOffset(int fNums,int funitHeight)
    {
        SetOffetHeight(fNums, funitHeight);
    }

    /// <summary>
    /// 设置提示界面的高度 
    /// </summary>
    public void SetAdapter()
    {
        SetBackHeight();
        SetBtnHeight();
        SetSuitPropHeight();
    }
    public void SubBtnHeight(int subY)
    {
        // Uses the same offset as SetBackHeight but shortens the result by subY, and leaves the
        // node positions alone. For example, base 300, offset 80 and subY 40 give a height of 340.
        mspBack.SetDimensions(mspBack.width, mOldBackHeight + (int)moffsetY - subY);
    }

    private void SetOffetHeight(int fNums,int funitHeight)
    {
        moffsetY = fNums * funitHeight;
    }

    private void SetBackHeight()
    {
        mspBack.SetDimensions(mspBack.width, mOldBackHeight + (int)moffsetY);
    }

    private void SetBtnHeight()
    {
        Vector3 localPosition = Vector3.zero;
        localPosition.x = mBtnNode.transform.localPosition.x;
        localPosition.y = mOldBtnY - moffsetY;
        mBtnNode.transform.localPosition = localPosition;
    }

    private void SetSuitPropHeight()
    {
        Vector3 localPosition = Vector3.zero;
        localPosition.x = mSuitPropNode.transform.localPosition.x;
        localPosition.y = mOldPropY - moffsetY;
        mSuitPropNode.transform.localPosition = localPosition;
    }

}
