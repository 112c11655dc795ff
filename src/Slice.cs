using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of the board at z = index: ten lanes, lane x standing at world x. The factories of the
/// subclasses fill the lane arrays and place the row prefab's obstacle placeholders through the
/// helpers below.
/// </summary>
public class Slice : MonoBehaviour
{
	public bool[] walkability = new bool[] { true, true, true, true, true, true, true, true, true, true };
	public bool[] traversability = new bool[10];
	public bool[] death = new bool[10];
	public bool[] danger = new bool[10];
	public Transform[] alternateMaterialParts = new Transform[0];
	public Material[] alternateMaterials = new Material[0];
	public UnityEngine.Color backgroundColor = UnityEngine.Color.black;
	public float surfaceHeight;

	// Placeholders the helpers place, picked by type index.
	public GameObject[] obstacles = new GameObject[0];
	public GameObject[] specialObstacles = new GameObject[0];
	public GameObject[] fenceObstacles = new GameObject[0];
	public GameObject[] exteriorObstacles = new GameObject[0];
	public GameObject fencing;

	protected int index;
	// Seconds the row outlives its CleanUp.
	protected int deferDeletionBy;

	bool[] claims = new bool[10];
	bool backtrack = true;
	Vector3 fall;
	List<Enemy> enemies = new List<Enemy>();
	List<GameObject> owned = new List<GameObject>();

	public int Index()
	{
		return index;
	}

	public float SurfaceHeight()
	{
		return transform.position.y + surfaceHeight;
	}

	public bool[] Traversability()
	{
		return traversability;
	}

	public bool WalkableAt(int x)
	{
		return x >= 0 && x < walkability.Length && walkability[x];
	}

	public bool DeathAt(int x)
	{
		return x >= 0 && x < death.Length && death[x];
	}

	public bool DangerAt(int x)
	{
		return x >= 0 && x < danger.Length && danger[x];
	}

	public void SetWalkability(int x, bool walkable)
	{
		if (x >= 0 && x < walkability.Length)
		{
			walkability[x] = walkable;
		}
	}

	/// <summary>
	/// One claimant per cell: false when the cell is taken or cannot be walked on.
	/// </summary>
	public virtual bool Claim(int x)
	{
		if (!WalkableAt(x) || claims[x])
		{
			return false;
		}
		claims[x] = true;
		return true;
	}

	public virtual void Unclaim(int x)
	{
		if (x >= 0 && x < claims.Length)
		{
			claims[x] = false;
		}
	}

	public virtual bool PlayerCanProgress()
	{
		return true;
	}

	public virtual Floater FloaterAt(float x, float time)
	{
		return null;
	}

	public virtual Vector3 Force()
	{
		return Vector3.zero;
	}

	// Footstep marks: nothing is drawn here.
	public void Step(Vector3 position, Quaternion rotation)
	{
	}

	public void AddEnemy(Enemy e)
	{
		enemies.Add(e);
	}

	public void RemoveEnemy(Enemy e)
	{
		enemies.Remove(e);
	}

	public void AddOwnedObject(GameObject go)
	{
		owned.Add(go);
	}

	public Enemy AddZombie(int x)
	{
		return WalkableAt(x) && !claims[x] ? Melee.CreateRed(this, x) : null;
	}

	public void DisallowBacktracking()
	{
		backtrack = false;
	}

	public bool AllowBacktrack()
	{
		return backtrack;
	}

	public void CleanUp()
	{
		Destroy(gameObject, deferDeletionBy);
	}

	/// <summary>
	/// On even rows the parts take the alternate materials, the last one repeating.
	/// </summary>
	public virtual void Color()
	{
		if (index % 2 != 0 || alternateMaterials.Length == 0)
		{
			return;
		}
		for (int i = 0; i < alternateMaterialParts.Length; i++)
		{
			alternateMaterialParts[i].GetComponent<Renderer>().material = alternateMaterials[Mathf.Min(i, alternateMaterials.Length - 1)];
		}
	}

	/// <summary>
	/// The row falls away: straight down, or down and back once verticalOnly is false.
	/// </summary>
	public void Drop(bool verticalOnly)
	{
		bool start = fall == Vector3.zero;
		fall = verticalOnly ? Vector3.down : Vector3.down + Vector3.back;
		if (start)
		{
			StartCoroutine(Falling());
		}
	}

	IEnumerator Falling()
	{
		Vector3 velocity = Vector3.zero;
		while (true)
		{
			velocity += fall * 10f * Time.deltaTime;
			transform.position += velocity * Time.deltaTime;
			yield return null;
		}
	}

	/// <summary>
	/// The row follows MapGenerator.raiseOffset until it eases back to zero.
	/// </summary>
	public void Raise()
	{
		StartCoroutine(Raising(transform.position));
	}

	IEnumerator Raising(Vector3 home)
	{
		while (MapGenerator.raiseOffset != Vector3.zero)
		{
			transform.position = home + MapGenerator.raiseOffset;
			yield return null;
		}
		transform.position = home;
	}

	protected virtual void Update()
	{
	}

