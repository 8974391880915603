/*
 * Keeps one editor and one remove button per row, linked through each other's Tag, in the order of
 * m_Editors, and lays them out in 26 px rows above an add button. Setting Data rebuilds every row.
 * Adding or removing rows lays them out again and raises DesiredHeightChanged with room for every
 * row plus the add button, so a host can resize the control. Reading Data turns each trimmed,
 * non-empty row into an item through the subclass's CreateItem. Subclasses supply only the caption
 * and the conversion between items and text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Language;

namespace PELDEBEX.Client.Entity.CompanyDetail
{
    /// <summary>
    /// A captioned list of one-line items: an editor and a remove button per item, and an add
    /// button below them. Empty rows are left out of Data.
    /// </summary>
    public abstract class CtrlItemList<T> : UIElement<IList<T>>
    {
        // The columns follow CtrlName: a 100 px caption column, and the editors end 167 px before
        // the right edge, where the remove buttons go.
        private const int RowHeight = 26;
        private const int EditorLeft = 100;
        private const int RightMargin = 167;
        private const int ButtonWidth = 75;

        private readonly List<TextEdit> m_Editors = new List<TextEdit>();
        private bool m_Enabled = true;
        private LabelControl m_lblCaption;
        private SimpleButton m_btnAdd;

        /// <summary>
        /// Raised with the height in pixels the control needs, as GetPreferHeight computes it.
        /// </summary>
        public event DesiredHeightChangedDelegate DesiredHeightChanged;

        protected CtrlItemList(string caption)
        {
            InitializeComponent();
            m_lblCaption.Text = caption;
            m_btnAdd.Text = LanguageService.GetString("Add");
            m_btnAdd.Click += new EventHandler(BtnAdd_Click);
            // The height is also reported when the control loads, so a handler attached after Data
            // was set still gets it.
            this.Load += new EventHandler(OnLoad);
        }

        protected abstract string GetText(T item);

        protected abstract T CreateItem(string text);

        public override IList<T> Data
        {
            get
            {
                List<T> items = new List<T>();
                foreach (TextEdit editor in m_Editors)
                {
                    string text = editor.Text.Trim();
                    if (text.Length > 0)
                    {
                        items.Add(CreateItem(text));
                    }
                }
                return items;
            }
            set
            {
                SuspendLayout();
                // Each RemoveRow shrinks m_Editors by one, so the loop ends when no rows are left.
                while (m_Editors.Count > 0)
                {
                    RemoveRow(m_Editors[m_Editors.Count - 1]);
                }
                if (value != null)
                {
                    foreach (T item in value)
                    {
                        // Every item gets a row, but reading Data drops rows whose text is empty,
                        // so an item with empty text does not come back.
                        AddRow(GetText(item));
                    }
                }
                // Rows are placed only once all have been added; RowsChanged also reports the new
                // height.
                ResumeLayout(false);
                RowsChanged();
            }
        }

        public override void SetEnabled(bool isEnabled)
        {
            m_Enabled = isEnabled;
            m_btnAdd.Enabled = isEnabled;
            foreach (TextEdit editor in m_Editors)
            {
                editor.Properties.ReadOnly = !isEnabled;
                ((Control)editor.Tag).Enabled = isEnabled;
            }
        }

        private int GetPreferHeight()
        {
            // One row per editor plus one for the add button: three editors give (3 + 1) * 26 =
            // 104 px.
            return (m_Editors.Count + 1) * RowHeight;
        }

        private void OnLoad(object sender, EventArgs e)
        {
            RaiseDesiredHeightChanged();
        }

        private void BtnAdd_Click(object sender, EventArgs e)
        {
            TextEdit editor = AddRow(string.Empty);
            RowsChanged();
            // The new row is empty, so Data leaves it out until text is typed into it.
            editor.Focus();
        }

        private void BtnRemove_Click(object sender, EventArgs e)
        {
            RemoveRow((TextEdit)((Control)sender).Tag);
            RowsChanged();
            // A removal is reported as a user change through OnModified; adding a row reports
            // none.
            OnModified();
        }

        private TextEdit AddRow(string text)
        {
            // The text is set before the editor is added, so filling the rows is not reported as
            // a user change.
            TextEdit editor = new TextEdit();
            editor.Text = text;
            editor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            editor.Properties.ReadOnly = !m_Enabled;

            SimpleButton remove = new SimpleButton();
            remove.Text = LanguageService.GetString("Remove");
            remove.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            remove.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            remove.Enabled = m_Enabled;
            // The button and the editor point at each other through Tag: the remove handler finds
            // its editor this way, and RemoveRow, SetEnabled and LayoutRows find the button.
            remove.Tag = editor;
            remove.Click += new EventHandler(BtnRemove_Click);
            editor.Tag = remove;

            m_Editors.Add(editor);
            Controls.Add(editor);
            Controls.Add(remove);
            return editor;
        }

        private void RemoveRow(TextEdit editor)
        {
            // Disposing both controls also takes them out of Controls.
            m_Editors.Remove(editor);
            ((Control)editor.Tag).Dispose();
            editor.Dispose();
        }

        private void RowsChanged()
        {
            LayoutRows();
            RaiseDesiredHeightChanged();
        }

        private void RaiseDesiredHeightChanged()
        {
            if (DesiredHeightChanged != null)
            {
                DesiredHeightChanged(this, GetPreferHeight());
            }
        }

        private void LayoutRows()
        {
            // OnSizeChanged can run before InitializeComponent has created the add button, and
            // then there is nothing to place yet.
            if (m_btnAdd == null)
            {
                return;
            }
            // Editors get the width left after the 100 px caption column and the 167 px right
            // margin, at least 40 px. At the default 710 px they are 443 px wide, and each remove
            // button spans 549 to 624 px.
            int editorWidth = Math.Max(ClientSize.Width - EditorLeft - RightMargin, 40);
            for (int i = 0; i < m_Editors.Count; i++)
            {
                TextEdit editor = m_Editors[i];
                Control remove = (Control)editor.Tag;
                editor.SetBounds(EditorLeft, i * RowHeight + 3, editorWidth, 20);
                remove.SetBounds(EditorLeft + editorWidth + 6, i * RowHeight + 1, ButtonWidth, 23);
                // The tab order runs editor, its remove button, the next editor and so on, with
                // the add button last.
                editor.TabIndex = 2 * i;
                remove.TabIndex = 2 * i + 1;
            }
            // The add button sits in the row below the last editor, which is the extra row
            // GetPreferHeight counts.
            m_btnAdd.Top = m_Editors.Count * RowHeight + 1;
            m_btnAdd.TabIndex = 2 * m_Editors.Count;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            LayoutRows();
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            m_lblCaption = new LabelControl();
            m_btnAdd = new SimpleButton();
            SuspendLayout();
            // 
            // m_lblCaption
            // 
            m_lblCaption.Location = new Point(0, 6);
            m_lblCaption.Margin = new Padding(0);
            m_lblCaption.Name = "m_lblCaption";
            // 
            // m_btnAdd
            // 
            m_btnAdd.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            m_btnAdd.Location = new Point(EditorLeft, 1);
            m_btnAdd.Margin = new Padding(0);
            m_btnAdd.Name = "m_btnAdd";
            m_btnAdd.Size = new Size(ButtonWidth, 23);
            // 
            // CtrlItemList
            // 
            Controls.Add(m_lblCaption);
            Controls.Add(m_btnAdd);
            Margin = new Padding(0);
            Size = new Size(710, RowHeight);
            ResumeLayout(false);
        }

        #endregion
    }
}
