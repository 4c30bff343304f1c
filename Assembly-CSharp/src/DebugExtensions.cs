/*
 * Builds timestamped diagnostic reports and sends them to the Unity console. BaseError formats a
 * header, the message held in ErrorString and a stack trace. Each subclass keeps references
 * captured by its caller, and its ToString override rebuilds ErrorString from whichever of them
 * are null before handing off to the base format. LogThisNow calls the virtual ToString, so these
 * checks run at the moment of logging. PlayerUpdateError reports a step counter instead of null
 * checks.
 */
using System;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;

public static class DebugExtensions
{
    #region Logging Classes
    public class BaseError
    {
        protected System.Exception exception;
        /// <summary>
        /// Starts empty, and each subclass resets it on every ToString, so repeated calls do not
        /// pile up text.
        /// </summary>
        protected string ErrorString = "";
        public BaseError() : base()
        {

        }
        public BaseError(string _err) : this()
        {
            ErrorString = _err;
        }
        public BaseError(string _err, System.Exception _exception) : this(_err)
        {
            exception = _exception;
        }

        /// <summary>
        /// Without an exception, the trace is taken where the string is built, so it shows the
        /// logging call path rather than where this object was created.
        /// </summary>
        private string Stacktrace => exception == null ? StackTraceUtility.ExtractStackTrace() : StackTraceUtility.ExtractStringFromException(exception);

        public override string ToString()
        {
            // The header is the local long time, then the remainder of DateTimeExtensions.now
            // modulo 1000 labelled ms, left-padded with underscores to at least 45 characters;
            // longer headers are not cut. The message follows, then three line breaks and the
            // trace.
            return (DateTimeExtensions.GetLocalTime().ToLongTimeString() + ".|" + (DateTimeExtensions.now % 1000L).ToString("0") + " ms| Detailed Log ").PadLeft(45, '_') + ErrorString + "\n\n\n" + Stacktrace + "\n\n";
        }

        public void LogThisNow(LogType logType = LogType.Error)
        {
            // Prefixes the level name right-aligned in 10 characters, so Warning becomes three
            // spaces followed by Warning.
            var st = logType.ToString().PadLeft(10) + ToString();
            switch(logType)
            {
                case LogType.Error:
                    Debug.LogError(st);
                    break;
                case LogType.Warning:
                    Debug.LogWarning(st);
                    break;
                case LogType.Log:
                    Debug.Log(st);
                    break;
                // The Exception level logs only the stored exception, without the formatted text,
                // and logs nothing when there is none; levels not listed, such as Assert, are
                // dropped.
                case LogType.Exception:
                    if(exception != null)
                        Debug.LogException(exception);
                    break;
            }
        }
    }
    public class DisablePatientError : BaseError
    {
        private LerpHandler lerpScript;
        private UnityEngine.AI.NavMeshAgent navMeshAgent;
        private FollowScript followScript;
        private MedMath medMath;
        private Animator anim2;
        private SimpleTourni tourniquets;
        private UnityEngine.AI.NavMeshObstacle navMeshObstacle;
        private GameObject gameObject;

        /// <summary>
        /// Only stores the references; the null checks wait until ToString.
        /// </summary>
        public DisablePatientError(LerpHandler lerpScript, UnityEngine.AI.NavMeshAgent navMeshAgent, FollowScript followScript, MedMath medMath, Animator anim2, SimpleTourni tourniquets, UnityEngine.AI.NavMeshObstacle navMeshObstacle, GameObject gameObject)
        {
            this.lerpScript = lerpScript;
            this.navMeshAgent = navMeshAgent;
            this.followScript = followScript;
            this.medMath = medMath;
            this.anim2 = anim2;
            this.tourniquets = tourniquets;
            this.navMeshObstacle = navMeshObstacle;
            this.gameObject = gameObject;
        }
        public override string ToString()
        {
            ErrorString = "";
            if (lerpScript == null) ErrorString += "lerpScript is Null\n";
            if (navMeshAgent == null) ErrorString += "navMeshAgent is Null\n";
            if (followScript == null) ErrorString += "followScript is Null\n";
            if (medMath == null) ErrorString += "medMath is Null\n";
            if (anim2 == null) ErrorString += "anim2 is Null\n";
            if (tourniquets == null) ErrorString += "tourniquets is Null\n";
            if (navMeshObstacle == null) ErrorString += "navMeshObstacle is Null\n";
            // The component lookups run only on a live gameObject; for Unity objects, == null is
            // also true once the object is destroyed.
            if (gameObject == null) ErrorString += "gameObject is Null\n";
            else
            {
                // Looks up BehaviorTree by its type name as a string rather than by type.
                if (gameObject.GetComponent("BehaviorTree") == null) ErrorString += "gameObject.GetComponent(\"BehaviorTree\") is Null\n";
                if (gameObject.GetComponent<MLSpace.RagdollManagerHum>() == null) ErrorString += "gameObject.GetComponent<RagdollManagerHum>() is Null\n";
                if (gameObject.GetComponent<RagdollDisabler>() == null) ErrorString += "gameObject.GetComponent<RagdollDisabler>() is Null\n";
                if (gameObject.GetComponent<InjuryMarkerHandler>() == null) ErrorString += "gameObject.GetComponent<InjuryMarkerHandler>() is Null\n";
                if (gameObject.GetComponent<InteractableObject>() == null) ErrorString += "gameObject.GetComponent<InteractableObject>() is Null\n";
            }
            // An empty list means every reference and component was found.
            if (ErrorString == "") ErrorString = "No problems here";
            return base.ToString();
        }
    }
    public class SceneLoaderScreenError : BaseError
    {
        /// <summary>
        /// i selects the stored entry named Asset_ followed by i, for example Asset_3 when i is 3.
        /// </summary>
        private int i;

