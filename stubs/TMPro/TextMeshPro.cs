// Stand-in for TextMesh Pro: the game only imports its namespace, so one placeholder type.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
    }
}
