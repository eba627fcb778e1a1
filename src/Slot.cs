/// <summary>
/// Adds no members to UnityCanvas.Slot, so it takes that base class's behaviour unchanged.
/// </summary>
public class Slot : UnityCanvas.Slot
{
}
