using UnityEngine;

public class CharacterPartnerLevelData
{
}
