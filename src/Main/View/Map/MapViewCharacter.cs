/*
 * Animates a map character: both hands rock on a one-second cycle, and the Eye child blinks every
 * 3 or 4 seconds, closing to 0.1 y scale and reopening over about 0.2 s.
 */
using UnityEngine;

public class MapViewCharacter : MonoBehaviour {
    private Transform eye;
    private Transform leftHand;
    private Transform rightHand;
    private float animTimer;
    private bool isBlink;
    private float blinkTimer;
    
    void Awake ()
    {
        leftHand = transform.Find("LeftHand");
        rightHand = transform.Find("RightHand");
        eye = transform.Find("Eye");
    }
    
    void Update ()
    {
        animTimer += Time.deltaTime;
        if (animTimer >= 1)
        {
            // Wraps the cycle back into 0 to 1 without losing the overshoot.
            animTimer -= 1;
        }
        // In the first half-second the hands rotate up and in the second half back down. The left
        // hand goes from -2 to 2 degrees and the right from -9 to 9; at 0.25 s both are at 0.
        if (animTimer <= 0.5f)
        {
            leftHand.localEulerAngles = new Vector3(0, 0, animTimer / 0.5f * 4 - 2);
            rightHand.localEulerAngles = new Vector3(0, 0, animTimer / 0.5f * 18 - 9);
        }
        else
        {
            leftHand.localEulerAngles = new Vector3(0, 0, (1 - animTimer) / 0.5f * 4 - 2);
            rightHand.localEulerAngles = new Vector3(0, 0, (1 - animTimer) / 0.5f * 18 - 9);
        }

        if (isBlink && eye != null)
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
            // blinkTimer starts at 0, so the first blink starts right away rather than after a
            // wait.
            blinkTimer -= Time.deltaTime;
            if (blinkTimer <= 0)
            {
                isBlink = true;
            }
        }
    }
}
