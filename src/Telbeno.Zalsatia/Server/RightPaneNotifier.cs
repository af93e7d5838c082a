namespace Telbeno.Zalsatia.Server
{
    using System;
    using Telbeno.Zalsatia.Common;

    /// <summary>
    /// The pane's end of one add-in, whose public methods the add-in calls by name.
    /// </summary>
    public class RightPaneNotifier
    {
        private readonly IPaneManager m_PaneManager;

        public RightPaneNotifier(IntPtr parent, string pipeName, IPaneManager paneManager)
        {
            m_PaneManager = paneManager;
        }

        /// <summary>
        /// Gets the add-in's active document.
        /// </summary>
        public Document Document { get; private set; }

        /// <summary>
        /// Sets the add-in's active document.
        /// </summary>
        /// <param name="documentId">the document id</param>
        public void SetActiveDocument(Guid documentId)
        {
            // Replaces the Document with a new one, so references to the old one keep the old id;
            // Document is null until this runs.
            Document = new Document { DocumentId = documentId };
        }

        /// <summary>
        /// Public because the add-in calls it by name; it only forwards to the pane manager.
        /// </summary>
        public void NotifyPinSync(Guid docId, bool synchRibbonPinCount = false)
        {
            m_PaneManager.NotifyPinSync(docId, synchRibbonPinCount);
        }

        public void NotifyNoteSync(Guid docId, string noteId, string notePreview)
        {
            m_PaneManager.NotifyNoteSync(docId, noteId, notePreview);
        }

        public void NotifyRBLoadComplete()
        {
            m_PaneManager.NotifyRBLoadComplete();
        }
    }
}
