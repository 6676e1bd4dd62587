/// <summary>
/// A modal with no members beyond those of ModalBackEvent.
/// </summary>
public class ChestModal : ModalBackEvent
{
}
