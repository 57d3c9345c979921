using UnityEngine;

/// <summary>
/// A line from another player: head on the left, then the king mark, the name and the vip mark,
/// and below them the bubble growing to the right.
/// </summary>
public class LeftChatItem : ChatItem
{
    protected override Vector3 ResetPosition(bool isShowVoiceLb)
    {
        Clear();
        Vector3 pos = new Vector3(160f, 20.4f, 0f);
        if (m_king != null && m_king.gameObject.activeSelf)
        {
            m_king.transform.localPosition = pos;
            pos.x += 50f;
        }
        LabelName.transform.localPosition = pos;
        pos.x += LabelName.width;
        if (m_vip != null && m_vip.gameObject.activeSelf)
        {
            m_vip.transform.localPosition = pos;
            pos.x += 50f;
        }

        // The bubble is the voice and the text side by side plus 30 of padding; both start 15,
        // half the padding, in from x = 66.
        float padding = 30f;
        int voiceWidth = VoiceWidth(isShowVoiceLb);
        Vector3 inner = new Vector3(66f + padding / 2f, -18f, 0f);
        if (voiceWidth > 0)
        {
            VoiceItem.transform.localPosition = inner;
            inner.x += voiceWidth;
        }
        LabelText.transform.localPosition = inner;
        m_labBg.width = voiceWidth + (int)LabelText.textSize.x + (int)padding;
        m_labBg.height = LabelText.height;
        return pos;
    }
}
