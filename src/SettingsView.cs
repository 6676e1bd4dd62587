public class SettingsView : ModalBackEvent
{
}
