/// <summary>
/// Callback given a Floater; Liquid sets one to drop it from its list.
/// </summary>
public delegate void FloaterDestroyDelegate(Floater floater);
