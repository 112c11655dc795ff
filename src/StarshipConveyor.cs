/*
 * Builds a fully traversable conveyor slice whose belt picks a random speed and direction at Start
 * and passes it to its gib pusher. Each frame the belt texture scrolls, positionOffset builds up,
 * and any player registered through AddPlayer is shifted by the same distance. OffsetTarget moves
 * a target's x onto the belt's drifting grid.
 */
using UnityEngine;

public class StarshipConveyor : Slice
{
	public GameObject conveyorPart;
	public GibPusher gibPusher;
	
	private float conveyorSpeed = 1;
	private float positionOffset;
	
	private MainPlayer player;
	public static Slice Create(int index, bool[] previousTraversability)
	{		
		GameObject go = PrefabFactory.Instance.CreateSlice("conveyor");
		StarshipConveyor starship = go.GetComponent<StarshipConveyor>();
		starship.index = index;
		starship.transform.position += Vector3.forward*index;
		
		starship.Color();
		starship.SetFullyTraversable();
		
	
		starship.createSpecialObstacle(0, 2, 0, false, true);
		starship.makeFencing(FencingType.Interior,false, null, true, true);
		
		starship.ComputeTraversability();

		return starship;
	}
	
	void Start()
	{	
		// Float Random.Range includes both ends, so the speed is 1 to 1.5 in either direction.
		conveyorSpeed = UnityEngine.Random.Range(1f, 1.5f)*(UnityEngine.Random.Range(0, 2)==0 ? 1 : -1);
		
		if (conveyorPart != null)
		{
			// Tiles the belt texture 8 times along x.
			conveyorPart.GetComponent<Renderer>().material.mainTextureScale = new Vector2(8, 1);
		}
		
		if (gibPusher != null)
		{
			gibPusher.speed = conveyorSpeed;
		}
	}
	
	protected virtual void Update()
	{
		if (conveyorPart != null)
		{
			conveyorPart.GetComponent<Renderer>().material.mainTextureOffset += Vector2.right*conveyorSpeed*UnityEngine.Time.deltaTime;
		}
		
		
		// Total belt travel, used by OffsetX.
		positionOffset += conveyorSpeed*UnityEngine.Time.deltaTime;
		if (player != null)
		{
			player.Shift(Vector3.right*conveyorSpeed*UnityEngine.Time.deltaTime);
		}
		
		base.Update();
	}
	
	/// <summary>
	/// Moves x by the gap between x+offset and its nearest integer: offset 0.3 maps 2 to 2.3, and
	/// offset 0.7 gives adjusted 2.7, rounded 3, so 2 maps to 1.7.
	/// </summary>
	float OffsetX(float x)
	{
		float adjustedX = x + positionOffset;
		float nearestRound = Mathf.Round(adjustedX);
		
		return x - (nearestRound-adjustedX);
	}
	
	public Vector3 OffsetTarget(Vector3 target)
	{
		return new Vector3(OffsetX(target.x), target.y, target.z);
	}
	
	/// <summary>
	/// Any column can always be claimed, and Unclaim keeps no record.
	/// </summary>
	public override bool Claim(int x)
	{
		return true;
	}
	
	public override void Unclaim(int x)
	{
		
	}
	
	/// <summary>
	/// Holds one player; Update shifts it until RemovePlayer.
	/// </summary>
	public void AddPlayer(MainPlayer player)
	{
		this.player = player;
	}
	
	public void RemovePlayer()
	{
		player = null;
	}
}
