using UnityEngine;

public class TeamMemberInfo
{
}
