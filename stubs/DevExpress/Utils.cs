// Stand-in for the DevExpress WinForms controls (DevExpress.Utils, DevExpress.XtraBars): only what this project calls, built on System.Windows.Forms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }

    // Holds appearance settings and applies them to the owner control (if any) where WinForms has the same setting.
    public class AppearanceObject
    {
        readonly Control owner;
        Color backColor = Color.Empty;
        Font font;

        public AppearanceObject(Control owner)
        {
            this.owner = owner;
            Options = new AppearanceOptions(this);
        }

        public AppearanceOptions Options { get; }

        public Color BackColor
        {
            get => backColor;
            set { backColor = value; Apply(); }
        }

        public Font Font
        {
            get => font;
            set { font = value; if (owner != null && value != null) owner.Font = value; }
        }

        internal void Apply()
        {
            if (owner == null || !Options.UseBackColor || backColor.IsEmpty) return;
            try { owner.BackColor = backColor; }
            catch (ArgumentException) { } // e.g. Color.Transparent on a control that does not support it
        }
    }

    public class AppearanceOptions
    {
        readonly AppearanceObject appearance;
        bool useBackColor;

        internal AppearanceOptions(AppearanceObject appearance) { this.appearance = appearance; }

        public bool UseBackColor
        {
            get => useBackColor;
            set { useBackColor = value; appearance.Apply(); }
        }
    }
}

namespace DevExpress.XtraBars
{
    public class ItemClickEventArgs : EventArgs { }
}
