/*
 * Lays out a left-side chat bubble at fixed offsets, sizing the background to the text width plus
 * 30, and returns the point just right of the name.
 */
using UnityEngine;

public class LeftChatItemEx : ChatItemEx
{
	protected override Vector3 ResetPosition( bool isShowVoiceLb)
	{
		Clear();
		Vector3 pos = Vector3.zero;
		pos.x = 160;
		pos.y = 20.4f;
		pos.z = 0;
		Vector3 pos_1 = pos;
		LabelName.transform.localPosition = pos_1;
		pos_1.x += LabelName.width;
		float padding = 30f;
		m_labBg.width = (int) LabelText.textSize.x + (int) padding;
		m_labBg.height = LabelText.height;
		pos.x = 66f + padding / 2;
		pos.y = -18f;
		pos.z = 0;
		LabelText.transform.localPosition = pos;
		return pos_1;
	}
}
