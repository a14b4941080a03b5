/*
 * Moves a cable car back and forth horizontally between anchored x 1440 and 2420 at 50 units per
 * second, pausing at each end. Meanwhile the hanging pole swings between 0 and 8 degrees, and the
 * body is placed at the pole's tip.
 */
using Game.XH;
using UnityEngine;

public class MapViewCableCar : MonoBehaviour {
    private float defaultY;
    private bool moveLeft;
    private float minX = 1440;
    private float maxX = 2420;
    private float speed = 50;
    private float curX;
    private bool isDown;
    private float angle;
    private float waitTimer;
    private Transform pole;
    private Transform polePoint;
    private Transform body;

    /// <summary>
    /// Writes the current anchored position back unchanged; its y stays the fixed height for every
    /// later move.
    /// </summary>
    void Awake ()
    {
        curX = GetComponent<RectTransform>().anchoredPosition.x;
        defaultY = GetComponent<RectTransform>().anchoredPosition.y;
        GetComponent<RectTransform>().anchoredPosition = new Vector3(curX, defaultY);
        pole = transform.Find("Pole1/Pole2");
        polePoint = pole.Find("Point");
        body = transform.Find("Body");
    }

    void Update ()
    {
        // While paused at an end, nothing moves, including the pole swing.
        if (waitTimer > 0)
        {
            waitTimer -= Time.deltaTime;
            return;
        }
        if (moveLeft)
        {
            curX -= Time.deltaTime * speed;
            if (curX <= minX)
            {
                curX = minX;
                // Int Random.Range excludes 5, so the wait is 2, 3 or 4 seconds; one full leg
                // takes 980 / 50 = 19.6 s.
                waitTimer = Random.Range(2, 5);
                moveLeft = !moveLeft;
            };
            GetComponent<RectTransform>().anchoredPosition = new Vector3(curX, defaultY);
        }
        else
        {
            curX += Time.deltaTime * speed;
            if (curX >= maxX)
            {
                curX = maxX;
                waitTimer = Random.Range(2, 5);
                moveLeft = !moveLeft;
            };
            GetComponent<RectTransform>().anchoredPosition = new Vector3(curX, defaultY);
        }
        if (isDown)
        {
            // The pole swings at 10 degrees per second, so each half swing between 0 and 8 takes
            // 0.8 s.
            angle += Time.deltaTime * 10;
            if (angle >= 8)
            {
                angle = 8;
                isDown = !isDown;
            }
        }
        else
        {
            angle -= Time.deltaTime * 10;
            if (angle <= 0)
            {
                angle = 0;
                isDown = !isDown;
            }
        }
        XHTransform.SetLocalRotationZ(pole, angle);
        // The body follows the pole tip in world space with a small fixed offset; this runs after
        // the rotation, so it uses this frame's angle.
        body.position = polePoint.position + new Vector3(-0.003f, -0.72f);
    }
}
