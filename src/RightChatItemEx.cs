/*
 * Lays out a right-side chat bubble with the name ending at the icon and returns the name's
 * position.
 */
using UnityEngine;

public class RightChatItemEx : ChatItemEx
{
	protected override Vector3 ResetPosition( bool isShowVoiceLb)
	{
		Clear();
		Vector3 pos = Vector3.zero;
		pos.x = m_icon.transform.localPosition.x;
		pos.y = m_icon.transform.localPosition.y;
		pos.z = m_icon.transform.localPosition.z;
		
		Vector3 pos_1 = pos;
		// The name is shifted left by its width so that it ends at the icon's x.
		pos_1.x -= LabelName.width;
		pos.x = pos_1.x;
		pos.y = 20.4f;
		pos.z = 0;
		LabelName.transform.localPosition = pos;
		float padding = 30f;
		m_labBg.width = (int) LabelText.textSize.x + (int) padding;
		m_labBg.height = LabelText.height;
		float textStart = 0f;
		pos.x = textStart + padding / 2f - 10f;
		pos.y = -18f;
		pos.z = 0;
		LabelText.transform.localPosition = pos;
		// The background moves by the gap between the label's width and its rendered text, so it
		// follows the actual text; for example, a width of 300 and text of 200 give 5 + 300 - 200
		// - 15 = 90.
		pos.x = LabelText.transform.localPosition.x + LabelText.width - LabelText.textSize.x - (padding / 2f);
		pos.y = -8f;
		pos.z = 0f;
		m_labBg.transform.localPosition = pos;
		return pos_1;
	}
}
