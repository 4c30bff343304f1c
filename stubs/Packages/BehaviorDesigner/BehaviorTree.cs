// Stand-in for Opsive Behavior Designer's BehaviorTree component: SimplePatient finds it by the name "BehaviorTree" and only enables or disables it; no tree runs.
namespace BehaviorDesigner.Runtime
{
    public class BehaviorTree : UnityEngine.MonoBehaviour
    {
    }
}
