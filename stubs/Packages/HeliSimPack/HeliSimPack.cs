// Stand-in for HeliSimPack (helicopter simulation package): EngineController and the MFD readout behaviours the scripts read; nothing is simulated.
using UnityEngine;

namespace HeliSimPack.HelicopterSimulation
{
    public class EngineController : MonoBehaviour
    {
        public void startEngine() { }
        public void stopEngine() { }
        public float getEngineSpeed() => 0f;
    }
}

namespace HeliSimPack.MFD
{
    public class SpeedDialBehavior : MonoBehaviour { public float Ias; }
    public class RollBehavior : MonoBehaviour { public float roll; }
    public class PitchBehavior : MonoBehaviour { public float pitch; }
    public class AltitudeDialBehavior : MonoBehaviour { public float Alt; }
    public class VertSpeedBehavior : MonoBehaviour { public float readoutSpeed; }
    public class MfdRendererController : MonoBehaviour { public bool Active; }
}
