/*
 * Edits a company record held in m_companyLong, which the host supplies through the NewCompany or
 * LoadCompany supported action: either a blank record, or one that is checked out and then read
 * from the server. Each of the four tab controls is created the first time its tab is selected.
 * LoadData copies the record into a tab's control and SaveData copies the control's values back.
 * SaveCompany pulls all four tabs, validates the name, email addresses and duplicates, inserts or
 * updates, then re-reads the record and refreshes the tabs. Closing prompts to save unsaved
 * changes and checks the record in. Shared update and remove events refresh or close the form, and
 * m_isLoadingData keeps data pushed into controls from counting as user edits.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.XtraEditors;

using PELDEBEX.Library.FormLibrary;

using PELDEBEX.Client.Access.Cache;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Calendar.Editor.EventArgs;
using PELDEBEX.Client.Framework.Generic;
using PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs;
using PELDEBEX.Client.Framework.Main.Shell.EventArgs;
using PELDEBEX.Client.Framework.Main.Shell.Types;
using PELDEBEX.Client.Framework.Note.Editor.EventArgs;
using PELDEBEX.Client.Framework.Opportunity.Editor.EventArgs;
using PELDEBEX.Client.Framework.Email.Editor.EventArgs;
using PELDEBEX.Client.Framework.Map.EventArgs;
using PELDEBEX.Client.Framework.Attributes;
using PELDEBEX.Client.Language;
using PELDEBEX.Client.Framework.Default.EventArgs;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Framework.Entity.EntityDetail.EventArgs;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.Library.ClientLibrary;
using PELDEBEX.Client.Access.Proxy;

using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Extension;
using PELDEBEX.ServerCluster.IM;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.Server;
using PELDEBEX.ServerCluster.Task;

using log4net;
using EntityType = PELDEBEX.ServerCluster.Object.EntityType;
#endregion Using Directives

namespace PELDEBEX.Client.Entity.CompanyDetail.CompanyDetail
{
	using Entity = PELDEBEX.ServerCluster.Object.Entity;

	/// <summary>
	/// Form for editing an Company.
	/// </summary>
	[Module("Entity.CompanyDetail.Modules.frmCompany", AllowMultipleInstances = true)]
	public sealed class FrmCompany : BaseForm
	{
		#region Constructors
		/// <summary>
		/// Constructs a <c>FrmCompany</c> form.
		/// </summary>
		public FrmCompany()
		{
			// InitializeComponent must run first because every later step uses the designer
			// controls. InitControls runs before any record exists, InitEvents wires the form and
			// control handlers, and RegisterHandlers adds the supported actions through which the
			// host later hands in the record.
			InitializeComponent();
			InitControls();
			InitEvents();
			RegisterHandlers();
		}
		#endregion Constructors

		#region Destructor
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Undoes the four subscriptions RegisterHandlers made on shared sources, so those
			// sources stop calling handlers of this disposed form.
			if (disposing)
			{
				// A new delegate over the same method and instance compares equal to the one that
				// was added, so -= removes the registered handler.
				EntityItemEvents.UpdateEntityItem -= new UpdateEntityItemEventHandler(CompanyEvents_UpdateCompany);
				EntityItemEvents.RemoveEntityItem -= new RemoveEntityItemEventHandler(EntityItemEvents_RemoveEntityItem);
				ModuleInfoCollection.DefaultModule.RemoveSupportedEvent("Default.EventKeys.EntityNameChanged", OnEntityNameChanged);
				 LanguageService.LanguageChanged -= LanguageService_OnLanguageChanged;
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion Destructor

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmCompany));
			this.m_chkTopMost = new DevExpress.XtraEditors.CheckEdit();
            this.m_cmdApply = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdCancel = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdOK = new DevExpress.XtraEditors.SimpleButton();
            this.m_imgCompany = new System.Windows.Forms.PictureBox();
            this.m_tclMain = new DevExpress.XtraTab.XtraTabControl();
            this.m_tpgDetails = new DevExpress.XtraTab.XtraTabPage();
            this.m_tpgSocialNetwork = new DevExpress.XtraTab.XtraTabPage();
            this.m_tpgCustomFields = new DevExpress.XtraTab.XtraTabPage();
            this.m_tpgComment = new DevExpress.XtraTab.XtraTabPage();
            this.m_lblEntityName = new DevExpress.XtraEditors.LabelControl();
            this.m_grpLine = new System.Windows.Forms.GroupBox();
            this.m_grpInnerLine = new System.Windows.Forms.GroupBox();
            this.m_lblEntityType = new DevExpress.XtraEditors.LabelControl();
            this.m_grpBottomLine = new System.Windows.Forms.GroupBox();
            this.m_chkPostAction = new DevExpress.XtraEditors.CheckEdit();
            this.m_cboPostAction = new DevExpress.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkTopMost.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_imgCompany)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_tclMain)).BeginInit();
            this.m_tclMain.SuspendLayout();
            this.m_grpLine.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkPostAction.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboPostAction.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_chkTopMost
            // 
            this.m_chkTopMost.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_chkTopMost.Location = new System.Drawing.Point(665, 10);
            this.m_chkTopMost.Name = "m_chkTopMost";
            this.m_chkTopMost.Properties.Caption = "Always on &top";
            this.m_chkTopMost.Size = new System.Drawing.Size(100, 19);
            this.m_chkTopMost.TabIndex = 49;
            // 
            // m_cmdApply
            // 
            this.m_cmdApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cmdApply.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cmdApply.Location = new System.Drawing.Point(680, 685);
            this.m_cmdApply.Name = "m_cmdApply";
            this.m_cmdApply.Size = new System.Drawing.Size(75, 26);
            this.m_cmdApply.TabIndex = 48;
            this.m_cmdApply.Text = "&Apply";
            // 
            // m_cmdCancel
            // 
            this.m_cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cmdCancel.Location = new System.Drawing.Point(599, 685);
            this.m_cmdCancel.Name = "m_cmdCancel";
            this.m_cmdCancel.Size = new System.Drawing.Size(75, 26);
            this.m_cmdCancel.TabIndex = 47;
            this.m_cmdCancel.Text = "&Cancel";
            // 
            // m_cmdOK
            // 
            this.m_cmdOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cmdOK.Location = new System.Drawing.Point(518, 685);
            this.m_cmdOK.Name = "m_cmdOK";
            this.m_cmdOK.Size = new System.Drawing.Size(75, 26);
            this.m_cmdOK.TabIndex = 46;
            this.m_cmdOK.Text = "&OK";
            // 
            // m_imgCompany
            // 
            this.m_imgCompany.Image = global::PELDEBEX.Client.Entity.CompanyDetail.Properties.Resources.company1;
            this.m_imgCompany.Location = new System.Drawing.Point(12, 12);
            this.m_imgCompany.Name = "m_imgCompany";
            this.m_imgCompany.Size = new System.Drawing.Size(48, 48);
            this.m_imgCompany.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.m_imgCompany.TabIndex = 44;
            this.m_imgCompany.TabStop = false;
            // 
            // m_tclMain
            // 
            this.m_tclMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_tclMain.Appearance.BackColor = System.Drawing.Color.FromArgb(235, 236, 239);
            this.m_tclMain.Appearance.Options.UseBackColor = true;
            this.m_tclMain.AppearancePage.Header.BackColor = System.Drawing.Color.FromArgb(235, 236, 239);
            this.m_tclMain.AppearancePage.Header.Options.UseBackColor = true;
            this.m_tclMain.HeaderAutoFill = DevExpress.Utils.DefaultBoolean.False;
            this.m_tclMain.Location = new System.Drawing.Point(12, 92);
            this.m_tclMain.MultiLine = DevExpress.Utils.DefaultBoolean.True;
            this.m_tclMain.Name = "m_tclMain";
            this.m_tclMain.SelectedTabPage = this.m_tpgDetails;
            this.m_tclMain.Size = new System.Drawing.Size(748, 562);
            this.m_tclMain.TabIndex = 50;
            this.m_tclMain.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.m_tpgDetails,
            this.m_tpgSocialNetwork,
            this.m_tpgCustomFields,
            this.m_tpgComment});
            // 
            // m_tpgDetails
            // 
            this.m_tpgDetails.Image = global::PELDEBEX.Client.Entity.CompanyDetail.Properties.Resources.details;
            this.m_tpgDetails.Name = "m_tpgDetails";
            this.m_tpgDetails.Size = new System.Drawing.Size(742, 531);
            this.m_tpgDetails.Text = "Details";
            // 
            // m_tpgSocialNetwork
            // 
            this.m_tpgSocialNetwork.Image = global::PELDEBEX.Client.Entity.CompanyDetail.Properties.Resources.social_network;
            this.m_tpgSocialNetwork.Name = "m_tpgSocialNetwork";
            this.m_tpgSocialNetwork.Size = new System.Drawing.Size(758, 598);
            this.m_tpgSocialNetwork.Text = "Social Network";
            // 
            // m_tpgCustomFields
            // 
            this.m_tpgCustomFields.Image = global::PELDEBEX.Client.Entity.CompanyDetail.Properties.Resources.custom_fields;
            this.m_tpgCustomFields.Name = "m_tpgCustomFields";
            this.m_tpgCustomFields.Size = new System.Drawing.Size(758, 598);
            this.m_tpgCustomFields.Text = "Custom Fields";
            // 
            // m_tpgComment
            // 
            this.m_tpgComment.Image = global::PELDEBEX.Client.Entity.CompanyDetail.Properties.Resources.comment;
            this.m_tpgComment.Name = "m_tpgComment";
            this.m_tpgComment.Size = new System.Drawing.Size(758, 598);
            this.m_tpgComment.Text = "Comment";
            // 
            // m_lblEntityName
            // 
            this.m_lblEntityName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
										| System.Windows.Forms.AnchorStyles.Right)));
            this.m_lblEntityName.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.m_lblEntityName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.m_lblEntityName.Location = new System.Drawing.Point(81, 36);
            this.m_lblEntityName.Name = "m_lblEntityName";
            this.m_lblEntityName.Size = new System.Drawing.Size(549, 19);
            this.m_lblEntityName.TabIndex = 43;
            this.m_lblEntityName.Text = "Sample Company";
            // 
            // m_grpLine
            // 
            this.m_grpLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
										| System.Windows.Forms.AnchorStyles.Right)));
            this.m_grpLine.Controls.Add(this.m_grpInnerLine);
            this.m_grpLine.Location = new System.Drawing.Point(12, 72);
            this.m_grpLine.Name = "m_grpLine";
            this.m_grpLine.Size = new System.Drawing.Size(744, 4);
            this.m_grpLine.TabIndex = 45;
            this.m_grpLine.TabStop = false;
            // 
            // m_grpInnerLine
            // 
            this.m_grpInnerLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_grpInnerLine.Location = new System.Drawing.Point(0, 0);
            this.m_grpInnerLine.Name = "m_grpInnerLine";
            this.m_grpInnerLine.Size = new System.Drawing.Size(744, 4);
            this.m_grpInnerLine.TabIndex = 45;
            this.m_grpInnerLine.TabStop = false;
            // 
            // m_lblEntityType
            // 
            this.m_lblEntityType.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.m_lblEntityType.Location = new System.Drawing.Point(81, 19);
            this.m_lblEntityType.Name = "m_lblEntityType";
            this.m_lblEntityType.Size = new System.Drawing.Size(549, 13);
            this.m_lblEntityType.TabIndex = 51;
            this.m_lblEntityType.Text = "Company";
            // 
            // m_grpBottomLine
            // 
            this.m_grpBottomLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_grpBottomLine.Location = new System.Drawing.Point(12, 666);
            this.m_grpBottomLine.Name = "m_grpBottomLine";
            this.m_grpBottomLine.Size = new System.Drawing.Size(746, 4);
            this.m_grpBottomLine.TabIndex = 52;
            this.m_grpBottomLine.TabStop = false;
            // 
            // m_chkPostAction
            // 
            this.m_chkPostAction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_chkPostAction.Location = new System.Drawing.Point(12, 692);
            this.m_chkPostAction.Name = "m_chkPostAction";
            this.m_chkPostAction.Properties.Caption = "After closing, launch";
            this.m_chkPostAction.Size = new System.Drawing.Size(122, 19);
            this.m_chkPostAction.TabIndex = 57;
            // 
            // m_cboPostAction
            // 
            this.m_cboPostAction.Location = new System.Drawing.Point(140, 692);
            this.m_cboPostAction.Name = "m_cboPostAction";
            this.m_cboPostAction.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.DropDown)});
            this.m_cboPostAction.Size = new System.Drawing.Size(127, 20);
            this.m_cboPostAction.TabIndex = 56;
            // 
            // FrmCompany
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(768, 723);
            this.Controls.Add(this.m_chkPostAction);
            this.Controls.Add(this.m_cboPostAction);
            this.Controls.Add(this.m_grpBottomLine);
            this.Controls.Add(this.m_lblEntityType);
            this.Controls.Add(this.m_tclMain);
            this.Controls.Add(this.m_chkTopMost);
            this.Controls.Add(this.m_cmdApply);
            this.Controls.Add(this.m_cmdCancel);
            this.Controls.Add(this.m_cmdOK);
            this.Controls.Add(this.m_grpLine);
            this.Controls.Add(this.m_lblEntityName);
            this.Controls.Add(this.m_imgCompany);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmCompany";
            this.Text = "FrmCompany";
            ((System.ComponentModel.ISupportInitialize)(this.m_chkTopMost.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_imgCompany)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_tclMain)).EndInit();
            this.m_tclMain.ResumeLayout(false);
            this.m_grpLine.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_chkPostAction.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboPostAction.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion Component Designer generated code

		#region Private Methods
		/// <summary>
		/// Initialises controls. 
		/// </summary>
		private void InitControls()
		{
			// While this flag is set, SetFormTitle returns at once. The title calls made below
			// through OnEntityNameChanged and changeUILanguage therefore do nothing while
			// m_companyLong is still null; the title is first set by the supported action that
			// loads a record.
			m_isLoadingData = true;
			SetActionItems();

			// Apply starts disabled. Only ctrl_Modified or an UpdateUrl passed to OnLoadCompany
			// enable it, and a successful save disables it again.
			m_cmdApply.Enabled = false;

			// Passes a null key and null args because the handler only refreshes the title, which
			// is skipped here anyway while m_isLoadingData is true.
			OnEntityNameChanged(null, this, null);
			changeUILanguage();

			// A server setting may replace the custom fields tab caption. If reading it fails, the
			// failure is logged and the designer caption stays.
			SetCustomFieldTabName();
		    // Turning mnemonics off shows an ampersand in a company name literally instead of
		    // treating it as an access-key marker.
		    m_lblEntityName.UseMnemonic = false;

			m_isLoadingData = false;
		}
		#endregion Private Methods

		#region Implementation
		/// <summary>
		/// Initial events
		/// </summary>
		private void InitEvents()
		{
			// Init events ...
			this.Load += new EventHandler(FrmCompany_Load);
			this.Activated += new EventHandler(FrmCompany_Activated);
			this.Closing += new System.ComponentModel.CancelEventHandler(FrmCompany_Closing);
			this.FormClosed += new FormClosedEventHandler(FrmCompany_FormClosed);

			// Selecting a tab attaches its control on the first visit and then moves focus into
			// it.
			m_tclMain.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(m_tclMain_SelectedPageChanged);
			m_chkTopMost.CheckedChanged += new EventHandler(m_chkTopMost_CheckedChanged);
			// All three buttons share Menu_Click, which tells them apart by comparing the sender.
			m_cmdOK.Click += new EventHandler(Menu_Click);
			m_cmdCancel.Click += new EventHandler(Menu_Click);
			m_cmdApply.Click += new EventHandler(Menu_Click);

			m_chkPostAction.CheckedChanged += new System.EventHandler(m_chkPostAction_CheckedChanged);
		}

		/// <summary>
		/// Runs after the form has closed, using whatever m_companyLong holds at that moment. Each
		/// follow-up handler calls CheckExistingCompany first, so for a record that was never saved
		/// the user is asked to save it here.
		/// </summary>
		private void FrmCompany_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (m_chkPostAction.Checked)
				DoAction();
		}
		/// <summary>
		/// Trong trường hợp sau khi đóng và có lựa chọn
		/// </summary>
		private void m_chkPostAction_CheckedChanged(object sender, EventArgs e)
		{
			// The action combo can be used only while the box is ticked. SetActionItems starts it
			// disabled to match the unticked box.
			m_cboPostAction.Enabled = m_chkPostAction.Checked;			
		}

		/// <summary>
		/// Gets a new recording
		/// </summary>
		private void m_mnuNewRecording_ItemClick(object sender, ItemClickEventArgs e)
		{
			// CheckExistingCompany may save a new record first. When it returns false, because the
			// user declined or the save failed, no capture window is opened.
			if (!CheckExistingCompany())
				return;

			// Load the Capture module...
			// Get the company item...
			IEntityItem company =
				Shared.CommonDB.GetEntityItem(new Entity(EntityType.Company, m_companyLong.Company.Id));
			// The capture module is looked up by key and a new instance is created. It is loaded
			// with this company as the only item of a multi-entity argument, then centred over the
			// main form and shown.
			ModuleInfo moduleInfo = ModuleInfoCollection.InstanceOf()["Recording.Capture.Modules.frmCapture"];
			IModule module = moduleInfo.CreateModule();
			module.PerformAction(
				"Recording.Capture.SupportedKeys.Load",
				Global.Global.FrmMain,
				new MultiEntityArgs(
					EntityType.Company,
					new List<ItemType>(),
					new IEntityItem[] { company },
					null,
					EntityRelationType.Detail
				)
			);
			Library.FormLibrary.Common.CenterFormStartPosition((Form)module, Global.Global.FrmMain);
			module.ShowUI(false, null);
		}
	
		/// <summary>
		/// Event print
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_mnuPrint_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (!CheckExistingCompany())
				return;

			// The print worker takes entity items rather than the CompanyLong, so the company is
			// fetched as an item by its type and id.
			IEntityItem entityItem =
				Shared.CommonDB.GetEntityItem(new Entity(EntityType.Company, m_companyLong.Company.Id));

			AsyncWorker<IEntityItem[], string> printWorker = new PrintWorker();
			printWorker.WorkerCompleted += new AsyncWorker<IEntityItem[], string>.WorkerCompletedDelegate(m_printWorker_WorkerCompleted);
			printWorker.WorkerException +=
				new AsyncWorker<IEntityItem[], string>.WorkerExceptionDelegate(m_printWorker_WorkerException);
			// Printing runs on the worker. Its text result comes back through WorkerCompleted, and
			// exceptions only reach the log through WorkerException.
			printWorker.BeginRun(new IEntityItem[] {entityItem}, true, false, Global.Global.FrmMain);
		}
	    /// <summary>
	    /// Handles any exception the worker raises.
	    /// </summary>
	    /// <param name="sender">The sender of the event.</param>
	    /// <param name="ex">The exception that was raised by the worker.</param>
	    private void m_printWorker_WorkerException(object sender, Exception ex)
		{
			m_logger.Error(ex);
		}

	    /// <summary>
	    /// Handles when the print worker is done.
	    /// </summary>
	    /// <param name="sender">The sender of the event.</param>
	    /// <param name="ifSuccessful">Indicates whether the printing was successful.</param>
	    void m_printWorker_WorkerCompleted(object sender, bool ifSuccessful, string ret)
		{
			// A null or empty result means there is nothing to preview, so no dialog opens.
			if (ret == null || ret == string.Empty)
				return;
			// The worker may finish off the UI thread. The delegate is created once, cached in
			// m_populateUI, and PopulateUI is marshalled through Invoke. Invoke waits, so the
			// worker stays blocked until the modal preview is closed.
			if (InvokeRequired)
			{
				if (m_populateUI == null)
					m_populateUI = new PopulateUIDelegate(PopulateUI);
				Invoke(m_populateUI, new object[] { ret });
			}
			else
				PopulateUI(ret);
		}
		/// <summary>
		/// PopulateUI
		/// </summary>
		/// <param name="result"></param>
		private void PopulateUI(string result)
		{
			try
			{
				// The preview form is disposed when the using block ends. An exception from
				// creating or showing it is logged, not shown to the user.
				using (FrmPrintEntity f = new FrmPrintEntity(result))
				{
					f.ShowDialog(this);
				}
			}
			catch (Exception ex)
			{
				m_logger.Error(ex);
			}
		}

		/// <summary>
		/// Creates a new letter.
		/// </summary>
		private void m_mnuNewLetter_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (!CheckExistingCompany())
			{
				return;
			}
			try
			{
				// An empty template id means no default letter template is set. The user gets an
				// information box and no document is built.
				if (MSWordTemplate.instanceOf().MSWordTemplateId == Guid.Empty)
				{
					PELDEBEXMessageBox.Show(
						LanguageService.GetString("Form.Entity.EntityPanel.ctrlEntityListViewPanel.NewLetter.Message1"),
						LanguageService.GetString("Form.Entity.EntityPanel.ctrlEntityListViewPanel.NewLetter.Message1.Caption"),
						MessageBoxButtons.OK,
						MessageBoxIcon.Asterisk
						);
					return;
				}
				// Reads the template by id, fetches the company as an entity item and fills a new
				// document from both. Any failure from the read through Populate is logged at
				// debug level and reported with a generic warning.
				MSWordTemplateLong templateLong = ServerProvider.Server.MSWordTemplateDB.Read(MSWordTemplate.instanceOf().MSWordTemplateId);
				// Get the company item...
				IEntityItem company = Shared.CommonDB.GetEntityItem(new Entity(EntityType.Company,
					m_companyLong.Company.Id));

				MSWordDocument msWordDocument = new MSWordDocument();
				msWordDocument.Populate(templateLong, company);
			}
			catch (Exception ex)
			{
				m_logger.DebugFormat("Error in NewLetter, message: {0}, stack trace: {1}", ex.Message, ex.StackTrace);
				PELDEBEXMessageBox.Show(
					LanguageService.GetString("Form.Entity.EntityPanel.ctrlEntityListViewPanel.NewLetter.Message2"),
					LanguageService.GetString("Form.Entity.EntityPanel.ctrlEntityListViewPanel.NewLetter.Message1.Caption"),
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning
					);
			}
		}

		/// <summary>
		/// Opens the current information in the map function.
		/// </summary>
		private void m_mnuMap_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (!CheckExistingCompany())
				return;
			// With no post address there is nothing to locate, so an information box is shown
			// instead of opening the map.
			if (m_companyLong.PostAddresses.Count != 0)
			{

				// The company's default address is chosen; when none is marked as the default, its
				// first address is used.
				PostAddress companyAddress =
					m_companyLong.PostAddresses.Where(t => t.IsDefault == true).FirstOrDefault() ?? m_companyLong.PostAddresses[0];

				IEntityItem company =
					Shared.CommonDB.GetEntityItem(new Entity(EntityType.Company,
						m_companyLong.Company.Id));

				// The shell is first asked to show its map navigation item, then the map module is
				// asked to find the location.
				Actions.PerformAction("Main.Shell.Modules.frmMain",
					 "Main.Shell.SupportedKeys.ShowNavBarItem",
					 Global.Global.FrmMain,
					 new ShowNavBarItemArgs(NavBarItemType.Map));

				// The current user's address text becomes the starting point, wrapped in a
				// PostAddress that has only FullAddress set. The chosen company address is passed
				// as the single destination.
				string loginAddressText = Shared.UserDB.CurrentUserPublicInfo().PostAddress;

				PostAddress loginAddress = new PostAddress();
				loginAddress.FullAddress = loginAddressText;

				Actions.PerformAction("Map.Modules.ctrlMain",
				"Map.SupportedKeys.FindLocation",
				   Global.Global.FrmMain,
				   new FindLocationEventArgs(
					   EntityType.Company,
					   new IEntityItem[] { company },
					   loginAddress,
					   new PostAddress[] { companyAddress }

					)
				);
			}
			else
			{
				MessageBox.Show(LanguageService.GetString("Form.Company.Message2"),
					LanguageService.GetString("Form.Company.Message2.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Delete company.
		/// </summary>
		private void m_mnuDelete_ItemClick(object sender, ItemClickEventArgs e)
		{
			// A record that was never saved is simply closed. For a saved record, after Yes, Close
			// runs before Delete, so FrmCompany_Closing (the save prompt if modified, then the
			// check-in) has run by the time Delete is called with this form as sender.
			if (m_companyLong.Company.Id == Guid.Empty)
				Close();
			else if (MessageBox.Show(LanguageService.GetString("Form.Company.Message1"),
				LanguageService.GetString("Form.Company.Message1.Caption"), MessageBoxButtons.YesNo,
				MessageBoxIcon.Question) == DialogResult.Yes)
			{
				Close();
				Shared.CompanyDB.Delete(this, m_companyLong.Company.Id);
			}
		}

		/// <summary>
		/// Save and close
		/// </summary>
		private void m_mnuSaveClose_ItemClick(object sender, ItemClickEventArgs e)
		{
			// Reuses the OK path by passing m_cmdOK as sender, so Menu_Click saves when there are
			// changes and then closes.
			Menu_Click(m_cmdOK, new System.EventArgs());
		}

		/// <summary>
		/// New Email
		/// </summary>
		private void m_mnuNewEmail_ItemClick(object sender, ItemClickEventArgs e)
		{
			// After the company is known to be saved, its default email address is read. If one
			// exists, the recipient is the entity name followed by the address in angle brackets;
			// for example name N and address a@b give "N <a@b>". Otherwise the recipient passed to
			// the composer is null.
			if (!CheckExistingCompany())
				return;

			List<Entity> businessEntity = new List<Entity>();
			businessEntity.Add(new Entity(EntityType.Company, m_companyLong.Company.Id));

			// Get email address
			PELDEBEX.ServerCluster.Property.EmailAddress emailAddress = Shared.EmailAddressDB.ReadDefault(new Entity(EntityType.Company, m_companyLong.Company.Id));
			
			// Create the default recipient
			string recipient = emailAddress == null ? null :
				string.Format("{0} <{1}>", Shared.GetEntityName(new Entity(EntityType.Company, m_companyLong.Company.Id)), emailAddress.Email);

			// Invoke a new email...
			
			Actions.PerformAction(
				"Email.Editor.Modules.EmailEditor",
				"Email.Editor.SupportedKeys.ComposeEmail",
				Global.Global.FrmMain,
				new ComposeNewEmailEventArgs(recipient)
			);
		}

		/// <summary>
		/// New appointment
		/// </summary>
		private void m_mnuNewApp_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (!CheckExistingCompany())
				return;

			List<Entity> businessEntity = new List<Entity>();
			businessEntity.Add(new Entity(EntityType.Company, m_companyLong.Company.Id));

			// The subject is the localized appointment word, a dash and the company name, plus a
			// trailing space; word W and name N give "W - N ". Unlike the email handler, a missing
			// default address gives an empty recipient string rather than null.
			string subject = string.Format("{0} - {1} ", LanguageService.GetString("Common.Entity.Appointment"), m_companyLong.Company.CompanyName);
			
			PELDEBEX.ServerCluster.Property.EmailAddress emailAddress = Shared.EmailAddressDB.ReadDefault(new Entity(EntityType.Company, m_companyLong.Company.Id));
			
			string recipient = emailAddress == null ? string.Empty : string.Format("{0} <{1}>", Shared.GetEntityName(new Entity(EntityType.Company, m_companyLong.Company.Id)), emailAddress.Email);

			// Invoke a new appointment...
			Actions.PerformAction(
				"Calendar.Editor.Modules.CalendarEditor",
				"Calendar.Editor.SupportedKeys.ComposeAppointment",
				Global.Global.FrmMain,
				new ComposeNewAppointmentArgs(subject, recipient, businessEntity)
			);
		}

		/// <summary>
		/// New note
		/// </summary>
		private void m_mnuNewNote_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (!CheckExistingCompany())
				return;

			// The company is passed as the single business entity with a Detail relation. The
			// subject is the localized note word, a dash and the company name.
			List<Entity> businessEntity = new List<Entity>();
			businessEntity.Add(new Entity(EntityType.Company, m_companyLong.Company.Id));

			string subject = string.Format("{0} - {1}", LanguageService.GetString("Common.Entity.Note"), m_companyLong.Company.CompanyName);

			Actions.PerformAction(
				"Note.Editor.Modules.NoteEditor",
				"Note.Editor.SupportedKeys.ComposeNote",
				Global.Global.FrmMain,
				new ComposeNewNoteArgs(subject, businessEntity, null, EntityRelationType.Detail)
			);
		}

		/// <summary>
		/// New activity
		/// </summary>
		private void m_mnuNewTask_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (!CheckExistingCompany())
				return;

			List<Entity> businessEntity = new List<Entity>();
			businessEntity.Add(new Entity(EntityType.Company, m_companyLong.Company.Id));

			string subject = string.Format("{0} - {1}", LanguageService.GetString("Common.Entity.Task"), m_companyLong.Company.CompanyName);

			// The task viewer's primary module is reused when one exists; otherwise a module is
			// created. Either way it receives a Compose request carrying the subject and this
			// company as a Detail business entity.
			IModule module = ModuleInfoCollection.InstanceOf()["Task.Module.Viewer"].PrimaryModule;
			if (module == null)
				module = ModuleInfoCollection.InstanceOf()["Task.Module.Viewer"].CreateModule(true);
			module.PerformAction<PELDEBEX.ServerCluster.Task.Task, StandardKeys>(StandardKeys.Compose, Global.Global.FrmMain, new ComposeArgs(subject, businessEntity, null, EntityRelationType.Detail));
		}

		/// <summary>
		/// New opp
		/// </summary>
		private void m_mnuNewOpp_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (!CheckExistingCompany())
				return;

			// The opportunity subject is built inline in the same "word - name" form, and this
			// company is passed as the only business entity.
			List<Entity> businessEntity = new List<Entity>();
			businessEntity.Add(new Entity(EntityType.Company, m_companyLong.Company.Id));

			Actions.PerformAction(
				"Opportunity.Editor.Modules.OpportunityEditor",
				"Note.Editor.SupportedKeys.ComposeOpportunity",
				Global.Global.FrmMain,
				new ComposeNewOpportunityArgs(string.Format("{0} - {1}", LanguageService.GetString("Common.Entity.Opportunity"), m_companyLong.Company.CompanyName), businessEntity, null, EntityRelationType.Detail)
			);
		}

		/// <summary>
		/// Checks for an existing company.
		/// </summary>
		/// <returns>True if there exists a company, otherwise false.</returns>
		private bool CheckExistingCompany()
		{
			// For an unsaved record (empty id) the user is asked to save it first. Yes runs
			// SaveCompany under a wait cursor, which the finally block restores even if saving
			// throws, and the save result is returned. No returns false. For a record that already
			// has an id, the final expression is true.
			if (m_companyLong.Company.Id == Guid.Empty)
			{
				if (MessageBox.Show(LanguageService.GetString("Form.Company.Message3"),
					LanguageService.GetString("Form.Company.Message3.Caption"), MessageBoxButtons.YesNo,
					MessageBoxIcon.Question) == DialogResult.Yes)
				{
					bool blnResult = false;
					try
					{
						Cursor = Cursors.WaitCursor;
						blnResult = SaveCompany();
					}
					finally
					{
						Cursor = Cursors.Default;
					}
					return blnResult;
				}
				else
					return false;
			}
			else
				return m_companyLong.Company.Id != Guid.Empty;
		}
		#endregion Implementation

		#region Extension Implementation
		/// <summary>
		/// Called once from the constructor. Base registrations come first, then the two actions
		/// the host uses to supply a record, then the entity-name, update, remove and language
		/// subscriptions that Dispose later removes.
		/// </summary>
		public override void RegisterHandlers()
		{
			//Comon functions
			base.RegisterHandlers();

			base.AddSupportedAction("Entity.CompanyDetail.SupportedKeys.NewCompany", OnNewCompany);
			base.AddSupportedAction("Entity.CompanyDetail.SupportedKeys.LoadCompany", OnLoadCompany);
			ModuleInfoCollection.DefaultModule.AddSupportedEvent("Default.EventKeys.EntityNameChanged", OnEntityNameChanged);
			EntityItemEvents.UpdateEntityItem +=
				new UpdateEntityItemEventHandler(CompanyEvents_UpdateCompany);
			EntityItemEvents.RemoveEntityItem += new RemoveEntityItemEventHandler(EntityItemEvents_RemoveEntityItem);
			LanguageService.LanguageChanged += LanguageService_OnLanguageChanged;
		}

		/// <summary>
		/// Sets the custom field tab name from the server setting.
		/// </summary>
		private void SetCustomFieldTabName()
		{
			try
			{
				// The setting value is used only when the setting exists and its value is neither
				// null nor empty.
				ServerSetting setting = m_server.ServerSettingDB.Get("CustomFieldTabName");
				if (setting != null && !String.IsNullOrEmpty(setting.Value))
					m_tpgCustomFields.Text = setting.Value;
			}
			catch (Exception ex)
			{
				m_logger.Error(ex);
			}
		}

        /// <summary>
        /// Set các action được chọn khi close
        /// </summary>
        private void SetActionItems()
        {
            // The order of these items fixes the indices DoAction switches on: 0 email, 1
            // appointment, 2 note, 3 opportunity, 4 task, 5 letter. Adding or reordering items
            // here needs the same change in DoAction.
            m_cboPostAction.Properties.Items.Add(LanguageService.GetString("Action.NewEmail"));
            m_cboPostAction.Properties.Items.Add(LanguageService.GetString("Action.NewApp"));
            m_cboPostAction.Properties.Items.Add(LanguageService.GetString("Action.NewNote"));
            m_cboPostAction.Properties.Items.Add(LanguageService.GetString("Action.NewOpp"));
            m_cboPostAction.Properties.Items.Add(LanguageService.GetString("Action.NewTask"));
			m_cboPostAction.Properties.Items.Add(LanguageService.GetString("Action.NewLetter"));

            // The first item is preselected and the combo stays disabled until the checkbox is
            // ticked. DisableTextEditor stops typing in the box, so only listed items can be
            // picked.
            m_cboPostAction.SelectedIndex = 0;
            m_cboPostAction.Enabled = false;            
            m_cboPostAction.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        }

		/// <summary>
		/// Event on new Company
		/// </summary>
		private System.EventArgs OnNewCompany(string key, object sender, System.EventArgs e)
		{
			// New mode makes SaveCompany insert and makes the update and remove handlers ignore
			// events. The blank record's checkout user and owner are both the login user.
			m_mode = Mode.New;

			NewFormArgs args = (NewFormArgs)e;

			m_companyLong = new CompanyLong();
			m_companyLong.Company = new Company();

			m_companyLong.Company.CheckoutUserId = Global.Global.LoginUserId;
			m_companyLong.Company.OwnerId = Global.Global.LoginUserId;

			// OwnerEntity is set from the caller's user id here, but SaveCompany sets OwnerEntity
			// again in both of its branches before inserting.
			m_companyLong.OwnerEntity = new Entity(EntityType.User, args.UserId);

			// A parent that is not a user becomes the single linked business entity.
			if (args.ParentEntity.EntityType != EntityType.User)
				m_companyLong.BusinessEntities = new Entity[] { args.ParentEntity.Entity };

			// If the parent is an account, get any contact relation(s).
			bool blnAllowShareContactsCompanies = false;
			AdministrationSettings<Linking> linkOptions = Administration.LinkingSettings;
			if (linkOptions[Linking.AllowShareContactsCompanies].IsAllowed)
				blnAllowShareContactsCompanies = true;
			// When the parent is an account and the linking settings allow sharing, the link list
			// is rebuilt as that account plus every contact related to it by a Detail relation.
			// This replaces the single-parent list set just above.
			if (args.ParentEntity.Entity.EntityType == EntityType.Account && blnAllowShareContactsCompanies)
			{
				List<Entity> lstBusinessEntities = new List<Entity>();
				lstBusinessEntities.Add(args.ParentEntity.Entity);
				Guid[] contactIds = Shared.EntityRelationDB.ListAllIds(EntityType.Account, args.ParentEntity.Entity.Id, EntityType.Contact, EntityRelationType.Detail);
				foreach (Guid contactId in contactIds)
				{
					lstBusinessEntities.Add(new Entity(EntityType.Contact, contactId));
				}
				m_companyLong.BusinessEntities = lstBusinessEntities.ToArray();
			}

			// Every company metadata definition gets a null value keyed by its name in the new
			// extension, so the custom fields tab finds one entry per field.
			m_companyLong.CompanyMetas = m_server.CompanyMetaDB.LoadAll();
			m_companyLong.Extension = new CompanyExtension();
			foreach (CompanyMeta metadata in m_companyLong.CompanyMetas)
			{
				m_companyLong.Extension.Extensions[metadata.Name] = null;
			}
			m_companyLong.Extension.IsRemoved = false;
			// A blank IM account is created so the social network tab has an object to read from
			// and write into.
			m_companyLong.IMAccount = new IMAccount { EntityType = EntityType.Company };

			m_isEditable = true;
			SetFormTitle();

			return null;
		}

		/// <summary>
		/// Event change Company
		/// </summary>
		private System.EventArgs OnLoadCompany(string key, object sender, System.EventArgs e)
		{
			// Load mode makes SaveCompany update and lets the update and remove handlers act on
			// this form.
			m_mode = Mode.Load;
			LoadFormArgs args = (LoadFormArgs)e;
			Guid companyId = args.Entity.Id;
			bool checkedOut = false;

			try
			{
				// CheckOut is called before Read so that the CheckoutUserId read back shows
				// whether this user obtained the lock. If it did not, the form opens read-only
				// through m_isEditable. A checkout taken before the read fails is released.
				m_server.CompanyDB.CheckOut(companyId);
				checkedOut = true;
				m_companyLong = m_server.CompanyDB.Read(companyId);
				LoadBusinessEntities();
			}
			catch (Exception ex)
			{
				m_logger.Error("Failed to read company from database!", ex);
				if (checkedOut)
					m_server.CompanyDB.CheckIn(companyId);
				string strLastCaption = LanguageService.GetString("Common.Dialog.16");
				PELDEBEXMessageBox.Show(ex.Message, strLastCaption);
				// When the checkout or read fails, the error is shown and the method returns null
				// before m_mode's record is replaced, the tabs are filled or the title is set.
				return null;
			}

			// The form is editable only when the checkout user read back is the login user.
			// LoadData passes this value to each tab control's IsEnabled.
			m_isEditable = m_companyLong.Company.CheckoutUserId == Global.Global.LoginUserId;
			// A record without an IM account gets one bound to its id and type, so the social
			// network tab has an object to use.
			if (m_companyLong.IMAccount == null)
				m_companyLong.IMAccount = new IMAccount { EntityId = m_companyLong.Company.Id, EntityType = EntityType.Company };			
			// A URL supplied by the caller replaces the homepage and marks the form modified with
			// Apply enabled, so closing prompts to save it.
			if (args.UpdateUrl != null)
			{
				m_companyLong.Company.Homepage = args.UpdateUrl;
				m_isModified = true;
				m_cmdApply.Enabled = true;
			}
			// LoadData fills only tab controls that already exist. A control created later gets
			// its data in AttachControl.
			LoadData(m_tpgDetails);
			LoadData(m_tpgCustomFields);
			LoadData(m_tpgComment);
			LoadData(m_tpgSocialNetwork);

			// The title name is kept apart from the record, so the details tab can update the
			// title while the user types, before anything is saved.
			m_companyName = m_companyLong.Company.CompanyName;
			SetFormTitle();
			
			return EventArgs.Empty;
		}

		/// <summary>
		/// Gets all relations company-contact and company-account
		/// </summary>
		private void LoadBusinessEntities()
		{
			// Collects Detail relations to contacts and then to accounts. Null arrays are skipped,
			// so BusinessEntities ends up as a possibly empty array, never null.
			Guid[] contacts = Shared.EntityRelationDB.ListAllIds(EntityType.Company,
					m_companyLong.Company.Id, EntityType.Contact, EntityRelationType.Detail);
			Guid[] accounts = Shared.EntityRelationDB.ListAllIds(EntityType.Company,
					m_companyLong.Company.Id, EntityType.Account, EntityRelationType.Detail);

			List<Entity> lstBusinessEntities = new List<Entity>();
			if (contacts != null)
			{
				foreach (Guid id in contacts)
					lstBusinessEntities.Add(new Entity(EntityType.Contact, id));
			}
			if (accounts != null)
			{
				foreach (Guid id in accounts)
					lstBusinessEntities.Add(new Entity(EntityType.Account, id));
			}
			m_companyLong.BusinessEntities = lstBusinessEntities.ToArray();
		}

		/// <summary>
		/// Forms the load.
		/// </summary>
		private void FrmCompany_Load(object sender, EventArgs e)
		{
			// The designer already selects the details tab, and re-selecting index 0 may raise no
			// change event. The handler is therefore called directly so the details control is
			// created, filled and focused.
			m_tclMain.SelectedTabPageIndex = 0;
			m_tclMain_SelectedPageChanged(null, null);
		}

		/// <summary>
		/// Forms the activated.
		/// </summary>
		private void FrmCompany_Activated(object sender, EventArgs e)
		{
			// Each activation puts focus back into the selected tab's control, if that control
			// exists.
			FocusInput();
		}

		/// <summary>
		/// Attaches and focuses the control of the selected tab page.
		/// </summary>
		private void m_tclMain_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
		{
			AttachControl();
			FocusInput();
		}

		/// <summary>
		/// Attachs the control.
		/// </summary>
		private void AttachControl()
		{
			// Each tab's control is created on its first selection, docked to fill the page, wired
			// to ctrl_Modified and filled by LoadData. The null check makes later visits reuse it.
			// Only the details control also reports name changes for the title.
			if (m_tclMain.SelectedTabPage == m_tpgDetails)
			{
				if (m_ctrlDetails == null)
				{
					m_ctrlDetails = new CtrlDetails();
					m_ctrlDetails.Dock = DockStyle.Fill;
					m_ctrlDetails.Modified += new EventHandler(ctrl_Modified);
					// When company name is changed in details tab...
					m_ctrlDetails.CompanyNameChanged += new CompanyNameChangedDelegate(m_ctrlDetails_CompanyNameChanged);
					m_tpgDetails.Controls.Add(m_ctrlDetails);
					LoadData(m_tpgDetails);
				}
			}
			else if (m_tclMain.SelectedTabPage == m_tpgCustomFields)
			{
				if (m_ctrlCustomFields == null)
				{
					m_ctrlCustomFields = new CtrlCustomFields();
					m_ctrlCustomFields.Dock = DockStyle.Fill;
					m_ctrlCustomFields.Modified += new EventHandler(ctrl_Modified);
					m_tpgCustomFields.Controls.Add(m_ctrlCustomFields);
					LoadData(m_tpgCustomFields);
				}
			}
			else if (m_tclMain.SelectedTabPage == m_tpgComment)
			{
				if (m_ctrlComment == null)
				{
					m_ctrlComment = new CtrlComment();
					m_ctrlComment.Dock = DockStyle.Fill;
					m_ctrlComment.Modified += new EventHandler(ctrl_Modified);
					m_tpgComment.Controls.Add(m_ctrlComment);
					LoadData(m_tpgComment);
				}
			}
			else if (m_tclMain.SelectedTabPage == m_tpgSocialNetwork)
			{
				if (m_ctrlSocialNetwork == null)
				{
					m_ctrlSocialNetwork = new CtrlSocialNetwork();
					m_ctrlSocialNetwork.Dock = DockStyle.Fill;
					m_ctrlSocialNetwork.Modified += new EventHandler(ctrl_Modified);
					m_tpgSocialNetwork.Controls.Add(m_ctrlSocialNetwork);
					LoadData(m_tpgSocialNetwork);
				}
			}
		}

		/// <summary>
		/// The name the user types updates only the title. The record's CompanyName changes when
		/// SaveData runs.
		/// </summary>
		private void m_ctrlDetails_CompanyNameChanged(object sender, string companyName)
		{
			m_companyName = companyName;
			SetFormTitle();
		}

		/// <summary>
		/// Sets the title
		/// </summary>
		private void SetFormTitle()
		{
			// Skipped while data is being loaded. The caller that finishes loading sets the title
			// afterwards.
			if (m_isLoadingData)
				return;

			m_lblEntityType.Text = Library.ClientLibrary.Entity.GetEntityName(EntityType.Company, true, true);

			// An empty name with changes shows "Untitled *" and the Modified caption format filled
			// with the entity type name. A name N with no changes shows N and the plain Title
			// format filled with N.
			if (String.IsNullOrEmpty(m_companyName))
			{
				if (m_isModified)
				{
					m_lblEntityName.Text = "Untitled *";
					Text = string.Format(LanguageService.GetString("Common.Form.Detail.Title.Modified"), Library.ClientLibrary.Entity.GetEntityName(EntityType.Company, true, true));
				}
				else
				{
					m_lblEntityName.Text = "Untitled";
					Text = string.Format(LanguageService.GetString("Common.Form.Detail.Title.Untitled"), Library.ClientLibrary.Entity.GetEntityName(EntityType.Company, true, true));
				}
			}
			else
			{
				m_lblEntityName.Text = m_companyName;
				if (m_isModified)
					Text = string.Format(LanguageService.GetString("Common.Form.Detail.Title.Modified"), m_companyName);
				else
					Text = string.Format(LanguageService.GetString("Common.Form.Detail.Title"), m_companyName);
			}
		}

		/// <summary>
		/// Controls the modified.
		/// </summary>
		private void ctrl_Modified(object sender, EventArgs e)
		{
			// Assigning Data to a tab control raises Modified. This guard keeps that from marking
			// the form dirty.
			if (m_isLoadingData)
				return;
			m_isModified = true;
			m_cmdApply.Enabled = true;
			SetFormTitle();
		}

		private void FocusInput()
		{
			if (m_tclMain.SelectedTabPage == m_tpgDetails)
			{
				if (m_ctrlDetails != null)
					m_ctrlDetails.FocusInput();
			}
			else if (m_tclMain.SelectedTabPage == m_tpgCustomFields)
			{
				if (m_ctrlCustomFields != null)
					m_ctrlCustomFields.FocusInput();
			}
			else if (m_tclMain.SelectedTabPage == m_tpgComment)
			{
				if (m_ctrlComment != null)
					m_ctrlComment.FocusInput();
			}
			else if (m_tclMain.SelectedTabPage == m_tpgSocialNetwork)
			{
				if (m_ctrlSocialNetwork != null)
					m_ctrlSocialNetwork.FocusInput();
			}
		}
		/// <summary>
		/// Menus Click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Menu_Click(object sender, System.EventArgs e)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				// OK saves only when there are changes and stays open if the save fails. Cancel
				// closes at once and leaves any prompt to FrmCompany_Closing. Apply saves and
				// keeps the form open. The finally block resets the wait cursor on every path.
				if (sender == m_cmdOK)
				{
					if (m_isModified)
						if (!SaveCompany())
							return;
					Close();
				}
				else if (sender == m_cmdCancel)
				{
					Close();
				}
				else if (sender == m_cmdApply)
				{
					if (m_isModified)
						SaveCompany();
				}
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}
		/// <summary>
		/// Sau khi Close thì xử lý các action được chọn trả về
		/// </summary>
		private void DoAction()
		{
			// Returns when the box is unticked, whoever calls this method.
			if (!m_chkPostAction.Checked)
				return;
			// Indices follow the item order in SetActionItems. An index outside 0 to 5, such as
			// -1, matches no case and nothing is launched.
			switch (m_cboPostAction.SelectedIndex)
			{
				case 0://Email
					m_mnuNewEmail_ItemClick(null, null);
					break;
				case 1://App
					m_mnuNewApp_ItemClick(null, null);
					break;
				case 2://Note
					m_mnuNewNote_ItemClick(null, null);
					break;
				case 3://Opp
					m_mnuNewOpp_ItemClick(null, null);
					break;
				case 4://Task
					m_mnuNewTask_ItemClick(null, null);
					break;
				case 5://Letter
					m_mnuNewLetter_ItemClick(null, null);
					break;
			}
		}

		/// <summary>
		/// Prompts when user press X button at the right corner of form
		/// </summary>
		private void FrmCompany_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Yes saves and keeps the form open if the save fails. No closes without saving.
			// Cancel keeps the form open.
			if (m_isModified)
			{
				string strMessage = string.Format(LanguageService.GetString("Common.Message.3"), Library.ClientLibrary.Entity.GetEntityName(EntityType.Company, true, false));
				string strLastCaption = LanguageService.GetString("Common.Message.4");
				DialogResult result = PELDEBEXMessageBox.Show(this, strMessage, strLastCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
				if (result == DialogResult.Yes)
				{
					if (!SaveCompany())
						e.Cancel = true;
				}
				else if (result == DialogResult.Cancel)
					e.Cancel = true;
			}

			// The check-in runs only when the close goes ahead, so a form that stays open keeps
			// its checkout.
			if (!e.Cancel)
				CheckIn();
		}

		/// <summary>
		/// Add frmcompany always on top
		/// </summary>
		private void m_chkTopMost_CheckedChanged(object sender, EventArgs e)
		{
			// Mirrors the checkbox. SaveCompany also puts TopMost back to this value after saving.
			this.TopMost = m_chkTopMost.Checked;
		}

		/// <summary>
		/// Loads the data of a tab page into its control.
		/// </summary>
		private void LoadData(DevExpress.XtraTab.XtraTabPage tabPage)
		{
			// The flag covers the whole method so that Modified events raised by assigning Data
			// are ignored. A branch does nothing until both its control and the record exist. The
			// detail lists are new List instances, so the control edits its own lists, while the
			// address, phone and email items inside are the same objects the record holds.
			m_isLoadingData = true;
			if (tabPage == m_tpgDetails)
			{
				if (m_ctrlDetails != null)
					if (m_companyLong != null)
					{
                        CompanyDetailData data = new CompanyDetailData();
						data.CompanyName = m_companyLong.Company.CompanyName;
						data.Website = m_companyLong.Company.Homepage;
                        data.Emails = new List<PELDEBEX.ServerCluster.Property.EmailAddress>(m_companyLong.EmailAddresses);
                        data.Phones = new List<PELDEBEX.ServerCluster.Property.PhoneNumber>(m_companyLong.PhoneNumbers);
						data.Addresses = new List<PostAddress>(m_companyLong.PostAddresses);
						m_ctrlDetails.Data = data;
						m_ctrlDetails.IsEnabled = m_isEditable;
					}
			}
			else if (tabPage == m_tpgCustomFields)
			{
				if (m_ctrlCustomFields != null)
					if (m_companyLong != null)
					{
						List<IEntityMeta> iEntityMetas = new List<IEntityMeta>();
						foreach (CompanyMeta metadata in m_companyLong.CompanyMetas)
							iEntityMetas.Add(metadata);
						m_ctrlCustomFields.Data = new CustomFieldsData
						{
							Extension = m_companyLong.Extension,
							Metadatas = iEntityMetas
						};
						m_ctrlCustomFields.IsEnabled = m_isEditable;
					}
			}
			else if (tabPage == m_tpgComment)
			{
				if (m_ctrlComment != null)
					if (m_companyLong != null)
					{
						m_ctrlComment.Data = m_companyLong.Company.Comment;
						m_ctrlComment.IsEnabled = m_isEditable;
					}
			}
			else if (tabPage == m_tpgSocialNetwork)
			{
				if (m_ctrlSocialNetwork != null)
					if (m_companyLong != null)
					{
						SocialNetworkData data = new SocialNetworkData
						{
							Facebook = m_companyLong.IMAccount.Facebook,
							Twitter = m_companyLong.IMAccount.Twitter,
							Skype = m_companyLong.IMAccount.Skype,
							LinkedIn = m_companyLong.IMAccount.LinkedIn,
							GooglePlus = m_companyLong.IMAccount.GooglePlus
						};
						m_ctrlSocialNetwork.Data = data;
						m_ctrlSocialNetwork.IsEnabled = m_isEditable;
					}
			}
			m_isLoadingData = false;
		}

		/// <summary>
		/// Get data controls
		/// </summary>
		private void SaveData(DevExpress.XtraTab.XtraTabPage tabPage)
		{
			// The reverse of LoadData. A tab whose control was never created is skipped, so that
			// part of the record keeps its loaded values. The detail lists replace the record's
			// lists outright, while the comment and social data are applied only when the control
			// returns non-null.
			if (tabPage == m_tpgDetails)
			{
				if (m_ctrlDetails != null)
					if (m_companyLong != null)
					{
						CompanyDetailData data = m_ctrlDetails.Data;
						m_companyLong.Company.CompanyName = data.CompanyName;
						m_companyLong.Company.Homepage = data.Website;
                        m_companyLong.EmailAddresses = data.Emails;
                        m_companyLong.PhoneNumbers = data.Phones;
						m_companyLong.PostAddresses = data.Addresses;
					}
			}
			else if (tabPage == m_tpgCustomFields)
			{
				if (m_ctrlCustomFields != null)
					if (m_companyLong != null)
						m_companyLong.Extension = m_ctrlCustomFields.Data.Extension;
			}
			else if (tabPage == m_tpgComment)
			{
				if (m_ctrlComment != null)
					if (m_companyLong != null)
					{
						string data = m_ctrlComment.Data;
						if (data != null)
							m_companyLong.Company.Comment = data;
					}
			}
			else if (tabPage == m_tpgSocialNetwork)
			{
				if (m_ctrlSocialNetwork != null)
					if (m_companyLong != null)
					{
						SocialNetworkData data = m_ctrlSocialNetwork.Data;
						if (data != null)
						{
							m_companyLong.IMAccount.Facebook = data.Facebook;
							m_companyLong.IMAccount.Skype = data.Skype;
							m_companyLong.IMAccount.Twitter = data.Twitter;
							m_companyLong.IMAccount.Skype = data.Skype;
							m_companyLong.IMAccount.LinkedIn = data.LinkedIn;
							m_companyLong.IMAccount.GooglePlus = data.GooglePlus;
						}
					}
			}
		}

		/// <summary>
		/// Saves company.
		/// </summary>
		/// <returns>Returns true to indicate success, otherwise false.</returns>
		private bool SaveCompany()
		{
			// For an existing record the server copy is re-read first. If someone else now holds
			// the checkout, a conflict box appears and nothing is written: Yes returns true, so OK
			// or the closing prompt goes on to close, and No or Cancel returns false.
			if (m_companyLong.Company.Id != Guid.Empty) //Check conflict editing
			{
				CompanyLong latestCompanyCheck = m_server.CompanyDB.Read(m_companyLong.Company.Id);
				if (latestCompanyCheck.Company.CheckoutUserId != Global.Global.LoginUserId)
				{
					string strMessage = LanguageService.GetString("Form.Entity.CompanyDetail.frmCompany.SaveConflict.Message");
					string strCaption = LanguageService.GetString("Form.Entity.CompanyDetail.frmCompany.SaveConflict.Caption");
					if (DialogResult.Yes == PELDEBEXMessageBox.Show(strMessage, strCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation))
					{
						return true;
					}
					else
						return false;
				}
			}

			// All four tabs are pulled into the record before it is validated.
			SaveData(m_tpgDetails);
			SaveData(m_tpgCustomFields);
			SaveData(m_tpgComment);
			SaveData(m_tpgSocialNetwork);

			// An empty name stops the save before any server write, and the form stays open.
			if (String.IsNullOrEmpty(m_companyLong.Company.CompanyName))
			{
				PELDEBEXMessageBox.Show(this, "Please fill in a name for this company!", "Missing Name",
					   MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
		
			
			// Check for duplicate email addresses
			Entity entity;
			// The email and duplicate checks run unless the record's id equals the login contact
			// id. In that case the owner becomes that contact instead of the login user.
			if (m_companyLong.Company.Id != Global.Global.LoginContactId)
			{
                try
                {
                    // Each address is looked up and the first entity found is checked. For a new
                    // record any match blocks the save. For an existing record only a match on a
                    // different entity blocks it; for example, a hit on this same company passes,
                    // while a hit on a contact shows that contact's type and name. A lookup
                    // failure also blocks the save.
                    for (int i = 0; i < m_companyLong.EmailAddresses.Count; i++)
                    {
                        entity = Shared.CommonDB.GetEntitiesFromEmailAddress(Global.Global.LoginUserId, m_companyLong.EmailAddresses[i].Email).FirstOrDefault();
                        if ((m_companyLong.Company.Id == Guid.Empty && entity != null)
                                    || (m_companyLong.Company.Id != Guid.Empty && entity != null && (entity.EntityType != EntityType.Company || entity.Id != m_companyLong.Company.Id)))
                        {
                            IEntityItem parentItem = Shared.CommonDB.GetEntityItem(entity);
                            string type = Library.ClientLibrary.Entity.GetEntityName(entity.EntityType, true, false);
                            PELDEBEXMessageBox.Show(this, string.Format(LanguageService.GetString("Common.Message.38"), type, parentItem.Name),
                                LanguageService.GetString("Common.Message.2"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    m_logger.Error("Failed to retrieve entity information !", ex);
                    string strErrorMessage = LanguageService.GetString("Common.Dialog.16");
                    PELDEBEXMessageBox.Show(ex.Message, strErrorMessage);
                    return false;
                }
				// The server is asked whether another company with a matching text form exists.
				// The user may still choose Yes to continue.
				if (Shared.CompanyDB.IsDuplicate(m_companyLong.Company.Id, m_companyLong.Company.ToString()))
				{
					if (PELDEBEXMessageBox.Show(this,
						string.Format(LanguageService.GetString("Common.Message.36"),
									  Library.ClientLibrary.Entity.GetEntityName(EntityType.Company, true, true),
									  m_companyLong.Company.CompanyName,
									  Library.ClientLibrary.Entity.GetEntityName(EntityType.Company, true, false)),
						LanguageService.GetString("Common.Message.1"),
						MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
						return false;
				}
				m_companyLong.OwnerEntity = new Entity(EntityType.User, Global.Global.LoginUserId);
			}
			else
			{
				m_companyLong.OwnerEntity = new Entity(EntityType.Company, Global.Global.LoginContactId);
			}

			// Save data
			try
			{
				// TopMost is forced on during the insert or update and put back to what the checkbox
				// shows in both the catch and the finally blocks.
				this.TopMost = true;
				if (m_mode == Mode.New)
				{
					// Insert returns the new id, which is stored in the record. Switching to Load
					// makes later saves update, lets update and remove events apply, and lets
					// CheckIn act, since it needs a non-empty id.
					m_companyLong.Company.Id = Shared.CompanyDB.Insert(this, m_companyLong);
					m_mode = Mode.Load;
				}
				else if (m_mode == Mode.Load)
				{
					Shared.CompanyDB.Update(this, m_companyLong);
				}
				// Get latest modified companyLong to update UI and extension modifier column
				m_companyLong = Shared.CompanyDB.Read(m_companyLong.Company.Id);
			}
			catch (Exception ex)
			{
				m_logger.Error("Failed to save company!", ex);
				this.TopMost = m_chkTopMost.Checked;
				PELDEBEXMessageBox.Show(ex.Message, LanguageService.GetString("Common.Error"));
				return false;
			}
			finally
			{
				// Pending window messages are processed before TopMost goes back to the checkbox
				// value.
				Application.DoEvents();
				this.TopMost = m_chkTopMost.Checked;
			}

			// After a successful save the form is no longer dirty. Apply is disabled, and the
			// title and every created tab control are refreshed from the re-read record.
			m_isModified = false;
			m_cmdApply.Enabled = false;
			SetFormTitle();
			LoadData(m_tpgDetails);
			LoadData(m_tpgCustomFields);
			LoadData(m_tpgComment);
			LoadData(m_tpgSocialNetwork);
			return true;
		}

		/// <summary>
		/// Checks in the current item.
		/// </summary>
		private void CheckIn()
		{
			try
			{
				// Only a saved record checked out by this user is checked in, so a read-only form
				// does not release another user's checkout. Errors are logged and shown, and the
				// close still goes ahead.
				if (m_companyLong.Company.Id != Guid.Empty && m_companyLong.Company.CheckoutUserId == Global.Global.LoginUserId)
					ServerProvider.Server.CompanyDB.CheckIn(m_companyLong.Company.Id);
			}
			catch (Exception ex)
			{
				m_logger.Error(ex);
				PELDEBEXMessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Update events may arrive on any thread. The handler delegate is cached in
		/// m_updateCompany and run on the form's thread through Invoke.
		/// </summary>
		void CompanyEvents_UpdateCompany(object sender, IEntityItem entityItem)
		{
			if (InvokeRequired)
			{
				if (m_updateCompany == null)
					m_updateCompany = new UpdateEntityItemEventHandler(_CompanyEvents_UpdateCompany);
				Invoke(m_updateCompany, new object[] {sender, entityItem});
			}
			else
				_CompanyEvents_UpdateCompany(sender, entityItem);
		}

		void _CompanyEvents_UpdateCompany(object sender, IEntityItem entityItem)
		{
			// The form's own saves are ignored, because SaveCompany passes this form as sender to
			// Insert and Update. Events for other types, other ids, or a form not in Load mode are
			// ignored too. With no record loaded, the null id never equals the event's id.
			if (sender == this)
				return;

			if (entityItem.EntityType != EntityType.Company)
				return;

			if (m_mode != Mode.Load)
				return;

			if (m_companyLong?.Company.Id != entityItem.Id)
				return;

			try
			{
				// The re-read record and its links replace what the form holds, so the LoadData calls
				// below repaint from the stored data.
				m_companyLong = m_server.CompanyDB.Read(entityItem.Id);
				LoadBusinessEntities();
			}
			catch (Exception ex)
			{
				m_logger.Error(LanguageService.GetString("Message.Company.9"), ex);
				string strLastCaption = LanguageService.GetString("Common.Dialog.16");
				PELDEBEXMessageBox.Show(ex.Message, strLastCaption);
				return;
			}

			// Repaints only the tab controls already created. The user's unsaved edits in them are
			// replaced.
			LoadData(m_tpgDetails);
			LoadData(m_tpgCustomFields);
			LoadData(m_tpgComment);
			LoadData(m_tpgSocialNetwork);
		}

		/// <summary>
		/// Remove events are marshalled to the UI thread the same way, with the handler cached in
		/// m_removeEntity.
		/// </summary>
		void EntityItemEvents_RemoveEntityItem(object sender, IEntityItem entityItem, IEntityItem parentItem)
		{
			if (InvokeRequired)
			{
				if (m_removeEntity == null)
					m_removeEntity = new RemoveEntityItemEventHandler(_EntityItemEvents_RemoveEntityItem);
				Invoke(m_removeEntity, new object[] {sender, entityItem, parentItem});
			}
			else
				_EntityItemEvents_RemoveEntityItem(sender, entityItem, parentItem);
		}
		void _EntityItemEvents_RemoveEntityItem(object sender, IEntityItem entityItem, IEntityItem parentItem)
		{
			// When the loaded company is removed elsewhere, m_isModified is cleared first so
			// FrmCompany_Closing closes without asking to save. The check-in still runs.
			if (m_mode != Mode.Load)
				return;

			if (entityItem.EntityType == EntityType.Company && entityItem.Id == m_companyLong?.Company.Id)
			{
				m_isModified = false;
				Close();
			}
		}
		#endregion Event Implementation

		#region Language Implementation
		/// <summary>
		/// Handles a language change.
		/// </summary>
		private void LanguageService_OnLanguageChanged(object sender, string newLanguage)
		{
			// BeginInvoke queues the UI update without blocking the thread that raised the event.
			if (this.InvokeRequired)
				this.BeginInvoke(new changeUILanguageDlg(changeUILanguage));
			else
				changeUILanguage();
		}

		/// <summary>
		/// Called when Language Server invokes a language changed event and this form is listening to.
		/// </summary>
		private void changeUILanguage()
		{
			// When the language service is disabled, the designer texts stay.
			if (!LanguageService.Enabled)
				return;

			m_tpgComment.Text = LanguageService.GetString("Common.Form.Detail.Comment");
			// A record whose id is the login contact gets a title format built from the login
			// contact. Any other record gets the usual title from SetFormTitle.
			if (m_companyLong != null && m_companyLong.Company.Id == Global.Global.LoginContactId)
				Text = string.Format(LanguageService.GetString("Form.Entity.CompanyDetail.frmCompany.Title"), Global.Global.LoginContact);
			else
				SetFormTitle();

			m_cmdApply.Text = LanguageService.GetString("Common.Button.Apply");
			m_cmdCancel.Text = LanguageService.GetString("Common.Button.Cancel");
			m_cmdOK.Text = LanguageService.GetString("Common.Button.Ok");
			m_chkTopMost.Properties.Caption = LanguageService.GetString("Common.CheckBox.TopMost");
		}
		#endregion Language Implementation

		#region Entity Name Implementation
		/// <summary>
		/// Event on Entity Name Changed
		/// </summary>
		private System.EventArgs OnEntityNameChanged(string key, object sender, System.EventArgs e)
		{
			// Only refreshes the title and returns null as its result.
			SetFormTitle();
			return null;
		}
		#endregion Entity Name Implementation

	
		#region Attributes
		private DevExpress.XtraEditors.CheckEdit m_chkTopMost;
		private DevExpress.XtraEditors.SimpleButton m_cmdApply;
		private DevExpress.XtraEditors.SimpleButton m_cmdCancel;
		private DevExpress.XtraEditors.SimpleButton m_cmdOK;
		private System.Windows.Forms.PictureBox m_imgCompany;
		private DevExpress.XtraTab.XtraTabControl m_tclMain;
		private DevExpress.XtraEditors.LabelControl m_lblEntityName;
		private System.Windows.Forms.GroupBox m_grpLine;
		private DevExpress.XtraEditors.LabelControl m_lblEntityType;
		private DevExpress.XtraTab.XtraTabPage m_tpgDetails;
		private DevExpress.XtraTab.XtraTabPage m_tpgCustomFields;
		private DevExpress.XtraTab.XtraTabPage m_tpgComment;
		private DevExpress.XtraTab.XtraTabPage m_tpgSocialNetwork;
		private System.Windows.Forms.GroupBox m_grpInnerLine;
		private System.Windows.Forms.GroupBox m_grpBottomLine;
		private DevExpress.XtraEditors.CheckEdit m_chkPostAction;
		private DevExpress.XtraEditors.ComboBoxEdit m_cboPostAction;
		private CtrlDetails m_ctrlDetails;
		private CtrlSocialNetwork m_ctrlSocialNetwork;
		private CtrlCustomFields m_ctrlCustomFields;
		private CtrlComment m_ctrlComment;

		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Taken from ServerProvider.Server when the form is constructed. CheckIn and the letter
		/// handler read ServerProvider.Server directly instead.
		/// </summary>
		private readonly IClientImpl m_server = ServerProvider.Server;
		private static readonly ILog m_logger = LogManager.GetLogger
		(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Null until NewCompany or LoadCompany runs. Most handlers dereference it without a null
		/// check.
		/// </summary>
		private CompanyLong m_companyLong;
		private bool m_isModified;
		private bool m_isEditable;
		/// <summary>
		/// New makes SaveCompany insert. Load makes it update and enables the update and remove
		/// handlers.
		/// </summary>
		private Mode m_mode;
		private PopulateUIDelegate m_populateUI;
		private string m_companyName;
		private UpdateEntityItemEventHandler m_updateCompany;
		private RemoveEntityItemEventHandler m_removeEntity;
		/// <summary>
		/// True while data is pushed into controls; ctrl_Modified and SetFormTitle return early
		/// while it is set.
		/// </summary>
		private bool m_isLoadingData = false;
        #endregion Attributes

		#region Nested type: PopulateUIDelegate
		/// <summary>
		/// Signature used to marshal PopulateUI onto the UI thread from the print worker's
		/// completion.
		/// </summary>
		private delegate void PopulateUIDelegate(string result);
		#endregion

		#region Nested type: changeUILanguageDlg
		private delegate void changeUILanguageDlg();
		#endregion
	}
}
