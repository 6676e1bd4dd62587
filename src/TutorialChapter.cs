/// <summary>The tutorial chapters; a chapter's name is its id in the player's tutorial data.</summary>
public enum TutorialChapter
{
    Craft,
    SetupVehicle,
    TokenChest
}
