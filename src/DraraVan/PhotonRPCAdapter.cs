namespace DraraVan
{
    /// <summary>On the mech root: the receiver of the RPCs sent to the mech (Fire, CastSkill, ApplyStatus; issues 9 and 10).</summary>
    public class PhotonRPCAdapter : Photon.MonoBehaviour
    {
    }
}
