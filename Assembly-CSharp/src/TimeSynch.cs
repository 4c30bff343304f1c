using UnityEngine;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

/// <summary>
/// Estimates server time from one ping: the server's reported time plus half the measured round
/// trip. All values are static and shared by every instance.
/// </summary>
public class TimeSynch : MonoBehaviour { 
  public static float ClientTime;
  public static float ResponseTime;
  public static float ServerTripTime;
  public static float ServerTime;
  public static float SynchedTime;

  public void Initialize() {
    GetNewResponseTime();

  }



  void Update() {
  }

  public void GetNewResponseTime() {
    // marks client t0
    ClientTime = Time.time;
    // create sfs object to pass to server
    SFSObject sfsObject = new SFSObject();
    sfsObject.PutUtfString("command","PingServer"); 
    sfsObject.PutUtfString("query","None");
    // The response tag names the client handler that should receive the reply; its format is read
    // by the server side and is kept as it stands.
    sfsObject.PutUtfString("response","4 OnGetNewResponseTime");
    // send extension request to the server.
    Global.SendExtensionRequest(SFSCommand.QUERY, sfsObject);
  }
  
  public void OnGetNewResponseTime(BaseEvent e) {
    Global.SFS.ProcessEvents();
    // Receive cmd & params values
    string cmd = (string)e.Params["cmd"];
    SFSObject objIn = (SFSObject)e.Params["params"];
    if (cmd == SFSCommand.QUERY) {
      ServerTime = objIn.GetFloat("servertime");
    }
    
    // mark response time R1
    ResponseTime = Time.time;
    
    //find RTT        
    ServerTripTime = ResponseTime - ClientTime;


    // Example: sent at 10.0s, reply at 10.4s, servertime 500 gives a trip of 0.4 and synched time
    // 500.2. If cmd is not QUERY, the previous ServerTime is reused.
    FindSynchedTime();
   
    
  }

  public void FindSynchedTime() {
    SynchedTime = ServerTime + (ServerTripTime/2);
  }


} // end of TimeSynch class
