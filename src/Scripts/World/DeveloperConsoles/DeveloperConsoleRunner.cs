using UnityEngine;
using UnityEngine.UI;

public class DeveloperConsoleRunner : Singleton<DeveloperConsolePanel>
{
    public DeveloperConsolePanel consoleSettingDataPanel;
    float deltaTime;

    /// <summary>
    /// The moving average gives each new frame weight 0.1. For example, an average of 0.016 s and a
    /// 0.026 s frame give 0.017 s.
    /// </summary>
    void Update()
    {
        // Get total frame time
        deltaTime += (UnityEngine.Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        if(consoleSettingDataPanel.DisplayFPS)
        {
            //Get resolution dependent values
            int w = Screen.width;
            int h = Screen.height;

            //Initialize rect and style objects
            GUIStyle style = new GUIStyle();
            // Label height and font size are 2% of screen height with integer division. For
            // example, 1080 px gives 21.
            Rect _rect = new Rect(0f, 0f, w, h * 2/100);

            //Setup style
            style.alignment = TextAnchor.UpperLeft;
            style.fontSize = h * 2 / 100;
            style.normal.textColor = new Color(1,1,1,1);

            //Compute elapsed ms/frames
            float ms = deltaTime * 1000.0f;
            // fps is the reciprocal of the averaged frame time. For example, 0.02 s gives 50.
            float fps = 1.0f / deltaTime;

            //Format an informative string to display
            string text = string.Format("{0:0.0} ms ({1:0.} fps)", ms, fps);

            // Display string
            GUI.Label(_rect, text, style);
        }
    }
}
