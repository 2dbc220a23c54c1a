/*
 * Sends a began-phase touch at ClickPosition to the game controller every clickInterval seconds
 * while SetON(true) keeps it switched on.
 */
using UnityEngine;

public class AutoClicker : MonoBehaviour {
    public GamePlayController gamePlayController;
    public Vector3 ClickPosition;
    private bool on = false;
    private float timer = 0f;

    [SerializeField]
    float clickInterval;

    // Update is called once per frame
    void Update()
    {
        if (!on)
            return;

        // The timer starts at 0, so the first touch fires on the first enabled frame. The timer
        // stays frozen while the clicker is off.
        if (timer <= 0f)
        {
            timer = clickInterval;
            gamePlayController.HandleTouch(10, ClickPosition, TouchPhase.Began);
        }

        timer -= Time.deltaTime;
    }

    public void SetON(bool toggle)
    {
        on = toggle;
    }
}
