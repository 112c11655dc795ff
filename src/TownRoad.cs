/*
 * Road slices that produce traffic. Each builder sets the road's direction, and regular and
 * emergency roads also set a car speed and a spawn interval range. Init starts the spawn timer and
 * picks the road markings; Update then releases a car whenever the timer passes, as long as
 * hasTraffic is true. Regular roads are pre-filled with four cars. Parked roads place one burning
 * car and block the two columns it covers.
 */
using UnityEngine;

public class TownRoad : Slice
{
    public Transform mainRoad;
    public Transform[] oobRoads;
    bool emergency;

    /// <summary>
    /// -100 can never be one below a real index, so the first road built gets the blank markings.
    /// </summary>
    public static int lastRoadIndex = -100;
    public Material blankMat;
    public Material whiteMat;
    public Material yellowMat;

    /// <summary>
    /// Update spawns nothing while this is false.
    /// </summary>
    public bool hasTraffic = false;

    float speed;
    RoadDirection direction;
    float minPeriod;
    float maxPeriod;

    float timeSinceLastCar;
    float timeUntilNextCar;

    static RoadDirection lastRoadDirection = RoadDirection.Right;

    public static Slice CreateEmergency(int index, RoadDirection direction)
    {
        GameObject obj = PrefabFactory.Instance.CreateSlice("townRoad");
        TownRoad road = obj.GetComponent<TownRoad>();

        road.minPeriod = 5f;
        road.maxPeriod = 15f;

        road.index = index;
        // The float overload gives a speed between 10 and 15.
        road.speed = Random.Range(10f, 15);
        road.direction = direction;
        road.transform.position += Vector3.forward * index;
        road.SetFullyTraversable();

        road.emergency = true;

        road.Init();

        return road;
    }

    public static Slice CreateRegular(int index, RoadDirection direction)
    {
        GameObject obj = PrefabFactory.Instance.CreateSlice("townRoad");
        TownRoad road = obj.GetComponent<TownRoad>();
        
        float pass = 1.5f;
        float lowerCarSpeed = 2f;
        float upperCarSpeed = lowerCarSpeed * 1.5f;
        // Car gaps in world units are distance plus pass, and dividing by speed turns them into
        // seconds. At index 0 the distance runs from 2 to 10, and at index 150 from 3 to 7. From
        // index 300 on, lower and upper are equal, so the spacing becomes fixed. With speed 2.5 at
        // index 0, the periods run from 1.4 to 4.6 seconds.
        float lowerCarDistance = 2 + index / 150f;
        float upperCarDistance = lowerCarDistance + Mathf.Max(0, (1 - index / 300f) * 8);

        float carSpeed = Random.Range(lowerCarSpeed, upperCarSpeed);
        road.minPeriod = (lowerCarDistance + pass) / carSpeed;
        road.maxPeriod = (upperCarDistance + pass) / carSpeed;

        road.index = index;
        road.speed = carSpeed;
        road.direction = direction;
        road.transform.position += Vector3.forward * index;
        road.SetFullyTraversable();

        road.Init();

        road.preSimulate(4);

        return road;
    }

    public static Slice CreateParked(int index, RoadDirection direction, bool[] previousTraversability)
    {
        GameObject obj = PrefabFactory.Instance.CreateSlice("townRoadParked");
        TownRoad road = obj.GetComponent<TownRoad>();
        
        road.index = index;
        road.direction = direction;
        road.transform.position += Vector3.forward * index;
        
        road.createParkedCar();
        // Takes traversability from the road's own walkability after the car has blocked two
        // columns.
        road.SetTraversability(road.walkability);

        road.Init();
        
        return road;
    }

    private static Slice CreateBlank(int index, RoadDirection direction)
    {
        GameObject obj = PrefabFactory.Instance.CreateSlice("townRoadParked");
        TownRoad road = obj.GetComponent<TownRoad>();
        
        road.index = index;
        road.direction = direction;
        road.transform.position += Vector3.forward * index;
        
        road.Init();
        
        road.SetFullyTraversable();

        return road;
    }
    
    private void createParkedCar()
    {
        // The exclusive bound keeps left + 1 a valid column, and the car blocks columns left and
        // left + 1. With direction Right, the car is turned 180 degrees and shifted one unit in x.
        int left = Random.Range(0, walkability.Length - 1);
        GameObject car = PrefabFactory.Instance.CreateBurningCar_Random();
        car.transform.position += new Vector3(left + (direction == RoadDirection.Right ? 1 : 0), SurfaceHeight(), index);
        car.transform.Rotate(0, (direction == RoadDirection.Right ? 180 : 0), 0);
        car.transform.parent = transform;

        walkability[left] = false;
        walkability[left + 1] = false;
    }

