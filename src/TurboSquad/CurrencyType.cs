namespace TurboSquad
{
    /// <summary>The currencies, by their ids in rewards and costs.</summary>
    public enum CurrencyType
    {
        Metal = 1,
        Gems = 2,
        Token = 3
    }
}
