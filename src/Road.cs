using UnityEngine;

/// <summary>
/// Represents a road with speeders.
/// </summary>
public class Road : Slice
{
    /// <summary>
    /// The speeder prefab to use.
    /// </summary>
    public GameObject carPrefab;
    /// <summary>
    /// The minimum speed at which the vehicles are allowed to move.
    /// </summary>
    public float minSpeed;
    /// <summary>
    /// The maximumm speed at which the vehicles are allowed to drive.
    /// </summary>
    public float maxSpeed;
    /// <summary>
    /// The minimum time between vehicle departures.
    /// </summary>
    public float minCoolDown;
    /// <summary>
    /// The maximum time between vehicle departures.
    /// </summary>
    public float maxCoolDown;
    /// <summary>
    /// The vehicle being controlled.
    /// </summary>
    private Car car;
    /// <summary>
    /// The direction to drive (0 = leftward, 1 = rightward, otherwise random).
    /// </summary>
    private int direction;
    /// <summary>
    /// Flag indicating whether or not to move the car.
    /// </summary>
    private bool moveCar;
    /// <summary>
    /// The time at which the next car will start driving.
    /// </summary>
    private float nextStartTime;

    /// <summary>
    /// Creates a blank mud road.
    /// </summary>
    /// <param name="index">The index of the road.</param>
    /// <param name="previousTraversability">The traversability of the previous slice (because ForestPathways count on it).</param>
    /// <returns>The road.</returns>
    public static Slice CreateMudRoad(int index, bool[] previousTraversability)
    {
        GameObject slice = PrefabFactory.Instance.CreateSlice("mudroad");
        Road road = slice.GetComponent<Road>();
        road.index = index;
        road.transform.position += Vector3.forward * index;
        // Mud and dust roads use -1, which falls to the random branch in StartCar and picks a side
        // on every pass.
        road.direction = -1;

        road.Color();

        road.SetFullyTraversable();

        return road;
    }

    /// <summary>
    /// Creates a blank dust road.
    /// </summary>
    /// <param name="index">The index of the road.</param>
    /// <param name="previousTraversability">The traversability of the previous slice (because ForestPathways count on it).</param>
    /// <returns>The road.</returns>
    public static Slice CreateDustRoad(int index, bool[] previousTraversability)
    {
        GameObject slice = PrefabFactory.Instance.CreateSlice("dustroad");
        Road road = slice.GetComponent<Road>();
        road.index = index;
        road.transform.position += Vector3.forward * index;
        road.direction = -1;

        road.Color();

        road.SetFullyTraversable();

        return road;
    }

    /// <summary>
    /// Creates a blank track road.
    /// </summary>
    /// <param name="index">The index of the road.</param>
    /// <param name="previousTraversability">The traversability of the previous slice (because ForestPathways count on it).</param>
    /// <returns>The road.</returns>
    public static Slice CreateTrackRoad(int index, bool[] previousTraversability)
    {
        GameObject slice = PrefabFactory.Instance.CreateSlice((Ride.inField ? "fieldtrack" : "track"));
        Road road = slice.GetComponent<Road>();
        road.index = index;
        road.transform.position += Vector3.forward * index;
        // A track road fixes its direction at creation: 0 means leftward and 1 means rightward.
        road.direction = UnityEngine.Random.Range(0, 2);

        road.Color();

        road.SetFullyTraversable();

        return road;
    }

    /// <summary>
    /// Called when the object is instantiated.
    /// </summary>
    void Start()
    {
        if (carPrefab != null) {
            GameObject instance = GameObject.Instantiate(carPrefab);
            // The car starts off-screen at x = -10, outside the driving band of -6..16, and stays
            // there until StartCar.
            instance.transform.position = new Vector3(-10f, SurfaceHeight(), index);
            car = instance.GetComponent<Car>(); 
        }

        moveCar = false;
        // The first departure is staggered by 0..minCoolDown seconds so roads do not all start
        // together.
        nextStartTime = Time.time + UnityEngine.Random.Range(0, minCoolDown);

        if (car != null)
            car.GetComponent<AudioSource>().volume = 0;
    }

    /// <summary>
    /// Starts the car driving.
    /// </summary>
    private void StartCar()
    {
        if (car == null)
            return;

        // Outside the PLAYING state no car starts; because nextStartTime is unchanged, Update
        // tries again every frame.
        if (GameData.gameState != GameState.PLAYING)
            return;

        if (direction == 0)
        {
            car.transform.forward = Vector3.left;
            // A leftward car enters at x = 15 and a rightward one at x = -5, each just inside the
            // -6..16 stop limits.
            car.transform.position = new Vector3(15, car.transform.position.y, car.transform.position.z);
        }
        else if (direction == 1)
        {
            car.transform.forward = Vector3.right;
            car.transform.position = new Vector3(-5, car.transform.position.y, car.transform.position.z);
        }
        else
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                car.transform.forward = Vector3.left;
                car.transform.position = new Vector3(15, car.transform.position.y, car.transform.position.z);
            }
            else
            {
                car.transform.forward = Vector3.right;
                car.transform.position = new Vector3(-5, car.transform.position.y, car.transform.position.z);
            }
        }

        car.SetSpeed(UnityEngine.Random.Range(minSpeed, maxSpeed));
        moveCar = true;

        car.Drive();
        car.PlayParticles();
        car.FadeInAudio();
    }

    /// <summary>
    /// Stops the car.
    /// </summary>
    private void StopCar()
    {
        if (car == null)
            return;

        moveCar = false;
        car.StopParticles();
        nextStartTime = Time.time + UnityEngine.Random.Range(minCoolDown, maxCoolDown);
        
        car.FadeOutAudio();
    }

    /// <summary>
    /// Moves the car (or pod) along over time.
    /// </summary>
    void Update()
    {
        if (GameData.gameState == GameState.PAUSED || car == null)
            return;

        if (moveCar)
        {
            // The move is always along +x; leftward travel depends on Speed() being negative,
            // since only the forward vector is set to left.
            car.transform.position += Vector3.right * car.Speed() * Time.deltaTime;

            // Once the car passes either edge it stops, and the next departure waits
            // minCoolDown..maxCoolDown seconds.
            if (car.transform.position.x <= -6f || car.transform.position.x >= 16f)
            {
                StopCar();
            }
        }
        else if (Time.time >= nextStartTime)
        {
            StartCar();
        }
    }

    /// <summary>
    /// Called when the road is destroyed.
    /// </summary>
    protected override void OnDestroy()
    {
        if (car != null)
        {
            // The car is a separate scene object, not a child of the road, so it is destroyed here
            // along with the road.
            Destroy(car.gameObject);
            car = null;
        }

        base.OnDestroy();
    }
}
