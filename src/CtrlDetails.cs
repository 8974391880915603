/*
 * Lays out a company details editor: a name editor and email, phone and address list editors are
 * stacked in a one-column table inside a scrollable panel. Each child reports the height it wants,
 * and the table resizes that row and then its own height to the sum of all rows. Reading Data
 * builds one object from the child editors, and writing Data pushes an object and its lists back
 * down to them. Company-name changes from the name editor are raised again from this control.
 */
using DevExpress.XtraEditors;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Language;
using PELDEBEX.Library.ControlLibrary;

namespace PELDEBEX.Client.Entity.CompanyDetail
{
    public class CtrlDetails : UIElement<CompanyDetailData>
    {
        CtrlName m_CtrlName;
        CtrlEmails m_CtrlEmails;
        CtrlPhones m_CtrlPhones;
        CtrlAddresses m_CtrlAddresses;
        private CompanyDetailData m_Data;
        private IContainer components = null;
        private XtraScrollableControl m_Panel;
        private TableLayoutPanel m_TableLayout;

        public event CompanyNameChangedDelegate CompanyNameChanged;

        /// <summary>
        /// InitializeComponent must come first because CreateChildControls reads m_TableLayout and
        /// m_Panel, which it creates.
        /// </summary>
        public CtrlDetails()
        {
            InitializeComponent();
            CreateChildControls();
            RegisterEvents();
        }

        private void CreateChildControls()
        {
            m_CtrlName = new CtrlName();
            m_CtrlName.Height = m_CtrlName.GetHeight();
            m_CtrlName.Width = m_TableLayout.Width;
            m_CtrlName.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
            m_CtrlName.DesiredHeightChanged += new DesiredHeightChangedDelegate(OnDesiredHeightChanged);
            m_CtrlName.CompanyNameChanged += new CompanyNameChangedDelegate(OnCompanyNameChanged);
            // Editors take rows 0, 2, 4 and 6; the designer keeps rows 1, 3 and 5 as fixed
            // 16-pixel gaps.
            m_TableLayout.Controls.Add(m_CtrlName, 0, 0);

            m_CtrlEmails = new CtrlEmails();
            m_CtrlEmails.Dock = DockStyle.Fill;
            m_CtrlEmails.DesiredHeightChanged += new DesiredHeightChangedDelegate(OnDesiredHeightChanged);
            m_TableLayout.Controls.Add(m_CtrlEmails, 0, 2);

            m_CtrlPhones = new CtrlPhones();
            m_CtrlPhones.Dock = DockStyle.Fill;
            m_CtrlPhones.DesiredHeightChanged += new DesiredHeightChangedDelegate(OnDesiredHeightChanged);
            m_TableLayout.Controls.Add(m_CtrlPhones, 0, 4);

            m_CtrlAddresses = new CtrlAddresses();
            m_CtrlAddresses.Dock = DockStyle.Fill;
            m_CtrlAddresses.DesiredHeightChanged += new DesiredHeightChangedDelegate(OnDesiredHeightChanged);
            m_TableLayout.Controls.Add(m_CtrlAddresses, 0, 6);

            new ScrollHelper(m_Panel).EnableScrollOnMouseWheel();
        }

        private void OnCompanyNameChanged(object sender, string companyName)
        {
            // With no subscribers, the change is dropped.
            if (CompanyNameChanged != null)
            {
                CompanyNameChanged(this, companyName);
            }
        }

        private void OnDesiredHeightChanged(object sender, int height)
        {
            TableLayoutPanelCellPosition _pos = m_TableLayout.GetCellPosition((Control)sender);
            // GetCellPosition gives row -1 for a sender not placed in the table, so there is no
            // row to resize.
            if(_pos.Row == -1)
            {
                return;
            }

            // Adds 4 pixels of padding, then sums every row. Example: the email editor asks for
            // 100, so row 2 becomes 104, and rows 139+16+104+16+63+16+63 make the table 417 high.
            m_TableLayout.RowStyles[_pos.Row].Height = height + 4;
            float _height = 0;
            foreach (RowStyle _style in m_TableLayout.RowStyles)
            {
                _height += _style.Height;
            }
            m_TableLayout.Height = (int) Math.Ceiling(_height);
        }

        private void RegisterEvents()
        {
            this.SizeChanged +=new EventHandler(CtrlDetails_SizeChanged);
        }

        private void CtrlDetails_SizeChanged(object sender, EventArgs e)
        {
            // The table sits 24 pixels in from the panel's left edge; only the address editor's
            // width is set here, 36 pixels under the panel's.
            m_CtrlAddresses.Width = m_Panel.Width - 36;
        }

        public void FocusInput()
        {
            m_CtrlName.Focus();
        }

        public override CompanyDetailData Data
        {
            get
            {
                // Reuses the name editor's object and overwrites its three list fields, so each
                // read replaces m_Data with that object.
                m_Data = m_CtrlName.Data;
                m_Data.Emails = m_CtrlEmails.Data;
                m_Data.Phones = m_CtrlPhones.Data;
                m_Data.Addresses = m_CtrlAddresses.Data;
                return m_Data;
            }
            set
            {
                // A null value throws at value.Emails after m_Data and the name editor are already
                // assigned.
                m_Data = value;
                m_CtrlName.Data = value;
                m_CtrlEmails.Data = value.Emails;
                m_CtrlPhones.Data = value.Phones;
                m_CtrlAddresses.Data = value.Addresses;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_Panel = new global::DevExpress.XtraEditors.XtraScrollableControl();
            this.m_TableLayout = new global::System.Windows.Forms.TableLayoutPanel();
            this.m_Panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_Panel
            // 
            this.m_Panel.AutoScrollMargin = new global::System.Drawing.Size(0, 24);
            this.m_Panel.Controls.Add(this.m_TableLayout);
            this.m_Panel.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.m_Panel.Location = new global::System.Drawing.Point(0, 0);
            this.m_Panel.Name = "m_Panel";
            this.m_Panel.Size = new global::System.Drawing.Size(758, 436);
            this.m_Panel.TabIndex = 5;
            // 
            // m_TableLayout
            // 
            this.m_TableLayout.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.m_TableLayout.AutoScrollMargin = new global::System.Drawing.Size(0, 24);
            this.m_TableLayout.ColumnCount = 1;
            this.m_TableLayout.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 100F));
            this.m_TableLayout.Location = new global::System.Drawing.Point(24, 24);
            this.m_TableLayout.Margin = new global::System.Windows.Forms.Padding(0);
            this.m_TableLayout.Name = "m_TableLayout";
            this.m_TableLayout.RowCount = 7;
            this.m_TableLayout.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 139F));
            this.m_TableLayout.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 16F));
            this.m_TableLayout.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 63F));
            this.m_TableLayout.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 16F));
            this.m_TableLayout.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 63F));
            this.m_TableLayout.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 16F));
            this.m_TableLayout.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 63F));
            this.m_TableLayout.Size = new global::System.Drawing.Size(710, 376);
            this.m_TableLayout.TabIndex = 2;
            // 
            // CtrlDetails
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_Panel);
            this.Name = "CtrlDetails";
            this.Size = new global::System.Drawing.Size(758, 436);
            this.m_Panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
