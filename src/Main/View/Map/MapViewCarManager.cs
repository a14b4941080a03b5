/*
 * Keeps up to three cars in each of two map lanes, copying template children whose names start
 * with Car. Start sorts the children into templates and the Top and Bottom lane parents, then
 * places 1 to 3 cars per lane at random positions. After that, each lane gets a chance to spawn a
 * car at its edge at most once every 5 seconds of real time. Cars leaving the map call RemoveCar.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapViewCarManager : MonoBehaviour {
    private List<GameObject> cars = new List<GameObject>();
    private List<MapViewCar> topCars = new List<MapViewCar>();
    private List<MapViewCar> bottomCars = new List<MapViewCar>();
    private Transform top;
    private Transform bottom;
    private float createTopCarTimer;
    private float createBottomCarTimer;

    private void Start ()
    {
        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.name.StartsWith("Car"))
            {
                cars.Add(child.gameObject);
            }
            else if (child.name.Equals("Top"))
            {
                top = child;
            }
            else if (child.name.Equals("Bottom"))
            {
                bottom = child;
            }
        }
        // Random.Range(1, 4) with ints gives 1, 2 or 3.
        int topCarCount = Random.Range(1, 4);
        for (int i = 0; i < topCarCount; i++)
        {
            MapViewCar car = CreateNewCar(true, true, top);
            topCars.Add(car);
        }
        createTopCarTimer = Time.realtimeSinceStartup;
        int bottomCarCount = Random.Range(1, 4);
        for (int i = 0; i < bottomCarCount; i++)
        {
            MapViewCar car = CreateNewCar(false, true, bottom);
            bottomCars.Add(car);
        }
        createBottomCarTimer = Time.realtimeSinceStartup;
    }

    private void LateUpdate ()
    {
        CreateTopCar();
        CreateBottomCar();
    }

    private MapViewCar CreateNewCar(bool isTop, bool isRandomPosition, Transform parent)
    {
        // Picks a random template, copies it, activates the copy, then attaches and sets up
        // MapViewCar; the car's Start parents the copy to its lane.
        GameObject obj = Instantiate(cars[Random.Range(0, cars.Count)]);
        obj.SetActive(true);
        MapViewCar car = obj.AddComponent<MapViewCar>();
        car.InitCar(this, isTop, isRandomPosition, parent);
        return car;
    }

    private void CreateTopCar()
    {
        // realtimeSinceStartup ignores time scale. When the check fires, Random.Range(0, 100) > 30
        // passes for 31 to 99, a 69 in 100 chance, and the timer resets even if no car is made.
        if (Time.realtimeSinceStartup - createTopCarTimer > 5)
        {
            if (topCars.Count < 3 && Random.Range(0, 100) > 30)
            {
                topCars.Add(CreateNewCar(true, false, top));
            }
            createTopCarTimer = Time.realtimeSinceStartup;
        }
    }

    private void CreateBottomCar()
    {
        if (Time.realtimeSinceStartup - createBottomCarTimer > 5)
        {
            if (bottomCars.Count < 3 && Random.Range(0, 100) > 30)
            {
                bottomCars.Add(CreateNewCar(false, false, bottom));
            }
            createBottomCarTimer = Time.realtimeSinceStartup;
        }
    }

    public void RemoveCar(bool isTop, MapViewCar car)
    {
        Destroy(car.gameObject);
        if (isTop)
        {
            topCars.Remove(car);
            // A replacement spawns only if the 5-second interval has already passed.
            CreateTopCar();
        }
        else
        {
            bottomCars.Remove(car);
            CreateBottomCar();
        }
    }
}
