using System;

namespace SolvoMex.Base
{
    /// <summary>
    /// A failed native call: its status, the domain the status belongs to, and its description.
    /// </summary>
    public class DomainException : Exception
    {
        public readonly int Status;
        public readonly int Domain;
        public readonly string Description;

        public DomainException(int status, int domain, string description) : base(description)
        {
            Status = status;
            Domain = domain;
            Description = description;
        }
    }
}
