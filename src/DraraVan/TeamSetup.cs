/*
 * Holds a team number and the index of its spawn point.
 */
namespace DraraVan
{
    public class TeamSetup
    {
        public int Team;
        public int SpawnPointIndex;
    }
}
