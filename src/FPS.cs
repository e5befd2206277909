/*
 * Draws a frame time and frame rate readout in the top-left corner, using text sized to 2% of the
 * screen height.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
    float deltaTime;
    void Update()
    {
        // Moving average of unscaled frame time that closes 10% of the gap each frame; for
        // example, 0.02 moving toward 0.01 gives 0.019.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;
 
        GUIStyle style = new GUIStyle();
 
        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 100;
        style.normal.textColor = Color.white;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
