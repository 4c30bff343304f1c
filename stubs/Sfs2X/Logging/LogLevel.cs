// Stand-in for the SmartFoxServer 2X client API (Sfs2X): log levels of the client's debug output
// (namespace Sfs2X.Logging, which scripts import).
namespace Sfs2X.Logging
{
    public enum LogLevel
    {
        DEBUG = 100, WARN = 300
    }
}
