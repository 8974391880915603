/*
 * Wraps one multi-line editor that fills the control, as an element whose data is the comment
 * text; null is shown as empty text, and disabling makes the editor read-only rather than greyed
 * out.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PELDEBEX.Client.Framework.Business;

namespace PELDEBEX.Client.Entity.CompanyDetail
{
    public class CtrlComment : UIElement<string>
    {
        private MemoEdit m_tbComment;

        public CtrlComment()
        {
            InitializeComponent();
        }

        public override string Data
        {
            get { return m_tbComment.Text; }
            set { m_tbComment.Text = value ?? string.Empty; }
        }

        public void FocusInput()
        {
            m_tbComment.Focus();
        }

        public override void SetEnabled(bool isEnabled)
        {
            m_tbComment.Properties.ReadOnly = !isEnabled;
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            m_tbComment = new MemoEdit();
            ((System.ComponentModel.ISupportInitialize)m_tbComment.Properties).BeginInit();
            SuspendLayout();
            // 
            // m_tbComment
            // 
            m_tbComment.Dock = DockStyle.Fill;
            m_tbComment.Location = new Point(0, 0);
            m_tbComment.Name = "m_tbComment";
            m_tbComment.Size = new Size(758, 436);
            m_tbComment.TabIndex = 0;
            // 
            // CtrlComment
            // 
            Controls.Add(m_tbComment);
            Name = "CtrlComment";
            Size = new Size(758, 436);
            ((System.ComponentModel.ISupportInitialize)m_tbComment.Properties).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
