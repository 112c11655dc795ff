using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Row crossed on floaters that drift along it, entering at the upstream edge.
/// </summary>
public class Liquid : Slice
{
	public GameObject floaterPrefab;

	// True flows toward +x.
	protected bool direction;
	protected float speed;
	protected List<Floater> floaters = new List<Floater>();

	Floater lastFloater;
	float nextFloater;

	public float Speed()
	{
		return direction ? speed : -speed;
	}

	public override Vector3 Force()
	{
		return Vector3.right * Speed() * 50;
	}

	/// <summary>
	/// Fills the row from downstream to upstream, so it can be crossed at once.
	/// </summary>
	protected virtual void Start()
	{
		for (float d = 18; d > 0; d -= Random.Range(3f, 6f))
		{
			Floater f = spawn();
			if (f == null) return;
			f.transform.position += (direction ? Vector3.right : Vector3.left) * d;
		}
	}

	protected override void Update()
	{
		if (GameData.gameState != GameState.PAUSED && Time.time >= nextFloater)
		{
			spawn();
			nextFloater = Time.time + Random.Range(3f, 6f) / speed;
		}
		base.Update();
	}

	Floater spawn()
	{
		Floater f = MakeNewFloater(Speed(), Random.Range(2, 4), lastFloater);
		if (f == null) return null;
		floaters.Add(f);
		f.DestroyDelegate = unlist;
		lastFloater = f;
		// Now and then a coin rides along.
		if (Random.Range(0, 6) == 0)
		{
			Pickup coin = Pickup.CreateCoin();
			coin.transform.position = f.PositionAt(f.Length() / 2);
			f.BindCoin(coin);
		}
		return f;
	}

	void unlist(Floater f)
	{
		floaters.Remove(f);
	}

	protected virtual Floater MakeNewFloater(float speed, int length, Floater lastFloater)
	{
		return Log.CreatePlatform(this, speed, lastFloater, length);
	}

	/// <summary>
	/// The floater over x now, or time seconds from now.
	/// </summary>
	public override Floater FloaterAt(float x, float time)
	{
		foreach (Floater f in floaters)
		{
			if (f != null && Mathf.Abs(f.transform.position.x + f.Velocity().x * time - x) <= f.Length() / 2f)
			{
				return f;
			}
		}
		return null;
	}
}
