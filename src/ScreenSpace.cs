using UnityEngine;

/// <summary>
/// Über die Unity Camera bekommt man die Max-Zahlen für den Bildschirm.
/// Da die Koordinaten in OnGUI aber von links oben gezählt werden, schreibt
/// man diese Funktionen, die immer die Rects im Zahlenraum der OnGUI 
/// von oben links erzeugen.
/// </summary>
public static class ScreenSpace
{
    public static Rect fullscreen()
    {
        return new Rect(0, 0, Screen.width, Screen.height);
    }

    /// <summary>
    /// Example: on a 1024x768 screen a 200x100 rect starts at (412, 334).
    /// </summary>
    public static Rect centered(float width, float height)
    {
        return new Rect(Screen.width / 2f - width / 2f, Screen.height / 2f - height / 2f, width, height);
    }

}
