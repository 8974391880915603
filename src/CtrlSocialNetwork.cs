/*
 * Shows four labelled text editors for a company's social network profiles and converts between
 * them and a SocialNetworkData. Reading Data builds a new object from the trimmed texts each time.
 * Setting it copies the four texts into the editors. The layout is built once, in
 * InitializeComponent, through AddField.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Language;

namespace PELDEBEX.Client.Entity.CompanyDetail
{
    public class CtrlSocialNetwork : UIElement<SocialNetworkData>
    {
        private TextEdit m_tbFacebook;
        private TextEdit m_tbTwitter;
        private TextEdit m_tbSkype;
        private TextEdit m_tbLinkedIn;
        // Not shown here: only the older form reads it, so it is handed back as it was given.
        private string m_GooglePlus;

        public CtrlSocialNetwork()
        {
            InitializeComponent();
        }

        public override SocialNetworkData Data
        {
            get
            {
                return new SocialNetworkData
                {
                    Facebook = m_tbFacebook.Text.Trim(),
                    Twitter = m_tbTwitter.Text.Trim(),
                    Skype = m_tbSkype.Text.Trim(),
                    LinkedIn = m_tbLinkedIn.Text.Trim(),
                    GooglePlus = m_GooglePlus
                };
            }
            set
            {
                // A null value is treated as an empty profile, so the four editors get null text
                // and the stored GooglePlus becomes null.
                SocialNetworkData data = value ?? new SocialNetworkData();
                m_tbFacebook.Text = data.Facebook;
                m_tbTwitter.Text = data.Twitter;
                m_tbSkype.Text = data.Skype;
                m_tbLinkedIn.Text = data.LinkedIn;
                m_GooglePlus = data.GooglePlus;
            }
        }

        public void FocusInput()
        {
            m_tbFacebook.Focus();
        }

        public override void SetEnabled(bool isEnabled)
        {
            // The editors become read-only rather than disabled.
            foreach (TextEdit editor in new[] { m_tbFacebook, m_tbTwitter, m_tbSkype, m_tbLinkedIn })
            {
                editor.Properties.ReadOnly = !isEnabled;
            }
        }

        private void AddField(int row, string caption, TextEdit editor)
        {
            LabelControl label = new LabelControl();
            label.Location = new Point(24, 24 + row * 26 + 6);
            label.Text = caption;
            editor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            // Each row is 26 px below the last, under a 24 px top margin, with the editor 3 px and
            // the label 6 px down in it. The editor starts at 124 px and is 148 px narrower than
            // the control: at the 758 px set just before, it is 610 px wide and ends 24 px from
            // the right edge.
            editor.SetBounds(124, 24 + row * 26 + 3, Width - 148, 20);
            editor.TabIndex = row;
            Controls.Add(label);
            Controls.Add(editor);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            m_tbFacebook = new TextEdit();
            m_tbTwitter = new TextEdit();
            m_tbSkype = new TextEdit();
            m_tbLinkedIn = new TextEdit();
            SuspendLayout();
            Name = "CtrlSocialNetwork";
            Size = new Size(758, 436);
            AddField(0, LanguageService.GetString("Facebook:"), m_tbFacebook);
            AddField(1, LanguageService.GetString("Twitter:"), m_tbTwitter);
            AddField(2, LanguageService.GetString("Skype:"), m_tbSkype);
            AddField(3, LanguageService.GetString("LinkedIn:"), m_tbLinkedIn);
            ResumeLayout(false);
        }

        #endregion
    }
}
