using System.Drawing;
using System.Windows.Forms;

namespace PELDEBEX.Client.Entity.CompanyDetail
{
    partial class CtrlName
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel m_pnlTable;
        private DevExpress.XtraEditors.TextEdit m_tbName;
        private DevExpress.XtraEditors.LabelControl m_lblNameTip;
        private DevExpress.XtraEditors.LabelControl m_lblURLTip;
        private System.Windows.Forms.Panel m_pnlCategories;
        private DevExpress.XtraEditors.LabelControl m_lblCategories;
        private DevExpress.XtraEditors.SimpleButton m_btnSelectCategory;
        private DevExpress.XtraEditors.LabelControl m_lblCategoryTip;
        private System.Windows.Forms.Panel m_pnlContacts;
        private DevExpress.XtraEditors.LabelControl m_lblContacts;
        private DevExpress.XtraEditors.SimpleButton m_btnAddContacts;
        private DevExpress.XtraEditors.LabelControl m_lblContactsTip;
        private DevExpress.XtraEditors.LabelControl m_lblIsPurchasedTip;
        private Panel m_pnlPriority;
        private DevExpress.XtraEditors.LabelControl m_lblPriorityTip;
        private DevExpress.XtraEditors.CheckEdit m_cbIsPurchased;
        private DevExpress.XtraEditors.SpinEdit m_spnPriority;
        private DevExpress.XtraEditors.TextEdit m_tbURL;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            m_pnlTable = new System.Windows.Forms.TableLayoutPanel();
            m_pnlContacts = new System.Windows.Forms.Panel();
            m_lblContacts = new DevExpress.XtraEditors.LabelControl();
            m_btnAddContacts = new DevExpress.XtraEditors.SimpleButton();
            m_lblNameTip = new DevExpress.XtraEditors.LabelControl();
            m_tbURL = new DevExpress.XtraEditors.TextEdit();
            m_lblURLTip = new DevExpress.XtraEditors.LabelControl();
            m_lblContactsTip = new DevExpress.XtraEditors.LabelControl();
            m_pnlCategories = new System.Windows.Forms.Panel();
            m_lblCategories = new DevExpress.XtraEditors.LabelControl();
            m_btnSelectCategory = new DevExpress.XtraEditors.SimpleButton();
            m_lblCategoryTip = new DevExpress.XtraEditors.LabelControl();
            m_lblIsPurchasedTip = new DevExpress.XtraEditors.LabelControl();
            m_pnlPriority = new Panel();
            m_spnPriority = new DevExpress.XtraEditors.SpinEdit();
            m_lblPriorityTip = new DevExpress.XtraEditors.LabelControl();
            m_cbIsPurchased = new DevExpress.XtraEditors.CheckEdit();
            m_tbName = new DevExpress.XtraEditors.TextEdit();
            m_pnlTable.SuspendLayout();
            m_pnlContacts.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)m_tbURL.Properties).BeginInit();
            m_pnlCategories.SuspendLayout();
            m_pnlPriority.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)m_spnPriority.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)m_cbIsPurchased.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)m_tbName.Properties).BeginInit();
            SuspendLayout();
            // 
            // m_pnlTable
            // 
            m_pnlTable.ColumnCount = 4;
            m_pnlTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
            m_pnlTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            m_pnlTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32F));
            m_pnlTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 135F));
            m_pnlTable.Controls.Add(m_pnlContacts, 1, 3);
            m_pnlTable.Controls.Add(m_lblNameTip, 0, 0);
            m_pnlTable.Controls.Add(m_tbURL, 1, 1);
            m_pnlTable.Controls.Add(m_lblURLTip, 0, 1);
            m_pnlTable.Controls.Add(m_lblContactsTip, 0, 3);
            m_pnlTable.Controls.Add(m_pnlCategories, 1, 4);
            m_pnlTable.Controls.Add(m_lblCategoryTip, 0, 4);
            m_pnlTable.Controls.Add(m_lblIsPurchasedTip, 0, 2);
            m_pnlTable.Controls.Add(m_pnlPriority, 1, 2);
            m_pnlTable.Controls.Add(m_tbName, 1, 0);
            m_pnlTable.Dock = DockStyle.Fill;
            m_pnlTable.Location = new Point(0, 0);
            m_pnlTable.Margin = new Padding(0);
            m_pnlTable.Name = "m_pnlTable";
            m_pnlTable.RowCount = 6;
            m_pnlTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            m_pnlTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            m_pnlTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            m_pnlTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            m_pnlTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            m_pnlTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 5F));
            m_pnlTable.Size = new Size(710, 135);
            m_pnlTable.TabIndex = 1;
            // 
            // m_pnlContacts
            // 
            m_pnlContacts.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_pnlContacts.Controls.Add(m_lblContacts);
            m_pnlContacts.Controls.Add(m_btnAddContacts);
            m_pnlContacts.Location = new Point(100, 78);
            m_pnlContacts.Margin = new Padding(0);
            m_pnlContacts.Name = "m_pnlContacts";
            m_pnlContacts.Size = new Size(443, 26);
            m_pnlContacts.TabIndex = 3;
            // 
            // m_lblContacts
            // 
            m_lblContacts.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_lblContacts.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            m_lblContacts.Location = new Point(126, 8);
            m_lblContacts.Margin = new Padding(0);
            m_lblContacts.Name = "m_lblContacts";
            m_lblContacts.Size = new Size(317, 13);
            m_lblContacts.TabIndex = 1;
            // 
            // m_btnAddContacts
            // 
            m_btnAddContacts.Appearance.BackColor = Color.Transparent;
            m_btnAddContacts.Appearance.Options.UseBackColor = true;
            m_btnAddContacts.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            m_btnAddContacts.Location = new Point(0, 0);
            m_btnAddContacts.Margin = new Padding(0);
            m_btnAddContacts.Name = "m_btnAddContacts";
            m_btnAddContacts.Size = new Size(109, 23);
            m_btnAddContacts.TabIndex = 0;
            m_btnAddContacts.Text = "Select Contacts";
            // 
            // m_lblNameTip
            // 
            m_lblNameTip.Anchor = AnchorStyles.Left;
            m_lblNameTip.Location = new Point(0, 6);
            m_lblNameTip.Margin = new Padding(0);
            m_lblNameTip.Name = "m_lblNameTip";
            m_lblNameTip.Size = new Size(79, 13);
            m_lblNameTip.TabIndex = 2;
            m_lblNameTip.Text = @"Company name";
            // 
            // m_tbURL
            // 
            m_tbURL.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_tbURL.Location = new Point(100, 29);
            m_tbURL.Margin = new Padding(0, 3, 0, 3);
            m_tbURL.Name = "m_tbURL";
            m_tbURL.Size = new Size(443, 20);
            m_tbURL.TabIndex = 2;
            // 
            // m_lblURLTip
            // 
            m_lblURLTip.Anchor = AnchorStyles.Left;
            m_lblURLTip.Location = new Point(0, 32);
            m_lblURLTip.Margin = new Padding(0);
            m_lblURLTip.Name = "m_lblURLTip";
            m_lblURLTip.Size = new Size(43, 13);
            m_lblURLTip.TabIndex = 4;
            m_lblURLTip.Text = "Website";
            // 
            // m_lblContactsTip
            // 
            m_lblContactsTip.Anchor = AnchorStyles.Left;
            m_lblContactsTip.Location = new Point(0, 84);
            m_lblContactsTip.Margin = new Padding(0);
            m_lblContactsTip.Name = "m_lblContactsTip";
            m_lblContactsTip.Size = new Size(56, 13);
            m_lblContactsTip.TabIndex = 12;
            m_lblContactsTip.Text = "Contact(s)";
            // 
            // m_pnlCategories
            // 
            m_pnlCategories.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_pnlCategories.Controls.Add(m_lblCategories);
            m_pnlCategories.Controls.Add(m_btnSelectCategory);
            m_pnlCategories.Location = new Point(100, 104);
            m_pnlCategories.Margin = new Padding(0);
            m_pnlCategories.Name = "m_pnlCategories";
            m_pnlCategories.Size = new Size(443, 26);
            m_pnlCategories.TabIndex = 4;
            // 
            // m_lblCategories
            // 
            m_lblCategories.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_lblCategories.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            m_lblCategories.Location = new Point(126, 5);
            m_lblCategories.Margin = new Padding(0);
            m_lblCategories.Name = "m_lblCategories";
            m_lblCategories.Size = new Size(317, 13);
            m_lblCategories.TabIndex = 11;
            // 
            // m_btnSelectCategory
            // 
            m_btnSelectCategory.Appearance.BackColor = Color.Transparent;
            m_btnSelectCategory.Appearance.Options.UseBackColor = true;
            m_btnSelectCategory.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            m_btnSelectCategory.Location = new Point(0, 0);
            m_btnSelectCategory.Margin = new Padding(0);
            m_btnSelectCategory.Name = "m_btnSelectCategory";
            m_btnSelectCategory.Size = new Size(109, 23);
            m_btnSelectCategory.TabIndex = 13;
            m_btnSelectCategory.Text = "Select Categories";
            // 
            // m_lblCategoryTip
            // 
            m_lblCategoryTip.Anchor = AnchorStyles.Left;
            m_lblCategoryTip.Location = new Point(0, 110);
            m_lblCategoryTip.Margin = new Padding(0);
            m_lblCategoryTip.Name = "m_lblCategoryTip";
            m_lblCategoryTip.Size = new Size(47, 13);
            m_lblCategoryTip.TabIndex = 16;
            m_lblCategoryTip.Text = @"Category";
            // 
            // m_lblIsPurchasedTip
            // 
            m_lblIsPurchasedTip.Anchor = AnchorStyles.Left;
            m_lblIsPurchasedTip.Location = new Point(0, 58);
            m_lblIsPurchasedTip.Margin = new Padding(0);
            m_lblIsPurchasedTip.Name = "m_lblIsPurchasedTip";
            m_lblIsPurchasedTip.Size = new Size(54, 13);
            m_lblIsPurchasedTip.TabIndex = 4;
            m_lblIsPurchasedTip.Text = "Purchased";
            // 
            // m_pnlPriority
            // 
            m_pnlPriority.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_pnlPriority.Controls.Add(m_spnPriority);
            m_pnlPriority.Controls.Add(m_lblPriorityTip);
            m_pnlPriority.Controls.Add(m_cbIsPurchased);
            m_pnlPriority.Location = new Point(100, 52);
            m_pnlPriority.Margin = new Padding(0);
            m_pnlPriority.Name = "m_pnlPriority";
            m_pnlPriority.Size = new Size(443, 26);
            m_pnlPriority.TabIndex = 17;
            // 
            // m_spnPriority
            // 
            m_spnPriority.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_spnPriority.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            m_spnPriority.Location = new Point(180, 2);
            m_spnPriority.Name = "m_spnPriority";
            m_spnPriority.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            m_spnPriority.Size = new Size(263, 20);
            m_spnPriority.TabIndex = 10;
            // 
            // m_lblPriorityTip
            // 
            m_lblPriorityTip.Anchor = AnchorStyles.Left;
            m_lblPriorityTip.Location = new Point(82, 6);
            m_lblPriorityTip.Margin = new Padding(0, 3, 0, 3);
            m_lblPriorityTip.Name = "m_lblPriorityTip";
            m_lblPriorityTip.Size = new Size(84, 13);
            m_lblPriorityTip.TabIndex = 9;
            m_lblPriorityTip.Text = "Priority";
            // 
            // m_cbIsPurchased
            // 
            m_cbIsPurchased.Location = new Point(0, 2);
            m_cbIsPurchased.Margin = new Padding(0);
            m_cbIsPurchased.Name = "m_cbIsPurchased";
            m_cbIsPurchased.Properties.Caption = "";
            m_cbIsPurchased.Size = new Size(20, 20);
            m_cbIsPurchased.TabIndex = 8;
            // 
            // m_tbName
            // 
            m_tbName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_tbName.Location = new Point(100, 3);
            m_tbName.Margin = new Padding(0, 3, 0, 3);
            m_tbName.Name = "m_tbName";
            m_tbName.Size = new Size(443, 20);
            m_tbName.TabIndex = 1;
            // 
            // CtrlName
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_pnlTable);
            Margin = new Padding(0);
            Name = "CtrlName";
            Size = new Size(710, 135);
            m_pnlTable.ResumeLayout(false);
            m_pnlTable.PerformLayout();
            m_pnlContacts.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)m_tbURL.Properties).EndInit();
            m_pnlCategories.ResumeLayout(false);
            m_pnlPriority.ResumeLayout(false);
            m_pnlPriority.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)m_spnPriority.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)m_cbIsPurchased.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)m_tbName.Properties).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
