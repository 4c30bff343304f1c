// Stand-in for the SmartFoxServer 2X client API (Sfs2X): connection settings. Only Host, Port and
// Zone are used; the HTTP/BlueBox settings are kept because the scripts set them.
namespace Sfs2X.Util
{
    public class ConfigData
    {
        public string Host { get; set; } = "127.0.0.1";
        public int Port { get; set; } = 9933;
        public int HttpPort { get; set; }
        public int HttpsPort { get; set; }
        public string Zone { get; set; }
        public bool Debug { get; set; }
        public bool UseBlueBox { get; set; }
        public int BlueBoxPollingRate { get; set; }
    }
}
