namespace Telbeno.Zalsatia.Server
{
    using System;

    /// <summary>
    /// Keeps the pins and notes of the panes in sync.
    /// </summary>
    public interface IPaneManager
    {
        /// <summary>
        /// Callers through this interface get false when they leave out the flag.
        /// </summary>
        void NotifyPinSync(Guid docId, bool synchRibbonPinCount = false);

        void NotifyNoteSync(Guid docId, string noteId, string notePreview);

        void NotifyRBLoadComplete();
    }
}
