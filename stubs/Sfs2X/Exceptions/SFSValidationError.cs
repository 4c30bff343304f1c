// Stand-in for the SmartFoxServer 2X client API (Sfs2X): a request that fails its checks before sending.
using System;

namespace Sfs2X.Exceptions
{
    public class SFSValidationError : Exception
    {
        public SFSValidationError(string message) : base(message)
        {
        }
    }
}
