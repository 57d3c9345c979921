/// <summary>
/// 提示信息弹出框用的数据对象
/// </summary>
public class PromptType : IObject
{
    public int layer;                                     //弹出层级
    public string title;                                  //弹窗标题          
    public string content;                                //弹窗内容
    public string m_btnSureText;                          //确定按钮文字           
    public string m_btnCancelText;                        //取消按钮文字   
    
    public int maxValue;                                  //输入量的最大值
    public int minValue;                                  //输入量的最小值
    public int steps;                               
    public CallFunction callback_ok;                      //确定按钮的回调方法
    public CallFunction callback_cancel;                  //取消按钮的回调方法
    public CallFunction callback_close;                   //关闭按钮回调方法
    public CallFunction callback_click_url;               //点击超链接回调

    public object okParam;                                //确定按钮的回调方法参数
    public object cancelParam;                            //取消按钮的回调方法参数
    public object closeParam;                             //关闭按钮回调方法参数
    public Style style;                                   //弹框的风格类型
    public object inputParam;                             //数字输入
    public UrlData urlData;                               //超链接数据


    /// <summary>
    /// 构造函数中自己调用自己的重置方法
    /// </summary>
    public PromptType()
    {
        // A new instance starts from the same state as one reused from the pool.
        Reset();
    }

    /// <summary>
    /// 标记是否是弹出层级最高的弹出窗口
    /// </summary>
    public bool top
    {
        // Write-only: true gives layer 5, false gives layer 3.
        set
        {
            if (value == true)
                layer = 5;
            else
                layer = 3;
        }
    }

    /// <summary>
    /// 释放回收对象
    /// </summary>
    public void Dispose()
    {
        // The disposed flag keeps a second Dispose from pushing the same object into the pool
        // twice; Reset clears it on reuse.
        if (!disposed)
        {
            PoolManager.PushObject(PoolObjHandleType.PromptType, this);
            disposed = true;
        }
    }

    /// <summary>
    /// 回收之前的重置方法
    /// </summary>
    public override void Reset()
    {
        // Pooled data defaults to layer 5, so callers wanting layer 3 must set it after popping.
        top = true;
        title = string.Empty;
        content = string.Empty;
        // NONE matches no branch in SystemPrompt.CalculateChildPos, so callers must set a style.
        style = Style.NONE;
        
        callback_ok = null;
        callback_cancel = null;
        callback_close = null;
        callback_click_url = null;
        okParam = null;
        cancelParam = null;
        closeParam = null;
        m_btnCancelText = string.Empty;
        m_btnSureText = string.Empty;
        urlData = null;

        disposed = false;
    }

    /// <summary>
    /// 弹出框的风格样式
    /// </summary>
    public enum Style
    {
        OK = 0,        
        CANCEL,        
        HIDE,
        InputNone,
        InputInt,
        InputFloat,
        InputAlphanumeric,
        SUCCESS,
        FAILED,
        NONE,
    }

    //回调函数的原型
    public delegate void CallFunction(PromptType data = null);
}
