/*
 * Team member data extended with a portrait, a name label and a duty code.
 */
using UnityEngine;

public class MemberBtn : TeamMemberInfo {
	public UISprite spritePic;
	public UILabel lblName;
	public int duty;	//队伍职责(队长/队员)
}