	protected virtual void OnDestroy()
	{
		foreach (Enemy e in enemies)
		{
			if (e != null)
			{
				Destroy(e.gameObject);
			}
		}
		foreach (GameObject go in owned)
		{
			if (go != null)
			{
				Destroy(go);
			}
		}
	}

	// ---- traversability: the lanes a path reaches, carried from row to row ----

	/// <summary>
	/// Seeds the row's path: one random open lane among those the previous row reaches (any open
	/// lane when it reaches none here, as for the first row's empty array). Interior pieces keep
	/// off the seeded lanes, and ComputeTraversability then widens the path sideways.
	/// </summary>
	protected void SetTraversability(bool[] previousTraversability)
	{
		bool[] good = new bool[walkability.Length];
		for (int i = 0; i < good.Length; i++)
		{
			good[i] = open(i) && i < previousTraversability.Length && previousTraversability[i];
		}
		int lane = pick(good);
		if (lane < 0)
		{
			for (int i = 0; i < good.Length; i++)
			{
				good[i] = open(i);
			}
			lane = pick(good);
		}
		for (int i = 0; i < traversability.Length; i++)
		{
			traversability[i] = i == lane;
		}
	}

	protected void CopyTraversability(bool[] previousTraversability)
	{
		for (int i = 0; i < traversability.Length && i < previousTraversability.Length; i++)
		{
			traversability[i] = previousTraversability[i];
		}
	}

	/// <summary>
	/// A lane is traversable when it is open (walkable, not deadly) and reached from a traversable
	/// lane by moving sideways through open lanes.
	/// </summary>
	protected void ComputeTraversability()
	{
		bool[] reached = new bool[traversability.Length];
		for (int i = 0; i < reached.Length; i++)
		{
			if (!traversability[i] || !open(i) || reached[i])
			{
				continue;
			}
			int a = i;
			int b = i;
			while (a > 0 && open(a - 1))
			{
				a--;
			}
			while (b < reached.Length - 1 && open(b + 1))
			{
				b++;
			}
			for (int j = a; j <= b; j++)
			{
				reached[j] = true;
			}
		}
		reached.CopyTo(traversability, 0);
	}

	protected void SetFullyTraversable()
	{
		for (int i = 0; i < traversability.Length; i++)
		{
			traversability[i] = true;
		}
	}

	bool open(int x)
	{
		return walkability[x] && !death[x];
	}

	bool free(int x)
	{
		return open(x) && !claims[x];
	}

	// ---- free cells and spans: open, unclaimed, and off the path unless asked ----

	// One of the good lanes at random, or -1 when there is none.
	int pick(bool[] good)
	{
		List<int> found = new List<int>();
		for (int i = 0; i < good.Length; i++)
		{
			if (good[i])
			{
				found.Add(i);
			}
		}
		if (found.Count == 0)
		{
			return -1;
		}
		return found[UnityEngine.Random.Range(0, found.Count)];
	}

	protected int GetFreeIndex(bool onPath)
	{
		bool[] good = new bool[walkability.Length];
		for (int i = 0; i < good.Length; i++)
		{
			good[i] = free(i) && (onPath || !traversability[i]);
		}
		return pick(good);
	}

	protected int GetTraversableIndex(bool unclaimed)
	{
		bool[] good = new bool[walkability.Length];
		for (int i = 0; i < good.Length; i++)
		{
			good[i] = open(i) && traversability[i] && !(unclaimed && claims[i]);
		}
		return pick(good);
	}

	protected IndexSpan GetFreeIndexSpan(int width)
	{
		bool[] good = new bool[walkability.Length];
		for (int i = 0; i < good.Length; i++)
		{
			good[i] = free(i) && !traversability[i];
		}
		return span(width, good, false);
	}

	protected IndexSpan GetTraversableIndexSpan(int width)
	{
		bool[] good = new bool[walkability.Length];
		for (int i = 0; i < good.Length; i++)
		{
			good[i] = free(i) && traversability[i];
		}
		return span(width, good, false);
	}

	protected IndexSpan GetPartiallyTraversableIndexSpan(int width)
	{
		bool[] good = new bool[walkability.Length];
		for (int i = 0; i < good.Length; i++)
		{
			good[i] = free(i);
		}
		return span(width, good, true);
	}

	/// <summary>
	/// A random run of width good cells; if there is none, the widest shorter run; startIndex -1
	/// when no cell is good. With needPath the run must touch the path.
	/// </summary>
	IndexSpan span(int width, bool[] good, bool needPath)
	{
		List<IndexSpan> found = new List<IndexSpan>();
		IndexSpan best = new IndexSpan { startIndex = -1 };
		for (int s = 0; s < walkability.Length; s++)
		{
			int w = 0;
			bool path = false;
			while (w < width && s + w < walkability.Length && good[s + w])
			{
				if (traversability[s + w])
				{
					path = true;
				}
				w++;
			}
			if (w == 0 || (needPath && !path))
			{
				continue;
			}
			IndexSpan run = new IndexSpan { startIndex = s, width = w };
			if (w == width)
			{
				found.Add(run);
			}
			else if (w > best.width)
			{
				best = run;
			}
		}
		if (found.Count > 0)
		{
			return found[UnityEngine.Random.Range(0, found.Count)];
		}
		return best;
	}

