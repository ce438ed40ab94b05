using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a short message to the player on the Text of this object.
/// </summary>
public class TIP : MonoBehaviour
{
    public void ShowMessage(string msg)
    {
        GetComponent<Text>().text = msg;
    }
}
