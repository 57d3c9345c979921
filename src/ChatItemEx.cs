/*
 * Chat item that hides the VIP and king badges for every message, whatever the chat info says.
 */
using UnityEngine;

public class ChatItemEx : ChatItem
{
	protected override void SetVip( ChatInfo info )
	{
		if ( (m_vip != null) && m_vip.gameObject.activeSelf )
		{
			m_vip.gameObject.SetActive(false);
		}
	}
	
	protected override void SetKing( ChatInfo value )
	{
		if ( (m_king != null) && m_king.gameObject.activeSelf )
		{
			m_king.gameObject.SetActive(false);
		}
	}
}
