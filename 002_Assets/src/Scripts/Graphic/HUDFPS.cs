using System.Collections;
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
    private float accum   = 0; // FPS accumulated over the interval
    private int  frames  = 0; // Frames drawn over the interval
    private GUIStyle style = null; // The unity guistyle
    public bool isRedFrame = false;

    public Rect startRect = new Rect(10, 10, 75, 50); // The rect the window is initially displayed at.
    public bool updateColor = true; // Do you want the color to change if the FPS gets low
    public bool allowDrag   = true; // Do you want to allow the dragging of the FPS window
    public float frequency  = 0.5F; // The update frequency of the fps
    public int nbDecimal    = 1; // How many decimal do you want to display

    Color color        = Color.white; // The color of the GUI, depending of the FPS (green, red, yellow)
    public string sFPS  = string.Empty; // The fps formatted into a string.

    void Start()
    {
        StartCoroutine(FPS());
    }

    void Update()
    {
        // Time.deltaTime is scaled, so dividing timeScale by it gives the real frame rate. At 60
        // fps with timeScale 0.5, deltaTime is about 0.0083 and this adds 60.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
    }

    IEnumerator FPS()
    {
        // Infinite loop executed every "frenquency" secondes.
        while (true)
        {
            // Update the FPS
            float fps = frames > 0 ? accum / frames : 0f;
            // Decimals are clamped to 0..10, so any nbDecimal still gives a valid format string.
            sFPS  = fps.ToString("f" + Mathf.Clamp(nbDecimal, 0, 10));

            // 30 fps or more shows green, above 10 shows red, and 10 or below shows yellow.
            // isRedFrame uses the same 30 fps test as green.
            color = (fps >= 30) ? Color.green : ((fps > 10) ? Color.red : Color.yellow);
            if(fps >= 30)
            {
                isRedFrame = true;

            }
            else
            {
                isRedFrame = false;
            }

            // Counters reset every frequency seconds, so each reading averages only the last
            // interval.
            accum = 0.0F;
            frames = 0;

            yield return new WaitForSeconds(frequency);
        }
    }

    void OnGUI()
    {

        // The style is built on the first OnGUI call because GUI.skin can only be used inside
        // OnGUI.
        if (style == null)
        {
            style = new GUIStyle(GUI.skin.label);
            style.normal.textColor = Color.white;
            style.fontSize = 28;
            style.alignment = TextAnchor.MiddleCenter;
        }

        GUI.color = updateColor ? color : Color.white;
        startRect = GUI.Window(0, startRect, DoMyWindow, "");

    }
    void DoMyWindow(int windowID)
    {
        GUI.Label(new Rect(0, 0, startRect.width, startRect.height), sFPS + " F", style);
        // The drag rect covers the whole window, so a click anywhere in it drags the window.
        if (allowDrag) GUI.DragWindow(new Rect(0, 0, Screen.width, Screen.height));
    }

}
