// Stand-in for NWH Dynamic Water Physics 2 (ship package): AdvancedShipController with the engine and rudder members the scripts use, and the demo GUIHandler; nothing floats or moves.
using System.Collections.Generic;
using UnityEngine;

namespace DWP2.ShipController
{
    public class AdvancedShipController : MonoBehaviour
    {
        public List<Engine> engines = new List<Engine>();
        public List<Rudder> rudders = new List<Rudder>();
        public bool isActive = true;

        public void SetAllRuddersAngle(float angle)
        {
            foreach (Rudder rudder in rudders) rudder.Angle = angle;
        }

        public void Activate() => isActive = true;
        public void Deactivate() => isActive = false;
    }

    [System.Serializable]
    public class Engine
    {
        public AudioSource runningSource;
        public float RPM;
    }

    [System.Serializable]
    public class Rudder
    {
        public float Angle;
    }
}

namespace DWP2.DemoContent
{
    public class GUIHandler : MonoBehaviour
    {
        public Rigidbody ship;

        public void SetShip(Rigidbody rb) => ship = rb;
        public void Reset() { }
    }
}
