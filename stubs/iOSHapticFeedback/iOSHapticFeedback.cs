// Stand-in for the iOS Haptic Feedback plugin: Trigger does nothing.
public class iOSHapticFeedback
{
	public enum iOSFeedbackType { SelectionChange, ImpactLight, ImpactMedium, ImpactHeavy }

	public static readonly iOSHapticFeedback Instance = new iOSHapticFeedback();

	public void Trigger(iOSFeedbackType type) { }
}
