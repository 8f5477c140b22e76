/*
 * On mobile the component removes itself at once. Elsewhere it searches each frame for a
 * GameObject named "Joystick", then hides it and removes itself, so the search goes on until one
 * is found.
 */
using UnityEngine;
using ETModel;

public class HideJoystickOnPC : MonoBehaviour
{
    void Update()
    {
        if (RuntimePlatformHelper.IsMobile)
        {
            // 移动平台，删除自己
            UnityEngine.Object.Destroy(this);
            return;
        }

        GameObject joystick = GameObject.Find("Joystick");
        if (joystick != null)
        {
            joystick.SetActive(false);
            UnityEngine.Object.Destroy(this);
        }
    }
}
