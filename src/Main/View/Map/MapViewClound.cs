/*
 * Drifts a cloud leftward at 20 to 39 units per second; when it passes x -2800, it reappears at x
 * 3600 with a new random height and speed.
 */
using UnityEngine;

public class MapViewClound : MonoBehaviour {
    private float minX = -2800;
    private float maxX = 3600;
    private float minY = 1200;
    private float maxY = 1500;
    private float curX;
    private float curY;
    private float speed;

    private void Start ()
    {
        RandomParams();
        // Replaces RandomParams' right-edge start so clouds begin scattered across the sky.
        curX = Random.Range(minX, maxX);
        GetComponent<RectTransform>().anchoredPosition = new Vector3(curX, curY);
    }

    private void RandomParams()
    {
        curY = Random.Range(minY, maxY);
        curX = maxX;
        speed = Random.Range(20, 40);
    }

    private void Update ()
    {
        curX -= Time.deltaTime * speed;
        if (curX < minX)
        {
            RandomParams();
        }
        GetComponent<RectTransform>().anchoredPosition = new Vector3(curX, curY);
    }
}
