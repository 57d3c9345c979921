using UnityEngine;

/// <summary>
/// A line of the player's own: head on the right, the name ending at the head with the king mark
/// before it and the vip mark before that, and the bubble growing to the left.
/// </summary>
public class RightChatItem : ChatItem
{
    protected override Vector3 ResetPosition(bool isShowVoiceLb)
    {
        Clear();
        Vector3 pos = m_icon.transform.localPosition;
        pos.x -= LabelName.width;
        pos.y = 20.4f;
        pos.z = 0f;
        LabelName.transform.localPosition = pos;
        if (m_king != null && m_king.gameObject.activeSelf)
        {
            pos.x -= 50f;
            m_king.transform.localPosition = pos;
        }
        if (m_vip != null && m_vip.gameObject.activeSelf)
        {
            pos.x -= 50f;
            m_vip.transform.localPosition = pos;
        }

        // The bubble's right edge lines up with the text label's; it reaches left by the text and
        // voice widths plus half the 30 padding, with the voice leftmost.
        float padding = 30f;
        int voiceWidth = VoiceWidth(isShowVoiceLb);
        Vector3 inner = new Vector3(padding / 2f - 10f, -18f, 0f);
        LabelText.transform.localPosition = inner;
        float left = inner.x + LabelText.width - LabelText.textSize.x - voiceWidth;
        if (voiceWidth > 0)
        {
            VoiceItem.transform.localPosition = new Vector3(left, inner.y, 0f);
        }
        m_labBg.width = voiceWidth + (int)LabelText.textSize.x + (int)padding;
        m_labBg.height = LabelText.height;
        m_labBg.transform.localPosition = new Vector3(left - padding / 2f, -8f, 0f);
        return pos;
    }
}
