// Stand-in for Silantro Flight Simulator Toolkit (aircraft package, global namespace): the engine, gear and aerofoil members the scripts set and read; nothing flies.
using UnityEngine;

public class SilantroTurboFan : MonoBehaviour
{
    public AudioSource EngineRun;
    public bool start;
    public bool stop;

    public void Throttle(float value, bool flag) { }
}

public class SilantroGearSystem : MonoBehaviour
{
    public float steerAngle;
    public float speed;
    public bool sleep;
    public bool open;
}

public class SilantroAerofoil : MonoBehaviour
{
    public enum SurfaceType { Aileron, Elevator, Rudder }

    public SurfaceType surfaceType;
    public bool activeControlSurface;
    public float input;
}

public class SilantroData : MonoBehaviour
{
}

public class SilantroInstrumentation : MonoBehaviour
{
}

public class SilantroController : MonoBehaviour
{
}
