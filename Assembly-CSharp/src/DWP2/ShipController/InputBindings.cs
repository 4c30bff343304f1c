/*
 * Holds the Unity input-axis and button names for ship controls, and Initialize prefixes the
 * throttle and rudder names with "J" plus the 1-based position of a matching joystick. Reads go
 * through GetAxis and GetButtonDown, which swallow Unity exceptions. Initialize should run only
 * once, since each call adds another prefix.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DWP2.ShipController
{
    public class InputBindings
    {
        public string JoystickThrottle = "Saitek Pro Flight Quadrant";
        public string JoystickWheel = "G920 Driving Force Racing Wheel for Xbox One";


        public string BowThruster = "BowThruster";
        public string SternThruster = "SternThruster";


        public string Rudder = "Wheel";
        public string LeftThrottle = "LeftThrottle";
        public string RightThrottle = "RightThrottle";
        public string Throttle = "Throttle";

        public string EngineStartStop = "EngineStartStop";

        public string AnchorDropWeigh = "AnchorDropWeigh";
        

        public bool ThrottleConnected;
        public bool WheelConnected;
        
        
        // Initialize our keybindings so that we're always using the correct (device-specific) input naming scheme
        public void Initialize()
        {
            string[] list = Input.GetJoystickNames();
            // Unity's joystick list is 0-based but counting starts at 1; e.g. the wheel as second
            // entry turns Rudder "Wheel" into "J2Wheel".
            int i = 1;
            foreach (var listItem in list)
            {
                // Only an exact full-name match counts; any other device just advances the index.
                if (listItem == JoystickThrottle)
                {
                    LeftThrottle = "J" + i + LeftThrottle;
                    Throttle = "J" + i + Throttle;
                    RightThrottle = "J" + i + RightThrottle;

                    ThrottleConnected = true;
                }
                else if (listItem == JoystickWheel)
                {
                    Rudder = "J" + i + Rudder;

                    WheelConnected = true;
                }

                i++;
            }
        }

        public float GetAxis(string name)
        {
            try
            {
                return Input.GetAxis(name);
            }
            catch
            {
                // Unity throws for an axis name not set up in the Input Manager, so such names
                // read as zero.
                return 0f;
            }
        }

        public bool GetButtonDown(string name)
        {
            try
            {
                return Input.GetButtonDown(name);
            }
            catch
            {
                // An unknown button name reads as not pressed instead of throwing.
                return false;
            }
        }
    }
}
