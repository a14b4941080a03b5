/*
 * Drives one decorative car along a lane for MapViewCarManager, which must call InitCar before
 * Start runs. Top-lane cars sit at y 635, are mirrored by a -1 x scale and drive right.
 * Bottom-lane cars sit at y 565 and drive left. Once a car passes the far edge, it asks the
 * manager to remove it, and its tyres spin in step with its speed.
 */
using UnityEngine;

public class MapViewCar : MonoBehaviour {
    private bool moveRight;
    private bool isTop;
    private float minX = -2800;
    private float maxX = 1824;
    private float minY = 565;
    private float maxY = 635;
    private float curX;
    private float curY;
    private float speed;
    private float angle;
    private Transform parent;
    private MapViewCarManager manager;
    private Transform leftTyre;
    private Transform rightTyre;

    /// <summary>
    /// Start uses curX, curY and parent from InitCar; the manager adds the component and calls
    /// InitCar in the same frame, so these values are ready here.
    /// </summary>
    private void Start ()
    {
        GetComponent<RectTransform>().anchoredPosition = new Vector3(curX, curY);
        transform.SetParent(parent);
        if (isTop)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            transform.localScale = Vector3.one;
        }
        leftTyre = transform.Find("LeftTyre");
        rightTyre = transform.Find("RightTyre");
    }

    private void Update ()
    {
        if (moveRight)
        {
            curX += Time.deltaTime * speed;
            if (curX > maxX)
            {
                // RemoveCar destroys the object, but Unity delays destruction to the end of the
                // frame, so the position write below still runs.
                manager.RemoveCar(isTop, this);
            }
            GetComponent<RectTransform>().anchoredPosition = new Vector3(curX, curY);
        }
        else
        {
            curX -= Time.deltaTime * speed;
            if (curX < minX)
            {
                manager.RemoveCar(isTop, this);
            }
            GetComponent<RectTransform>().anchoredPosition = new Vector3(curX, curY);
        }
        // The tyre angle grows by speed degrees per second; top-lane tyres take the negated angle
        // to match the mirrored car.
        angle += Time.deltaTime * speed;
        SetTyreRotate(angle);
    }

    private void SetTyreRotate(float angle)
    {
        if (!isTop)
        {
            leftTyre.eulerAngles = new Vector3(0, 0, angle);
            rightTyre.eulerAngles = new Vector3(0, 0, angle);
        }
        else
        {
            leftTyre.eulerAngles = new Vector3(0, 0, -angle);
            rightTyre.eulerAngles = new Vector3(0, 0, -angle);
        }
    }

    public void InitCar(MapViewCarManager manager, bool isTop, bool isRandomPosition, Transform parent)
    {
        this.isTop = isTop;
        this.manager = manager;
        this.parent = parent;
        if (isTop)
        {
            curY = maxY;
            if (isRandomPosition)
            {
                // Random placement spreads cars over the whole lane at startup; otherwise a car
                // enters at its lane's starting edge.
                curX = Random.Range(minX, maxX);
            }
            else
            {
                curX = minX;
            }
            moveRight = true;
        }
        else
        {
            curY = minY;
            if (isRandomPosition)
            {
                curX = Random.Range(minX, maxX);
            }
            else
            {
                curX = maxX;
            }
            moveRight = false;
        }
        // This is an int range, so speed is 70 to 139 units per second.
        speed = Random.Range(70, 140);
    }
}
