/// <summary>
/// A shop view that adds nothing to ModalBackEvent's behaviour.
/// </summary>
public class ShopView : ModalBackEvent
{
}
