/*
 * Tests the pane link. The test class itself implements IPaneManager and logs each call into
 * m_Calls, so assertions check which calls arrived, with what arguments and in what order. The
 * first test subscribes lambdas to OfficePaneService's static events and calls the service
 * directly; the second drives a RightPaneNotifier and its forwarding.
 */
namespace Telbeno.Zalsatia.Tests
{
    using System;
    using System.Collections.Generic;
    using Telbeno.Zalsatia.Common;
    using Telbeno.Zalsatia.Server;
    using Telbeno.Zalsatia.Services;
    using Xunit;

    public class PaneLinkTests : IPaneManager
    {
        /// <summary>
        /// xUnit builds a new test-class instance for each test, so each test starts with an empty
        /// list.
        /// </summary>
        private readonly List<string> m_Calls = new List<string>();

        void IPaneManager.NotifyPinSync(Guid docId, bool synchRibbonPinCount)
        {
            m_Calls.Add("pin " + docId + " " + synchRibbonPinCount);
        }

        void IPaneManager.NotifyNoteSync(Guid docId, string noteId, string notePreview)
        {
            m_Calls.Add("note " + docId + " " + noteId + " " + notePreview);
        }

        void IPaneManager.NotifyRBLoadComplete()
        {
            m_Calls.Add("loaded");
        }

        [Fact]
        public void OfficePaneServiceHandsTheCallsToTheHandlers()
        {
            Func<IntPtr, string, ApplicationType, IntPtr> getWindow = (parent, pipeName, appType) =>
            {
                m_Calls.Add("window " + parent + " " + pipeName + " " + appType);
                return new IntPtr(42);
            };
            Action<IntPtr, string, object, object[]> execute = (window, methodName, source, args) => m_Calls.Add("execute " + window + " " + methodName + " " + args[0]);
            Func<IntPtr, string, object, object[], object> syncExecute = (window, methodName, source, args) => methodName + window + args[0];
            // The events are static, so the handlers are removed in finally to keep them from
            // reaching other tests.
            OfficePaneService.onGetWindow += getWindow;
            OfficePaneService.OnExecuteHandler += execute;
            OfficePaneService.OnSyncExecuteHandler += syncExecute;
            try
            {
                OfficePaneService service = new OfficePaneService();
                // Handle 7 reaches the handler as IntPtr 7, and its IntPtr 42 comes back as long
                // 42.
                Assert.Equal(42, service.GetWindow(7, "wordPipe", ApplicationType.Word));
                service.Execute(7, "NotifyRBLoadComplete", null, new object[] { 1 });
                // syncExecute logs nothing; it returns "GetCount" + IntPtr 0 + 3, the string
                // GetCount03, so m_Calls keeps only the two entries checked below.
                Assert.Equal("GetCount" + 0 + 3, service.SyncExecute(0, "GetCount", null, new object[] { 3 }));
                Assert.Equal(new[] { "window 7 wordPipe Word", "execute 7 NotifyRBLoadComplete 1" }, m_Calls);
            }
            finally
            {
                OfficePaneService.onGetWindow -= getWindow;
                OfficePaneService.OnExecuteHandler -= execute;
                OfficePaneService.OnSyncExecuteHandler -= syncExecute;
            }
        }

        [Fact]
        public void RightPaneNotifierKeepsTheDocumentAndHandsOnTheSyncs()
        {
            RightPaneNotifier notifier = new RightPaneNotifier(new IntPtr(7), "wordPipe", this);
            Guid docId = Guid.NewGuid();
            Assert.Null(notifier.Document);

            // Called by name through reflection, as the add-ins reach this class; Document stays
            // null until then.
            notifier.GetType().GetMethod("SetActiveDocument").Invoke(notifier, new object[] { docId });
            notifier.NotifyPinSync(docId, true);
            notifier.NotifyNoteSync(docId, "n1", "preview");
            notifier.NotifyRBLoadComplete();

            Assert.Equal(docId, notifier.Document.DocumentId);
            Assert.Equal(new[] { "pin " + docId + " True", "note " + docId + " n1 preview", "loaded" }, m_Calls);
        }
    }
}
