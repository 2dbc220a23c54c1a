/*
 * Persists across scene loads and saves a numbered screenshot, 1.png, 2.png and onward, on each
 * press of the S key.
 */
using UnityEngine;

public class ScreenCapturer : MonoBehaviour {
    int number = 1;
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            Application.CaptureScreenshot(number + ".png");
            number++;
        }
    }
}
