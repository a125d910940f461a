using System;
using System.Drawing;
using System.Windows.Forms;

namespace ToolConnect
{
    /// <summary>
    /// Attaches to the main window's MDI client area and keeps it free of scroll bars: a child
    /// window moved or sized past the client area is brought back inside it, so the area never
    /// has to scroll.
    /// </summary>
    public class MyNativeMDIclient
    {
        private readonly MdiClient mdiClient;

        public MyNativeMDIclient(MdiClient mdiClient)
        {
            this.mdiClient = mdiClient;
            mdiClient.ControlAdded += (sender, e) => {
                e.Control.Move += child_Changed;
                e.Control.Resize += child_Changed;
                KeepInside(e.Control);
            };
            mdiClient.Resize += (sender, e) => {
                foreach (Control child in mdiClient.Controls)
                    KeepInside(child);
            };
        }

        private void child_Changed(object sender, EventArgs e)
        {
            KeepInside((Control)sender);
        }

        private void KeepInside(Control child)
        {
            Form form = child as Form;
            if (form != null && form.WindowState != FormWindowState.Normal)
                return;
            Rectangle area = mdiClient.ClientRectangle;
            int x = Math.Max(0, Math.Min(child.Left, area.Width - child.Width));
            int y = Math.Max(0, Math.Min(child.Top, area.Height - child.Height));
            if (x != child.Left || y != child.Top)
                child.Location = new Point(x, y);
        }
    }
}
