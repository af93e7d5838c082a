namespace Telbeno.Zalsatia.Common
{
    using System;

    /// <summary>
    /// The active document of an add-in.
    /// </summary>
    public class Document
    {
        /// <summary>
        /// A new Document holds Guid.Empty here until the setter runs.
        /// </summary>
        public Guid DocumentId { get; set; }
    }
}
