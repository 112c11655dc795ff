/*
 * Random regular-car prefab that places itself on a slice and reuses TCDCar's behavior, but skips
 * its update while the game is paused.
 */
using UnityEngine;

public class RegularCar : TCDCar{

    public static TCDCar Create(Slice slice, float speed)
    {
        GameObject go = PrefabFactory.Instance.CreateRegularVehicle_Random();
        RegularCar rc = go.GetComponent<RegularCar>();

        rc.speed = speed;
        // Adds the slice's surface height and index to the prefab's own position, so the car keeps
        // its prefab x and sits on the slice's z row.
        rc.transform.position += Vector3.up * slice.SurfaceHeight();
        rc.transform.position += Vector3.forward * slice.Index();

        return rc;
    }

	// Use this for initialization
	protected override void Start () {
        base.Start();
	}

    // Update is called once per frame
    protected override void Update ()
    {
        // Returning early freezes the car while the game is paused.
        if (GameData.gameState == GameState.PAUSED)
        {
            return;
        }
        base.Update();
    }

}