	// ---- placing the row prefab's placeholders ----

	/// <summary>
	/// Puts an object on this row at lane x, dz rows ahead, turned by quarter turns, mirrored in x
	/// when mirror is negative, and owned by the row.
	/// </summary>
	GameObject put(GameObject go, float x, float dz, int rotation, float mirror)
	{
		go.transform.position += transform.position + new Vector3(x, surfaceHeight, dz);
		go.transform.Rotate(0, 90 * rotation, 0);
		go.transform.localScale = Vector3.Scale(go.transform.localScale, new Vector3(mirror, 1, 1));
		go.transform.parent = transform;
		return go;
	}

	// Fake rows lie over the next zone's lanes: their scenery does not collide.
	void fake(GameObject go)
	{
		foreach (Collider c in go.GetComponentsInChildren<Collider>())
		{
			c.enabled = false;
		}
	}

	protected GameObject createSpecialObstacle(int x, int type, int rotation, bool flip = false, bool keepWalkable = true)
	{
		if (!keepWalkable)
		{
			SetWalkability(x, false);
		}
		return put(Instantiate(specialObstacles[type]), x, 0, rotation, flip ? -1 : 1);
	}

	protected void createObstacle(int x, int type = -1, int rotation = -1, int mirror = 1)
	{
		SetWalkability(x, false);
		GameObject go;
		if (type < 0)
		{
			go = PrefabFactory.Any(obstacles);
		}
		else
		{
			go = Instantiate(obstacles[type]);
		}
		if (rotation < 0)
		{
			rotation = UnityEngine.Random.Range(0, 4);
		}
		put(go, x, 0, rotation, mirror);
	}

	protected void createFenceObstacle(int x, int type, int rotation)
	{
		SetWalkability(x, false);
		put(Instantiate(fenceObstacles[type]), x, 0, rotation, 1);
	}

	/// <summary>
	/// Up to count random obstacles on free cells off the path (never the edge lanes when
	/// avoidEdges), turned at random when turn; then maybe a pickup on the path.
	/// </summary>
	protected void makeInterior(int count, bool avoidEdges, bool turn = true)
	{
		for (int n = 0; n < count; n++)
		{
			bool[] good = new bool[walkability.Length];
			for (int i = 0; i < good.Length; i++)
			{
				good[i] = free(i) && !traversability[i] && (!avoidEdges || (i > 0 && i < walkability.Length - 1));
			}
			int x = pick(good);
			if (x < 0)
			{
				break;
			}
			createObstacle(x, -1, turn ? -1 : 0);
		}
		AddCoins();
	}

	protected void makeFakeInterior(int count, bool avoidEdges, bool turn, int offset)
	{
		for (int n = 0; n < count; n++)
		{
			GameObject go = PrefabFactory.Any(obstacles);
			int x = UnityEngine.Random.Range(avoidEdges ? 1 : 0, walkability.Length - (avoidEdges ? 1 : 0));
			int rotation = turn ? UnityEngine.Random.Range(0, 4) : 0;
			fake(put(go, x, offset, rotation, 1));
		}
	}

	/// <summary>
	/// Scenery just off the board on the chosen sides, two lanes deep when deep; city pieces stay
	/// square to the street.
	/// </summary>
	protected void makeExterior(bool city, bool left, bool right, bool deep = false)
	{
		for (int d = 1; d <= (deep ? 2 : 1); d++)
		{
			exterior(city, left, right, 0, d);
		}
	}

	protected void makeFakeExterior(bool city, bool left, bool right, int offset)
	{
		exterior(city, left, right, offset, 1);
	}

	void exterior(bool city, bool left, bool right, int dz, int d)
	{
		if (left)
		{
			put(PrefabFactory.Any(exteriorObstacles), -d, dz, city ? 0 : UnityEngine.Random.Range(0, 4), 1);
		}
		if (right)
		{
			put(PrefabFactory.Any(exteriorObstacles), walkability.Length - 1 + d, dz, city ? 0 : UnityEngine.Random.Range(0, 4), 1);
		}
	}

	/// <summary>
	/// The row prefab's fencing (or the given one) along the inner edge of the chosen sides.
	/// </summary>
	protected void makeFencing(FencingType type, bool city = false, GameObject prefab = null, bool left = true, bool right = true)
	{
		GameObject f = prefab != null ? prefab : fencing;
		if (left)
		{
			put(Instantiate(f), -0.5f, 0, 0, 1);
		}
		if (right)
		{
			put(Instantiate(f), walkability.Length - 0.5f, 0, 2, 1);
		}
	}

	/// <summary>
	/// One time in four a random pickup (mostly coins) on a free lane of the path.
	/// </summary>
	protected void AddCoins()
	{
		bool[] good = new bool[walkability.Length];
		for (int i = 0; i < good.Length; i++)
		{
			good[i] = free(i) && traversability[i];
		}
		int x = pick(good);
		if (x >= 0 && UnityEngine.Random.Range(0, 4) == 0)
		{
			put(Pickup.CreateRandom().gameObject, x, 0, 0, 1);
		}
	}
}
