/*
 * Hosts the task pane content. The notifier passed in is stored and handed to GadgetContainer
 * together with the application type. The parameterless constructor only loads the XAML and leaves
 * Notifier unset.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Telbeno.Zalsatia.Common;
using Telbeno.Zalsatia.Server;

namespace Telbeno.Zalsatia.Pane
{
    /// <summary>
    /// Interaction logic for RightPane.xaml
    /// </summary>
    public partial class RightPane : UserControl
    {
        public RightPaneNotifier Notifier { get; set; }
        public IntPtr ParentHandle { get; set; }

        public RightPane(RightPaneNotifier notifier, ApplicationType appType = ApplicationType.Undefine)
        {
            InitializeComponent();
            Notifier = notifier;
            GadgetContainer.Init(Notifier,false, appType);
        }
        public RightPane()
        {
            InitializeComponent();
        }
    }
}
