// Stand-in for the product's gadget page (its research content is not in this repository):
// a UserControl with one TextBlock that shows what the pane manager synced, for which document.
namespace Telbeno.Zalsatia.Gadgets
{
    using System;
    using System.Windows.Controls;
    using Telbeno.Zalsatia.Common;
    using Telbeno.Zalsatia.Server;

    /// <summary>
    /// The gadget page of a task pane.
    /// </summary>
    public class PageContainer : UserControl
    {
        private readonly TextBlock m_Text = new TextBlock();
        private RightPaneNotifier m_Notifier;

        public PageContainer()
        {
            Content = m_Text;
        }

        public ApplicationType ViewerType { get; private set; }

        public void Init(RightPaneNotifier notifier, bool isFloating, ApplicationType appType)
        {
            m_Notifier = notifier;
            ViewerType = appType;
        }

        public void ReSyncPins()
        {
            SyncDRBPins(m_Notifier.Document.DocumentId);
        }

        public void SyncDRBPins(Guid docId)
        {
            m_Text.Text = "Pins synced for document " + docId;
        }

        public void ReSyncNotes(string noteId, string notePreview)
        {
            ReSyncNotes(noteId, notePreview, m_Notifier.Document.DocumentId);
        }

        public void ReSyncNotes(string noteId, string notePreview, Guid docId)
        {
            m_Text.Text = "Note " + noteId + " synced for document " + docId + ": " + notePreview;
        }
    }
}
