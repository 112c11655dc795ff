/*
 * Spawns stars for a moving space backdrop. While Play is active, Starfield creates a star every 0
 * to 0.1 seconds, 20 units along z from itself, at a random spot within a 20-by-16 area. Star
 * moves its object toward -z at 28 to 32 units per second and destroys it after two seconds.
 */
using UnityEngine;

public class Star: MonoBehaviour
{
    float speed=30f;

    void Start()
    {
		speed+=UnityEngine.Random.Range(-2f,2f);
        Destroy(gameObject, 2f);
    }

    void Update()
    {
        transform.position += Vector3.back * speed * Time.deltaTime;
    }
}
public class Starfield : MonoBehaviour
{

	public GameObject backgroundStarPrefab;
	public GameObject foregroundStarPrefab;
    public GameObject planetPrefab;
	private const float minStarPeriod = 0f;
	private const float maxStarPeriod = 0.1f;
	private const float width = 10f;
	private const float height = 8f;
	private float nextStarTime;
	private bool makeStars;


	public void Play()
	{
		makeStars = true;
	}

	public void Stop()
	{
        Debug.Log("stop");
		makeStars = false;
	}

	void Start()
	{
		nextStarTime = Time.time + UnityEngine.Random.Range(0f,maxStarPeriod);;
	}

	void Update()
	{
		// The timer keeps running while stopped and MakeStar simply returns, so spawning resumes
		// as soon as Play is called.
		if (Time.time >= nextStarTime) {
			MakeStar ();
			nextStarTime = Time.time + UnityEngine.Random.Range(0f,maxStarPeriod);
		}
	}

	private void MakeStar()
	{
		if (makeStars == false) {
			return;
		}
		// Three stars in four use the background prefab.
		Instantiate ((UnityEngine.Random.Range (0, 4) != 0)?backgroundStarPrefab:foregroundStarPrefab, transform.position+new Vector3(UnityEngine.Random.Range(-width,width),UnityEngine.Random.Range(-height,height),20f), Quaternion.identity);
	}
}
