/// <summary>The lobby's pop-up menus.</summary>
public class LobbyPopup
{
    public enum Type
    {
        TokenStore
    }
}