    private void Init()
    {
        timeSinceLastCar = 0;
        timeUntilNextCar = UnityEngine.Random.Range(minPeriod, maxPeriod);

        Component[] renderers = GetComponentsInChildren<Renderer>();
        
        // Markings are blank if the previous road's index is not index - 1, white if the previous
        // road ran the same way, and yellow otherwise; roads 5 and 6 both going Right make road 6
        // white. These statics update on every Init, so neighbours only match when roads are built
        // in rising index order.
        if (lastRoadIndex != index - 1)//if last road was not 1 lower, its considered a "blank"
        {
            mainRoad.GetComponent<Renderer>().material = blankMat;
            for (int i = 0; i < oobRoads.Length; i++)
                oobRoads[i].GetComponent<Renderer>().material = blankMat;
        }
        else if (lastRoadDirection == direction)
        {
            mainRoad.GetComponent<Renderer>().material = whiteMat;
            for (int i = 0; i < oobRoads.Length; i++)
                oobRoads[i].GetComponent<Renderer>().material = whiteMat;
        }
        else
        {
            mainRoad.GetComponent<Renderer>().material = yellowMat;
            for (int i = 0; i < oobRoads.Length; i++)
                oobRoads[i].GetComponent<Renderer>().material = yellowMat;
        }

        lastRoadDirection = direction;
        lastRoadIndex = index;

        mainRoad.GetComponent<Renderer>().material.mainTextureScale = new Vector2(8, -1);
        for (int i = 0; i < oobRoads.Length; i++)
            oobRoads[i].GetComponent<Renderer>().material.mainTextureScale = new Vector2(8, -1);
    }

    TCDCar createCar(float speed)
    {
        if (emergency)
        {
            CopCar car = CopCar.Create(this, speed);
            // One emergency car in five starts burning.
            if (Random.Range(0, 5) == 0) car.Burn();
            return car;
        }

        return RegularCar.Create(this, speed);
    }

    private void Update()
    {
        if (GameData.gameState == GameState.PAUSED)
        {
            return;
        }
        
        if (!hasTraffic)
        {
            return;
        }

        timeSinceLastCar += Time.deltaTime;

        if (timeSinceLastCar > timeUntilNextCar)
        {
            // Right-going cars are moved 5 units (20 on emergency roads) toward -x from where they
            // were created. Left-going cars get a negative speed, are turned around, and are moved
            // 15 units (30 on emergency roads) toward +x.
            if (direction == RoadDirection.Right)
            {
                TCDCar car = createCar(speed);
                car.transform.position -= Vector3.right * (emergency ? 20 : 5);
                car.transform.parent = transform;
            }
            else
            {
                TCDCar car = createCar(-speed);
                car.transform.Rotate(0, 180, 0);
                car.transform.position += Vector3.right * (10 + (emergency ? 20 : 5));
                car.transform.parent = transform;
            }

            timeSinceLastCar = 0;
            timeUntilNextCar = UnityEngine.Random.Range(minPeriod, maxPeriod);
        }
    }

    /// <summary>
    /// Places cars as if they had been released earlier: each car is moved along its travel
    /// direction by speed times the sum of the periods drawn before it. With speed 2 and periods 3
    /// then 4, the cars sit 0, 6 and 14 units in. The last drawn period becomes the wait before the
    /// next real car.
    /// </summary>
    private void preSimulate(int cars)
    {
        float tempTimeSince = 0;
        for (int i = 0; i < cars; i++)
        {
            if (direction == RoadDirection.Right)
            {
                TCDCar car = createCar(speed);
                car.transform.position -= Vector3.right * (emergency ? 20 : 5);
                car.transform.position += Vector3.right * speed * tempTimeSince;
                car.transform.parent = transform;
            }
            else
            {
                TCDCar car = createCar(-speed);
                car.transform.Rotate(0, 180, 0);
                car.transform.position += Vector3.right * (10 + (emergency ? 20 : 5));
                car.transform.position -= Vector3.right * speed * tempTimeSince;
                car.transform.parent = transform;
            }
            
            timeUntilNextCar = UnityEngine.Random.Range(minPeriod, maxPeriod);
            tempTimeSince += timeUntilNextCar;
        }

        timeSinceLastCar = 0;
    }
}
