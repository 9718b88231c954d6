/*
 * Checks the screen size every frame and sends OnScreenResolutionChanged to this GameObject
 * whenever it differs from the stored size.
 */
using UnityEngine;

public class ScreenResolutionListener : MonoBehaviour
{

    int width;
    int height;

    void Update()
    {

        if (Screen.width != width || Screen.height != height)
        {

            width = Screen.width;
            height = Screen.height;

            this.gameObject.SendMessage("OnScreenResolutionChanged");
        }

    }
}
