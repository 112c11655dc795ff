/*
 * Builds an endless course as a rolling window of 30 slices, each carrying an Index that counts up
 * along the course. StartMap fills the window from a starting zone. UpdateProgress shifts the
 * window by one slice when the given progress comes within 10 of the newest Index, cleaning up the
 * oldest slice and adding a new one at the far end. New slices come from the nested Zone class:
 * ChooseNextSlices queues slice types, MakeNextSlice builds them one at a time against the
 * previous slice's traversability, and MakeNextZone picks the next zone when one runs dry.
 * RaiseSlicesAfter and Update share the static raiseOffset and raising flag, and StartMap must run
 * first because it creates the window array.
 */
using UnityEngine;


using System.Collections.Generic;

/// <summary>
/// A Unity component. Instance finds it in the scene, so the nested Zone code can read
/// forceTutorial without being handed a reference.
/// </summary>
public class MapGenerator : MonoBehaviour
{
    /// <summary>
    /// Static, so it keeps its value from one map to the next until StartZone sets it back to None
    /// through ResetStaticState.
    /// </summary>
    public static SoundscapeType lastSoundscape = SoundscapeType.None;

    public Object[] slicePrefabs;

    /// <summary>
    /// When true, StartZone opens with the tutorial zone even if GameData.hasDoneTutorial is
    /// already nonzero; StartZone reads it through Instance.
    /// </summary>
    public bool forceTutorial = false;

    /// <summary>
    /// The window: position 0 holds the oldest slice and position 29 the newest. StartMap numbers
    /// the first 30 by coverage from 0, and UpdateProgress gives each new slice the newest Index
    /// plus one as its coverage. The array is null until StartMap runs, so any method here that
    /// reads it before then throws a NullReferenceException.
    /// </summary>
    Slice[] slices;

    /// <summary>
    /// Zero means no raise is running. RaiseSlicesAfter starts a fresh 20-unit forward offset only
    /// in that case, and Update eases the y and z parts back to zero. It is public and static, so
    /// it can be read without a MapGenerator reference.
    /// </summary>
    public static Vector3 raiseOffset = Vector3.zero;
    /// <summary>
    /// The pull toward zero for each axis. Update uses its absolute values, so the negative z that
    /// Vector3.back gives does not change the direction of the easing.
    /// </summary>
    private Vector3 raiseRate       = Vector3.zero;
    /// <summary>
    /// Static so that the nested Zone.MakeNextSlice can read it. RaiseSlicesAfter sets it to true,
    /// and Update sets it to false once y and z of raiseOffset are both zero.
    /// </summary>
    private static bool raising     = false;

    bool lastWaterDirection = false;
    int lastRoadDir = 0;

    int roads;
    int waters;

    private static MapGenerator _instance;
    /// <summary>
    /// Looked up lazily and then cached. Unity's overloaded equality makes a destroyed component
    /// compare equal to null, so a destroyed instance is searched for again. If the scene has none,
    /// FindObjectOfType returns null, and the search is repeated on the next call.
    /// </summary>
    public static MapGenerator Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MapGenerator>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The search runs from the newest slice to the oldest, and every slice after the match in that
    /// order is dropped. If the slice is not held, nothing is dropped.
    /// </summary>
    public void DropSlicesBefore(Slice slice, bool verticalOnly = false)
    {
        // found is tested before the comparison, so the matching slice itself is kept and only the
        // older ones are dropped. Example: in a full window with the match at position 12,
        // positions 11 down to 0 are dropped, 12 slices in all.
        bool found = false;
        for (int i = (slices.Length - 1); i >= 0; i--)
        {
            if (found)
            {
                // verticalOnly is passed unchanged to each dropped slice.
                slices[i].Drop(verticalOnly);
            }
            else if (slices[i] == slice)
            {
                found = true;
            }
        }
    }

    /// <summary>
    /// The offset starts at 20 units forward only when no raise is in progress. A raise that is
    /// already running keeps its current offset and has its rate reset to 5 per second.
    /// </summary>
    public void RaiseSlicesAfter(Slice slice)
    {
        if (raiseOffset == Vector3.zero)
        {
            raiseOffset = 20 * Vector3.forward;
        }

        raiseRate = 5 * Vector3.back;

        bool found = false;
        // Unlike DropSlicesBefore, this search runs from the oldest slice to the newest, so the
        // match and every newer slice are raised. Example: with the match at position 20,
        // positions 20 to 29 are raised, 10 slices.
        for (int i = 0; i < slices.Length; i++)
        {
            if (found)
            {
                slices[i].Raise();
            }
            else if (slices[i] == slice)
            {
                // The given slice is raised as well, while DropSlicesBefore drops only the slices
                // before the one it is given.
                slices[i].Raise();
                found = true;
            }
        }
        // The flag is set even when the slice is not in the window. In that case nothing is raised
        // here, but every slice built before Update clears the flag starts raised.
        raising = true;
    }

    /// <summary>
    /// Builds a whole new window numbered from coverage 0 and replaces whatever the array held
    /// before. SliceAt, SliceAtIndex, SliceIndex, DropSlicesBefore, RaiseSlicesAfter and
    /// UpdateProgress all read the array created here.
    /// </summary>
    public int StartMap(out float xOffset)
    {
        slices = new Slice[30];

        // StartZone resets static counters in the slice builders and chooses between tutorial and
        // beach, so it has to run before any slice is made.
        currentZone = Zone.StartZone();

        if (currentZone.zoneType == ZoneType.Tutorial)
        {
            // Only the starting zone decides xOffset; later zone changes do not touch it.
            xOffset = 1;
        }
        else
        {
            xOffset = 0;
        }

        // Coverage counts up from 0, so at the start each slice's coverage equals its place in the
        // window. Later slices continue from the last Index plus one.
        int coverage = 0;
        // The fill can cross a zone boundary. Example: a beach zone of length 5 supplies
        // Beach_First, Beach_Blank_Start, Beach_Blank and two Beach slices for positions 0 to 4,
        // so position 5 already comes from the zone that MakeNextZone picks.
        for (int i = 0; i < slices.Length; i++)
        {
            // coverage++ passes the value from before the increment, so position 0 gets 0,
            // position 1 gets 1, and so on up to 29.
            Slice slice = makeNextSlice(coverage++, i);

            slices[i] = slice;
        }

        // The return is always 0.
        return 0;
    }

    /// <summary>
    /// The slice whose Index matches z rounded to the nearest whole number is returned, or null if
    /// that position is outside the window.
    /// </summary>
    public Slice SliceAt(float z)
    {
        // Mathf.Round sends a value exactly halfway between two integers to the even one. So 2.5
        // looks up Index 2 and 3.5 looks up Index 4.
        int rounded = (int) Mathf.Round(z);

        // A linear scan of all 30 slots, oldest first; the first slice whose Index matches is
        // returned.
        foreach (Slice s in slices)
        {
            if (s.Index() == rounded)
            {
                return s;
            }
        }

        // Reached when no slice in the window carries that Index, for example when z lies behind
        // the oldest slice held or ahead of the newest.
        return null;
    }

    /// <summary>
    /// Takes a position in the window, not a slice Index. Position 0 is the oldest slice held, and
    /// any position outside 0 to 29 gives null.
    /// </summary>
    public Slice SliceAtIndex (int ind)
    {
        if (ind < 0 || ind >= slices.Length)
        {
            return null;
        }

        return slices[ind];
    }

