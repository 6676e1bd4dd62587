/// <summary>An entry of the craft recipe list: the part that can be crafted.</summary>
public class CraftRecipe
{
    public int DataId { get; set; }
}
