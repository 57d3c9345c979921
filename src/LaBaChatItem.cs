using UnityEngine;

public class LaBaChatItem : MonoBehaviour
{
}
