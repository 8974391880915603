/*
 * Builds one label and one text editor per custom field definition whenever Data is set, filling
 * each editor from the extension's value under the field's name. Reading Data writes the trimmed
 * texts back into that same extension object and returns it. Setting Data first disposes every
 * earlier child, so the editors match the last definitions given. The enabled state is kept in a
 * field, so editors created after SetEnabled still follow it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.ServerCluster.Extension;
using PELDEBEX.ServerCluster.MetaData;

namespace PELDEBEX.Client.Entity.CompanyDetail
{
    /// <summary>
    /// One labelled editor per custom field definition. The getter writes the edited values back
    /// into the extension it was given.
    /// </summary>
    public class CtrlCustomFields : UIElement<CustomFieldsData>
    {
        private readonly List<TextEdit> m_Editors = new List<TextEdit>();
        private CustomFieldsData m_Data;
        private bool m_Enabled = true;

        public CtrlCustomFields()
        {
            InitializeComponent();
        }

        public override CustomFieldsData Data
        {
            get
            {
                if (m_Data == null)
                {
                    return null;
                }
                foreach (TextEdit editor in m_Editors)
                {
                    string text = editor.Text.Trim();
                    // The key is the field name kept in the editor's Tag. Blank or whitespace-only
                    // text is stored as null, and the caller's extension is changed in place.
                    m_Data.Extension.Extensions[(string)editor.Tag] = text.Length == 0 ? null : text;
                }
                return m_Data;
            }
            set
            {
                m_Data = value;
                SuspendLayout();
                // Disposing a child also removes it from Controls, so index 0 is the next child
                // until none are left.
                while (Controls.Count > 0)
                {
                    Controls[0].Dispose();
                }
                m_Editors.Clear();
                if (value != null && value.Metadatas != null)
                {
                    CreateFields(value.Metadatas, value.Extension);
                }
                ResumeLayout(true);
            }
        }

        public void FocusInput()
        {
            if (m_Editors.Count > 0)
            {
                m_Editors[0].Focus();
            }
        }

        public override void SetEnabled(bool isEnabled)
        {
            m_Enabled = isEnabled;
            foreach (TextEdit editor in m_Editors)
            {
                editor.Properties.ReadOnly = !isEnabled;
            }
        }

        private void CreateFields(IList<IEntityMeta> metas, CompanyExtension extension)
        {
            List<LabelControl> labels = new List<LabelControl>();
            int editorLeft = 124;
            foreach (IEntityMeta meta in metas)
            {
                LabelControl label = new LabelControl();
                label.Text = meta.Name + ":";
                labels.Add(label);
                // The editor column starts at 124 px or further right, so the widest label fits
                // with its 24 px left margin and an 8 px gap; a 110 px label gives 24 + 110 + 8 =
                // 142.
                editorLeft = Math.Max(editorLeft, 24 + label.PreferredWidth + 8);
            }

            for (int i = 0; i < metas.Count; i++)
            {
                object value = null;
                if (extension != null)
                {
                    // A field missing from the extension leaves value null, so its editor starts
                    // empty.
                    extension.Extensions.TryGetValue(metas[i].Name, out value);
                }
                // The text is set before the editor is added, so filling the fields is not
                // reported as a user change.
                TextEdit editor = new TextEdit();
                editor.Text = value == null ? string.Empty : value.ToString();
                editor.Tag = metas[i].Name;
                editor.Properties.ReadOnly = !m_Enabled;
                editor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                // Rows are 26 px apart below a 24 px top margin. The width leaves a 24 px right
                // margin but never drops below 40 px.
                editor.SetBounds(editorLeft, 24 + i * 26 + 3, Math.Max(ClientSize.Width - editorLeft - 24, 40), 20);
                editor.TabIndex = i;
                labels[i].Location = new Point(24, 24 + i * 26 + 6);
                m_Editors.Add(editor);
                Controls.Add(labels[i]);
                Controls.Add(editor);
            }
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScroll = true;
            Name = "CtrlCustomFields";
            Size = new Size(758, 436);
            ResumeLayout(false);
        }

        #endregion
    }
}
