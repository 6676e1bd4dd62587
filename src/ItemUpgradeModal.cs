/// <summary>
/// An item-upgrade modal that adds nothing to ModalBackEvent's behaviour.
/// </summary>
public class ItemUpgradeModal : ModalBackEvent
{
}
