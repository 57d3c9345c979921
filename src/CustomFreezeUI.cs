/*
 * Draws a radial cooldown on a sprite. StartCDVal fills CDObj to 1 and shows it. Update then
 * drains the fill at 1/CDTimes per second, and can write the whole seconds left to mlb.
 * FinishCDVal hides the sprite once the fill is 0.
 */
using UnityEngine;

/// <summary>
/// 绘制UI圆型CD
/// </summary>
public class CustomFreezeUI : MonoBehaviour
{
    public UISprite CDObj;
    public float CDTimes = 20.0f;
    public bool Is_uselb = true;
    public UILabel mlb;
    private bool Is_start = false;
    private int mlbNums = 0;

    public void InitData(ref UISprite fCDObj,float fCDTimes,bool fIs_uselb,ref UILabel fLb)
    {
        CDObj = fCDObj;
        CDTimes = fCDTimes;
        Is_uselb = fIs_uselb;
        mlb = fLb;
    }

    void Start()
    {
        // Replaces any CDObj set by InitData or the inspector with this GameObject's own UISprite.
        CDObj = this.gameObject.GetComponent<UISprite>();
    }

    void Update()
    {
        if (Is_start) {
            if (CDObj != null)
            {
                // E.g. with CDTimes 20 the fill drops by 0.05 each second and empties after 20
                // seconds.
                CDObj.fillAmount -= 1.0f / CDTimes * Time.deltaTime;
                if (Is_uselb)
                {
                    // Whole seconds left, truncated; e.g. fill 0.43 × 20 = 8.6 shows 8, and the
                    // label is written only when the number changes.
                    int fNums = (int)(CDObj.fillAmount * CDTimes);
                    if ((fNums!=mlbNums)&&(mlb !=null))
                    {
                        mlbNums = fNums;
                        mlb.text = (mlbNums).ToString();
                    }
                }

                // Finishes only when the fill equals 0.0 exactly.
                if (object.Equals(CDObj.fillAmount, 0.0f))
                {
                    FinishCDVal();
                }
            }
        }
       
 
    }

    public void StartCDVal()
    {
        if (CDObj == null)
        {
            CDObj = this.gameObject.GetComponent<UISprite>();
        }
        Is_start = true;
        CDObj.fillAmount = 1.0f;
        CDObj.gameObject.SetActive(true);
        if (Is_uselb && mlb != null)
        {
            // The label starts at CDTimes truncated to whole seconds.
            mlbNums = (int)CDTimes;
            mlb.text = mlbNums.ToString();
        }
    }

    public void FinishCDVal()
    {
        Is_start = false;
        CDObj.fillAmount = 0.0f;
        CDObj.gameObject.SetActive(false);
    }



}
