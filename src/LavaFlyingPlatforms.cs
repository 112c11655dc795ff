/*
 * Builds moving-platform lava slices. Direction and speed depend on static memory of earlier
 * slices, so the platforms do not keep the same direction too long or repeat a near-identical
 * speed. After choosing a direction, it shifts reachability one column toward the platform motion.
 * The MakeNewFloater override supplies each platform from Log.CreatePlatform.
 */
using UnityEngine;

public class LavaFlyingPlatforms : Liquid
{
    private static float lastSpeed = 0;
    private const float minSpeedDiff = 0.45f;
    private static bool lastDir = false;
    private const float minSpeed = 1f;
    private const float maxSpeed = 2f;
    private const int maxSameDir = 2;

    public static int numSameDir = 0;

    public static Slice Create(int index, bool direction, bool[] previousTraversability)
    {
        GameObject go = PrefabFactory.Instance.CreateSlice("lavaFlyingPlatforms");
        LavaFlyingPlatforms slice = go.GetComponent<LavaFlyingPlatforms>();
        slice.CopyTraversability(previousTraversability);
        slice.index = index;
        
        // The float Random.Range includes both ends, so the speed lies in [1, 2].
        slice.speed = UnityEngine.Random.Range(minSpeed, maxSpeed);

        slice.direction = lastDir;

        // Finds the leftmost and rightmost traversable columns. With none, left stays at Length-1
        // and right stays at 0, so the first rule below picks false.
        int leftTraversableIndex = slice.traversability.Length - 1;
        int rightTraversableIndex = 0;
        for(int i = 0; i < slice.traversability.Length; i++)
        {
            if(slice.traversability[i])
            {
                leftTraversableIndex = Mathf.Min(leftTraversableIndex, i);
                rightTraversableIndex = Mathf.Max(rightTraversableIndex, i);
            }
        }

        // If everything reachable lies in the right half, direction is false. With 10 columns and
        // leftmost column 6 (at least 5), direction is false.
        if(leftTraversableIndex >= slice.traversability.Length / 2)
        {
            slice.direction = false;
        }

        // Otherwise, when everything reachable is in the left half, direction is forced true.
        else if(rightTraversableIndex < slice.traversability.Length / 2)
        {
            slice.direction = true;
        }
        else if(numSameDir >= maxSameDir)
        {
            slice.direction = !lastDir;
            numSameDir = 0;
        }
        else
        {
            slice.direction = UnityEngine.Random.Range(0, 2) == 0;
        }

        // Keeping the same direction requires the speeds to differ by at least 0.45. The speed is
        // raised when that stays below the maximum, otherwise lowered when that stays at or above
        // the minimum. For example, with lastSpeed 1.3 and speed 1.5 the difference is 0.2, so the
        // speed becomes 1.75.
        if(slice.direction == lastDir)
        {
            float speedDiff = Mathf.Abs(slice.speed - lastSpeed);
            
            if(speedDiff < minSpeedDiff)
            {
                if(lastSpeed + minSpeedDiff < maxSpeed)
                {
                    slice.speed = lastSpeed + minSpeedDiff;
                }
                else if (lastSpeed - minSpeedDiff >= minSpeed)
                {
                    slice.speed = lastSpeed - minSpeedDiff;
                }
            }
        }

        slice.transform.position += Vector3.forward * index;

        // For direction true, the first traversable column is cleared and every column after it
        // becomes traversable. For example, [F,T,F,T,F] becomes [F,F,T,T,T]. The else branch does
        // the same from the right end.
        if(slice.direction)
        {
            bool isForwardStart = false;
            for(int i = 0; i < slice.traversability.Length; i++)
            {
                if(slice.traversability[i] && !isForwardStart)
                {
                    isForwardStart = true;
                    slice.traversability[i] = false;
                }
                else if(isForwardStart)
                {
                    slice.traversability[i] = true;
                }
            }
        }
        else
        {
            bool isBackwardStart = false;
            for (int i = slice.traversability.Length - 1; i >= 0; i--)
            {
                if (slice.traversability[i] && !isBackwardStart)
                {
                    isBackwardStart = true;
                    slice.traversability[i] = false;
                }
                else if (isBackwardStart)
                {
                    slice.traversability[i] = true;
                }
            }
        }
        // These statics carry the choice into the next slice.
        lastSpeed = slice.speed;
        if(lastDir == slice.direction)
        {
            numSameDir++;
        }
        lastDir = slice.direction;
        return slice;
    }

    protected override Floater MakeNewFloater(float speed, int length, Floater lastFloater)
    {
        return Log.CreatePlatform(this, speed, lastFloater);
    }
}
