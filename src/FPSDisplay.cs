/*
 * Draws frame time and FPS in green at the top of the right half of the screen, using a smoothed
 * frame time.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;

    void Update()
    {
        // Each frame moves the average 10% of the way toward the latest delta, which damps spikes.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(w / 2f, 0, w, h * 2 / 60);
        style.alignment = TextAnchor.UpperLeft;
        
        style.fontSize = h * 2 / 60;
            

        style.normal.textColor = Color.green;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
          
    }

}
