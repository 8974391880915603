// Stand-in for the DevExpress WinForms controls (DevExpress.XtraEditors): only what this project calls, built on System.Windows.Forms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Combo, DropDown }
    public enum BorderStyles { Default, HotFlat }
    public enum TextEditStyles { Standard, DisableTextEditor }

    public class EditorButton
    {
        /// <summary>
        /// The kind is ignored in this stub, so the button carries none; in DevExpress this
        /// constructor sets the button's Kind.
        /// </summary>
        public EditorButton(ButtonPredefines kind) { }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        readonly TextBox box;
        internal RepositoryItemTextEdit(TextBox box) { this.box = box; }
        public bool ReadOnly { get => box.ReadOnly; set => box.ReadOnly = value; }
    }

    public class RepositoryItemSpinEdit : RepositoryItem
    {
        /// <summary>
        /// Buttons added here are only kept in a list and never drawn, unlike DevExpress, where
        /// each one shows on the editor.
        /// </summary>
        public List<EditorButton> Buttons { get; } = new List<EditorButton>();
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        readonly CheckBox box;
        internal RepositoryItemCheckEdit(CheckBox box) { this.box = box; }
        public string Caption { get => box.Text; set => box.Text = value; }
    }

    public class RepositoryItemComboBox : RepositoryItem
    {
        readonly ComboBox combo;
        internal RepositoryItemComboBox(ComboBoxEdit owner, ComboBox combo) { this.combo = combo; Items = new ComboBoxItemCollection(owner, combo); }
        public ComboBoxItemCollection Items { get; }
        /// <summary>
        /// As with the spin editor, buttons here are only listed and never drawn, unlike
        /// DevExpress.
        /// </summary>
        public List<EditorButton> Buttons { get; } = new List<EditorButton>();
        public TextEditStyles TextEditStyle
        {
            get => combo.DropDownStyle == ComboBoxStyle.DropDownList ? TextEditStyles.DisableTextEditor : TextEditStyles.Standard;
            set => combo.DropDownStyle = value == TextEditStyles.DisableTextEditor ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
        }
    }

    public class ComboBoxItemCollection
    {
        readonly ComboBoxEdit owner;
        readonly ComboBox combo;
        internal ComboBoxItemCollection(ComboBoxEdit owner, ComboBox combo) { this.owner = owner; this.combo = combo; }
        public int Add(object item) { int i = combo.Items.Add(item); owner.CheckValue(); return i; }
        public void Clear() { combo.SelectedIndex = -1; combo.Items.Clear(); owner.CheckValue(); }
    }
}

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode { None, Horizontal, Vertical, Default }

    // Common base of the editors: hosts one WinForms control filling it and raises EditValueChanged on every value change.
    public class BaseEdit : Control
    {
        object value, last;

        public BaseEdit() { SetStyle(ControlStyles.Selectable, false); }

        public event EventHandler EditValueChanged;

        public virtual object EditValue
        {
            get => value;
            set { this.value = value; CheckValue(); }
        }

        internal void CheckValue()
        {
            object v = EditValue;
            if (Equals(v, last)) return;
            last = v;
            EditValueChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void Track() => last = EditValue;

        internal T Host<T>(T inner) where T : Control
        {
            inner.Dock = DockStyle.Fill;
            Controls.Add(inner);
            return inner;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (Controls.Count > 0) Controls[0].Focus();
        }
    }

    public class TextEdit : BaseEdit
    {
        readonly TextBox box;

        public TextEdit() : this(false) { }

        internal TextEdit(bool multiline)
        {
            box = new InnerTextBox();
            if (multiline)
            {
                box.Multiline = true;
                box.ScrollBars = ScrollBars.Vertical;
                box.AcceptsReturn = true;
            }
            Host(box);
            Properties = new RepositoryItemTextEdit(box);
            box.TextChanged += (s, e) => { OnTextChanged(e); CheckValue(); };
            Track();
        }

        // Mono shrinks a multi-line TextBox to one line when its handle is created inside a plain Control; lay it out again afterwards.
        class InnerTextBox : TextBox
        {
            protected override void OnHandleCreated(EventArgs e)
            {
                base.OnHandleCreated(e);
                if (Multiline) Parent?.PerformLayout();
            }
        }

        public RepositoryItemTextEdit Properties { get; }

        protected override Size DefaultSize => new Size(100, 20);

        public override string Text
        {
            get => box.Text;
            set => box.Text = value ?? "";
        }

        public override object EditValue
        {
            get => box.Text;
            set => box.Text = value == null ? "" : Convert.ToString(value);
        }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit() : base(true) { }

        protected override Size DefaultSize => new Size(100, 96);
    }

    public class SpinEdit : BaseEdit
    {
        readonly NumericUpDown spin;

        public SpinEdit()
        {
            // This stub fixes the range to plus or minus one million. In DevExpress, a SpinEdit
            // whose MinValue and MaxValue are both zero has no limit.
            spin = Host(new NumericUpDown { Minimum = -1000000, Maximum = 1000000 });
            Properties = new RepositoryItemSpinEdit();
            spin.ValueChanged += (s, e) => CheckValue();
            spin.TextChanged += (s, e) => CheckValue();
            Track();
        }

        public RepositoryItemSpinEdit Properties { get; }

        protected override Size DefaultSize => new Size(100, 20);

        // While the user types, the typed number is the value; NumericUpDown only commits it on validation.
        public override object EditValue
        {
            get
            {
                decimal typed;
                if (decimal.TryParse(spin.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out typed)
                    && typed >= spin.Minimum && typed <= spin.Maximum)
                    return typed;
                return spin.Value;
            }
            set
            {
                decimal d = value == null || value is DBNull ? 0m : Convert.ToDecimal(value);
                spin.Value = Math.Max(spin.Minimum, Math.Min(spin.Maximum, d));
                spin.Text = spin.Value.ToString("F" + spin.DecimalPlaces, CultureInfo.CurrentCulture);
                CheckValue();
            }
        }
    }

    public class CheckEdit : BaseEdit
    {
        readonly CheckBox box;

        public CheckEdit()
        {
            box = Host(new CheckBox());
            Properties = new RepositoryItemCheckEdit(box);
            box.CheckedChanged += (s, e) => { CheckedChanged?.Invoke(this, e); CheckValue(); };
            Track();
        }

        public RepositoryItemCheckEdit Properties { get; }

        public event EventHandler CheckedChanged;

        protected override Size DefaultSize => new Size(75, 19);

        public bool Checked { get => box.Checked; set => box.Checked = value; }

        public override object EditValue
        {
            get => box.Checked;
            set => box.Checked = value != null && !(value is DBNull) && Convert.ToBoolean(value);
        }

        public override string Text
        {
            get => box.Text;
            set { base.Text = value; box.Text = value; }
        }
    }

    public class ComboBoxEdit : BaseEdit
    {
        readonly ComboBox combo;

        public ComboBoxEdit()
        {
            combo = Host(new ComboBox());
            Properties = new RepositoryItemComboBox(this, combo);
            combo.SelectedIndexChanged += (s, e) => CheckValue();
            combo.TextChanged += (s, e) => CheckValue();
            Track();
        }

        public RepositoryItemComboBox Properties { get; }

        protected override Size DefaultSize => new Size(100, 20);

        public int SelectedIndex
        {
            get => combo.SelectedIndex;
            set
            {
                combo.SelectedIndex = Math.Max(-1, Math.Min(value, combo.Items.Count - 1));
                CheckValue();
            }
        }

        public override object EditValue
        {
            get
            {
                if (combo.SelectedIndex >= 0) return combo.SelectedItem;
                return combo.DropDownStyle == ComboBoxStyle.DropDownList ? null : combo.Text;
            }
            set
            {
                int i = value == null ? -1 : combo.Items.IndexOf(value);
                combo.SelectedIndex = i;
                if (i < 0 && combo.DropDownStyle != ComboBoxStyle.DropDownList) combo.Text = Convert.ToString(value);
                CheckValue();
            }
        }
    }

    public class LabelControl : Label
    {
        LabelAutoSizeMode autoSizeMode = LabelAutoSizeMode.Default;
        bool fitting;

        public LabelControl()
        {
            Appearance = new AppearanceObject(this);
            AutoSize = true;
        }

        public AppearanceObject Appearance { get; }

        // Horizontal/Default: grow to fit the text; Vertical: wrap within the width and fit the height; None: fixed size.
        public LabelAutoSizeMode AutoSizeMode
        {
            get => autoSizeMode;
            set
            {
                autoSizeMode = value;
                AutoSize = value == LabelAutoSizeMode.Horizontal || value == LabelAutoSizeMode.Default;
                FitHeight();
            }
        }

        void FitHeight()
        {
            if (autoSizeMode != LabelAutoSizeMode.Vertical || fitting) return;
            fitting = true;
            try
            {
                Size s = TextRenderer.MeasureText(Text ?? "", Font, new Size(Math.Max(Width - Padding.Horizontal, 1), int.MaxValue),
                    TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl);
                Height = Math.Max(s.Height, Font.Height) + Padding.Vertical;
            }
            finally { fitting = false; }
        }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); FitHeight(); }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); FitHeight(); }
        protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); FitHeight(); }
    }

    public class SimpleButton : Button
    {
        BorderStyles buttonStyle;

        public SimpleButton() { Appearance = new AppearanceObject(this); }

        public AppearanceObject Appearance { get; }

        public BorderStyles ButtonStyle
        {
            get => buttonStyle;
            set { buttonStyle = value; FlatStyle = value == BorderStyles.HotFlat ? FlatStyle.Flat : FlatStyle.Standard; }
        }
    }

    public class XtraScrollableControl : ScrollableControl
    {
        public XtraScrollableControl() { AutoScroll = true; }
    }
}
