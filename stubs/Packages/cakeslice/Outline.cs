// Stand-in for cakeslice.Outline (Outline Effect package): a behaviour the scripts add and enable; nothing is drawn.
namespace cakeslice
{
    public class Outline : UnityEngine.MonoBehaviour
    {
    }
}
