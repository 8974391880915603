// Stand-in for the DevExpress WinForms controls (DevExpress.XtraTab): only what this project calls, built on System.Windows.Forms.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraTab
{
    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    /// <summary>
    /// DevExpress's TabPageChangedEventArgs carries the previous and the new page (PrevPage and
    /// Page), but this stub's carries neither, so a handler here has to read SelectedTabPage from
    /// the sender.
    /// </summary>
    public class TabPageChangedEventArgs : EventArgs
    {
    }

    public class PageAppearance
    {
        /// <summary>
        /// This stub builds the header appearance with no owner control, so header settings are
        /// stored but never applied, unlike DevExpress, where they style the page headers.
        /// </summary>
        public AppearanceObject Header { get; } = new AppearanceObject(null);
    }

    public class XtraTabPage : TabPage
    {
        Image image;

        public Image Image
        {
            get => image;
            set { image = value; (Parent as XtraTabControl)?.SyncImages(); }
        }
    }

    public class XtraTabControl : TabControl, ISupportInitialize
    {
        DefaultBoolean headerAutoFill = DefaultBoolean.Default, multiLine = DefaultBoolean.Default;
        XtraTabPage pending, current;

        public XtraTabControl() { Appearance = new AppearanceObject(this); }

        public new AppearanceObject Appearance { get; }

        public PageAppearance AppearancePage { get; } = new PageAppearance();

        public DefaultBoolean HeaderAutoFill
        {
            get => headerAutoFill;
            set { headerAutoFill = value; SizeMode = value == DefaultBoolean.True ? TabSizeMode.FillToRight : TabSizeMode.Normal; }
        }

        public DefaultBoolean MultiLine
        {
            get => multiLine;
            set { multiLine = value; Multiline = value == DefaultBoolean.True; }
        }

        // A page that is not added yet is remembered and selected once it is.
        public XtraTabPage SelectedTabPage
        {
            get => SelectedTab as XtraTabPage;
            set
            {
                if (value != null && TabPages.Contains(value)) { pending = null; SelectedTab = value; }
                else pending = value;
                RaiseIfChanged();
            }
        }

        public int SelectedTabPageIndex
        {
            get => SelectedIndex;
            set { if (value >= 0 && value < TabCount) SelectedIndex = value; RaiseIfChanged(); }
        }

        public event TabPageChangedEventHandler SelectedPageChanged;

        public void BeginInit() { }

        public void EndInit() { SelectPending(); SyncImages(); }

        void SelectPending()
        {
            if (pending != null && TabPages.Contains(pending)) { SelectedTab = pending; pending = null; }
            RaiseIfChanged();
        }

        // Tab header images go through the control's ImageList, rebuilt from the pages' images.
        internal void SyncImages()
        {
            foreach (TabPage p in TabPages)
            {
                if (p is XtraTabPage x && x.Image != null && ImageList == null)
                    ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(Math.Min(x.Image.Width, 32), Math.Min(x.Image.Height, 32)) };
            }
            if (ImageList == null) return;
            ImageList.Images.Clear();
            foreach (TabPage p in TabPages)
            {
                Image img = (p as XtraTabPage)?.Image;
                if (img != null) ImageList.Images.Add(img);
                int index = img == null ? -1 : ImageList.Images.Count - 1;
                if (p.ImageIndex != index) p.ImageIndex = index;
            }
            Invalidate();
        }

        void RaiseIfChanged()
        {
            XtraTabPage page = SelectedTabPage;
            if (page == current) return;
            current = page;
            SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs());
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is XtraTabPage page && TabPages.Contains(page))
            {
                if (page.Image != null) SyncImages();
                SelectPending();
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            RaiseIfChanged();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            SyncImages();
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            RaiseIfChanged();
        }
    }
}
