// Stand-in support for DockPanelSuite's VS2013 theme package: makes DocumentStyle.DockingMdi work under Mono.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    /// <summary>
    /// One per DockPanel, attached by VS2013LightTheme on Mono only. Mono ignores Control.Region (so the
    /// DockPanel hides the MdiClient), raises no Activated/Deactivate for MDI children that DockPanelSuite
    /// brings to front, and throws when a closing child has lost its MdiParent.
    /// </summary>
    internal class MonoMdiFix
    {
        private static readonly Dictionary<DockPanel, MonoMdiFix> all = new Dictionary<DockPanel, MonoMdiFix>();
        private static readonly bool mono = Type.GetType("Mono.Runtime") != null;
        private static readonly FieldInfo mdiParentField = typeof(Form).GetField("mdi_parent", BindingFlags.NonPublic | BindingFlags.Instance);
        private static readonly FieldInfo windowManagerField = typeof(Form).GetField("window_manager", BindingFlags.NonPublic | BindingFlags.Instance);
        private static readonly Type mdiClientType = typeof(MdiClient);

        private readonly DockPanel dockPanel;
        private Form activated;
        private bool placing;
        private bool relayoutPending;
        private MdiClient hooked;

        public static void Attach(DockPanel dockPanel)
        {
            if (!mono || dockPanel == null || all.ContainsKey(dockPanel))
            {
                return;
            }
            all[dockPanel] = new MonoMdiFix(dockPanel);
            dockPanel.Disposed += (s, e) => all.Remove(dockPanel);
        }

        public static MonoMdiFix Of(DockPanel dockPanel)
        {
            MonoMdiFix fix;
            return dockPanel != null && all.TryGetValue(dockPanel, out fix) ? fix : null;
        }

        private MonoMdiFix(DockPanel dockPanel)
        {
            this.dockPanel = dockPanel;
            dockPanel.ContentAdded += (s, e) =>
            {
                var form = e.Content as Form;
                if (form == null)
                {
                    return;
                }
                form.Activated += (s2, e2) => activated = form;
                form.Deactivate += (s2, e2) =>
                {
                    if (activated == form)
                    {
                        activated = null;
                    }
                };
                Form parent = dockPanel.FindForm();
                // Runs after DockContentHandler's own Disposed handler, which clears MdiParent while Mono's
                // MdiWindowManager is still closing the child (it then dereferences MdiParent).
                form.Disposed += (s2, e2) =>
                {
                    if (dockPanel.DocumentStyle == DocumentStyle.DockingMdi && form.MdiParent == null && parent != null && parent.IsMdiContainer)
                    {
                        mdiParentField?.SetValue(form, parent);
                    }
                };
            };
            dockPanel.Layout += (s, e) => PlaceMdiClient();
            dockPanel.ParentChanged += (s, e) => PlaceMdiClient();
            dockPanel.HandleCreated += (s, e) => PlaceMdiClient();
        }

        /// <summary>
        /// Puts the MdiClient over the document area, just in front of the DockPanel (controls that were
        /// in front of the DockPanel, such as a toolbar, stay in front).
        /// </summary>
        public void PlaceMdiClient()
        {
            if (placing || dockPanel.IsDisposed || dockPanel.DocumentStyle != DocumentStyle.DockingMdi)
            {
                return;
            }
            Form form = dockPanel.FindForm();
            if (form == null || !form.IsMdiContainer)
            {
                return;
            }
            MdiClient client = form.Controls.OfType<MdiClient>().FirstOrDefault();
            if (client == null)
            {
                return;
            }
            if (hooked != client)
            {
                hooked = client;
                client.Layout += (s, e) => PlaceMdiClient();
                client.DockChanged += (s, e) => PlaceMdiClient();
            }
            placing = true;
            try
            {
                DockPane pane = dockPanel.Panes.FirstOrDefault(p => p.DockState == DockState.Document && p.Visible && p.DisplayingContents.Count > 0);
                Rectangle bounds = Rectangle.Empty;
                if (pane != null && pane.IsHandleCreated)
                {
                    DockPaneStripBase strip = pane.Controls.OfType<DockPaneStripBase>().FirstOrDefault();
                    int top = strip != null && strip.Visible ? strip.Bottom : 0;
                    Rectangle screen = pane.RectangleToScreen(new Rectangle(0, top, pane.ClientSize.Width, pane.ClientSize.Height - top));
                    bounds = form.RectangleToClient(screen);
                    int bx = (client.Width - client.ClientSize.Width) / 2, by = (client.Height - client.ClientSize.Height) / 2;
                    bounds.Inflate(bx, by);
                }
                if (client.Dock != DockStyle.None)
                {
                    client.Dock = DockStyle.None;
                }
                if (client.Bounds != bounds)
                {
                    client.Bounds = bounds;
                }
                PutInFrontOfDockPanel(form, client);
                HideMdiScrollBars(client);
            }
            finally
            {
                placing = false;
            }
        }

        private void PutInFrontOfDockPanel(Form form, MdiClient client)
        {
            // the form's direct child that holds the DockPanel
            Control holder = dockPanel;
            while (holder.Parent != null && holder.Parent != form)
            {
                holder = holder.Parent;
            }
            if (holder.Parent != form)
            {
                return;
            }
            int panelIndex = form.Controls.GetChildIndex(holder);
            int clientIndex = form.Controls.GetChildIndex(client);
            if (clientIndex == panelIndex - 1)
            {
                return;
            }
            form.Controls.SetChildIndex(client, clientIndex < panelIndex ? panelIndex - 1 : panelIndex);
        }

        // DockPanelSuite parks inactive MDI children at negative X; Mono's MdiClient then shows scroll bars
        // (DockPanelSuite turns them off through Win32 only).
        private static void HideMdiScrollBars(MdiClient client)
        {
            mdiClientType.GetField("lock_sizing", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(client, true);
            foreach (string name in new[] { "hbar", "vbar", "sizegrip" })
            {
                if (mdiClientType.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(client) is Control c && c.Visible)
                {
                    c.Visible = false;
                }
            }
        }

        private static void RaiseWindowManager(Form form, string method)
        {
            object manager = windowManagerField?.GetValue(form);
            manager?.GetType()
                .GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null)
                ?.Invoke(manager, null);
        }

        /// <summary>
        /// After a close DockPanelSuite leaves the next child parked off-screen until the MdiClient lays
        /// out again; do that once the close has finished.
        /// </summary>
        public void RequestRelayout()
        {
            if (relayoutPending || !dockPanel.IsHandleCreated || dockPanel.DocumentStyle != DocumentStyle.DockingMdi)
            {
                return;
            }
            relayoutPending = true;
            dockPanel.BeginInvoke((Action)(() =>
            {
                relayoutPending = false;
                if (dockPanel.IsDisposed)
                {
                    return;
                }
                PlaceMdiClient();
                MdiClient client = dockPanel.FindForm()?.Controls.OfType<MdiClient>().FirstOrDefault();
                if (client != null && !client.IsDisposed)
                {
                    client.PerformLayout();
                }
                foreach (DockPane pane in dockPanel.Panes.Where(p => p.DockState == DockState.Document && !p.IsDisposed).ToList())
                {
                    SyncActivation(pane);
                }
            }));
        }

        /// <summary>
        /// Called by the tab strip when the pane's active content may have changed. DockPanelSuite only
        /// brings the MDI child to front; on Windows focus then activates it, Mono raises nothing.
        /// </summary>
        public void SyncActivation(DockPane pane)
        {
            if (dockPanel.DocumentStyle != DocumentStyle.DockingMdi || pane.DockState != DockState.Document)
            {
                return;
            }
            var form = pane.ActiveContent as Form;
            if (form == null || form.IsDisposed || !form.IsMdiChild || form == activated || !form.IsHandleCreated)
            {
                return;
            }
            Form old = activated;
            if (old != null && !old.IsDisposed)
            {
                RaiseWindowManager(old, "RaiseDeactivate");
            }
            // Form.Activate: Mono's MdiClient.ActivateChild raises Activated and MdiChildActivate
            form.Activate();
            RaiseWindowManager(form, "RaiseActivated");
        }
    }
}
