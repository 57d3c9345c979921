/*
 * Shows the death-to-revive countdown, with an optional grayscale screen effect. Open ignores
 * non-positive counts, makes sure the view exists and passes the count and gray flag to
 * OpenCountDown. OpenCountDown starts the "DeadCountDownPanel" timer, whose ticks write the number
 * and play a sound, and hides the panel at zero. DeadEffect adds or enables a grayscale image
 * effect on the main camera using a ramp texture and shader. Init must load those two before Open
 * can do anything. OnHide turns the gray off and destroys the timer.
 */
using UnityEngine;

public class DeadCountDownPanel : IView
{
    UINumLabel countDown;
    bool effect = false;
    
    public DeadCountDownPanel() : base("DeadCountDownPanel")
    {
        isDefault = true;
        uiFlag = 1;
        isSound = false;
    }

    /// <summary>
    /// 打开死亡复活倒计时界面
    /// </summary>
    /// <param name="count">倒计时事件</param>
    /// <param name="effect">是否变灰</param>
    public static void Open(int count,bool effect = false)
    {
        // A count of zero or less returns at once, so the view is never opened.
        if (count <= 0)
            return;

        if (!GUIManager.HasView<DeadCountDownPanel>())
            GUIManager.ShowView<DeadCountDownPanel>();
        GUIManager.CallViewFunc<DeadCountDownPanel>(OnCallOpen, new object[] { count, effect });
    }

    static void OnCallOpen(IView view, params object[] args)
    {
        if (null == args || args.Length != 2)
            return;

        int count = (int)args[0];
        bool effect = (bool)args[1];
        DeadCountDownPanel panel = view as DeadCountDownPanel;
                    panel.OpenCountDown(count,effect);
    }

    public override void OnStart()
    {
        countDown = GetChild<UINumLabel>("Label");
    }

    public override void OnDestroy()
    {
        countDown = null;
    }

    public override void OnHide()
    {
        if (effect)
        {
            //设置变灰效果：关闭
            DeadEffect deadEffect = Instance.Get<DeadEffect>();
            deadEffect.Closed();
            effect = false;
        }
        TimerManager.DestroyTimer("DeadCountDownPanel");
    }

    public void OpenCountDown(int count,bool _effect = false)
    {
        TimerManager.AddTimerCount("DeadCountDownPanel", count, OnCountDown);
        // Once gray is on, a later call with false keeps it on until OnHide clears it.
        effect = effect || _effect;
        if (effect)
        {
            //设置变灰效果：开启
            DeadEffect deadEffect = Instance.Get<DeadEffect>();
            deadEffect.Open();
        }

    }

    /// <summary>
    /// Each tick above zero writes the number and plays a sound. The tick at zero hides the panel
    /// instead.
    /// </summary>
    void OnCountDown(int count, params object[] args)
    {
        if (count > 0)
        {
            if (countDown != null)
                countDown.WriteConstomNumText(count.ToString(), "CD", string.Empty);
            SoundControl.PlayUIAudio(UIPlaySound.SoundMode.Arena_01);
        }
        else
        {
            Hiding();
        }
    }
}
public class DeadEffect
{
    Texture tex;
    Shader shader;
    Camera mainCamera;
    FXMakerGrayscaleEffect effect;
    const string path = "Textures/Effect/dead";
    const string shaderName = "Snail/PostEffect";

    public DeadEffect() { }

    /// <summary>
    /// The texture arrives in an async callback, so Open called before loading finishes returns
    /// without doing anything. The asset is unloaded once the texture reference has been taken. The
    /// shader is looked up by name.
    /// </summary>
    public void Init()
    {
        ResourceManager.LoadAsset(path, delegate(VarStore args) {
            if (null!= args)
                tex = args[0] as Texture;
            ResourceManager.UnloadAsset(args);
        }, null);
        shader = Shader.Find(shaderName);
    }
    /// <summary>
    /// Caches the main camera and the grayscale component, reusing a component already on the
    /// camera before adding one. The ramp texture and shader are assigned on every call.
    /// </summary>
    public void Open()
    {
        if (null == mainCamera)
            mainCamera = Camera.main;

        if (null == mainCamera)
            return;

        if (null == tex)
            return;

        if (null == shader)
            return;

        if (null == effect)
        {
            effect = mainCamera.GetComponent<FXMakerGrayscaleEffect>();
            if (null == effect)
                effect = mainCamera.gameObject.AddComponent<FXMakerGrayscaleEffect>();
        }
        if (null == effect)
            return;

        effect.textureRamp = tex;
        effect.shader = shader;

        if (!effect.enabled)
            effect.enabled = true;
    }

    /// <summary>
    /// Only disables the component and leaves it on the camera. If Open never cached it, it is
    /// looked up on the cached camera.
    /// </summary>
    public void Closed()
    {
        if (null == effect && null != mainCamera)
            effect = mainCamera.GetComponent<FXMakerGrayscaleEffect>();
        if (null == effect)
            return;

        if (effect.enabled)
            effect.enabled = false;
    }

    /// <summary>
    /// Destroys the camera component and drops the texture and shader, so Init must run again
    /// before Open can work.
    /// </summary>
    public void Clear()
    {
        if (null != tex)
            tex = null;

        if (null != shader)
            shader = null;

        if (null != effect)
        {
            DestroyUtils.GameDestory(effect);
            effect = null;
        }
    }
}
