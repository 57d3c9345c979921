using UnityEngine;

/// <summary>
/// Another player's wing tab: ThirdBase asks for the wing data (SNS_DATA_REQUEST_FORM_RANK_LIST_WING)
/// and gathers its chunks.
/// </summary>
public class ThirdRoleWingContainer : ThirdBase
{
    public ThirdRoleWingContainer(GameObject go)
        : base(go, ThirdRoleViewPanel.SNS_DATA_Em.SNS_DATA_REQUEST_FORM_RANK_LIST_WING)
    {
    }
}