    /// <summary>
    /// A slice that is not found gives 0, the same as the oldest slice, so callers cannot tell the
    /// two apart.
    /// </summary>
    public int SliceIndex(Slice slice)
    {
        // Matches by reference, scanning from the oldest position.
        for (int i = 0; i < slices.Length; i++)
        {
            if (slices[i] == slice)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Unity calls this once a frame. It only changes state while a raise is running.
    /// </summary>
    void Update()
    {
        // Between raises raiseRate keeps whatever value it last reached. RaiseSlicesAfter
        // overwrites it before the next raise starts, so the leftover value is not used.
        if (!raising)
        {
            return;
        }

        // Each axis moves toward zero at its own rate. Because raiseRate is eased toward (1,1,1)
        // below, the pull slows from 5 to 1 per second over about 8 seconds. The y pull starts at
        // 0, so y comes back at no more than 1 per second.
        float newY = Mathf.MoveTowards(raiseOffset.y, 0, Mathf.Abs(raiseRate.y) * Time.deltaTime);
        float newZ = Mathf.MoveTowards(raiseOffset.z, 0, Mathf.Abs(raiseRate.z) * Time.deltaTime);
        // x is carried over unchanged, so only the y and z parts are ever eased back.
        raiseOffset = new Vector3(raiseOffset.x, newY, newZ);

        // Raising stops only when both y and z reach exactly zero. MoveTowards lands on the
        // target, so this does end.
        if (newY == 0 && newZ == 0)
        {
            // This is the only place the flag is cleared. Until then, MakeNextSlice raises every
            // new slice.
            raising = false;
        }

        // Vector3.MoveTowards moves the whole vector along a straight line at 0.5 units per second
        // in total, not per axis. From (0,0,-5) the distance to (1,1,1) is the square root of 38,
        // about 6.16, so z changes by about 0.49 per second. Example: for a fresh raise of z 20,
        // the pull on z falls from 5 at that rate, and the offset reaches zero after about 5.4
        // seconds, which ends the raise.
        raiseRate = Vector3.MoveTowards(raiseRate, new Vector3(1,1,1), 0.5f * Time.deltaTime);
    }

    /// <summary>
    /// Shifts the window by at most one slice per call. It returns -1 when it shifted and 0
    /// otherwise. If progress has moved several slices ahead, each call adds one slice until the
    /// gap is back to 10 or more.
    /// </summary>
    public int UpdateProgress(int progress)
    {
        // The newest slice's Index. The window is ordered, so this is also the largest Index held.
        int currentIndex = slices[slices.Length - 1].Index();

        int margin = 10;

        // Example: with the newest Index 29 and progress 20, the gap is 9, which is under the
        // margin, so one slice with coverage 30 is added. At progress 19 the gap is exactly 10,
        // and nothing happens.
        if (currentIndex - progress < margin)
        {
            // The oldest slice is cleaned up before the shift below overwrites the window's only
            // reference to it.
            slices[0].CleanUp();
            // Slice 5 is marked after the shift leaves it as the sixth from the back, so
            // backtracking is barred once a slice is this far behind the newest window start.
            slices[5].DisallowBacktracking();
            // Moves every slice down one position. Position 29 still holds the old newest slice
            // until the next statement replaces it.
            for(int i = 0; i < slices.Length - 1; i++)
            {
                slices[i] = slices[i + 1];
            }

            // Passing the newest Index plus one keeps coverage contiguous, and makeNextSlice may
            // change zone during this call.
            slices[slices.Length - 1] = makeNextSlice(currentIndex + 1, slices.Length - 1);

            // The camera's lower limit follows the oldest slice still held, so the camera is not
            // moved back over slices that have been cleaned up.
            CameraFollow.IncreaseMinZ(slices[0].Index());

            return -1;
        }

        return 0;
    }

    /// <summary>
    /// The zone that supplies new slices. StartMap sets it, and makeNextSlice replaces it when it
    /// runs dry.
    /// </summary>
    Zone currentZone;

    /// <summary>
    /// A null from the zone means it has run out of length and has no pending types, so the next
    /// zone is made and asked again. The new zone must give a slice on its first call, or null is
    /// stored in the window.
    /// </summary>
    private Slice makeNextSlice(int coverage, int ind)
    {
        Slice slice = currentZone.MakeNextSlice(coverage);
        if (slice == null)
        {
            // The new zone receives the same coverage, so no value is skipped at the zone
            // boundary.
            currentZone = currentZone.MakeNextZone(coverage);
            slice = currentZone.MakeNextSlice(coverage);
        }
        return slice;
    }

    /// <summary>
    /// The slice kinds a zone can queue; sliceTypeToSlice maps each one to a builder. The Snow
    /// branch passes these through int and back, which gives back the same value because they are
    /// plain enum members.
    /// </summary>
    enum SliceType {
        Snow_Blank,
        Snow_Rocks,
        Snow_Chasm,
        Snow_Last,
        Snow_First,
        Snow_Speeder,
        Snow_Speeder_Blank,
        Snow_TonTons,

        Forest_Blank,
        Forest_Last,
        Forest_First,
        Forest_SpeederBikeLane,
        Forest_Stream,
        Forest_Trees,
        Forest_Chasm_Start,
        Forest_Chasm,
        Forest_Chasm_Last,
        Forest_Chasm_End,
        Forest_Herd,
        Forest_Herd_Blank,

        Desert_Blank,
        Desert_AllBlank,
        Desert_Worm,
        Desert_Rocks,
        Desert_Last,
        Desert_Sarlacc,
        Desert_Sarlacc_NoNewSarlaccs,
        Desert_First,
        Desert_MammothLane,

        Lava_Blank,
        Lava_Last,
        Lava_First,
        Lava_Walkways_Start,
        Lava_Walkways_End,
        Lava_Walkways,
        Lava_FlyingWalkways,
        Lava_FlyingWalkways_Start,
        Lava_FlyingWalkways_End,
        Lava_Chasms,
        Lava_Flow,

        Starship_Hallways,
        Starship_Entrance,
        Starship_Exit,
        Starship_Cargo,
        Starship_Cargo_NoBigCrates,
        Starship_Blank,
        Starship_Conveyor,
        Starship_Shockers,
        Starship_ShockersStart,

        Tutorial_CenterPath,
        Tutorial_SecondPath_Exit,
        Tutorial_SecondPath,
        Tutorial_SecondPath_Blockage,
        Tutorial_SecondPath_Zombie,
        Tutorial_FirstKink,
        Tutorial_FirstKink_Pre,
        Tutorial_FirstKink_Post,
        Tutorial_SecondKink,
        Tutorial_SecondKink_Pre,
        Tutorial_SecondKink_Post,
        Tutorial_FirstPath,
        Tutorial_FirstPath_Pistol,
        Tutorial_Sparse,
        Tutorial_Sparse_Zombies,
        Tutorial_Blank,

        SpacePort_Blank,
        SpacePort_Penultimate,
        SpacePort_Ultimate,
        SpacePort_First,

        Tropics_Start,
        Tropics_Start_Rain,
        Tropics_End,
        Tropics_Blank,
        Tropics_Plants,
        Tropics_Stream,
        Tropics_Herd,
        Tropics_Herd_Blank,
        Tropics_SinkySand,

        Town_Entrance,
        Town_Exit,
        Town_CarsAndBarrels,
        Town_StreetLights,
        Town_Hydrant,
        Town_Park_Swings,
        Town_Park_Blank,
        Town_Park_Buffer,
        Town_Blank,
        Town_Station_Blank,
        Town_GasStation,
        Town_Poles,
        Road_Emergency,
        Road_Parked,
        Road_Regular,

        Beach_First,
        Beach,
        Beach_Blank,
        Beach_Blank_Start
    }

    /// <summary>
    /// Selects which branch of ChooseNextSlices runs for a zone. StartMap also checks for Tutorial
    /// to set xOffset.
    /// </summary>
    public enum ZoneType {
        Snow,
        Forest,
        Desert,
        Lava,
        Starship,
        Tutorial,
        SpacePort,
        Tropics,
        City,
        Beach
    }

    /// <summary>
    /// One stretch of course of a single kind. Each zone keeps its own length, progress, queue and
    /// spacing counters, while the static fields are shared by every zone and carry over from one
    /// zone to the next.
    /// </summary>
    class Zone {
        /// <summary>
        /// Static, so when a new zone starts it still holds the last type of the previous zone. The
        /// City branch reads it to tell whether roads came just before.
        /// </summary>
        static SliceType lastChosenSliceType;
        /// <summary>
        /// Static as well, so the first slice of a new zone is built against the last slice of the
        /// old one.
        /// </summary>
        static Slice lastSlice;

        public ZoneType zoneType;

        /// <summary>
        /// The number of slices still to be chosen. Each pass of ChooseNextSlices takes at least
        /// one off, more for some multi-slice features. MakeNextSlice ends the zone once this is
        /// zero or below and the queue is empty.
        /// </summary>
        int length;
        /// <summary>
        /// A copy of the starting length. ChooseNextSlices changes length and progress but never
        /// writes this.
        /// </summary>
        int totalLength;
        /// <summary>
        /// The number of slices chosen so far. Branches test it for 0, for 1 and for values above 5
        /// to place first slices and second slices, and to keep features out of the zone's opening.
        /// </summary>
        int progress;

        static ZoneType nextLandingZone;
        /// <summary>
        /// Static and shared by Forest and Tropics, so herd spacing carries across zones. It starts
        /// at 30 and the test needs more than 30, so at least one more step must be counted before
        /// the first herd.
        /// </summary>
        static int spacesSinceTriceratops = 30;

        /// <summary>
        /// A queue of slice types. MakeNextSlice takes from the front, and ChooseNextSlices adds to
        /// the back only when the queue is empty.
        /// </summary>
        List<SliceType> pendingSliceTypes;

        /// <summary>
        /// Set when a gas station is placed, which allows only one per city zone.
        /// </summary>
        bool hasFeatureSlice;

        const int minStreamSpacing = 3;
        /// <summary>
        /// Tropics decisions since the last sinky-sand patch. A new patch needs at least
        /// minStreamSpacing of them.
        /// </summary>
        int spacesSinceStream = 0;
        const int minHerdSpacing = 3;
        const int maxHerdSpacing = 8;
        int spacesSinceHerd = 0;
        const int minTriceratopsSpacing = 30;

        /// <summary>
        /// Called only from StartZone, so each new map starts these builder counters from their
        /// initial values.
        /// </summary>
        private static void ResetStaticState()
        {
            Rex.ResetRexState();
            Field.lastRaptor = 0;
            Snow.lastTrooperIndex = 0;
            Forest.lastTrooperIndex = 0;
            Forest.lastDinoIndex = 0;
            Starship.lastTrooperIndex = 0;

            MapGenerator.lastSoundscape = SoundscapeType.None;
        }

        /// <summary>
        /// Static state from an earlier run is cleared before any slice is chosen. The tutorial is
        /// then marked as done, so forceTutorial is needed to see it again.
        /// </summary>
        public static Zone StartZone()
        {
            ResetStaticState();

            if (GameData.hasDoneTutorial == 0 || MapGenerator.Instance.forceTutorial)
            {
                GameData.hasDoneTutorial = 1;
                // Beach.tutorial is set on both paths, so a value left from the previous map is
                // always replaced.
                Beach.tutorial = true;
                return TutorialZone();
            }
            else
            {
                Beach.tutorial = false;
                return BeachZone();
            }
        }

        public static Zone TutorialZone()
        {
            Zone zone = new Zone();
            zone.zoneType = ZoneType.Tutorial;

            zone.length = 100;

            zone.totalLength = zone.length;
            zone.progress = 0;

            zone.pendingSliceTypes = new List<SliceType>();

            return zone;
        }

        public static Zone BeachZone()
        {
            Zone zone = new Zone();
            zone.zoneType = ZoneType.Beach;

            // Random.Range with ints excludes the top, so this gives 5 to 9 slices. Snow gives 40
            // to 50, and City, Forest, Lava and Tropics give 15 to 25.
            zone.length = Random.Range(5, 10);
            zone.totalLength = zone.length;
            zone.progress = 0;

            zone.pendingSliceTypes = new List<SliceType>();

            return zone;
        }

        public static Zone SnowZone()
        {
            Zone zone = new Zone();
            zone.zoneType = ZoneType.Snow;

            zone.length = Random.Range(40, 51);
            zone.totalLength = zone.length;
            zone.progress = 0;

            zone.pendingSliceTypes = new List<SliceType>();

            return zone;
        }

        public static Zone CityZone()
        {
            Zone zone = new Zone();
            zone.zoneType = ZoneType.City;

            zone.length = Random.Range(15, 26);
            zone.totalLength = zone.length;
            zone.progress = 0;

            zone.pendingSliceTypes = new List<SliceType>();

            return zone;
        }

        public static Zone ForestZone()
        {
            Zone zone = new Zone();
            zone.zoneType = ZoneType.Forest;

            zone.length = Random.Range(15, 26);
            zone.totalLength = zone.length;
            zone.progress = 0;

            zone.pendingSliceTypes = new List<SliceType>();

            return zone;
        }

        public static Zone DesertZone()
        {
            Zone zone = new Zone();
            zone.zoneType = ZoneType.Desert;

            // Gives 20 to 30 slices, because the integer overload of Random.Range excludes its top
            // value.
            zone.length = Random.Range(20, 31);
            zone.totalLength = zone.length;
            zone.progress = 0;

            zone.pendingSliceTypes = new List<SliceType>();

            zone.hasFeatureSlice = false;

            return zone;
        }

        public static Zone LavaZone()
        {
            Zone zone = new Zone();
            zone.zoneType = ZoneType.Lava;

            zone.length = Random.Range(15, 26);
            zone.totalLength = zone.length;
            zone.progress = 0;

            zone.pendingSliceTypes = new List<SliceType>();

            return zone;
        }

        public static Zone SpacePortZone()
        {
            // Every candidate zone is built first, which uses up random rolls for all four
            // lengths, and then one of them is picked with equal weight.
            return Probability.GetWeightedChoice<Zone>(new Zone[]{SnowZone(), ForestZone(), DesertZone(), LavaZone()}, new int[]{1, 1, 1, 1});
        }

        public static Zone TropicsZone()
        {
            Zone zone = new Zone();
            zone.zoneType = ZoneType.Tropics;

            zone.length = Random.Range(15, 26);
            zone.totalLength = zone.length;
            zone.progress = 0;

            zone.pendingSliceTypes = new List<SliceType>();

            return zone;
        }

        /// <summary>
        /// MakeNextZone writes this with the type of the zone being left.
        /// </summary>
        static ZoneType lastZoneType;
        /// <summary>
        /// Returns a forest zone, so its zoneType is Forest and this method does not lead to the
        /// Starship branch of ChooseNextSlices.
        /// </summary>
        public static Zone StarshipZone()
        {
            return ForestZone();
        }

        /// <summary>
        /// Queues the next slice types for this zone and updates length and progress. MakeNextSlice
        /// calls it only when the queue is empty and length is at least 1, and under those
        /// conditions every branch queues at least one type. So the read that follows the call
        /// always finds an element.
        /// </summary>
        public void ChooseNextSlices()
        {
            // Drawn on every call, but only the Tropics branch reads it; the City branch draws its
            // own.
            float roll = Random.value;

            switch(zoneType)
            {
                case ZoneType.Snow:
                {
                    // length == 1 is tested before progress == 0, so a zone with one slice left
                    // gets only its last slice and no first slice.
                    if (length == 1)
                    {
                        pendingSliceTypes.Add(SliceType.Snow_Last);
                        lastChosenSliceType = SliceType.Snow_Last;
                    }
                    else if (progress == 0)
                    {
                        pendingSliceTypes.Add(SliceType.Snow_First);
                        lastChosenSliceType = SliceType.Snow_First;
                    }
                    else if (progress == 1)
                    {
                        // The second slice is always blank, which leaves one empty slice between
                        // the opening slice and the first obstacle.
                        pendingSliceTypes.Add(SliceType.Snow_Blank);
                        lastChosenSliceType = SliceType.Snow_Blank;
                    }
                    else
                    {
                        // The weights are 8, 8, 1 and 2 out of 19: rocks and chasms about 42
                        // percent each, speeders about 5 percent and TonTons about 11 percent.
                        // Before progress 6 the last two become rocks, so rocks come up 11 times
                        // in 19.
                        SliceType sliceT = (SliceType) Probability.GetWeightedChoice<int>(new int[]{(int) SliceType.Snow_Rocks, (int) SliceType.Snow_Chasm, (int) SliceType.Snow_Speeder, (int) SliceType.Snow_TonTons}, new int[]{8, 8, 1, 2});

                        switch (sliceT)
                        {
                            case SliceType.Snow_Rocks:
                            {
                                pendingSliceTypes.Add(SliceType.Snow_Rocks);
                                lastChosenSliceType = SliceType.Snow_Rocks;
                                break;
                            }
                            case SliceType.Snow_Speeder:
                            {
                                // Speeders and TonTons are not allowed in the first six slices
                                // (progress 0 to 5). When rolled there, they become rocks.
                                if (progress > 5)
                                {
                                    // A speeder queues two slices but takes only one off length,
                                    // so each speeder makes the zone one slice longer.
                                    pendingSliceTypes.Add(SliceType.Snow_Speeder);
                                    pendingSliceTypes.Add(SliceType.Snow_Speeder_Blank);
                                    lastChosenSliceType = SliceType.Snow_Speeder_Blank;
                                }
                                else
                                {
                                    pendingSliceTypes.Add(SliceType.Snow_Rocks);
                                    lastChosenSliceType = SliceType.Snow_Rocks;
                                }
                                break;
                            }
                            case SliceType.Snow_TonTons:
                            {
                                if (progress > 5)
                                {
                                    pendingSliceTypes.Add(SliceType.Snow_TonTons);
                                    lastChosenSliceType = SliceType.Snow_TonTons;
                                }
                                else
                                {
                                    pendingSliceTypes.Add(SliceType.Snow_Rocks);
                                    lastChosenSliceType = SliceType.Snow_Rocks;
                                }
                                break;
                            }
                            // Of the four choices, only Snow_Chasm reaches this case.
                            default:
                            {
                                pendingSliceTypes.Add(SliceType.Snow_Chasm);
                                lastChosenSliceType = SliceType.Snow_Chasm;
                                break;
                            }
                        }
                    }

                    // Taken once per pass, however many types were queued.
                    length--;
                    progress++;

                    break;
                }
                case ZoneType.SpacePort:
                {
                    // Here progress == 0 is tested before length, the reverse of Snow. Example:
                    // length 5 gives First, Blank, Blank, Penultimate and Ultimate.
                    if (progress == 0)
                    {
                        pendingSliceTypes.Add(SliceType.SpacePort_First);
                        lastChosenSliceType = SliceType.SpacePort_First;
                    }
                    else if (length == 1)
                    {
                        pendingSliceTypes.Add(SliceType.SpacePort_Ultimate);
                        lastChosenSliceType = SliceType.SpacePort_Ultimate;
                    }
                    else if (length == 2)
                    {
                        pendingSliceTypes.Add(SliceType.SpacePort_Penultimate);
                        lastChosenSliceType = SliceType.SpacePort_Penultimate;
                    }
                    else
                    {
                        pendingSliceTypes.Add(SliceType.SpacePort_Blank);
                        lastChosenSliceType = SliceType.SpacePort_Blank;
                    }

                    length--;
                    progress++;

                    break;
                }
                case ZoneType.Forest:
                {
                    if (length == 1)
                    {
                        pendingSliceTypes.Add(SliceType.Forest_Last);
                        lastChosenSliceType = SliceType.Forest_Last;
                    }
                    else if (progress == 0)
                    {
                        pendingSliceTypes.Add(SliceType.Forest_First);
                        lastChosenSliceType = SliceType.Forest_First;
                    }
                    else
                    {
                        // The weights are 4, 1 and 1: trees two times in three, chasm and stream
                        // one time in six each.
                        SliceType sliceT = Probability.GetWeightedChoice<SliceType>(new SliceType[]{SliceType.Forest_Trees, SliceType.Forest_Chasm, SliceType.Forest_Stream}, new int[]{4, 1, 1});

                        if (sliceT == SliceType.Forest_Trees)
                        {
                            pendingSliceTypes.Add(SliceType.Forest_Trees);
                            lastChosenSliceType = SliceType.Forest_Trees;

                            // The herd counter counts one step per decision, not one per slice.
                            spacesSinceTriceratops++;
                        }
                        else if (sliceT == SliceType.Forest_Chasm)
                        {
                            // A chasm feature needs a one-in-three roll and progress above 5.
                            // Otherwise only a single tree slice is queued.
                            if (Random.Range(0,3) == 0 && progress > 5)
                            {
                                pendingSliceTypes.Add(SliceType.Forest_Chasm_Start);

                                int chasmLength = Random.Range(6,12);
                                // The run is chasmLength slices, 6 to 11, with the last one marked
                                // Chasm_Last. Counting the start, the end and the trees after it,
                                // chasmLength + 3 types are queued. Example: with length 3 and a
                                // chasm of 8, length drops to 2, progress gains 0, and the shared
                                // decrement leaves length 1. All 11 types are still queued, and
                                // the next pass adds Forest_Last.
                                for (int i = 0; i < chasmLength; i++)
                                {
                                    if (i < chasmLength - 1)
                                    {
                                        pendingSliceTypes.Add(SliceType.Forest_Chasm);
                                    }
                                    else
                                    {
                                        pendingSliceTypes.Add(SliceType.Forest_Chasm_Last);
                                    }
                                }

                                pendingSliceTypes.Add(SliceType.Forest_Chasm_End);

                                // The feature's slices are counted against the zone as their count
                                // minus 2, with one more taken off by the shared decrement below.
                                // Example: with length 20 and a chasm of 8, length becomes 14 and
                                // then 13 after the decrement. progress uses the length that was
                                // just reduced, so the two counters do not move by the same
                                // amount.
                                length -= (Mathf.Min(chasmLength, length) - 2);
                                progress += (Mathf.Min(chasmLength, length) - 2);

                                pendingSliceTypes.Add(SliceType.Forest_Trees);
                                lastChosenSliceType = SliceType.Forest_Trees;
                            }
                            else
                            {
                                pendingSliceTypes.Add(SliceType.Forest_Trees);
                                lastChosenSliceType = SliceType.Forest_Trees;
                            }

                            spacesSinceTriceratops++;
                        }
                        else // Streams
                        {
                            // herdRoll is drawn only when the stream was chosen, so a herd needs
                            // both the one-in-six stream choice and a one-in-four roll, and more
                            // than 30 steps since the last herd. When neither a herd nor a stream
                            // is placed, the herd counter is not stepped.
                            float herdRoll = Random.value;
                            if (herdRoll < 0.25f && spacesSinceTriceratops > minTriceratopsSpacing)
                            {
                                // A herd queues the herd slice and its blank, and the trees below
                                // follow them: three slices for one step of length.
                                pendingSliceTypes.Add(SliceType.Forest_Herd);
                                pendingSliceTypes.Add(SliceType.Forest_Herd_Blank);
                                lastChosenSliceType = SliceType.Forest_Herd_Blank;

                                spacesSinceTriceratops = 0;
                            }
                            else if (progress > 5)
                            {
                                // Queues 1 to 3 stream slices. Example: 3 streams with length 10
                                // take 1 off here and 1 in the shared decrement, leaving 8 for
                                // four queued slices. With 2 streams, nothing is taken off here.
                                int waterLength = Random.Range(1,4);
                                for (int i = 0; i < waterLength; i++)
                                {
                                    pendingSliceTypes.Add(SliceType.Forest_Stream);
                                }

                                lastChosenSliceType = SliceType.Forest_Stream;

                                // Here a stream of 1 adds 1 to length, and with the decrement
                                // below the length is unchanged, even though two slices were
                                // queued.
                                length -= (Mathf.Min(waterLength, length) - 2);
                                progress += (Mathf.Min(waterLength, length) - 2);

                                // Unlike a herd, a stream counts as a step toward the next herd.
                                spacesSinceTriceratops++;
                            }
                            // Trees are always queued after the herd or stream branch. When
                            // neither runs, that single tree slice is all this roll adds.
                            pendingSliceTypes.Add(SliceType.Forest_Trees);
                            lastChosenSliceType = SliceType.Forest_Trees;
                        }
                    }

                    length--;
                    progress++;

                    break;
                }
                case ZoneType.Desert:
                {
                    if (length == 1)
                    {
                        pendingSliceTypes.Add(SliceType.Desert_Last);
                        lastChosenSliceType = SliceType.Desert_Last;
                    }
                    else if (progress == 0)
                    {
                        pendingSliceTypes.Add(SliceType.Desert_First);
                        lastChosenSliceType = SliceType.Desert_First;
                    }
                    else if (progress == 1)
                    {
                        pendingSliceTypes.Add(SliceType.Desert_Blank);
                        lastChosenSliceType = SliceType.Desert_Blank;
                    }
                    else
                    {
                        // Every slice after the second, up to the last, is rocks, because this
                        // branch makes no random choice.
                        pendingSliceTypes.Add(SliceType.Desert_Rocks);
                        lastChosenSliceType = SliceType.Desert_Rocks;
                    }

                    length--;
                    progress++;

                    break;
                }
                case ZoneType.Tutorial:
                {
                    // Sixteen types in a fixed order: three beach openers, three beach slices,
                    // four center paths, two first-kink slices, three second-kink slices and the
                    // second-path zombie slice. progress and lastChosenSliceType are left as they
                    // were.
                    pendingSliceTypes.Add(SliceType.Beach_First);
                    pendingSliceTypes.Add(SliceType.Beach_Blank_Start);
                    pendingSliceTypes.Add(SliceType.Beach_Blank);
                    for(int i = 0; i < 3; i++)
                    {
                        pendingSliceTypes.Add(SliceType.Beach);
                    }

                    for(int i = 0; i < 4; i++)
                    {
                        pendingSliceTypes.Add(SliceType.Tutorial_CenterPath);
                    }

                    pendingSliceTypes.Add(SliceType.Tutorial_FirstKink_Pre);
                    pendingSliceTypes.Add(SliceType.Tutorial_FirstKink);

                    pendingSliceTypes.Add(SliceType.Tutorial_SecondKink_Pre);
                    pendingSliceTypes.Add(SliceType.Tutorial_SecondKink);
                    pendingSliceTypes.Add(SliceType.Tutorial_SecondKink_Post);

                    pendingSliceTypes.Add(SliceType.Tutorial_SecondPath_Zombie);

                    // The whole tutorial course is queued at once and length is set to 0, so the
                    // zone ends once the queue drains, whatever length was set at the start.
                    length = 0;

                    break;
                }

                case ZoneType.Lava:
                {
                    if (length == 1)
                    {
                        pendingSliceTypes.Add(SliceType.Lava_Last);
                        lastChosenSliceType = SliceType.Lava_Last;
                    }
                    else if (progress == 0)
                    {
                        pendingSliceTypes.Add(SliceType.Lava_First);
                        lastChosenSliceType = SliceType.Lava_First;
                    }
                    else
                    {
                        // The weights are 1, 7 and 2 out of 10: flow 10 percent, chasms 70
                        // percent, blank 20 percent.
                        SliceType sliceT = Probability.GetWeightedChoice<SliceType>(new SliceType[]{SliceType.Lava_Flow, SliceType.Lava_Chasms, SliceType.Lava_Blank}, new int[]{1, 7, 2});

                        if (sliceT == SliceType.Lava_Chasms)
                        {
                            pendingSliceTypes.Add(SliceType.Lava_Chasms);
                            lastChosenSliceType = SliceType.Lava_Chasms;
                        }
                        else if (sliceT == SliceType.Lava_Flow)
                        {
                            // Before progress 6, a flow choice gives only the chasm slice below,
                            // so early in the zone chasms come up 80 percent of the time.
                            if (progress > 5)
                            {
                                int waterLength = Random.Range(1,4);
                                for (int i = 0; i < waterLength; i++)
                                {
                                    pendingSliceTypes.Add(SliceType.Lava_Flow);
                                }

                                lastChosenSliceType = SliceType.Lava_Flow;

                                // This uses the same counting as forest streams: 3 flows take one
                                // extra off length, 2 take none, and 1 gives one back. The chasm
                                // queued after them adds one more slice.
                                length -= (Mathf.Min(waterLength, length) - 2);
                                progress += (Mathf.Min(waterLength, length) - 2);
                            }
                            pendingSliceTypes.Add(SliceType.Lava_Chasms);
                            lastChosenSliceType = SliceType.Lava_Chasms;
                        }
                        else if (sliceT == SliceType.Lava_Blank)
                        {
                            pendingSliceTypes.Add(SliceType.Lava_Blank);
                            lastChosenSliceType = SliceType.Lava_Blank;
                        }
                    }

                    length--;
                    progress++;

                    break;
                }
                case ZoneType.Starship:
                {
                    // Passes with progress 0 to 5 all queue entrance slices, six in a row. The
                    // first of them also resets the entrance and exit counters in Starship.
                    if (progress == 0)
                    {
                        pendingSliceTypes.Add(SliceType.Starship_Entrance);
                        lastChosenSliceType = SliceType.Starship_Entrance;
                        Starship.entranceProgress = 0;
                        Starship.exitProgress = 0;
                    }
                    else if (progress <= 5)
                    {
                        pendingSliceTypes.Add(SliceType.Starship_Entrance);
                        lastChosenSliceType = SliceType.Starship_Entrance;
                    }
                    else if (length <= 7)
                    {
                        // Once 7 or fewer slices remain, each pass adds one exit slice, so the
                        // zone closes with a run of exits.
                        pendingSliceTypes.Add(SliceType.Starship_Exit);
                        lastChosenSliceType = SliceType.Starship_Exit;
                    }
                    else
                    {
                        // The hallways stop 7 short of the zone's end, which leaves room for the
                        // exit slices. Each queued slice is counted as it is added.
                        int hallwaysLength = Mathf.Min(Random.Range(5,10), length - 7);
                        // length is at least 8 here, so hallwaysLength is at least 1. The hallways
                        // can take length down to exactly 7 but not below.
                        for (int i = 0; i < hallwaysLength; i++)
                        {
                            pendingSliceTypes.Add(SliceType.Starship_Hallways);
                            lastChosenSliceType = SliceType.Starship_Hallways;
                            length--;
                            progress++;
                        }

                        // Because the hallways leave length at 7 or more, cargoLength is 0 or
                        // more; with 0, the loop below queues nothing. Example: from length 14
                        // with 6 hallways, length is 8 and cargoLength is 1, giving a single
                        // blank. Length is then 7, so the next pass starts the exits.
                        int cargoLength = Mathf.Min(Random.Range(5,10), length - 7);
                        // Big crates need a cargo run of at least 4. The run is then laid out as a
                        // blank first slice, a shockers start, shockers in the middle, and
                        // shockers for the last two.
                        bool bigCrates = (Random.Range(0,2) == 0) && !(cargoLength < 4);

                        // Without big crates, the run is a blank, cargo in the middle,
                        // Cargo_NoBigCrates second to last, and a blank last. Example: a run of 5
                        // is Blank, Cargo, Cargo, Cargo_NoBigCrates, Blank. A run of 2 is two
                        // blanks, because the first-and-last test comes before the second-to-last
                        // one.
                        for (int i = 0; i < cargoLength; i++)
                        {
                            if (i == 0 || i == cargoLength -1)
                            {
                                if (bigCrates && i == cargoLength - 1)
                                {
                                    pendingSliceTypes.Add(SliceType.Starship_Shockers);
                                    lastChosenSliceType = SliceType.Starship_Shockers;
                                }
                                else
                                {
                                    pendingSliceTypes.Add(SliceType.Starship_Blank);
                                    lastChosenSliceType = SliceType.Starship_Blank;
                                }
                            }
                            else if (i == (cargoLength - 2))
                            {
                                if (bigCrates)
                                {
                                    pendingSliceTypes.Add(SliceType.Starship_Shockers);
                                    lastChosenSliceType = SliceType.Starship_Shockers;
                                }
                                else
                                {
                                    pendingSliceTypes.Add(SliceType.Starship_Cargo_NoBigCrates);
                                    lastChosenSliceType = SliceType.Starship_Cargo_NoBigCrates;
                                }
                            }
                            else if (bigCrates)
                            {
                                if (i == 1)
                                {
                                    pendingSliceTypes.Add(SliceType.Starship_ShockersStart);
                                    lastChosenSliceType = SliceType.Starship_ShockersStart;
                                }
                                else
                                {
                                    pendingSliceTypes.Add(SliceType.Starship_Shockers);
                                    lastChosenSliceType = SliceType.Starship_Shockers;
                                }
                            }
                            else
                            {
                                pendingSliceTypes.Add(SliceType.Starship_Cargo);
                                lastChosenSliceType = SliceType.Starship_Cargo;
                            }

                            length--;
                            progress++;
                        }

                        // This undoes the extra count taken by the shared decrement below, because
                        // every hallway and cargo slice has already been counted.
                        length++;
                        // The net effect of these two lines and the shared decrement is zero, so
                        // length ends the pass at the value the loops left.
                        progress--;
                    }

                    length--;
                    progress++;

                    break;
                }
                case ZoneType.Tropics:
                {
                    if (progress == 0)
                    {
                        // A 50/50 roll picks a dry or a rainy start, and Jungle.rainy_preCreate
                        // records the choice. Sinky sand later in the zone is only placed after a
                        // rainy start.
                        if (Random.value < 0.5f)
                        {
                            pendingSliceTypes.Add(SliceType.Tropics_Start);
                            lastChosenSliceType = SliceType.Tropics_Start;
                            Jungle.rainy_preCreate = false;
                        }
                        else
                        {
                            pendingSliceTypes.Add(SliceType.Tropics_Start_Rain);
                            lastChosenSliceType = SliceType.Tropics_Start_Rain;
                            Jungle.rainy_preCreate = true;
                        }

                    }
                    else if (length == 1)
                    {
                        pendingSliceTypes.Add(SliceType.Tropics_End);
                        lastChosenSliceType = SliceType.Tropics_End;
                    }
                    else if (Jungle.rainy_preCreate && spacesSinceStream >= minStreamSpacing && roll < 0.18f)
                    {
                        // A patch is 3, 4 or 5 slices, with weights 5, 6 and 7 out of 18.
                        int streamLength = Probability.GetWeightedChoice<int>(new int[]{3,4,5}, new int[]{5,6,7});

                        for (int i = 0; i < streamLength; i++)
                        {
                            pendingSliceTypes.Add(SliceType.Tropics_SinkySand);
                            lastChosenSliceType = SliceType.Tropics_SinkySand;
                        }

                        // Along with the decrement below, this leaves length unchanged, so the
                        // patch and the plants after it add to the zone's length instead of using
                        // it up.
                        length++;
                        progress--;

                        // The stream spacing starts over, so the next patch must wait at least 3
                        // plain decisions.
                        spacesSinceStream = 0;

                        pendingSliceTypes.Add(SliceType.Tropics_Plants);
                        lastChosenSliceType = SliceType.Tropics_Plants;
                    }
                    else
                    {
                        // This uses the same roll as the sinky-sand test. In a rainy zone whose
                        // stream spacing is met, reaching here means roll is at least 0.18, so a
                        // herd comes only for rolls from 0.18 to under 0.25, about 7 percent.
                        // Otherwise the chance is 25 percent. In both cases more than 30 steps
                        // since the last herd are needed.
                        if (roll < 0.25f && spacesSinceTriceratops > minTriceratopsSpacing)
                        {
                            pendingSliceTypes.Add(SliceType.Tropics_Herd);
                            pendingSliceTypes.Add(SliceType.Tropics_Herd_Blank);
                            lastChosenSliceType = SliceType.Tropics_Herd_Blank;

                            // Reset to 0, then stepped to 1 below, so the next herd needs 30 more
                            // steps after this pass.
                            spacesSinceTriceratops = 0;
                        }
                        else
                        {
                            pendingSliceTypes.Add(SliceType.Tropics_Plants);
                            lastChosenSliceType = SliceType.Tropics_Plants;
                        }

                        // Counts only passes that reach this branch. A pass that starts a patch
                        // resets the counter, and the start and end passes leave it as it is.
                        spacesSinceStream++;
                    }

                    // This counts one step for each decision in the tropics, not one for each
                    // slice. A herd needs more than 30 such steps since the last herd.
                    spacesSinceTriceratops++;

                    length--;
                    progress++;

                    break;
                }
                case ZoneType.City:
                {
                    // City makes its own roll instead of using the roll shared by the other zones.
                    roll = Random.value;

                    // Each City branch takes its own slices off length, so unlike the other zones
                    // there is no shared decrement after this case.
                    if (progress == 0)
                    {
                        pendingSliceTypes.Add(SliceType.Town_Entrance);
                        length--;
                        progress++;

                        lastChosenSliceType = SliceType.Town_Entrance;
                    }
                    else
                    {
                        // The final pass adds only the exit slice.
                        if (length == 1)
                        {
                            // The exit takes the last slice of length, so the zone ends once it is
                            // built.
                            pendingSliceTypes.Add(SliceType.Town_Exit);
                            length--;
                            progress++;

                            lastChosenSliceType = SliceType.Town_Exit;
                        }

                        // A road is always followed by a road-side piece, and a building that is
                        // still standing holds back other features. The 4- or 2-long buildings are
                        // only begun when there is enough length left for them.
                        else if (roll < 0.4f || lastChosenSliceType == SliceType.Road_Emergency || lastChosenSliceType == SliceType.Road_Regular || lastChosenSliceType == SliceType.Road_Parked || Town.LeftBuilding() > 0 || Town.RightBuilding() > 0)
                        {
                            int leftBuilding = Town.LeftBuilding();
                            int rightBuilding = Town.RightBuilding();

                            // A side whose value is 0 gets a new building one time in four;
                            // otherwise it keeps what Town returned. length is at least 2 in this
                            // branch, so the 2 is always possible. Example: with length 3, a roll
                            // for a 4 is refused and a 2 is used instead.
                            if (leftBuilding == 0 && Random.Range(1,5) == 1)
                            {
                                // Pick a 4- or 2-long building, depending on the remaining length
                                if (Random.Range(0,2) == 0 && length >= 4)
                                {
                                    leftBuilding = 4;
                                }
                                else if (length >= 2)
                                {
                                    leftBuilding = 2;
                                }
                            }

                            if (rightBuilding == 0 && Random.Range(1,5) == 1)
                            {
                                // Pick a 4- or 2-long building, depending on the remaining length
                                if (Random.Range(0,2) == 0 && length >= 4)
                                {
                                    rightBuilding = 4;
                                }
                                else if (length >= 2)
                                {
                                    rightBuilding = 2;
                                }
                            }

                            // Both sides are written back, including sides whose value was not
                            // changed.
                            Town.SetBuildings(leftBuilding, rightBuilding);

                            // Road-exclusive, or buildings
                            if (lastChosenSliceType == SliceType.Road_Emergency || lastChosenSliceType == SliceType.Road_Regular || lastChosenSliceType == SliceType.Road_Parked)
                            {
                                // After a road, street lights, poles and hydrant each come one
                                // time in three.
                                int random = Random.Range(0, 3);

                                if (random == 0)
                                {
                                    pendingSliceTypes.Add(SliceType.Town_StreetLights);
                                    lastChosenSliceType = SliceType.Town_StreetLights;
                                }
                                else if (random == 1)
                                {
                                    pendingSliceTypes.Add(SliceType.Town_Poles);
                                    lastChosenSliceType = SliceType.Town_Poles;
                                }
                                else
                                {
                                    pendingSliceTypes.Add(SliceType.Town_Hydrant);
                                    lastChosenSliceType = SliceType.Town_Hydrant;
                                }
                            }
                            else
                            {
                                // Otherwise the slice is cars and barrels, including when a
                                // standing building alone led into this branch.
                                pendingSliceTypes.Add(SliceType.Town_CarsAndBarrels);
                                lastChosenSliceType = SliceType.Town_CarsAndBarrels;
                            }

                            length--;
                            progress++;
                        }
                        else if (roll < 0.8f)
                        {
                            // Roads
                            int roadLength = Random.Range(2, 4);

                            for (int i = 0; i < roadLength; i++)
                            {
                                if (length <= 0)
                                {
                                    break;
                                }

                                int random = Random.Range(0, 4);

                                if (random == 0)
                                {
                                    pendingSliceTypes.Add(SliceType.Road_Parked);
                                }
                                else if (random == 1)
                                {
                                    pendingSliceTypes.Add(SliceType.Road_Emergency);
                                }
                                else
                                {
                                    pendingSliceTypes.Add(SliceType.Road_Regular);
                                }

                                length--;
                                progress++;
                            }

                            // Every road run is recorded as Road_Regular, whatever road types were
                            // queued. This is enough for the road checks above, which treat the
                            // three road types the same.
                            lastChosenSliceType = SliceType.Road_Regular;
                        }
                        else if (Random.Range(0, 2) == 0 && !hasFeatureSlice && length >= 4)
                        {
                            // gas station
                            Town.PickGasStationSide();

                            pendingSliceTypes.Add(SliceType.Town_Blank);
                            pendingSliceTypes.Add(SliceType.Town_Station_Blank);
                            pendingSliceTypes.Add(SliceType.Town_GasStation);
                            pendingSliceTypes.Add(SliceType.Town_Station_Blank);

                            lastChosenSliceType = SliceType.Town_Blank;
                            // Stays set for the rest of this zone, which blocks a second gas
                            // station here.
                            hasFeatureSlice = true;

                            // Only one gas station is allowed in each city zone. It takes 4 slices
                            // and needs at least 4 left.
                            length -= 4;
                            progress += 4;
                        }
                        else if (Random.Range(0, 4) == 0 && length >= 5)
                        {
                            // park
                            Park.SetObstacles();

                            pendingSliceTypes.Add(SliceType.Town_Park_Buffer);
                            pendingSliceTypes.Add(SliceType.Town_Park_Blank);
                            pendingSliceTypes.Add(SliceType.Town_Park_Swings);
                            pendingSliceTypes.Add(SliceType.Town_Park_Blank);
                            pendingSliceTypes.Add(SliceType.Town_Park_Buffer);

                            lastChosenSliceType = SliceType.Town_Park_Buffer;

                            length -= 5;
                            progress += 5;
                        }
                        else
                        {
                            // The fallback for high rolls when neither feature is placed; one
                            // slice for one step of length.
                            pendingSliceTypes.Add(SliceType.Town_CarsAndBarrels);
                            length--;
                            progress++;

                            lastChosenSliceType = SliceType.Town_CarsAndBarrels;
                        }
                    }

                    break;
                }
                case ZoneType.Beach:
                {
                    // Example: length 5 gives First (length 4), then Blank_Start (length 3), then
                    // Blank and Beach in one pass (length 1), then one more Beach (length 0): five
                    // slices in all.
                    if (progress == 0)
                    {
                        pendingSliceTypes.Add(SliceType.Beach_First);
                        length--;
                        progress++;

                        lastChosenSliceType = SliceType.Beach_First;
                    }
                    else if (progress == 1)
                    {
                        pendingSliceTypes.Add(SliceType.Beach_Blank_Start);
                        length--;
                        progress++;
                        lastChosenSliceType = SliceType.Beach_Blank_Start;
                    }
                    else
                    {
                        // The third slice queues both a blank and a beach slice, so that pass adds
                        // two slices and takes 2 off length.
                        if (progress == 2)
                        {
                            pendingSliceTypes.Add(SliceType.Beach_Blank);
                            length--;
                            progress++;
                            lastChosenSliceType = SliceType.Beach_Blank;
                        }

                        pendingSliceTypes.Add(SliceType.Beach);
                        lastChosenSliceType = SliceType.Beach;
                        length--;
                        progress++;
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Pending types are used first in the order they were queued, and ChooseNextSlices runs
        /// only when the queue is empty. Multi-slice features such as chasms, streams and parks are
        /// therefore built whole before the zone decides again. A zone can end with length zero or
        /// below and still hand out its queued slices.
        /// </summary>
        public Slice MakeNextSlice(int coverage)
        {
            if (length <= 0 && pendingSliceTypes.Count == 0)
            {
                return null;
            }

            if (pendingSliceTypes.Count == 0)
            {
                ChooseNextSlices();
            }

            // RemoveAt(0) shifts the rest of the list down, which keeps the next queued type at
            // the front.
            SliceType sliceType = pendingSliceTypes[0];
            pendingSliceTypes.RemoveAt(0);

            // Each slice is built from the traversability of the slice made just before it, in any
            // zone, because lastSlice is static. The very first slice gets an empty array.
            Slice slice = sliceTypeToSlice(coverage, sliceType, (lastSlice != null) ? lastSlice.Traversability() : new bool[]{});

            lastSlice = slice;

            // Slices made while the raise is still running start raised, so they match the ones
            // RaiseSlicesAfter already lifted.
            if (MapGenerator.raising)
            {
                slice.Raise();
            }

            return slice;
        }

        public Zone MakeNextZone(int coverage)
        {
            // Tutorial always leads to tropics. After that, the zone type just played gets weight
            // 0, so the same zone never comes twice in a row. Desert is never among the choices,
            // so its case is not reached from here.
            lastZoneType = zoneType;

            // Tutorial is always followed by tropics; no weighted draw is made.
            if (lastZoneType == ZoneType.Tutorial)
            {
                return Zone.TropicsZone();
            }

            // Example: leaving a forest zone gives weights 0, 1, 1 and 1, so only Lava, Tropics or
            // City can follow. Leaving a beach zone gives all four a weight of 1.
            switch(Probability.GetWeightedChoice<ZoneType>(new ZoneType[]{ZoneType.Forest, ZoneType.Lava, ZoneType.Tropics, ZoneType.City}, new int[]{(lastZoneType == ZoneType.Forest) ? 0 : 1, (lastZoneType == ZoneType.Lava) ? 0 : 1, (lastZoneType == ZoneType.Tropics) ? 0 : 1, (lastZoneType == ZoneType.City) ? 0 : 1}))
            {
                case ZoneType.Forest:
                {
                    return ForestZone();
                }
                case ZoneType.Desert:
                {
                    return DesertZone();
                }
                case ZoneType.Lava:
                {
                    return LavaZone();
                }
                case ZoneType.City:
                {
                    return CityZone();
                }
                default:
                {
                    // Tropics is the case that reaches here.
                    return TropicsZone();
                }
            }
        }

        /// <summary>
        /// Each slice type maps to one builder. A type without a case falls back to a desert blank.
        /// Roads choose their direction here with a 50/50 roll.
        /// </summary>
        private Slice sliceTypeToSlice(int coverage, SliceType sliceType, bool[] previousTraversability = null)
        {
            // previousTraversability goes to most builders. The tutorial path and kink builders,
            // and the emergency and regular roads, are built without it.
            switch (sliceType)
            {
                case SliceType.Tutorial_CenterPath:
                {
                    return TutorialJH.CreateCenterPath(coverage);
                }
                case SliceType.Tutorial_SecondPath:
                {
                    return TutorialJH.CreateSecondPath(coverage);
                }
                case SliceType.Tutorial_SecondPath_Exit:
                {
                    return TutorialJH.CreateSecondPathExit(coverage);
                }
                case SliceType.Tutorial_SecondPath_Blockage:
                {
                    return TutorialJH.CreateSecondPathBlockage(coverage);
                }
                case SliceType.Tutorial_SecondPath_Zombie:
                {
                    return TutorialJH.CreateSecondPathZombie(coverage);
                }
                case SliceType.Tutorial_FirstKink:
                {
                    return TutorialJH.CreateFirstKink(coverage);
                }
                case SliceType.Tutorial_FirstKink_Pre:
                {
                    return TutorialJH.CreateFirstKinkPre(coverage);
                }
                case SliceType.Tutorial_FirstKink_Post:
                {
                    return TutorialJH.CreateFirstKinkPost(coverage);
                }
                case SliceType.Tutorial_SecondKink:
                {
                    return TutorialJH.CreateSecondKink(coverage);
                }
                case SliceType.Tutorial_SecondKink_Pre:
                {
                    return TutorialJH.CreateSecondKinkPre(coverage);
                }
                case SliceType.Tutorial_SecondKink_Post:
                {
                    return TutorialJH.CreateSecondKinkPost(coverage);
                }
                case SliceType.Tutorial_FirstPath:
                {
                    return TutorialJH.CreateFirstPath(coverage);
                }
                case SliceType.Tutorial_FirstPath_Pistol:
                {
                    return TutorialJH.CreateFirstPathPistol(coverage);
                }
                case SliceType.Tutorial_Blank:
                {
                    // Of the tutorial builders, only blank, sparse and sparse-zombies slices
                    // receive the previous slice's traversability.
                    return TutorialJH.CreateBlank(coverage, previousTraversability);
                }
                case SliceType.Tutorial_Sparse:
                {
                    return TutorialJH.CreateSparse(coverage, previousTraversability);
                }
                case SliceType.Tutorial_Sparse_Zombies:
                {
                    return TutorialJH.CreateSparseZombies(coverage, previousTraversability);
                }
                case SliceType.Snow_Blank:
                {
                    return Snow.CreateBlank(coverage, previousTraversability);
                }
                case SliceType.Snow_Rocks:
                {
                    return Snow.CreateRocks(coverage, previousTraversability);
                }
                case SliceType.Snow_Chasm:
                {
                    return Snow.CreateChasm(coverage, previousTraversability);
                }
                case SliceType.Snow_Last:
                {
                    return Snow.CreateLast(coverage, previousTraversability);
                }
                case SliceType.Snow_First:
                {
                    return Snow.CreateFirst(coverage, previousTraversability);
                }
                case SliceType.Snow_Speeder:
                {
                    return SnowSpeederLane.Create(coverage, previousTraversability);
                }
                case SliceType.Snow_Speeder_Blank:
                {
                    // The blank that follows a speeder uses Snow's total-blank builder, not the
                    // normal Snow blank.
                    return Snow.CreateTotalBlank(coverage, previousTraversability);
                }
                case SliceType.Snow_TonTons:
                {
                    return TonTonLane.Create(coverage, previousTraversability);
                }

                case SliceType.Forest_Blank:
                {
                    return Forest.CreateBlank(coverage, previousTraversability);
                }
                case SliceType.Forest_Last:
                {
                    return Forest.CreateLast(coverage, previousTraversability);
                }
                case SliceType.Forest_First:
                {
                    return Forest.CreateFirst(coverage, previousTraversability);
                }
                case SliceType.Forest_SpeederBikeLane:
                {
                    return SpeederBikeLane.Create(coverage, previousTraversability);
                }
                // Forest and tropics streams use the Water builder with the same arguments; lava
                // flow uses it with an added trailing true.
                case SliceType.Forest_Stream:
                {
                    return Water.Create(coverage, false, previousTraversability);
                }
                case SliceType.Forest_Trees:
                {
                    return Forest.CreateTrees(coverage, previousTraversability);
                }

                case SliceType.Desert_Blank:
                {
                    return Desert.CreateBlank(coverage, previousTraversability);
                }
                case SliceType.Desert_AllBlank:
                {
                    // The all-blank desert type uses the same builder as the desert blank, with an
                    // extra true.
                    return Desert.CreateBlank(coverage, previousTraversability, true);
                }
                case SliceType.Desert_Rocks:
                {
                    return Desert.CreateRocks(coverage, previousTraversability);
                }
                case SliceType.Desert_Worm:
                {
                    return Desert.CreateWorm(coverage, previousTraversability);
                }
                case SliceType.Desert_Last:
                {
                    return Desert.CreateLast(coverage, previousTraversability);
                }
                case SliceType.Desert_First:
                {
                    return Desert.CreateFirst(coverage, previousTraversability);
                }
                case SliceType.Desert_Sarlacc:
                {
                    return Desert.CreateSarlacc(coverage, previousTraversability);
                }
                case SliceType.Desert_Sarlacc_NoNewSarlaccs:
                {
                    return Desert.CreateSarlacc(coverage, previousTraversability, false);
                }
                case SliceType.Desert_MammothLane:
                {
                    return MammothLane.Create(coverage, previousTraversability);
                }

                case SliceType.Lava_Blank:
                {
                    return Lava.CreateBlank(coverage, previousTraversability);
                }
                case SliceType.Lava_Last:
                {
                    return Lava.CreateLast(coverage, previousTraversability);
                }
                case SliceType.Lava_First:
                {
                    return Lava.CreateFirst(coverage, previousTraversability);
                }
                case SliceType.Lava_Walkways_Start:
                {
                    return Lava.StartWalkways(coverage, previousTraversability);
                }
                case SliceType.Lava_Walkways_End:
                {
                    return Lava.EndWalkways(coverage, previousTraversability);
                }
                case SliceType.Lava_Walkways:
                {
                    return LavaPlatforms.CreateWalkways(coverage, previousTraversability);
                }
                case SliceType.Lava_FlyingWalkways_Start:
                {
                    return Lava.StartWalkways(coverage, previousTraversability, true);
                }
                case SliceType.Lava_FlyingWalkways_End:
                {
                    return Lava.EndWalkways(coverage, previousTraversability, true);
                }
                case SliceType.Lava_FlyingWalkways:
                {
                    return LavaFlyingPlatforms.Create(coverage, false, previousTraversability);
                }
                case SliceType.Lava_Chasms:
                {
                    return Lava.CreateChasm(coverage, previousTraversability);
                }
                case SliceType.Lava_Flow:
                {
                    return Water.Create(coverage, false, previousTraversability, true);
                }

                case SliceType.Starship_Hallways:
                {
                    return Starship.CreateHallways(coverage, previousTraversability);
                }
                case SliceType.Starship_Entrance:
                {
                    return Starship.CreateEntrance(coverage, previousTraversability);
                }
                case SliceType.Starship_Exit:
                {
                    return Starship.CreateExit(coverage, previousTraversability);
                }
                case SliceType.Starship_Cargo:
                {
                    return Starship.CreateCargo(coverage, previousTraversability);
                }
                case SliceType.Starship_Cargo_NoBigCrates:
                {
                    return Starship.CreateCargo(coverage, previousTraversability, false);
                }
                case SliceType.Starship_Blank:
                {
                    return Starship.CreateBlank(coverage, previousTraversability);
                }
                case SliceType.Starship_Conveyor:
                {
                    return StarshipConveyor.Create(coverage, previousTraversability);
                }
                case SliceType.Starship_Shockers:
                {
                    return Starship.CreateShockers(coverage, previousTraversability);
                }
                case SliceType.Starship_ShockersStart:
                {
                    return Starship.CreateShockers(coverage, previousTraversability, true);
                }

                case SliceType.SpacePort_Blank:
                {
                    return SpacePort.CreateBlank(coverage, previousTraversability);
                }
                case SliceType.SpacePort_Penultimate:
                {
                    return SpacePort.CreatePenultimate(coverage, previousTraversability);
                }
                case SliceType.SpacePort_Ultimate:
                {
                    return SpacePort.CreateUltimate(coverage, previousTraversability);
                }
                case SliceType.SpacePort_First:
                {
                    return SpacePort.CreateFirst(coverage, previousTraversability);
                }


                case SliceType.Tropics_Blank:
                {
                    return Jungle.CreateBlank(coverage, previousTraversability);
                }
                case SliceType.Tropics_Start:
                {
                    // The bool matches the rain choice made for the start slice, which also set
                    // Jungle.rainy_preCreate.
                    return Jungle.CreateStart(coverage, previousTraversability, false);
                }
                case SliceType.Tropics_Start_Rain:
                {
                    return Jungle.CreateStart(coverage, previousTraversability, true);
                }
                case SliceType.Tropics_End:
                {
                    return Jungle.CreateEnd(coverage, previousTraversability);
                }
                case SliceType.Tropics_Plants:
                {
                    return Jungle.CreatePlants(coverage, previousTraversability);
                }
                case SliceType.Tropics_Stream:
                {
                    return Water.Create(coverage, false, previousTraversability);
                }
                case SliceType.Tropics_Herd:
                {
                    return Herd.CreateJungle(coverage, previousTraversability);
                }
                case SliceType.Tropics_Herd_Blank:
                {
                    return Herd.CreateJungle(coverage, previousTraversability, false);
                }
                case SliceType.Tropics_SinkySand:
                {
                    return SinkySand.Create(coverage, previousTraversability);
                }


                case SliceType.Town_Entrance:
                {
                    return Town.CreateEntrance(coverage, previousTraversability);
                }
                case SliceType.Town_Exit:
                {
                    return Town.CreateExit(coverage, previousTraversability);
                }
                case SliceType.Town_CarsAndBarrels:
                {
                    return Town.CreateCarsAndBarrels(coverage, previousTraversability);
                }
                case SliceType.Town_StreetLights:
                {
                    return Town.CreateStreetLights(coverage, previousTraversability);
                }
                case SliceType.Town_Hydrant:
                {
                    return Town.CreateHydrant(coverage, previousTraversability);
                }
                case SliceType.Town_Park_Swings:
                {
                    return Park.CreateSwings(coverage, previousTraversability);
                }
                case SliceType.Town_Park_Blank:
                {
                    return Park.CreateBlank(coverage, previousTraversability);
                }
                case SliceType.Town_Park_Buffer:
                {
                    return Park.CreateBuffer(coverage, previousTraversability);
                }
                case SliceType.Town_Blank:
                {
                    // Town blanks and station blanks share one builder and differ only in the bool
                    // passed.
                    return Town.CreateBlank(coverage, false, previousTraversability);
                }
                case SliceType.Town_Station_Blank:
                {
                    return Town.CreateBlank(coverage, true, previousTraversability);
                }
                case SliceType.Town_GasStation:
                {
                    return Town.CreateGasStation(coverage, previousTraversability);
                }
                case SliceType.Town_Poles:
                {
                    return Poles.CreateTown(coverage, previousTraversability);
                }
                // Each road slice draws its own direction 50/50, so the slices of one run can
                // point different ways.
                case SliceType.Road_Emergency:
                {
                    return TownRoad.CreateEmergency(coverage, (Random.Range(0,2) == 0) ? RoadDirection.Left : RoadDirection.Right);
                }
                case SliceType.Road_Parked:
                {
                    return TownRoad.CreateParked(coverage, (Random.Range(0,2) == 0) ? RoadDirection.Left : RoadDirection.Right, previousTraversability);
                }
                case SliceType.Road_Regular:
                {
                    return TownRoad.CreateRegular(coverage, (Random.Range(0,2) == 0) ? RoadDirection.Left : RoadDirection.Right);
                }
                
                case SliceType.Forest_Chasm_Start:
                {
                    // Start and end pieces come from Forest, and the run between them comes from
                    // ForestPlatforms. Chasm_Last uses the same platform builder with two extra
                    // flags.
                    return Forest.CreateChasmStart(coverage, previousTraversability);
                }
                case SliceType.Forest_Chasm:
                {
                    return ForestPlatforms.CreateWalkways(coverage, previousTraversability);
                }
                case SliceType.Forest_Chasm_Last:
                {
                    return ForestPlatforms.CreateWalkways(coverage, previousTraversability, false, true);
                }
                case SliceType.Forest_Chasm_End:
                {
                    return Forest.CreateChasmEnd(coverage, previousTraversability);
                }
                // Herd and herd-blank slices share one builder; the blank passes false.
                case SliceType.Forest_Herd:
                {
                    return Herd.CreateForest(coverage, previousTraversability);
                }
                case SliceType.Forest_Herd_Blank:
                {
                    return Herd.CreateForest(coverage, previousTraversability, false);
                }

                // The tutorial opening reaches these same beach builders, with Beach.tutorial set
                // to true by StartZone.
                case SliceType.Beach_First:
                {
                    return Beach.CreateFirst(coverage, previousTraversability);
                }
                case SliceType.Beach:
                {
                    return Beach.Create(coverage, previousTraversability);
                }
                case SliceType.Beach_Blank:
                {
                    return Beach.CreateBlank(coverage, previousTraversability, false);
                }
                case SliceType.Beach_Blank_Start:
                {
                    return Beach.CreateBlank(coverage, previousTraversability, true);
                }

                default:
                {
                    return Desert.CreateBlank(coverage, previousTraversability);
                }
            }
        }
    }
}
