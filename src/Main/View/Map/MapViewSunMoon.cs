/*
 * Makes the Eye child blink every 3 or 4 seconds, the same way as the map's cat. It also turns the
 * Light child by decreasing its Z angle at 10 degrees per second, one full turn every 36 seconds.
 */
using UnityEngine;

public class MapViewSunMoon : MonoBehaviour {
    private Transform eye;
    private float blinkTimer;
    private bool isBlink;
    private Transform light;
    private float angle;

    void Start ()
    {
        eye = transform.Find("Eye");
        blinkTimer = Random.Range(3, 5);
        light = transform.Find("Light");
    }

    void Update ()
    {
        // Without an Eye child, no blink is drawn, but the countdown branch still runs.
        if (eye != null && isBlink)
        {
            blinkTimer += Time.deltaTime * 5;
            if (blinkTimer <= 0.5f)
            {
                eye.localScale = new Vector3(1, 1 - (blinkTimer / 0.5f) * 0.9f, 1);
            }
            else if (blinkTimer <= 1f)
            {
                eye.localScale = new Vector3(1, 0.1f + ((blinkTimer - 0.5f) / 0.5f) * 0.9f, 1);
            }
            else
            {
                eye.localScale = new Vector3(1, 1, 1);
                isBlink = false;
                blinkTimer = Random.Range(3, 5);
            }
        }
        else
        {
            blinkTimer -= Time.deltaTime;
            if (blinkTimer <= 0)
            {
                isBlink = true;
            }
        }
        if (light != null)
        {
            angle -= Time.deltaTime * 10;
            // Sets the world rotation, so any rotation on the parent is replaced rather than
            // added.
            light.eulerAngles = new Vector3(0, 0, angle);
        }
    }
}
