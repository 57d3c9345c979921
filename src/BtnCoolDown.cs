/*
 * Drives a cooldown overlay on a button. The sprite on the same object acts as a mask whose fill
 * shrinks from 1 to 0, and an optional child label shows the remaining time. StartCD arms the
 * timer unless one is already running, and Update counts it down each frame while refreshing mask
 * and label. Disabling the object drops any remaining time.
 */
using UnityEngine;

public class BtnCoolDown : MonoBehaviour
{
    float curCd = 0;					// 技能CD计时
    float cdTotal = 4;					// 技能CD时间
    UISprite uiMask;
    UILabel cdLabel;
    public bool mbSplit = false;            //时间切割,带：时间
    // Use this for initialization
    void Start()
    {
        uiMask = this.GetComponent<UISprite>();
        cdLabel = this.GetComponentInChildren<UILabel>();
    }

    /// <summary>
    /// 公共冷却
    /// </summary>
    /// <param name="time"></param>
    public void StartCD(float time,bool bSpilt = false)
    {
		// A running cooldown is never restarted or extended; the call is ignored.
		if(IsHaveCd())
		{
			return;
		}
        mbSplit = bSpilt;
        cdTotal = time;
        curCd = cdTotal;
        DisplayCDCount();

    }

	/// <summary>
	/// 是否有CD
	/// </summary>
	/// <returns></returns>
	public bool IsHaveCd()
	{
		return curCd > 0;
	}

    // Update is called once per frame
    void Update()
    {
        if (curCd > 0)
        {
            // Fill is the fraction of time left, so 1 second left of 4 gives 0.25. It is set
            // before the decrement, so it lags one frame behind the label.
            uiMask.fillAmount = curCd / cdTotal;        // 刷新技能按钮图片的显示区域
            curCd -= Time.deltaTime;                    // 计时器计时
            DisplayCDCount();
        }
        else
        {
            // 重置按键状态
            uiMask.fillAmount = 0;
            curCd = 0;
        }
    }

    void DisplayCDCount()
    {
        if (cdLabel)
        {
            if (mbSplit)
            {
                // Whole seconds are split into hours, minutes and seconds: 3725 shows "01:02:05",
                // 125 shows "02:05" and 7 shows "07".
                int hour = (int)curCd / 3600;
                int min = ((int)curCd % 3600) / 60;
                int sec = ((int)curCd % 60);
                if (hour > 0)
                {
                    string time = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, min, sec);
                    cdLabel.text = time;
                }
                else if (min > 0)
                {
                    string time = string.Format("{0:D2}:{1:D2}", min, sec);
                    cdLabel.text = time;
                }
                else
                {
                    string time = string.Format("{0:D2}", sec);
                    cdLabel.text = time;
                }
            }
            else
            {
                // Without splitting, the label shows truncated seconds, so 3.9 shows "3" and the
                // final fraction shows "0".
                cdLabel.text = ((int)curCd).ToString();
            }
        }
    }

    void OnDisable()
    {
        // Clearing the timer means a re-enabled button starts with no cooldown; the next Update
        // then sets the mask fill to 0.
        curCd = 0;
    }
}
