/*
 * Saves a screenshot when S is pressed and names it after the selected level plus a random number
 * from 1 to 9999, so names can repeat.
 */
using UnityEngine;

public class MyScreenCapture : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            CaptureScreenshot();
        }
    }

    public void CaptureScreenshot()
    {
        string ss = "Screens/level_" + GameController.SelectedLevel + "_" +
                    Random.Range(1, 10000) + ".png";
        ScreenCapture.CaptureScreenshot(ss);
        Debug.Log("Screen saved " + ss);
    }
}