        public SceneLoaderScreenError(int _i)
        {
            i = _i;
        }

        public override string ToString()
        {
            ErrorString = "";
            // The null-conditional keeps a missing PlacedAssets from throwing; Asset is then null
            // as well, so both messages appear, joined with no separator.
            var Asset = (SFSObject)Global.PlacedAssets?.GetSFSObject("Asset_" + i);
            if (Global.PlacedAssets == null)
                ErrorString += "Global.PlacedAssets is Null";
            if (Asset == null)
                ErrorString += "Asset[\"Asset_" + i + "\"] is Null";
            else
            {
                var name = Asset.GetUtfString("name");
                if (name == null)
                {
                    ErrorString += "Name is null";
                    name = "null";
                }
                var assetIndex = Asset.GetInt("assetIndex");
                var pos = new Vector3(Asset.GetFloat("px"), Asset.GetFloat("py"), Asset.GetFloat("pz"));
                var rot = Quaternion.Euler(Asset.GetFloat("rx"), Asset.GetFloat("ry"), Asset.GetFloat("rz"));
                // For IED entries only the presence of IEDObject is reported, followed by the arm
                // attempt note; other entries get the full placement values and a dump of the
                // asset.
                if (Asset.GetBool("isIED"))
                {
                    var IED_Object = (SFSObject)Asset.GetSFSObject("IEDObject");
                    if (IED_Object == null)
                        ErrorString += "IEDObject is Null";
                    else
                    {
                        var JSON_SCBA = IED_Object.GetInt("IEDID");
                    }
                    ErrorString += "Trying to ArmIED";

                }
                else
                    ErrorString += string.Format("Trying to PlaceAssetOnLoad |name: {0}| |assetIndex: {1}|, |pos: {2}|, |rot: {3}|, |Asset {4}|", name ?? "*null", assetIndex, pos, rot, Asset?.ToString() ?? "*null");
            }
            if (ErrorString == "")
                ErrorString = "No problems here";
            return base.ToString();
        }
    }
    public class PlayerUpdateError : BaseError
    {
        Player P;
        /// <summary>
        /// Set, reset to 0 or incremented through the methods below; the report shows its current
        /// value, for example Made it to Index 4.
        /// </summary>
        long ErrorTrackingIndex;
        public PlayerUpdateError(Player p, long _ErrorTrackingIndex)
        {
            P = p;
            ErrorTrackingIndex = _ErrorTrackingIndex;
        }

        public void SetErrorTrackingIndex(long Index)
        {
            ErrorTrackingIndex = Index;
        }
        public void ResetErrorTrackingIndex()
        {
            SetErrorTrackingIndex(0);
        }
        public void IncrementErrorTrackingIndex()
        {
            ErrorTrackingIndex++;
        }

        public override string ToString()
        {
            ErrorString = "";

            ErrorString += "Made it to Index " + ErrorTrackingIndex.ToString();

            return base.ToString();
        }
    }
    public class CheckCloseError : BaseError
    {
        private PlayerBase player;
        private UIPanelManager activePatientPanel;

        /// <summary>
        /// These properties read the globals each time they are used, so the report reflects the
        /// state at logging time, not at construction.
        /// </summary>
        MyPlayer main => MyPlayer.main;
        MyPlayer globalMyplayer => Global.MyPlayer;
        /// <summary>
        /// Null whenever MyPlayer.main is null, so both lines then appear.
        /// </summary>
        SFSMyPlayer sfsMyPlayer => MyPlayer.main?.sfsMyPlayer;

        public CheckCloseError(PlayerBase player, UIPanelManager activePatientPanel)
        {
            this.player = player;
            this.activePatientPanel = activePatientPanel;
        }

        public override string ToString()
        {
            ErrorString = "";
            if (player == null)
                ErrorString += "player is Null\n";
            if (activePatientPanel == null)
                ErrorString += "activePatientPanel is Null\n";
            if (main == null)
                ErrorString += "main is Null\n";
            if (sfsMyPlayer == null)
                ErrorString += "sfsMyPlayer is Null\n";
            if (globalMyplayer == null)
                ErrorString += "Global.MyPlayer is Null\n";

            if (ErrorString == "")
                ErrorString = "No problems here";
            return base.ToString();
        }
    }
    #endregion

    /// <summary>
    /// The values are distinct powers of two, so they can be combined with bitwise OR into a mask.
    /// </summary>
    public enum LOGTYPE { Log = 1, WARNING = 2, ERROR = 4 };
}
