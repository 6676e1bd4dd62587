using TurboSquad;
using uGUIPanelManager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The settings modal: music and sound on or off and the language, kept in the player's preferences by
/// TurboSquadSettings. Music also switches the hangar music.
/// </summary>
public class SettingsView : ModalBackEvent
{
    [SerializeField] private Toggle musicToggle;
    [SerializeField] private Toggle soundToggle;
    [SerializeField] private Dropdown languageDropdown;

    /// <summary>The controls take the kept settings before their listeners are added, when the modal first shows.</summary>
    void Awake()
    {
        TurboSquadSettings settings = GameMain.Instance.TurboSquadSettings;
        musicToggle.isOn = settings.MusicVolume > 0;
        soundToggle.isOn = settings.SoundVolume > 0;
        languageDropdown.value = languageDropdown.options.FindIndex(x => x.text == settings.Language);

        musicToggle.onValueChanged.AddListener(EnableMusic);
        soundToggle.onValueChanged.AddListener(settings.UpdateEnableSound);
        languageDropdown.onValueChanged.AddListener(index => settings.UpdateLanguage(languageDropdown.options[index].text));
    }

    public void ShowSettings()
    {
        uGUIManager.instance.SetPanelStateInst(gameObject.name, PanelState.Show, true);
    }

    void EnableMusic(bool enable)
    {
        GameMain.Instance.TurboSquadSettings.UpdateEnableMusic(enable);
        UIController.Instance.AudioControl.EnableHangarBGM(enable);
    }
}
