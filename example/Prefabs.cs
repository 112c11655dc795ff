/*
 * Builds, once per launch, an inactive prefab for everything the PrefabFactory hands out: effects,
 * pickups, enemies, beasts, vehicles, obstacles and one row prefab per slice id. The references go
 * onto the prototype factory proto, and Fill copies them into each Play scene's own factory.
 * Helpers P, Kid, Box, Body and Solid share a convention: box colliders rest on local y 0 and span
 * x along the row, and children keep their parent's layer. GameScenes' Add, Set, Go and Anim are
 * used through using static.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using static GameScenes;

// The placeholder prefabs the PrefabFactory hands out: no art, the components and inspector fields the game reads.
// Layers: 2 triggers (outside every cast), 10 obstacles (block sight lines and auto-aim), 11 enemies, herders, plants (what beams and blasts hit).
public static class Prefabs
{
	/// <summary>
	/// Filled by Make and read by Fill; null until Make has run.
	/// </summary>
	static PrefabFactory proto;

	// Once a launch: build the prefabs (Host.MakePrefab keeps them across scene loads).
	public static void Make()
	{
		PrefabFactory f = proto = Add<PrefabFactory>(P("Prefabs"));
		// A single material shared by every row's alternate parts and by the TownRoad and tutorial
		// material fields.
		Material mat = new Material((Shader)null);

		GameObject blast = P("Explosion", 2);
		blast.AddComponent<Light>();
		Box(blast, 3, 3, 3, true);
		// The damage mask is 1 << 10 | 1 << 11, that is 1024 + 2048 = 3072: obstacles and enemies.
		Add<Explosion>(blast, "duration", 1f, "damageLayerMask", (LayerMask)(1 << 10 | 1 << 11), "damageRadius", 1.5f, "damage", 5);
		Add<PlayerHarmingExplosion>(blast, "radius", 1.5f);
		EnemyProjectile bullet = Shot("Bullet", Color.red), spit = Shot("Spit", Color.yellow);
		f.grenade = P("Grenade");
		// Body turns gravity off, so the grenade re-enables it on its non-kinematic 5-mass body.
		Body(f.grenade, false).mass = 5;
		f.grenade.GetComponent<Rigidbody>().useGravity = true;
		Add<Grenade>(f.grenade, "ttl", 0.7f, "explosionEffect", blast);
		Add<GlowEffect>(f.glowEffect = P("Glow"));
		f.groundShockEffect = P("GroundShock");
		// The Damage child sits at the effect's origin with a trigger box that is 0.8 wide and 1
		// high.
		GameObject shock = Kid(f.groundShockEffect, "Damage", Vector3.zero);
		Box(shock, 0.8f, 1, 0.8f, true);
		shock.AddComponent<Shocker>();
		Add<GroundShockEffect>(f.groundShockEffect, "damage", shock);
		f.teslaCoil = P("TeslaCoil", 10);
		// The coil's emitter is 2 units up.
		Add<TeslaCoil>(f.teslaCoil, "emitter", Kid(f.teslaCoil, "Emitter", Vector3.up * 2).transform, "startColor", Color.white, "endColor", Color.yellow);
		GameObject flame = P("Flame", 2);
		Box(flame, 0.6f, 1, 0.6f, true);
		Add<Flame>(flame);
		Add<FlameEmitter>(f.flameEmitter = P("FlameEmitter"), "flameObject", flame);

		// The power-ups the rows hand out: Coin, Magnet, Speed, Shield; weapons are weaponPickups.
		f.pickups = new GameObject[4];
		// pickups[i] is the Loot for (PickupType)i, named with the type followed by "Pickup".
		for (int i = 0; i < 4; i++) f.pickups[i] = Loot(((PickupType)i).ToString(), (PickupType)i);
		f.weaponPickups = new GameObject[3];
		// Three weapon pickups named after WeaponType 0 to 2, each with ammo 1 and damage 1.
		for (int i = 0; i < 3; i++) Add<Weapon>(f.weaponPickups[i] = Loot(((WeaponType)i).ToString(), PickupType.Weapon), "ammo", 1, "damage", 1);

		// Gunner variants share the bullet prefab and a muzzle half a unit up and half a unit
		// ahead.
		Gunner Gun(string name)
		{
			Gunner g = Foe<Gunner>(name, 6);
			g.muzzleTransform = Kid(g.gameObject, "Muzzle", new Vector3(0, 0.5f, 0.5f)).transform;
			g.bulletProjectile = bullet.gameObject;
			return g;
		}
		f.gunner = Gun("Gunner").gameObject;
		f.snowGunner = Gun("SnowGunner").gameObject;
		f.sandGunner = Gun("SandGunner").gameObject;
		f.lightDroid = Gun("LightDroid").gameObject;
		Grenadier gr = Foe<Grenadier>("Grenadier", 6);
		gr.handTransform = Kid(gr.gameObject, "Hand", new Vector3(0.3f, 0.8f, 0)).transform;
		gr.secondaryAttackWarningPeriod = 0.6f;
		f.grenadier = gr.gameObject;
		f.raptor = Foe<Raptor>("Raptor", 1.5f).gameObject;
		// Indoraptor is a Raptor with indo set.
		f.indoraptor = Set(Foe<Raptor>("Indoraptor", 1.5f), "indo", true).gameObject;
		Rex rex = Foe<Rex>("Rex", 2.5f);
		GameObject jaws = Kid(rex.gameObject, "Jaws", Vector3.forward);
		Add<PlayerAndEnemyDamager>(jaws, "damage", 2);
		// The Jaws trigger is the Rex's damageCollider; the Bite clip enables biting at 0.2 s and
		// disables it at 0.5 s of 0.6 s.
		rex.damageCollider = Box(jaws, 1, 1, 1, true);
		rex.shortAttackAnim = rex.longAttackAnim = "Bite";
		rex.ignoreClaims = true;
		Anim(rex.gameObject, "Bite", 0.6f, "EnableBiting", 0.2f, "DisableBiting", 0.5f);
		f.rex = rex.gameObject;
		Walker w = Foe<Walker>("Walker", 6);
		w.headPivot = Kid(w.gameObject, "Head", Vector3.up).transform;
		w.muzzleTransforms = new[] { Kid(w.headPivot.gameObject, "Muzzle", Vector3.forward * 0.5f).transform };
		w.bulletProjectile = bullet.gameObject;
		f.walker = w.gameObject;
		Dilophosaurus d = Foe<Dilophosaurus>("Dilophosaurus", 4);
		d.mouthTransform = Kid(d.gameObject, "Mouth", new Vector3(0, 0.6f, 0.5f)).transform;
		d.spitProjectile = spit.gameObject;
		f.dilophosaurus = d.gameObject;
		f.meleeRed = Foe<Melee>("MeleeRed", 1.5f).gameObject;
		// Health 4 replaces Foe's default of 2.
		f.meleeHeavy = Set(Foe<Melee>("MeleeHeavy", 1.5f), "health", 4).gameObject;
		f.yeti = Set(Foe<Yeti>("Yeti", 1.5f), "health", 4).gameObject;
		f.sandWorm = P("SandWorm", 2);
		Box(f.sandWorm, 0.8f, 1, 1.5f, true);
		Body(f.sandWorm);
		foreach (string n in new[] { "Under", "Dig", "Attack", "Kill" }) Anim(f.sandWorm, n, 1);
		// Anim makes the last clip the default, so Surface, whose event calls SetIsAttacking at
		// its 1 s end, is the worm's default clip.
		Anim(f.sandWorm, "Surface", 1, "SetIsAttacking", 1f);
		Add<SandWorm>(f.sandWorm, "surfaceAnimation", "Surface", "digAnimation", "Dig", "attackingAnimation", "Attack", "undergroundPose", "Under", "killAnimation", "Kill");
		f.lavaRobot = Beast<Herder>("LavaRobot", 0.8f);
		f.tonTon = Beast<TonTon>("TonTon", 0.8f);
		f.mammoth = Beast<Herder>("Mammoth", 0.8f);
		f.speederBike = Beast<Herder>("SpeederBike", 0.8f);
		// A herd row's beast is two rows wide: it walks half a row ahead, over the blank herd row that follows.
		GameObject trike = Beast<Herder>("Triceratops", 1.6f);

		AudioClip[] honks = { AudioClip.Create("Honk", 22050, 1, 44100, false) };
		// Vehicles are trigger boxes 1.8 along the row and 0.8 deep, and they explode into the
		// shared blast.
		GameObject Auto<T>(string name) where T : TCDCar
		{
			GameObject g = P(name);
			Box(g, 1.8f, 1, 0.8f, true);
			Body(g);
			g.AddComponent<AudioSource>();
			Add<T>(g, "honkSounds", honks, "explosionObject", blast);
			return g;
		}
		f.copCar = Auto<CopCar>("CopCar");
		f.regularVehicles = new[] { Auto<RegularCar>("Sedan") };
		// A box 1.8 wide centred at x 0.5 spans x from -0.4 to 1.4.
		f.burningCars = new[] { Solid("BurningCar", 10, 1.8f, 0.5f) };
		f.buildings = new GameObject[6];
		for (int i = 0; i < 6; i++) f.buildings[i] = Solid("Building" + i);
		float[] stationX = { -1, 0.5f, 0.5f, 0, 0 };
		f.gasStations = new GameObject[5];
		// The first three stations are 1.8 wide and the last two are 0.8, each centred at
		// stationX[i]; station 0 spans x from -1.9 to -0.1.
		for (int i = 0; i < 5; i++) f.gasStations[i] = Solid("GasStation" + i, 10, i < 3 ? 1.8f : 0.8f, stationX[i]);
		f.swing = Solid("Swing");
		// The post sits 3 units along x, a solid box on layer 10 taken from the swing.
		Box(Kid(f.swing, "Post", Vector3.right * 3), 0.8f, 1, 0.8f);
		f.fountain = Solid("Fountain", 10, 2.8f);

		GameObject car = P("Car");
		Box(car, 0.8f, 1, 1.8f, true);
		Body(car);
		car.AddComponent<AudioSource>();
		Add<Car>(car);
		GameObject log = P("Log");
		log.transform.localScale = new Vector3(1, 0.2f, 0.8f);
		log.AddComponent<MeshRenderer>();
		Add<Log>(log);
		// Solid gives a layer 10 box 0.8 wide; prop has no collider and stays on layer 0.
		GameObject rock = Solid("Rock"), tree = Solid("Tree"), crate = Solid("Crate"), barrel = Solid("Barrel"), wall = Solid("Wall"), prop = P("Prop");
		Add<Obstacle>(rock, "piercing", Piercing.Metal, "health", 1);
		Add<Obstacle>(tree, "piercing", Piercing.Metal, "health", 1);
		Add<Obstacle>(crate, "piercing", Piercing.Metal, "health", 2, "breakable", true);
		// The Burst clip starts fire at 0 s, explodes at 0.3 s and stops fire at 1 s.
		Anim(barrel, "Burst", 1, "StartFire", 0f, "Explode", 0.3f, "StopFire", 1f);
		Add<ExplodingBarrel>(barrel, "piercing", Piercing.Metal, "health", 1, "breakable", true, "explosionObject", blast);
		GameObject trap = P("PoisonPlant", 2);
		Box(trap, 0.6f, 1, 0.6f, true);
		Add<Trap>(trap, "damage", 1);
		// Layer 11 puts the flower among what beams hit; turning the mouth 90 degrees about y
		// points its forward along +x, down the row.
		GameObject shooty = Solid("ShootyFlower", 11), mouth = Kid(shooty, "Mouth", Vector3.up * 0.5f);
		mouth.transform.localRotation = Quaternion.Euler(0, 90, 0);
		Add<ShootyFlower>(shooty, "piercing", Piercing.Metal, "health", 2, "breakable", true, "animator", shooty.AddComponent<Animator>(), "attackTransform", mouth.transform,
			"spitProjectile", spit);
		GameObject bitey = Solid("BiteyPlant", 11);
		Add<BiteyPlant>(bitey, "piercing", Piercing.Metal, "health", 2, "breakable", true, "animator", bitey.AddComponent<Animator>(),
			"rotTrans", Kid(bitey, "Head", Vector3.up * 0.5f).transform);
		GameObject Wide<T>(string field, bool value) where T : Component
		{
			// Named after the type and value, as in RainTriggerTrue. The box is 10 wide and
			// centred at 4.5, so it spans x from -0.5 to 9.5, the same span as Ground.
			GameObject g = P(typeof(T).Name + value, 2);
			Box(g, 10, 1, 0.4f, true, 4.5f);
			Add<T>(g, field, value);
			return g;
		}
		// TutorialJH.triggers[n]: the hint for the move its row asks for (1 FirstKink right, 2 SecondKinkPre on, 3 SecondKink left).
		TutorialTriggerType[] hintTypes = { TutorialTriggerType.Hop, TutorialTriggerType.TurnRight, TutorialTriggerType.Hop, TutorialTriggerType.TurnLeft, TutorialTriggerType.Clear, TutorialTriggerType.Clear };
		GameObject[] hints = Array.ConvertAll(hintTypes, h =>
		{
			GameObject g = P("Hint" + h, 2);
			Box(g, 1, 1, 0.4f, true);
			Add<TutorialTrigger>(g, "triggerType", h);
			return g;
		});

		// Pairs of a Slice type and space-separated ids; each id becomes its own prefab of that
		// type, so "mudroad dustroad track fieldtrack" gives four Road rows.
		object[] rows = {
			typeof(Beach), "beachFirst beach", typeof(TutorialJH), "tutorial", typeof(Jungle), "jungle", typeof(Road), "mudroad dustroad track fieldtrack",
			typeof(Herd), "jungleherd forestherd fieldherd", typeof(SinkySand), "sinkySand", typeof(Forest), "forest forestFirst forestLast forestChasmEnd",
			typeof(ForestPlatforms), "forestPlatforms", typeof(Water), "water lavaFlow", typeof(Lava), "lava lavaFirst lavaLast lavaChasm lavaBorderStart lavaBorderEnd",
			typeof(LavaPlatforms), "lavaPlatforms", typeof(LavaFlyingPlatforms), "lavaFlyingPlatforms",
			typeof(Town), "townEntrance townCarsAndBarrels townHydrant townStreetLights townBlank townGasStation", typeof(Poles), "townPoles",
			typeof(TownRoad), "townRoad townRoadParked", typeof(Park), "townParkBlank townParkBuffer townParkSwings", typeof(Pen), "pen", typeof(Field), "field",
			typeof(Ride), "ride fieldride", typeof(Snow), "snow snowFirst snowLast snowChasm", typeof(SnowSpeederLane), "snowSpeeder", typeof(TonTonLane), "tonTonLane",
			typeof(MammothLane), "mammothLane", typeof(SpeederBikeLane), "speederBikeLane", typeof(Starship), "starship starshipEntrance starshipExit",
			typeof(StarshipConveyor), "conveyor", typeof(SpacePort), "spacePort spacePortPenultimate spacePortUltimate spacePortStart", typeof(Desert), "desert desertFirst desertLast" };
		List<GameObject> slices = new List<GameObject>();
		for (int i = 0; i < rows.Length; i += 2)
			foreach (string id in ((string)rows[i + 1]).Split(' '))
			{
				GameObject g = P(id);
				// Two ground strips serve as the alternate-material parts and as TownRoad's main
				// and out-of-bounds roads.
				Transform[] parts = { Ground(g), Ground(g) };
				Slice s = (Slice)Add(g, (Type)rows[i]);
				// Eleven special slots all hold prop. Jungle replaces them with its five, and
				// lavaFirst and lavaLast put a VolcanoTrigger in slot 0 whose start is true only
				// for lavaFirst.
				GameObject[] special = new GameObject[11];
				Array.Fill(special, prop);
				if (id == "jungle") special = new[] { trap, Wide<RainTrigger>("startRain", true), Wide<RainTrigger>("startRain", false), shooty, bitey };
				if (id == "lavaFirst" || id == "lavaLast") special[0] = Wide<VolcanoTrigger>("start", id == "lavaFirst");
				s.specialObstacles = special;
				s.obstacles = s is Town || s is Park ? new[] { barrel, crate } : new[] { rock, tree, crate };
				s.fenceObstacles = new[] { wall, wall, wall, wall, wall };
				s.exteriorObstacles = new[] { wall };
				s.fencing = prop;
				s.alternateMaterialParts = parts;
				s.alternateMaterials = new[] { mat };
				// The first matching case wins, so a row that fits two patterns gets only the
				// first one's fields.
				switch (s)
				{
					case Road r: r.carPrefab = car; r.minSpeed = 3; r.maxSpeed = 6; r.minCoolDown = 1; r.maxCoolDown = 3; break;
					case Herd h: h.herderPrefab = new[] { trike }; h.minSpacing = 4; h.maxSpacing = 8; break;
					case Liquid l: l.floaterPrefab = log; break;
					// Only "townRoad" has traffic; "townRoadParked" shares the type without it.
					case TownRoad t: t.mainRoad = parts[0]; t.oobRoads = new[] { parts[1] }; t.blankMat = t.whiteMat = t.yellowMat = mat; t.hasTraffic = id == "townRoad"; break;
					case TutorialJH t: Set(t, "tropicsMat", mat, "tropicsMatAlternate", mat).triggers = hints; break;
					case SinkySand _: g.tag = "Sinky"; break;
				}
				slices.Add(g);
			}
		// Rows stay in the order of the rows list and of the ids within each pair.
		f.slicePrefabs = slices.ToArray();
	}

	// Every "Play" scene load: hand the prefabs to the scene's factory.
	public static void Fill(PrefabFactory f)
	{
		// Copies every public instance field; arrays are shared by reference with proto, not
		// duplicated.
		foreach (FieldInfo i in typeof(PrefabFactory).GetFields(BindingFlags.Instance | BindingFlags.Public)) i.SetValue(f, i.GetValue(proto));
	}

	// A prefab root: inactive, so Awake runs only on its clones.
	static GameObject P(string name, int layer = 0)
	{
		GameObject g = new GameObject(name);
		Host.MakePrefab(g);
		g.layer = layer;
		return g;
	}

	static GameObject Kid(GameObject parent, string name, Vector3 at)
	{
		// The child takes its parent's layer, so a Kid of a layer 11 enemy is on layer 11 too.
		GameObject g = Go(name, parent.transform);
		g.transform.localPosition = at;
		g.layer = parent.layer;
		return g;
	}

	// A box standing on the ground, x along the row.
	static BoxCollider Box(GameObject g, float x, float y, float z, bool trigger = false, float centerX = 0)
	{
		BoxCollider b = g.AddComponent<BoxCollider>();
		b.size = new Vector3(x, y, z);
		// The centre is at half the height, so the box's base rests at local y 0; a height of 1
		// gives a centre y of 0.5.
		b.center = new Vector3(centerX, y / 2, 0);
		b.isTrigger = trigger;
		return b;
	}

	static Rigidbody Body(GameObject g, bool kinematic = true)
	{
		Rigidbody r = g.AddComponent<Rigidbody>();
		r.isKinematic = kinematic;
		// Gravity is off by default; the grenade and gibs turn it back on.
		r.useGravity = false;
		return r;
	}

	static GameObject Solid(string name, int layer = 10, float width = 0.8f, float centerX = 0)
	{
		GameObject g = P(name, layer);
		Box(g, width, 1, 0.8f, false, centerX);
		return g;
	}

	static Transform Ground(GameObject row)
	{
		// Scaled 10 along x and centred at 4.5, the strip covers x -0.5 to 9.5, one unit per cell
		// from 0 to 9.
		GameObject g = Kid(row, "Ground", new Vector3(4.5f, 0, 0));
		g.transform.localScale = new Vector3(10, 0.1f, 1);
		g.AddComponent<MeshRenderer>();
		return g.transform;
	}

	// The clip made g's default one.
	static void Anim(GameObject g, string name, float length, params object[] events)
	{
		Animation a = g.GetComponent<Animation>() ?? g.AddComponent<Animation>();
		AnimationClip c = GameScenes.Anim(name, length, events);
		a.AddClip(c, name);
		// The newest clip becomes the default, replacing any earlier one.
		a.clip = c;
	}

	static GameObject Loot(string name, PickupType type)
	{
		GameObject g = P(name + "Pickup", 2);
		g.AddComponent<MeshRenderer>();
		Box(g, 0.6f, 1, 0.6f, true);
		// Every pickup lasts 10; Speed gets a 1.5 multiplier and the others 1.
		Add<Pickup>(g, "pickupType", type, "timer", 10f, "multiplier", type == PickupType.Speed ? 1.5f : 1f);
		return g;
	}

	// A shot that flies until it hits; its Gibs lifetime removes it when it hits nothing.
	static EnemyProjectile Shot(string name, Color color)
	{
		GameObject g = P(name);
		g.AddComponent<SphereCollider>().radius = 0.15f;
		// A non-kinematic body without gravity, so the shot keeps a straight line.
		Body(g, false);
		g.AddComponent<MeshRenderer>();
		Add<Gibs>(g, "ttl", 4f);
		return Add<EnemyProjectile>(g, "color", color, "speed", 6f, "damage", 1);
	}

	// An enemy hopping cell to cell, striking from 0.5 to reach.
	static T Foe<T>(string name, float reach) where T : Enemy
	{
		GameObject g = P(name, 11);
		Box(g, 0.8f, 1, 0.8f, true);
		Body(g);
		g.AddComponent<AudioSource>();
		// A gib that sleeps in the body until the enemy dies, then flies off.
		GameObject gib = Kid(g, "Gib", Vector3.up * 0.5f);
		Body(gib).useGravity = true;
		// The gib's own body has gravity, and its Gibs starts asleep with a 2 s lifetime.
		Add<Gibs>(gib, "startAsleep", true, "ttl", 2f);
		T e = Add<T>(g);
		// Shared enemy defaults: health 2, active within 8, hops every 0.6 to 1.5 s, keeps 2 to 4
		// away, and attacks for 1 damage every 1.5 to 3 s after a 0.6 s warning.
		e.health = 2;
		e.activationRange = 8;
		e.hopSpeed = 5;
		e.turnSpeed = 10;
		e.minHopPeriod = 0.6f;
		e.maxHopPeriod = 1.5f;
		e.minPreferredDistance = 2;
		e.maxPreferredDistance = 4;
		e.primaryAttackDamage = 1;
		e.primaryAttackDuration = 0.3f;
		e.minPrimaryAttackPeriod = 1.5f;
		e.maxPrimaryAttackPeriod = 3;
		e.minPrimaryAttackRange = 0.5f;
		e.maxPrimaryAttackRange = reach;
		e.primaryAttackWarningPeriod = 0.6f;
		return e;
	}

	// A beast walking along its row (local z is its heading).
	static GameObject Beast<T>(string name, float width) where T : Herder
	{
		GameObject g = P(name, 11);
		Box(g, width, 1, 2.5f, true);
		Body(g);
		g.AddComponent<AudioSource>();
		g.AddComponent<Animation>();
		// Beasts are breakable with health 3, and their boxes are 2.5 long along local z.
		Add<T>(g, "piercing", Piercing.Metal, "breakable", true, "health", 3);
		return g;
	}
}
