/*
 * Forwards a GUI matrix to any ChangeGuiMatrix receivers on this object.
 */
using UnityEngine;

public class ScreenManagerGui : MonoBehaviour
{
    public void ChangeMatrix(Matrix4x4 theGuiMatrix)
    {
        SendMessage("ChangeGuiMatrix", theGuiMatrix, SendMessageOptions.DontRequireReceiver);
    }
}
