/*
 * Pop-up that plays two one-shot sprite animations side by side, with a UI sound, each time it is
 * shown. It hides itself when the left animation finishes. The right animation has no callback, so
 * the left animation's length decides how long the panel stays open.
 */
using ZenvaLor.Interface;
/// <summary>
///喝水界面
/// </summary>
public class DrinkPanel : IView
{
    private UISpriteAnimation mUIAnimalLeft;        //按钮左边
    private UISpriteAnimation mUIAnimalRight;       //按钮右边

    public DrinkPanel()
        : base("DrinkPanel")
    {
        isPop = true;
        isBgReceiveEvent = false;
    }

    public override void OnStart()
    {
        mUIAnimalLeft = GetChild<UISpriteAnimation>("offset/DrinkEffectLeft");
        if (mUIAnimalLeft != null)
        {
            mUIAnimalLeft.m_callBack = AnimalFinished;
            mUIAnimalLeft.loop = false;
            // Both animations run at 12 frames per second without looping and start hidden, so
            // nothing plays until OnShow activates them.
            mUIAnimalLeft.framesPerSecond = 12;
            mUIAnimalLeft.gameObject.SetActive(false);
         }
        
        mUIAnimalRight = GetChild<UISpriteAnimation>("offset/DrinkEffectRigth");
        if (mUIAnimalRight != null)
        {
            mUIAnimalRight.loop = false;
            mUIAnimalRight.framesPerSecond = 12;
            mUIAnimalRight.gameObject.SetActive(false);
         }
      }

    private void AnimalFinished()
    {
        this.Hiding();
    }

    public override void OnShow()
    {
        base.OnShow();
        if (mUIAnimalLeft != null)
        {
            mUIAnimalLeft.gameObject.SetActive(true);
        }
        if (mUIAnimalRight != null)
        {
            mUIAnimalRight.gameObject.SetActive(true);
        }
        SoundControl.PlayUIAudio(UIPlaySound.SoundMode.system_huoban_001);
    }

    public override void OnHide()
    {
        base.OnHide();
        // Deactivating both on hide leaves them hidden until the next OnShow activates them again.
        if (mUIAnimalRight != null)
        {
            mUIAnimalRight.gameObject.SetActive(false);
        }
        if (mUIAnimalLeft != null)
        {
            mUIAnimalLeft.gameObject.SetActive(false);
        }
    }

    public override void OnDestroy()
    {
        mUIAnimalLeft = null;
        mUIAnimalRight = null;
        base.OnDestroy();
    }
}
