using UnityEngine;

/// <summary>
/// A line of chat in a list: shows the ChatInfo given to Data.
/// </summary>
public abstract class ChatItemBase : MonoBehaviour
{
    public abstract ChatInfo Data { get; set; }
}
