/*
 * Opens LoginPanel when this Unity component starts.
 */
using UnityEngine;

public class GUIStart : MonoBehaviour
{
    void Start()
    {
        loadUI();
    }

    public void loadUI()
    {
        GUIManager.ShowView<LoginPanel>();
    }
}
