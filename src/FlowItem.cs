/*
 * Shows one scrolling text line. SetData fills the SymbolLabel and starts a TweenPosition that
 * moves it from the right side to the left at a fixed y. When the tween ends, the item clears
 * itself and returns to prefab pool 2027, where FlowScreenPanel pops it again.
 */
using UnityEngine;

public class FlowItem : MonoBehaviour
{

    [SerializeField]
    private SymbolLabel mTexlab;        //飘屏文字
    [SerializeField]
    private float mScreenWidth        //屏幕宽度
    {
        get
        {
            return ResolutionConstrain.Instance.width;            
        }
    }
    [SerializeField]
    private float mScreenHeigh        //屏幕高度
    {
        get
        {
            return ResolutionConstrain.Instance.height;
        }
    }
    [SerializeField]
    private TweenPosition mPosTween;
    [SerializeField]
    private Color mTexColor = Color.white;
    private int Posy;

    private float mTweenTime = 15.0f;

    #region 自定义参数
    private bool mIsCustomPosXVal;
    private bool mIsCustomTimeVal;
    #endregion

    private void Awake()
    {
        mTexlab = transform.FindChild("Label").GetComponent<SymbolLabel>();
        mPosTween = transform.GetComponent<TweenPosition>();
    }
    public void SetState(bool open)
    {
        // Hides or shows the item by alpha only; the tween keeps moving either way.
        mTexlab.labelText.alpha = open ? 255f : 0f;
        mTexlab.labelSymbol.alpha = open ? 255f : 0f;
    }
    public void SetData(string vaule, int posy)
    {
        mTexlab.text = vaule;
        Posy = posy;
        Play();
    }

    public void SetData(string vaule, int posy,Color color)
    {
        mTexlab.text = vaule;
        Posy = posy;
        mTexColor = color;
        mTexlab.labelText.color = color;
        Play();
    }
    public void SetData(string vaule, int posy, UILabel.Effect effect)
    {
        mTexlab.text = vaule;
        mTexlab.labelText.effectStyle = effect;
        Posy = posy;
        Play();
    }

    [ContextMenu("Play")]
    private void Play()
    {
        // Half of screen width plus label width plus character count, in integer maths; for
        // example 1280, 400 and 20 give 850, so the text runs from x 850 to x -850.
        int len = ((int)mScreenWidth + mTexlab.width + mTexlab.text.Length) / 2;

        float pos_x = 0.0f;
        if (!mIsCustomPosXVal)
        {
            pos_x = len;
        }
        else
        {
            // The custom start leaves out the label width: (20 + 1280) / 2 = 650, while the end
            // point stays at -len.
            pos_x = (mTexlab.text.Length + (float)mScreenWidth) / 2;
        }

        // Without a custom time the tween keeps whatever duration it already had.
        if (mIsCustomTimeVal)
        {
            mPosTween.duration = mTweenTime;
        }

        mPosTween.from = new Vector3(pos_x, Posy, 0);
        mPosTween.to = new Vector3(-len, Posy, 0);        
        mPosTween.ResetToBeginning();
        mPosTween.PlayForward();
        mPosTween.SetOnFinished(OnFinished);
    }

    public Color GetColor()
    {
        return mTexColor;
    }
    [ContextMenu("Rest")]
    public void Rest()
    {
        mTexlab.text = string.Empty;
        mTexColor = Color.white;
        mTexlab.labelText.alpha = 255f;
        mTexlab.labelSymbol.alpha = 255f;
        Posy = 0;
    }
    public void OnFinished()
    {
        Rest();
        PoolManager.PushPrefab(2027, gameObject);
    }

    public void SetCustomPosX(bool fbl = false)
    {
        mIsCustomPosXVal = fbl;
    }

    public void SetCustomTime(bool fbl = false,float fTime = 15.0f)
    {
        mIsCustomTimeVal = fbl;
        if (fbl)
        {
            mTweenTime = fTime;
        }
    }
}
