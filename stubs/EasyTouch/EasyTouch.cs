// Stand-in for the EasyTouch plugin: only the Gesture type and its swipe direction.
public class EasyTouch
{
	public enum SwipeDirection { Left, Right, Up, Down, UpLeft, UpRight, DownLeft, DownRight }
}

public class Gesture
{
	public EasyTouch.SwipeDirection swipe;
}
