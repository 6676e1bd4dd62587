namespace Mech.Data
{
    /// <summary>Settings of one skill of a vehicle; SkillScriptName names the DraraVan skill class that runs it.</summary>
    public class SkillDataSettings
    {
        public string SkillScriptName;
    }
}
