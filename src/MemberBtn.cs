using UnityEngine;

public class MemberBtn : TeamMemberInfo {
	public UISprite spritePic;
	public UILabel lblName;
}
