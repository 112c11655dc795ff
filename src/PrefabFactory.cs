/*
 * Each Create method instantiates one assigned prefab and returns the new GameObject, and callers
 * fetch their own component from it; for example, CopCar.Create takes the CopCar. Instance stays
 * null until a factory's Awake runs, so one must be awake in the scene before any call through
 * Instance. Nothing is pooled: each call that finds a prefab makes a fresh copy.
 */
using UnityEngine;

/// <summary>
/// Makes the game's objects from the prefabs assigned in the scene: slices by name, the rest one
/// field (or array) per kind.
/// </summary>
public class PrefabFactory : MonoBehaviour
{
	/// <summary>
	/// Set by whichever factory's Awake runs last, so a second factory replaces the first.
	/// </summary>
	public static PrefabFactory Instance;

	/// <summary>
	/// Matched by prefab name in CreateSlice, for example "desert", "desertFirst" or "townPoles".
	/// </summary>
	public GameObject[] slicePrefabs;

	/// <summary>
	/// One prefab per kind; the matching CreateX method instantiates it.
	/// </summary>
	public GameObject lavaRobot;
	public GameObject tonTon;
	public GameObject mammoth;
	public GameObject speederBike;
	public GameObject swing;
	public GameObject fountain;
	public GameObject flameEmitter;
	public GameObject glowEffect;
	public GameObject groundShockEffect;
	public GameObject grenade;
	public GameObject teslaCoil;
	public GameObject sandWorm;
	public GameObject copCar;

	public GameObject gunner;
	public GameObject snowGunner;
	public GameObject sandGunner;
	public GameObject lightDroid;
	public GameObject grenadier;
	public GameObject raptor;
	public GameObject indoraptor;
	public GameObject rex;
	public GameObject walker;
	public GameObject dilophosaurus;
	public GameObject meleeRed;
	public GameObject meleeHeavy;
	public GameObject yeti;

	/// <summary>
	/// Pools of variants; the _Random methods pick one of them through Any.
	/// </summary>
	public GameObject[] burningCars;
	public GameObject[] regularVehicles;
	public GameObject[] buildings;
	public GameObject[] gasStations;
	public GameObject[] pickups;
	public GameObject[] weaponPickups;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Random.Range with int bounds excludes the top, so a 4-element array gives indices 0 to 3,
	/// each equally likely. An empty array makes the index out of range.
	/// </summary>
	public static GameObject Any(GameObject[] prefabs)
	{
		return Instantiate(prefabs[Random.Range(0, prefabs.Length)]);
	}

	public GameObject CreateSlice(string id)
	{
		// Linear search in array order; the first prefab with a matching name wins, so a duplicate
		// name hides any later entry.
		foreach (GameObject prefab in slicePrefabs)
		{
			if (prefab.name == id)
			{
				return Instantiate(prefab);
			}
		}
		// An unknown id gives null rather than an exception.
		return null;
	}

	public GameObject CreateLavaRobot()
	{
		return Instantiate(lavaRobot);
	}

	public GameObject CreateTonTon()
	{
		return Instantiate(tonTon);
	}

	public GameObject CreateMammoth()
	{
		return Instantiate(mammoth);
	}

	public GameObject CreateSpeederBike()
	{
		return Instantiate(speederBike);
	}

	public GameObject CreateSwing()
	{
		return Instantiate(swing);
	}

	public GameObject CreateFountain()
	{
		return Instantiate(fountain);
	}

	public GameObject CreateFlameEmitter()
	{
		return Instantiate(flameEmitter);
	}

	public GameObject CreateGlowEffect()
	{
		return Instantiate(glowEffect);
	}

	public GameObject CreateGroundShockEffect()
	{
		return Instantiate(groundShockEffect);
	}

	public GameObject CreateGrenade()
	{
		return Instantiate(grenade);
	}

	public GameObject CreateTeslaCoil()
	{
		return Instantiate(teslaCoil);
	}

	public GameObject CreateSandWorm()
	{
		return Instantiate(sandWorm);
	}

	public GameObject CreateCopCar()
	{
		return Instantiate(copCar);
	}

	public GameObject CreateGunner()
	{
		return Instantiate(gunner);
	}

	public GameObject CreateSnowGunner()
	{
		return Instantiate(snowGunner);
	}

	public GameObject CreateSandGunner()
	{
		return Instantiate(sandGunner);
	}

	public GameObject CreateLightDroid()
	{
		return Instantiate(lightDroid);
	}

	public GameObject CreateGrenadier()
	{
		return Instantiate(grenadier);
	}

	public GameObject CreateRaptor()
	{
		return Instantiate(raptor);
	}

	public GameObject CreateIndoraptor()
	{
		return Instantiate(indoraptor);
	}

	public GameObject CreateRex()
	{
		return Instantiate(rex);
	}

	public GameObject CreateWalker()
	{
		return Instantiate(walker);
	}

	public GameObject CreateDilophosaurus()
	{
		return Instantiate(dilophosaurus);
	}

	public GameObject CreateMeleeRed()
	{
		return Instantiate(meleeRed);
	}

	public GameObject CreateMeleeHeavy()
	{
		return Instantiate(meleeHeavy);
	}

	public GameObject CreateYeti()
	{
		return Instantiate(yeti);
	}

	public GameObject CreateBurningCar_Random()
	{
		return Any(burningCars);
	}

	public GameObject CreateRegularVehicle_Random()
	{
		return Any(regularVehicles);
	}

	// 0/4 small left, 1/5 small right, 2 large left, 3 large right.
	public GameObject CreateBuilding(int type)
	{
		// type indexes the array directly, so a value outside it is out of range.
		return Instantiate(buildings[type]);
	}

	// 0 station left, 1 station right, 2 pump, 3/4 tree.
	public GameObject CreateGasStation(int type)
	{
		return Instantiate(gasStations[type]);
	}

	// Indexed by PickupType: 0 is the coin.
	public GameObject CreatePickup(int type)
	{
		// PickupType values map straight to this array, so its order follows the enum.
		return Instantiate(pickups[type]);
	}

	public GameObject CreatePickup_Random_NoCoin()
	{
		// The lower bound 1 skips the coin at index 0. With only the coin assigned, Range(1, 1)
		// returns 1, which is out of range.
		return Instantiate(pickups[Random.Range(1, pickups.Length)]);
	}

	public GameObject CreateWeaponPickup(WeaponType type)
	{
		// The WeaponType's int value is the index, so weaponPickups follows that enum's order.
		return Instantiate(weaponPickups[(int)type]);
	}

	public GameObject CreateWeaponPickup_Random()
	{
		// Unlike CreateWeaponPickup, takes no type and picks any entry uniformly.
		return Any(weaponPickups);
	}
}
