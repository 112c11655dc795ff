/// <summary>
/// NumTypes, last with value 4, counts the hint types; TutorialController sizes hideTimes with it.
/// </summary>
public enum TutorialTriggerType {
	Hop, TurnLeft, TurnRight, Clear, NumTypes
}
