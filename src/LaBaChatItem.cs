using UnityEngine;

/// <summary>
/// The speaker (horn) line at the top of the chat panel: one chat line in the layout's places.
/// </summary>
public class LaBaChatItem : ChatItem
{
}
