/*
 * Shows a single company record for creating or editing, with its data split over four tabs:
 * details, social network, custom fields and comments. A CreateNew or LoadDetail action fills the
 * working CompanyLong and sets the mode. The control for each tab is created the first time that
 * tab is opened. LoadTabDetail copies data from the CompanyLong into those controls, and
 * SaveTabDetail copies it back. btnApply_Click validates the input, copies every tab back, inserts
 * or updates the record through the shared cache and then re-reads it. Shared update and remove
 * events refresh or close the form, and a chosen follow-up action can run once the form has
 * closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using PELDEBEX.Client.Access.Cache;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Attributes;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Calendar.Editor.EventArgs;
using PELDEBEX.Client.Framework.Common;
using PELDEBEX.Client.Framework.Email.Editor.EventArgs;
using PELDEBEX.Client.Framework.Entity.EntityDetail.EventArgs;
using PELDEBEX.Client.Framework.Opportunity.EventArgs;
using PELDEBEX.Client.Framework.Task;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Language;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.CustomException;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.Utils.Mail;
using PELDEBEX.Library.ClientLibrary;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Server;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.Extension;
using EntityType = PELDEBEX.ServerCluster.Object.EntityType;

namespace PELDEBEX.Client.Entity.CompanyDetail
{
    using Entity = PELDEBEX.ServerCluster.Object.Entity;

    /// <summary>
    /// The form runs in one of two modes, set by the action that opens it. CreateNew builds a blank
    /// CompanyLong and LoadDetail reads one by id. The mode then decides whether a save inserts or
    /// updates the record. Flags in the form keep user edits apart from values the code pushes into
    /// the tab controls.
    /// </summary>
    [Module("Entity.CompanyDetail.Modules.frmCompany", AllowMultipleInstances = true)]
    public sealed class FrmCompany : BaseForm
    {
        /// <summary>
        /// One logger is shared by every instance of the form. It is named after the declaring
        /// type.
        /// </summary>
        private static readonly ILogger logger = PELDEBEX.Utils.Common.AppLogger.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// The server proxy is captured in the constructor. Both initial and refresh reads go
        /// through it, while saves go through Client.Access.Cache.Shared.
        /// </summary>
        private readonly IClientImpl _server;

        /// <summary>
        /// Each tab control stays null until its tab is first selected. LoadTabDetail and
        /// SaveTabDetail test for null, so a tab the user never opened is skipped on load and on
        /// save.
        /// </summary>
        private CtrlDetails _ctrlDetails;
        
        private CtrlSocialNetwork _ctrlSocialNetwork;

        private CtrlCustomFields _ctrlCustomFields;

        private CtrlComment _ctrlComment;

        /// <summary>
        /// The working copy of the record. It stays null until CreateNewHandler or a successful
        /// LoadDetailHandler runs. It is replaced by a fresh read after every save and after an
        /// update event from elsewhere.
        /// </summary>
        private CompanyLong _companyLong;
        /// <summary>
        /// Set by Form_Changed or by a LoadDetail call that carries UpdateUrl. It is cleared after
        /// a successful save and before a forced close. It drives the title asterisk, the Save
        /// button and the save prompt when the form closes.
        /// </summary>
        private bool _modified = false;
        /// <summary>
        /// New until the first successful insert, then Load. Later saves update the record instead
        /// of inserting a second copy.
        /// </summary>
        private Mode mode;
        private readonly EntityListConfig _config;
        /// <summary>
        /// Holds the name shown in the title. It follows edits in the details control before they
        /// are saved, and it is reset from the record after loading.
        /// </summary>
        private string _companyName;
        /// <summary>
        /// While true, Form_Changed and UpdateFormTitle return at once. LoadTabDetail sets it so
        /// that pushing data into a control does not mark the form as modified.
        /// </summary>
        private bool _ignoreModified;
        
        /// <summary>
        /// Created on first use and then reused, so each cross-thread event is sent back to the UI
        /// thread through Invoke without a new delegate every time.
        /// </summary>
        private UpdateEntityItemEventHandler _followUpdateEntityItem;
        private RemoveEntityItemEventHandler _followRemoveEntityItem;

        #region Constructor

        public FrmCompany()
        {
            InitializeComponent();

            _server = ServerProvider.Server;

            _config = EntityList.Company;

            // InitData runs before InitEvent, so setting chkTopMost.Checked there does not yet
            // fire the handler. InitData applies TopMost by calling the handler itself.
            InitData();
            InitEvent();

            RegisterHandlers();
        }

        /// <summary>
        /// _ignoreModified is set around the setup so the title update inside
        /// LoadLanguage returns early, before the form has any data.
        /// </summary>
        private void InitData()
        {
            // UpdateFormTitle is called inside LoadLanguage. With the flag set it returns early,
            // so no title is built from a null name.
            _ignoreModified = true;

            btnApply.Enabled = false;
            LoadLanguage();
            cmbChooseOption.Enabled = false;
            cmbChooseOption.SelectedIndex = 0;
            // This runs after LoadLanguage, so a non-empty server setting replaces the localized
            // tab caption. A later language change puts the localized caption back.
            SetCustomFieldTabName();
            // Turns off mnemonic handling so an ampersand in a company name shows as a literal
            // character rather than an access-key underline.
            lblCaption.UseMnemonic = false;

            _ignoreModified = false;

            chkTopMost.Checked = _config.TopMost;
            // The CheckedChanged handler is not subscribed until InitEvent, so this direct call is
            // what applies the saved TopMost value to the form.
            chkTopMost_CheckedChanged(this, null);
        }

        private void InitEvent()
        {
            // Load forces the first tab to be built. Activated and page changes move keyboard
            // focus into the visible tab's control.
            Load += ownerForm_Load;
            Activated += ownerForm_Activated;
            Closing += ownerForm_Closing;
            FormClosed += ownerForm_FormClosed;
            tcDetail.SelectedPageChanged += tcDetail_SelectedPageChanged;
            chkTopMost.CheckedChanged += chkTopMost_CheckedChanged;

            // All three buttons share btn_Click, which works out which button was pressed by
            // comparing the sender.
            btnApplyAndClose.Click += btn_Click;
            btnCancel.Click += btn_Click;
            btnApply.Click += btn_Click;
            chkChooseOption.CheckedChanged += chkChooseOption_CheckedChanged;
        }

        /// <summary>
        /// The follow-up action runs only after the form has really closed. A close cancelled in
        /// ownerForm_Closing never reaches this point.
        /// </summary>
        private void ownerForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (chkChooseOption.Checked == true)
            {
                RunAction();
            }
        }

        /// <summary>
        /// The action list can only be used while the checkbox is ticked. AddComboboxItem disables
        /// it again whenever the list is rebuilt.
        /// </summary>
        private void chkChooseOption_CheckedChanged(object sender, System.EventArgs e)
        {
            cmbChooseOption.Enabled = chkChooseOption.Checked;
        }

        /// <summary>
        /// Needs a saved company, so CheckSave may first offer to save a new one. It reads the
        /// default company template and fills a Word document from the cached entity item. Any
        /// failure is logged and shown as a generic warning instead of being thrown.
        /// </summary>
        private void CreateDocumentFromDefaultTemplate()
        {
            if (!CheckSave())
            {
                return;
            }

            try
            {
                MSWordTemplateLong templateLong = ServerProvider.Server.MSWordTemplateDB.ReadDefault(MSWordTemplateType.Company);
                // With no default template the user is told so and nothing else happens.
                if (templateLong == null)
                {
                    PELDEBEXMessageBox.Show(LanguageService.GetString("No template is registered as a delault template."), LanguageService.GetString("INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                IEntityItem company = PELDEBEX.Client.Access.Cache.Shared.CommonDB.GetEntityItem(new Entity(EntityType.Company, _companyLong.Company.Id));
                MSWordDocument word = new MSWordDocument();
                word.Populate(templateLong, company);
            }
            catch (System.Exception ex)
            {
                logger.LogError(ex, "Version 1.0.0.0, Create a data from the office files");
                PELDEBEXMessageBox.Show(LanguageService.GetString("An unexpected error has occurred. Additional information may be available after contacting for support."), LanguageService.GetString("WARNING"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Needs a saved company, then opens the email composer through the Email module. If the
        /// company has no default address, the recipient list is empty but the composer still
        /// opens.
        /// </summary>
        private void ComposeNewEmail()
        {
            if (!CheckSave())
            {
                return;
            }
            
            EmailAddress emailAddress = Client.Access.Cache.Shared.EmailAddressDB.ReadDefault(new Entity(EntityType.Company, _companyLong.Company.Id));

            IList<EmailRecipient> recipients = new List<EmailRecipient>();
            if (emailAddress != null)
            {
                EmailRecipient recipient = new EmailRecipient();
                // The display name comes from the cache rather than the form, so it matches how
                // the rest of the client names this company.
                recipient.Name = Access.Cache.Shared.GetEntityName(new Entity(EntityType.Company, _companyLong.Company.Id));
                recipient.Address = emailAddress.Email;
                recipients.Add(recipient);
            }
            PELDEBEX.Client.Framework.Actions.PerformAction(PELDEBEX.Client.Config.ModuleName.Email, PELDEBEX.Client.Config.ActionName.CreateEmail, Global.Global.FrmMain, new ComposeNewEmailEventArgs(recipients));
        }

        /// <summary>
        /// Opens a new appointment linked to this company. The subject is left open at the end for
        /// the user to finish, for example "Company : Acme - " when the localized word is
        /// "Company".
        /// </summary>
        private void ComposeNewAppointment()
        {
            if (!CheckSave())
            {
                return;
            }

            IList<Entity> entities = new List<Entity>();
            entities.Add(new Entity(EntityType.Company, _companyLong.Company.Id));

            string subject = LanguageService.GetString("Company") + " : " + _companyLong.Company.CompanyName + " - ";
            PELDEBEX.Client.Framework.Actions.PerformAction(PELDEBEX.Client.Config.ModuleName.Calendar, PELDEBEX.Client.Config.ActionName.CreateAppointment, Global.Global.FrmMain, new ComposeNewAppointmentArgs(subject, entities));
        }

        /// <summary>
        /// Opens a new activity linked to this company, named for example "Acme - Activity" with
        /// the localized word.
        /// </summary>
        private void CreateNewActivity()
        {
            if (!CheckSave())
            {
                return;
            }

            Entity entity = new Entity(EntityType.Company, _companyLong.Company.Id);
            string name = _companyLong.Company.CompanyName + " - " + LanguageService.GetString("Activity");
            PELDEBEX.Client.Framework.Actions.PerformAction(PELDEBEX.Client.Config.ModuleName.Activity, ActionName.CreateEntity, Global.Global.FrmMain, new CreateEntityEventArgs(name, entity));
        }

        /// <summary>
        /// Opens a new task for this company. It goes through the Task module's primary module
        /// directly rather than through Actions.PerformAction.
        /// </summary>
        private void CreateNewTask()
        {
            if (!CheckSave())
            {
                return;
            }

            IList<Entity> entities = new List<Entity>() {
                new Entity()
                {
                    EntityType = EntityType.Company,
                    Id = _companyLong.Company.Id
                }
            };
            string name = _companyLong.Company.CompanyName + " - " + PELDEBEX.Client.Config.ItemName.Task;
            ModuleInfoCollection.InstanceOf()[PELDEBEX.Client.Config.ModuleName.Task].PrimaryModule.PerformAction(ActionName.CreateEntity, Global.Global.FrmMain, new CreateTaskEventArgs(name, entities));
        }

        /// <summary>
        /// Opens a new opportunity linked to this company, named for example "Acme - Opportunity"
        /// from ItemName.Opportunity.
        /// </summary>
        private void CreateNewOpportunity()
        {
            if (!CheckSave())
            {
                return;
            }

            IList<Entity> entities = new List<Entity>() {
                new Entity(EntityType.Company, _companyLong.Company.Id)
            };

            PELDEBEX.Client.Framework.Actions.PerformAction(PELDEBEX.Client.Config.ModuleName.Opportunity, PELDEBEX.Client.Config.ActionName.CreateEntity, Global.Global.FrmMain, new CreateOpportunityEventArgs(_companyLong.Company.CompanyName + " - " + PELDEBEX.Client.Config.ItemName.Opportunity, entities));
        }

        /// <summary>
        /// Guards the follow-up actions that need a stored company id. A record that was never
        /// inserted has an empty id: the user is asked to save, Yes returns the result of the full
        /// save, and No returns false. An already-inserted record returns true even if it has
        /// unsaved edits.
        /// </summary>
        private bool CheckSave()
        {
            if (_companyLong.Company.Id == System.Guid.Empty)
            {
                if (System.Windows.Forms.MessageBox.Show($"{LanguageService.GetString("Do you want to save this {0} ?", PELDEBEX.Client.Config.EntityName.Company.ToLower())}", LanguageService.GetString("QUESTION"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    try
                    {
                        // The wait cursor is shown during the save and reset in finally, even when
                        // the save throws.
                        Cursor = Cursors.WaitCursor;

                        return btnApply_Click();
                    }
                    finally
                    {
                        Cursor = Cursors.Default;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Base handlers are registered first, then the two actions that load the form. The three
        /// shared event subscriptions are removed again in Dispose, so the event sources do not
        /// keep holding the form after it is closed.
        /// </summary>
        public override void RegisterHandlers()
        {
            base.RegisterHandlers();

            AddSupportedAction(ActionName.CreateNew, new ActionModuleHandler(CreateNewHandler), false);
            AddSupportedAction(ActionName.LoadDetail, new ActionModuleHandler(LoadDetailHandler), false);
            
            EntityItemEvents.UpdateEntityItem += new UpdateEntityItemEventHandler(EntityItemEvents_UpdateEntityItem);
            EntityItemEvents.RemoveEntityItem += new RemoveEntityItemEventHandler(EntityItemEvents_RemoveEntityItem);
            LanguageService.LanguageChanged += new LanguageChangedDlg(LanguageService_LanguageChanged);
        }

        /// <summary>
        /// Reads the AddComboboxOption server setting. A missing or empty value keeps the current
        /// tab caption. A failed read is only logged, so the form still opens.
        /// </summary>
        private void SetCustomFieldTabName()
        {
            try
            {
                ServerSetting setting = _server.ServerSettingDB.Get("AddComboboxOption");
                if (!string.IsNullOrEmpty(setting?.Value))
                {
                    tabCustomFields.Text = setting.Value;
                }
            }
            catch (System.Exception ex)
            {
                logger.LogError(ex, "Error while get setting");
            }
        }
        #endregion

        #region Action Handler

        /// <summary>
        /// Builds a blank record for a new company. e must be a NewFormArgs, otherwise the cast
        /// throws. Returns null.
        /// </summary>
        private System.EventArgs CreateNewHandler(string actionId, object sender, System.EventArgs e)
        {
            mode = Mode.New;

            NewFormArgs newFormArgs = (NewFormArgs)e;

            _companyLong = new CompanyLong()
            {
                Company = new PELDEBEX.ServerCluster.Entity.Company
                {
                    OwnerId = Global.Global.LoginUserId,
                    Homepage = "http://"
                },
                OwnerEntity = new Entity(EntityType.User, newFormArgs.UserId)
            };

            // If the parent is a User, BusinessEntities stays null. Any other parent becomes the
            // first linked entity.
            if (newFormArgs.ParentEntity.EntityType != EntityType.User)
            {
                _companyLong.BusinessEntities = new List<Entity>() { newFormArgs.ParentEntity.Entity };
            }

            bool isSharingContactsCompanies = false;
            if (PELDEBEX.Client.Config.Administration.LinkingSettings[PELDEBEX.Client.Config.Linking.AllowShareContactsCompanies].IsAllowed)
            {
                isSharingContactsCompanies = true;
            }
            // A Contact parent is not a User, so the list was already created above and Add is
            // safe here. The parent contact's categories are copied only when the
            // share-contacts-companies link setting allows it.
            if (newFormArgs.ParentEntity.Entity.EntityType == EntityType.Contact && isSharingContactsCompanies)
            {
                Guid[] categoryIds = Client.Access.Cache.Shared.EntityRelationDB.ListAllIds(EntityType.Contact, newFormArgs.ParentEntity.Entity.Id, EntityType.Category, EntityRelationType.Drop);

                foreach (Guid relatedCategoryId in categoryIds)
                {
                    _companyLong.BusinessEntities.Add(new Entity(EntityType.Category, relatedCategoryId));
                }
            }

            // The default category is added only when one is configured, the parent is not itself
            // a category, and no category is linked yet. For example, a User parent gives a list
            // holding only the default category, while a contact with two copied categories does
            // not get the default one.
            Guid categoryId = PELDEBEX.Client.Config.CompanySettingConfig.InstanceOf().DefaultCategoryId;
            if (categoryId != System.Guid.Empty && newFormArgs.ParentEntity.Entity.EntityType != EntityType.Category)
            {
                if (_companyLong.BusinessEntities == null)
                {
                    _companyLong.BusinessEntities = new List<Entity>() { new Entity(EntityType.Category, categoryId) };
                }
                else if (_companyLong.BusinessEntities.Count(ee => ee.EntityType == EntityType.Category) == 0)
                {
                    _companyLong.BusinessEntities.Add(new Entity(EntityType.Category, categoryId));
                }
            }

            // Every custom-field definition gets a null value, so the custom-fields tab lists all
            // fields as empty.
            _companyLong.CompanyMetas = ServerProvider.Server.CompanyMetaDB.LoadAll();
            _companyLong.Extension = new PELDEBEX.ServerCluster.Extension.CompanyExtension();
            foreach (var meta in _companyLong.CompanyMetas)
            {
                _companyLong.Extension.Extensions[meta.Name] = null;
            }
            _companyLong.Extension.IsRemoved = false;
            _companyLong.IMAccount = new PELDEBEX.ServerCluster.IM.IMAccount {EntityType = PELDEBEX.ServerCluster.Object.EntityType.Company}; 
            // _companyName is still null here, so the title shows the "(no account name)" form.
            UpdateFormTitle();

            return null;
        }

        /// <summary>
        /// Reads an existing company by the id in the LoadFormArgs. If the read fails, the user is
        /// warned, null is returned and no tab is filled.
        /// </summary>
        private System.EventArgs LoadDetailHandler(string actionId, object sender, System.EventArgs e)
        {
            mode = Mode.Load;

            LoadFormArgs loadFormArgs = (LoadFormArgs)e;

            Guid id = loadFormArgs.Entity.Id;

            try
            {
                _companyLong = _server.CompanyDB.Read(id);
                // Business entities are rebuilt from the relation store, because the links are
                // held there rather than in the company record.
                LoadBusinessEntities();
            }
            catch (System.Exception ex)
            {
                logger.LogError(ex, "Exception while display form company");
                PELDEBEXMessageBox.Show(LanguageService.GetString("Could not load selected {0}. Use <Refresh> to retry.", PELDEBEX.Client.Config.EntityName.Company.ToLower()), LanguageService.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }

            // A record without an IM account gets an empty one bound to this company. The social
            // tab and SaveTabDetail then always have an object to read and write.
            if (_companyLong.IMAccount == null)
            {
                _companyLong.IMAccount = new PELDEBEX.ServerCluster.IM.IMAccount
                {
                    EntityId = _companyLong.Company.Id,
                    EntityType = EntityType.Company
                };
            }

            // When the caller passes a new URL, it replaces the homepage and marks the form
            // modified straight away. Because _modified is set before UpdateFormTitle below, the
            // title opens with an asterisk.
            if (loadFormArgs.UpdateUrl != null)
            {
                _companyLong.Company.Homepage = loadFormArgs.UpdateUrl;
                _modified = true;
                btnApply.Enabled = true;
            }

            // Tabs whose controls do not exist yet are skipped here. CreateControlIfItIsValid
            // fills them when they are first shown.
            LoadTabDetail(tabDetail);
            LoadTabDetail(tabCustomFields);
            LoadTabDetail(tabComment);
            LoadTabDetail(tabSocialNetwork);

            _companyName = _companyLong.Company.CompanyName;
            UpdateFormTitle();

            return System.EventArgs.Empty;
        }

        /// <summary>
        /// Replaces BusinessEntities with the company's Drop relations: all categories first, then
        /// all contacts. A null id array adds nothing for that type.
        /// </summary>
        private void LoadBusinessEntities()
        {
            Guid[] categoryIds = Client.Access.Cache.Shared.EntityRelationDB.ListAllIds(EntityType.Company, _companyLong.Company.Id, EntityType.Category, EntityRelationType.Drop);
            Guid[] contactIds = Client.Access.Cache.Shared.EntityRelationDB.ListAllIds(EntityType.Company, _companyLong.Company.Id, EntityType.Contact, EntityRelationType.Drop);

            List<Entity> entities = new List<Entity>();
            if (categoryIds != null)
            {
                foreach (Guid id in categoryIds)
                {
                    entities.Add(new Entity(EntityType.Category, id));
                }
            }

            if (contactIds != null)
            {
                foreach (Guid id in contactIds)
                {
                    entities.Add(new Entity(EntityType.Contact, id));
                }
            }

            _companyLong.BusinessEntities = entities;
        }
        #endregion

        #region Form control Events Handlers

        /// <summary>
        /// The designer already selects tabDetail, so setting index 0 need not raise
        /// SelectedPageChanged. The direct call makes sure the details control is built when the
        /// form loads.
        /// </summary>
        private void ownerForm_Load(object sender, System.EventArgs e)
        {
            tcDetail.SelectedTabPageIndex = 0;
            tcDetail_SelectedPageChanged(null, null);
        }

        private void ownerForm_Activated(object sender, System.EventArgs e)
        {
            SetFocusInput();
        }

        private void tcDetail_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            CreateControlIfItIsValid();
            SetFocusInput();
        }
        
        /// <summary>
        /// Builds the selected tab's control on first view, docks it and adds it to the page.
        /// Modified is wired before LoadTabDetail fills the control, and LoadTabDetail suppresses
        /// the change events that filling raises, so a fresh tab does not mark the form as
        /// modified.
        /// </summary>
        private void CreateControlIfItIsValid()
        {
            if (tcDetail.SelectedTabPage == tabDetail)
            {
                if (_ctrlDetails == null)
                {
                    this._ctrlDetails = new CtrlDetails();
                    this._ctrlDetails.Dock = DockStyle.Fill;
                    _ctrlDetails.Modified += Form_Changed;
                    // Only the details tab reports name edits, so the title can follow the name as
                    // it is typed.
                    _ctrlDetails.CompanyNameChanged += ctrlCompanyDetails_CompanyNameChanged;
                    tabDetail.Controls.Add(_ctrlDetails);

                    LoadTabDetail(tabDetail);
                }
            }
            else if (tcDetail.SelectedTabPage == tabCustomFields)
            {
                if (_ctrlCustomFields == null)
                {
                    _ctrlCustomFields = new CtrlCustomFields();
                    _ctrlCustomFields.Dock = DockStyle.Fill;
                    _ctrlCustomFields.Modified += Form_Changed;

                    tabCustomFields.Controls.Add(_ctrlCustomFields);

                    LoadTabDetail(tabCustomFields);
                }
            }
            else if (tcDetail.SelectedTabPage == tabComment)
            {
                if (_ctrlComment == null)
                {
                    _ctrlComment = new CtrlComment();
                    _ctrlComment.Dock = DockStyle.Fill;
                    _ctrlComment.Modified += Form_Changed;

                    tabComment.Controls.Add(_ctrlComment);

                    LoadTabDetail(tabComment);
                }
            }
            else if (tcDetail.SelectedTabPage == tabSocialNetwork)
            {
                if (_ctrlSocialNetwork == null)
                {
                    _ctrlSocialNetwork = new CtrlSocialNetwork();
                    _ctrlSocialNetwork.Dock = DockStyle.Fill;
                    _ctrlSocialNetwork.Modified += Form_Changed;

                    tabSocialNetwork.Controls.Add(_ctrlSocialNetwork);

                    LoadTabDetail(tabSocialNetwork);
                }
            }
        }

        /// <summary>
        /// Updates the title only. The matching Modified event from the control is what sets
        /// _modified.
        /// </summary>
        private void ctrlCompanyDetails_CompanyNameChanged(object sender, string newName)
        {
            _companyName = newName;
            UpdateFormTitle();
        }

        /// <summary>
        /// Builds the caption and window title from _companyName and _modified. For example, name
        /// "Acme" with unsaved edits shows caption "Acme" and a title like "Company - Acme
        /// Details*". An empty name shows "(no account name)" with a title like "Company Details",
        /// plus an asterisk if modified.
        /// </summary>
        private void UpdateFormTitle()
        {
            if (_ignoreModified)
            {
                return;
            }

            lblEntity.Text = PELDEBEX.Client.Config.EntityName.Company;
            if (string.IsNullOrEmpty(_companyName))
            {
                if (_modified)
                {
                    this.lblCaption.Text = $"{LanguageService.GetString("(no account name)")}*";
                    this.Text = $"{LanguageService.GetString("{0} Details", PELDEBEX.Client.Config.EntityName.Company)}*";
                }
                else
                {
                    this.lblCaption.Text = $"{LanguageService.GetString("(no account name)")}";
                    this.Text = $"{LanguageService.GetString("{0} Details", PELDEBEX.Client.Config.EntityName.Company)}";
                }
            }
            else
            {
                this.lblCaption.Text = this._companyName;
                if (_modified)
                {
                    this.Text = $"{LanguageService.GetString("{0} - {1} Details", PELDEBEX.Client.Config.EntityName.Company, _companyName)}*";
                }
                else
                {
                    this.Text = $"{LanguageService.GetString("{0} - {1} Details", PELDEBEX.Client.Config.EntityName.Company, _companyName)}";
                }
            }
        }

        /// <summary>
        /// Receives Modified from every tab control. It marks the form dirty, enables Save and adds
        /// the asterisk, unless data is being loaded into the controls.
        /// </summary>
        private void Form_Changed(object sender, System.EventArgs e)
        {
            if (_ignoreModified)
            {
                return;
            }

            _modified = true;
            btnApply.Enabled = true;
            UpdateFormTitle();
        }

        /// <summary>
        /// The null-conditional calls cover tabs whose controls have not been built yet.
        /// </summary>
        private void SetFocusInput()
        {
            if (tcDetail.SelectedTabPage == tabDetail)
            {
                _ctrlDetails?.FocusInput();
            }
            else if (tcDetail.SelectedTabPage == tabCustomFields)
            {
                _ctrlCustomFields?.FocusInput();
            }
            else if (tcDetail.SelectedTabPage == tabComment)
            {
                _ctrlComment?.FocusInput();
            }
            else if (tcDetail.SelectedTabPage == tabSocialNetwork)
            {
                _ctrlSocialNetwork?.FocusInput();
            }
        }

        /// <summary>
        /// Save &amp; Close saves only when something changed and stays open if that save fails.
        /// Cancel simply closes, leaving any save prompt to ownerForm_Closing. Save ignores the
        /// result, because btnApply_Click already shows its own messages.
        /// </summary>
        private void btn_Click(object sender, System.EventArgs e)
        {
            try
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                if (sender == btnApplyAndClose)
                {
                    // The && short-circuits, so an unmodified form closes without saving.
                    if (_modified && !btnApply_Click())
                    {
                        return;
                    }

                    Close();
                }
                else if (sender == btnCancel)
                {
                    Close();
                }
                else if (sender == btnApply)
                {
                    if (_modified)
                    {
                        btnApply_Click();
                    }
                }
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Maps the selected list index to an action. The order must match the items added in
        /// AddComboboxItem. Index 5 runs CreateDocumentFromDefaultTemplate, and any other index
        /// does nothing.
        /// </summary>
        private void RunAction()
        {
            if (!chkChooseOption.Checked)
            {
                return;
            }

            if (cmbChooseOption.SelectedIndex == 0)
            {
                ComposeNewEmail();
            }
            else if (cmbChooseOption.SelectedIndex == 1)
            {
                ComposeNewAppointment();
            }
            else if (cmbChooseOption.SelectedIndex == 2)
            {
                CreateNewActivity();
            }
            else if (cmbChooseOption.SelectedIndex == 3)
            {
                CreateNewOpportunity();
            }
            else if (cmbChooseOption.SelectedIndex == 4)
            {
                CreateNewTask();
            }
            else if (cmbChooseOption.SelectedIndex == 5)
            {
                CreateDocumentFromDefaultTemplate();
            }
        }

        /// <summary>
        /// With unsaved edits the user chooses Yes, No or Cancel. Yes saves and keeps the form open
        /// if the save fails. No closes and discards the edits. Cancel keeps the form open.
        /// </summary>
        private void ownerForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this._modified)
            {
                DialogResult result = PELDEBEXMessageBox.Show(this, LanguageService.GetString("{0} has been modified.\nDo you want to save the modifications?", PELDEBEX.Library.ClientLibrary.Entity.GetEntityName(EntityType.Company, true, false)), LanguageService.GetString("CONFIRM SAVE CHANGES"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (result == DialogResult.Yes)
                {
                    if (!btnApply_Click())
                    {
                        e.Cancel = true;
                    }
                }
                else if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }

            // The TopMost choice is saved to the entity-list config only when the close goes
            // ahead.
            if (!e.Cancel)
            {
                _config.TopMost = this.TopMost;
                EntityList.InstanceOf().SaveConfig();
            }
        }

        private void chkTopMost_CheckedChanged(object sender, System.EventArgs e)
        {
            this.TopMost = chkTopMost.Checked;
        }
        #endregion

        #region Business Logic

        /// <summary>
        /// Pushes the working record into one tab's control with change tracking turned off. The
        /// email, phone and address lists are passed as new List instances, so edits in the control
        /// reach _companyLong only through SaveTabDetail. BusinessEntities is passed as the same
        /// reference. The flag is cleared at the end whatever its value was before.
        /// </summary>
        private void LoadTabDetail(XtraTabPage tabPage)
        {
            _ignoreModified = true;

            if (tabPage == tabDetail)
            {
                if (_ctrlDetails != null && _companyLong != null)
                {
                    CompanyDetailData data = new CompanyDetailData()
                    {
                        CompanyName = _companyLong.Company.CompanyName,
                        Website = _companyLong.Company.Homepage,
                        Emails = new List<EmailAddress>(_companyLong.EmailAddresses),
                        Phones = new List<PhoneNumber>(_companyLong.PhoneNumbers),
                        Addresses = new List<PostAddress>(_companyLong.PostAddresses),
                        BusinessEntities = _companyLong.BusinessEntities,
                        Priority = _companyLong.Company.Priority,
                        IsPurchased = _companyLong.Company.IsPurchased,
                        Id = _companyLong.Company.Id
                    };

                    _ctrlDetails.Data = data;
                }
            }
            else if (tabPage == tabCustomFields)
            {
                if (_ctrlCustomFields != null && _companyLong != null)
                {
                    // The control takes IEntityMeta, so each CompanyMeta is added to a list of
                    // that interface type.
                    List<IEntityMeta> metas = new List<IEntityMeta>();
                    foreach (CompanyMeta meta in _companyLong.CompanyMetas)
                    {
                        metas.Add(meta);
                    }
                    _ctrlCustomFields.Data = new CustomFieldsData
                    {
                        Extension = _companyLong.Extension,
                        Metadatas = metas
                    };
                }
            }
            else if (tabPage == tabComment)
            {
                if (_ctrlComment != null && _companyLong != null)
                {
                    _ctrlComment.Data = _companyLong.Company.Comment;
                }
            }
            else if (tabPage == tabSocialNetwork)
            {
                if (_ctrlSocialNetwork != null && _companyLong != null)
                {
                    // IMAccount is assumed non-null here. CreateNewHandler and LoadDetailHandler
                    // both make sure it is set.
                    SocialNetworkData data = new SocialNetworkData()
                    {
                        Facebook = _companyLong.IMAccount.Facebook,
                        Twitter = _companyLong.IMAccount.Twitter,
                        Skype = _companyLong.IMAccount.Skype,
                        LinkedIn = _companyLong.IMAccount.LinkedIn
                    };
                    _ctrlSocialNetwork.Data = data;
                }
            }

            _ignoreModified = false;
        }

        /// <summary>
        /// Copies one tab's control back into the working record. A tab whose control was never
        /// built leaves its part of the record as it was loaded.
        /// </summary>
        private void SaveTabDetail(XtraTabPage tabPage)
        {
            if (tabPage == tabDetail)
            {
                if (_ctrlDetails != null && _companyLong != null)
                {
                    CompanyDetailData data = _ctrlDetails.Data;
                    _companyLong.Company.CompanyName = data.CompanyName;
                    _companyLong.Company.Homepage = data.Website;
                    _companyLong.EmailAddresses = data.Emails;
                    _companyLong.PhoneNumbers = data.Phones;
                    _companyLong.PostAddresses = data.Addresses;
                    _companyLong.Company.Priority = data.Priority;
                    _companyLong.Company.IsPurchased = data.IsPurchased;
                    _companyLong.BusinessEntities = data.BusinessEntities;

                    // A contact typed in on the details tab is inserted at once and linked to the
                    // company. This happens even if the company save fails later; the link is put
                    // back into the details data, so the contact is inserted only once.
                    if (!string.IsNullOrEmpty(data.NewContactItem.ToString()))
                    {
                        ContactLong newContactLong = new ContactLong()
                        {
                            Contact = new PELDEBEX.ServerCluster.Entity.Contact()
                            {
                                OwnerId = Global.Global.LoginUserId,
                                FirstName = data.NewContactItem.FirstName,
                                LastName = data.NewContactItem.LastName
                            },
                            OwnerEntity = new Entity(EntityType.User, Global.Global.LoginUserId)
                        };
                        // An empty id from the insert means no link is added. The typed contact is
                        // then kept in the data, so the insert is tried again on the next save.
                        Guid contactId = Client.Access.Cache.Shared.ContactDB.Insert(this, newContactLong);
                        if (contactId != System.Guid.Empty)
                        {
                            if (_companyLong.BusinessEntities == null)
                            {
                                _companyLong.BusinessEntities = new Entity[1]{new Entity(ServerCluster.Object.EntityType.Contact, contactId)};
                            }
                            else
                            {
                                // Grows the link list by one into a new array. For example, 2
                                // existing links give an array of length 3 with the new contact at
                                // index 2.
                                Entity[] newList = new Entity[_companyLong.BusinessEntities.Count + 1];
                                for (int i = 0; i < _companyLong.BusinessEntities.Count; i++)
                                {
                                    newList[i] = _companyLong.BusinessEntities[i];
                                }
                                newList[_companyLong.BusinessEntities.Count] = new Entity(PELDEBEX.ServerCluster.Object.EntityType.Contact, contactId);
                                _companyLong.BusinessEntities = newList;
                            }
                            data.BusinessEntities = _companyLong.BusinessEntities;
                            data.NewContactItem = new ContactItem();
                        }
                    }

                    // This runs on every save of the details tab, whether or not a contact was
                    // just inserted.
                    AddRelationFromCompanyToItsContact(_companyLong.BusinessEntities);
                }
            }
            else if (tabPage == tabCustomFields)
            {
                if (_ctrlCustomFields != null && _companyLong != null)
                {
                    _companyLong.Extension = _ctrlCustomFields.Data.Extension;
                }
            }
            else if (tabPage == tabComment)
            {
                if (_ctrlComment != null && _companyLong != null)
                {
                    // A null comment leaves the stored comment unchanged instead of clearing it.
                    string comment = _ctrlComment.Data;
                    if (comment != null)
                    {
                        _companyLong.Company.Comment = comment;
                    }
                }
            }
            else if (tabPage == tabSocialNetwork)
            {
                if (_ctrlSocialNetwork != null && _companyLong != null)
                {
                    SocialNetworkData data = _ctrlSocialNetwork.Data;
                    if (data != null)
                    {
                        _companyLong.IMAccount.Facebook = data.Facebook;
                        _companyLong.IMAccount.Skype = data.Skype;
                        _companyLong.IMAccount.Twitter = data.Twitter;
                        _companyLong.IMAccount.Skype = data.Skype;
                        _companyLong.IMAccount.LinkedIn = data.LinkedIn;
                    }
                }
            }
        }

        /// <summary>
        /// When the share-company-contacts setting allows it, each linked contact is tied by a Drop
        /// relation to each linked category. Relations that already exist are skipped. For example,
        /// 2 contacts and 3 categories give up to 6 inserts. These are written at once through the
        /// cache, before the company itself is saved, and null input does nothing.
        /// </summary>
        private void AddRelationFromCompanyToItsContact(IEnumerable<Entity> entities)
        {
            if (entities == null)
            {
                return;
            }

            bool isSharingCompanyContacts = false;
            if (PELDEBEX.Client.Config.Administration.LinkingSettings[PELDEBEX.Client.Config.Linking.AllowShareCompanysContacts].IsAllowed)
            {
                isSharingCompanyContacts = true;
            }
            if (!isSharingCompanyContacts)
            {
                return;
            }

            List<Entity> contactEntities = new List<Entity>();
            List<Entity> categoryEntities = new List<Entity>();
            foreach (Entity entity in entities)
            {
                if (entity.EntityType == EntityType.Contact)
                {
                    contactEntities.Add(entity);
                }
                else if (entity.EntityType == EntityType.Category)
                {
                    categoryEntities.Add(entity);
                }
            }

            foreach (Entity contact in contactEntities)
            {
                foreach (Entity category in categoryEntities)
                {
                    EntityRelationItem relation = new EntityRelationItem(EntityType.Category, category.Id, EntityType.Contact, contact.Id, EntityRelationType.Drop);
                    if (!Client.Access.Cache.Shared.EntityRelationDB.Contains(relation))
                    {
                        Client.Access.Cache.Shared.EntityRelationDB.Insert(this, relation);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the whole save and returns true only if every step succeeds. The steps are: check
        /// input, copy all tabs into the record, require a name, check email ownership, confirm a
        /// duplicate name, then insert or update. After that it re-reads the record, clears the
        /// dirty state and refreshes every tab. On a first insert it switches to Load mode and
        /// opens the record in the company split view.
        /// </summary>
        private bool btnApply_Click()
        {
            if (!ValidateUserInput())
            {
                return false;
            }

            // The tabs are copied before the name and email checks. A failed check therefore
            // leaves the working record already changed, and a typed-in contact may already have
            // been inserted.
            SaveTabDetail(tabDetail);
            SaveTabDetail(tabCustomFields);
            SaveTabDetail(tabComment);
            SaveTabDetail(tabSocialNetwork);

            // The name is required here even when the mandatory-field settings do not list it.
            if (string.IsNullOrEmpty(_companyLong.Company.CompanyName))
            {
                PELDEBEXMessageBox.Show(this, LanguageService.GetString("You must fill out the {0} field.", PELDEBEX.Library.ClientLibrary.Entity.GetEntityName(EntityType.Company, true, false)), LanguageService.GetString("INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            try
            {
                // Each address is checked against the entities that already use it, keeping only
                // the first company found. A new company fails if any company already has the
                // address. A saved company fails only when another company id has it, so addresses
                // held by contacts do not block the save.
                foreach (EmailAddress address in _companyLong.EmailAddresses)
                {
                    IList<Entity> entities = Client.Access.Cache.Shared.CommonDB.GetEntitiesFromEmailAddress(Global.Global.LoginUserId, address.Email);
                    Entity entity = entities.FirstOrDefault(e => e.EntityType == EntityType.Company);
                    if ((_companyLong.Company.Id == System.Guid.Empty && entity != null) || (_companyLong.Company.Id != System.Guid.Empty && entity != null && (entity.EntityType != EntityType.Company || entity.Id != _companyLong.Company.Id)))
                    {
                        IEntityItem entityItem = PELDEBEX.Client.Access.Cache.Shared.CommonDB.GetEntityItem(entity);
                        string entityName = PELDEBEX.Library.ClientLibrary.Entity.GetEntityName(entity.EntityType, true, false);
                        PELDEBEXMessageBox.Show(this, LanguageService.GetString("Email address already in use by\n{0} : {1}", entityName, entityItem.Name), LanguageService.GetString("WARNING"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // A failed lookup stops the save and shows the same load-error message used
                // elsewhere in the form.
                logger.LogError(ex, "Error validate email addresses");
                PELDEBEXMessageBox.Show(LanguageService.GetString("Could not load selected {0}. Use <Refresh> to retry.", PELDEBEX.Client.Config.EntityName.Company.ToLower()), LanguageService.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // A company with the same name text is allowed only after the user confirms with Yes.
            if (Access.Cache.Shared.CompanyDB.IsDuplicate(_companyLong.Company.Id, _companyLong.Company.ToString()))
            {
                if (PELDEBEXMessageBox.Show(this, LanguageService.GetString("There's already a {0} with the same\nname {1}. Do you want to create the new {0}?", PELDEBEX.Client.Config.EntityName.Company.ToLower(), _companyLong.Company.ToString()), LanguageService.GetString("CONFIRM"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                {
                    return false;
                }
            }

            // The owner is set to the logged-in user on every save.
            _companyLong.OwnerEntity = new Entity(EntityType.User, Global.Global.LoginUserId);
            bool topMost = TopMost;
            try
            {
                // The form is kept on top while the server call runs. Its own TopMost choice is
                // put back in both catch blocks and in finally.
                TopMost = true;
                if (mode == Mode.New)
                {
                    _companyLong.Company.Id = Client.Access.Cache.Shared.CompanyDB.Insert(this, _companyLong);
                }
                else if (mode == Mode.Load)
                {
                    Client.Access.Cache.Shared.CompanyDB.Update(this, _companyLong);
                }

                // The saved record is read back, so the form shows the stored state, including the
                // id assigned by the insert.
                _companyLong = Client.Access.Cache.Shared.CompanyDB.Read(_companyLong.Company.Id);
                LoadBusinessEntities();
            }
            catch (DatabaseException ex)
            {
                logger.LogError(ex, "Data save fail");

                TopMost = topMost;
                // A duplicate-key error gets its own message. Other database errors are worded as
                // insert or save depending on the mode.
                if (ex.ErrorCode == ErrorCode.DuplicateKeyDetected)
                {
                    PELDEBEXMessageBox.Show(LanguageService.GetString("This {0} already exists.", PELDEBEX.Client.Config.EntityName.Company.ToLower()), LanguageService.GetString("WARNING"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else if (mode == Mode.New)
                {
                    PELDEBEXMessageBox.Show(LanguageService.GetString("Could not insert the {0}.", PELDEBEX.Client.Config.EntityName.Company.ToLower()), LanguageService.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    PELDEBEXMessageBox.Show(LanguageService.GetString("Could not save the {0}.", PELDEBEX.Client.Config.EntityName.Company.ToLower()), LanguageService.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return false;
            }
            catch (System.Exception ex)
            {
                logger.LogError(ex, "Data save fail");
                TopMost = topMost;
                PELDEBEXMessageBox.Show(LanguageService.GetString("Could not insert the {0}.", PELDEBEX.Client.Config.EntityName.Company.ToLower()), LanguageService.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                // Pending window messages are handled before TopMost is put back.
                System.Windows.Forms.Application.DoEvents();
                TopMost = topMost;
            }

            // Only after the save has succeeded is the form marked clean and refreshed from the
            // stored record.
            _modified = false;
            btnApply.Enabled = false;
            UpdateFormTitle();
            LoadTabDetail(tabDetail);
            LoadTabDetail(tabCustomFields);
            LoadTabDetail(tabComment);
            LoadTabDetail(tabSocialNetwork);

            // After the first insert the form works as an editor of the stored record. It then
            // asks the company split module to load the new item, with the form kept on top during
            // that call.
            if (mode == Mode.New)
            {
                mode = Mode.Load;
                IEntityItem entityItem = Client.Access.Cache.Shared.CompanyDB.CompanyFromCompanyId(_companyLong.Company.Id);
                if (entityItem != null)
                {
                    try
                    {
                        TopMost = true;
                        PELDEBEX.Client.Framework.ModuleInfoCollection.InstanceOf()[PELDEBEX.Client.Config.ModuleName.CompanySplit].PrimaryModule.PerformAction(PELDEBEX.Client.Config.ActionName.LoadDetail, this, new SelectItemsArgs(EntityType.Company, new IEntityItem[1] { entityItem }));
                    }
                    finally
                    {
                        System.Windows.Forms.Application.DoEvents();
                        TopMost = topMost;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the details against the mandatory-field settings. It reloads the administration
        /// config first, so changes made since the form opened take effect. All missing fields are
        /// gathered into one message. URL checks run after that and stop at the first bad value.
        /// _ctrlDetails is used directly, because the form's Load handler builds it.
        /// </summary>
        private bool ValidateUserInput()
        {
            List<string> emptyFields = new List<string>();
            bool ok = true;
            CompanyDetailData detailData = _ctrlDetails.Data;
            PELDEBEX.Client.Config.Administration.InstanceOf().LoadConfig();
            AdministrationSettings<MandatoryField> mandatory = PELDEBEX.Client.Config.Administration.MandatoryFields;
            if (mandatory.Contains(MandatoryField.CompanyCompanyNameField))
            {
                if (string.IsNullOrEmpty(detailData.CompanyName))
                {
                    ok = false;
                    emptyFields.Add(LanguageService.GetString("Company Name"));
                }
            }

            if (mandatory.Contains(MandatoryField.CompanyWebsiteField))
            {
                if (string.IsNullOrEmpty(detailData.Website))
                {
                    ok = false;
                    emptyFields.Add(LanguageService.GetString("Website"));
                }
            }

            if (mandatory.Contains(MandatoryField.CompanyCategoryField))
            {
                bool contain = false;
                if (detailData.BusinessEntities != null)
                {
                    foreach (Entity en in detailData.BusinessEntities)
                    {
                        if (en.EntityType == EntityType.Category)
                        {
                            contain = true;
                        }
                    }
                }

                // A missing category clears ok but the remaining checks still run, so every
                // missing field is listed together.
                ok &= contain;

                if (!contain)
                {
                    emptyFields.Add(PELDEBEX.Client.Config.EntityName.Category);
                }
            }

            if (mandatory.Contains(MandatoryField.CompanyEmailField))
            {
                // A list with zero entries counts as missing. Phones and addresses below follow
                // the same rule.
                bool contain = detailData.Emails?.Count != 0;

                ok &= contain;

                if (!contain)
                {
                    emptyFields.Add(LanguageService.GetString("Email Address"));
                }
            }

            if (mandatory.Contains(MandatoryField.CompanyPhoneNumberField))
            {
                bool contain = detailData.Phones?.Count != 0;

                ok &= contain;

                if (!contain)
                {
                    emptyFields.Add(LanguageService.GetString("Phone"));
                }
            }

            if (mandatory.Contains(MandatoryField.CompanyAddressField))
            {
                bool contain = detailData.Addresses?.Count != 0;

                ok &= contain;

                if (!contain)
                {
                    emptyFields.Add(LanguageService.GetString("Address"));
                }
            }

            if (!ok)
            {
                string fields = string.Join("\n", emptyFields.ToArray());
                // One missing field uses the "Please enter a value" text and a HINT title. Two or
                // more use the "At least one of the following" text and an INFORMATION title, with
                // the field names on separate lines.
                PELDEBEXMessageBox.Show(this, (emptyFields.Count == 1) ? LanguageService.GetString("Please enter a value for the following:\n\n{0}", fields) : LanguageService.GetString("At least one of the following fields needs to be fill with value:\n\n{0}", fields), (emptyFields.Count == 1) ? LanguageService.GetString("HINT") : LanguageService.GetString("INFORMATION"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (!string.IsNullOrWhiteSpace(detailData.Website))
            {
                if (!CheckIsValidUrl(detailData.Website))
                {
                    PELDEBEXMessageBox.Show(this, LanguageService.GetString("{0} is not valid url.", LanguageService.GetString("Website")), LanguageService.GetString("WARNING"));
                    return false;
                }
            }

            // Social URLs are checked only if the social tab was opened. Otherwise its control is
            // null and this part is skipped.
            SocialNetworkData socialNetworkData = _ctrlSocialNetwork?.Data;
            if (socialNetworkData != null)
            {
                if (!string.IsNullOrWhiteSpace(socialNetworkData.Facebook))
                {
                    if (!CheckIsValidUrl(socialNetworkData.Facebook))
                    {
                        PELDEBEXMessageBox.Show(this, LanguageService.GetString("{0} is not valid url.", LanguageService.GetString("Facebook")), LanguageService.GetString("WARNING"));
                        return false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(socialNetworkData.Twitter))
                {
                    if (!CheckIsValidUrl(socialNetworkData.Twitter))
                    {
                        PELDEBEXMessageBox.Show(this, LanguageService.GetString("{0} is not valid url.", LanguageService.GetString("Twitter")), LanguageService.GetString("WARNING"));
                        return false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(socialNetworkData.LinkedIn))
                {
                    if (!CheckIsValidUrl(socialNetworkData.LinkedIn))
                    {
                        PELDEBEXMessageBox.Show(this, LanguageService.GetString("{0} is not valid url.", LanguageService.GetString("LinkedIn")), LanguageService.GetString("WARNING"));
                        return false;
                    }
                }
            }

            return true;
        }

        private bool CheckIsValidUrl(string str)
        {
            return System.Uri.TryCreate(str, UriKind.Absolute, out _) == true || System.Uri.TryCreate("http://" + str, UriKind.Absolute, out _) == true;
        }

        /// <summary>
        /// Reloads the form when another source updates this company. Calls from other threads are
        /// marshalled to the UI thread through Invoke. The form's own saves are skipped, because
        /// the cache calls receive this form as their sender. New forms, other entity types and
        /// other ids are ignored.
        /// </summary>
        private void EntityItemEvents_UpdateEntityItem(object sender, PELDEBEX.Client.Framework.Business.IEntityItem entityItem)
        {
            if (this.InvokeRequired)
            {
                if (_followUpdateEntityItem == null)
                {
                    _followUpdateEntityItem = new UpdateEntityItemEventHandler(EntityItemEvents_UpdateEntityItem);
                }

                Invoke(_followUpdateEntityItem, new object[] { sender, entityItem });
                return;
            }

            if (sender == this)
            {
                return;
            }

            if (entityItem.EntityType != EntityType.Company)
            {
                return;
            }

            if (mode != Mode.Load)
            {
                return;
            }

            if (_companyLong?.Company.Id != entityItem.Id)
            {
                return;
            }

            try
            {
                // The fresh read replaces what the controls show, including edits not yet saved.
                // _modified is left as it was.
                _companyLong = _server.CompanyDB.Read(entityItem.Id);
            }
            catch (System.Exception ex)
            {
                logger.LogError(ex, "Exception while update contact");
                PELDEBEXMessageBox.Show(LanguageService.GetString("Could not load selected {0}. Use <Refresh> to retry.", PELDEBEX.Client.Config.EntityName.Company.ToLower()), LanguageService.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            LoadBusinessEntities();
            LoadTabDetail(tabDetail);
            LoadTabDetail(tabCustomFields);
            LoadTabDetail(tabComment);
            LoadTabDetail(tabSocialNetwork);
        }

        /// <summary>
        /// Closes the form when the loaded company is removed elsewhere. _modified is cleared first
        /// so ownerForm_Closing does not offer to save a deleted record. Calls from other threads
        /// are sent to the UI thread.
        /// </summary>
        private void EntityItemEvents_RemoveEntityItem(object sender, PELDEBEX.Client.Framework.Business.IEntityItem entityItem, PELDEBEX.Client.Framework.Business.IEntityItem parentEntityItem)
        {
            if (this.InvokeRequired)
            {
                if (_followRemoveEntityItem == null)
                {
                    _followRemoveEntityItem = new RemoveEntityItemEventHandler(EntityItemEvents_RemoveEntityItem);
                }

                Invoke(_followRemoveEntityItem, new object[] { sender, entityItem, parentEntityItem });
                return;
            }

            if (mode != Mode.Load)
            {
                return;
            }

            if (entityItem.EntityType == EntityType.Company && entityItem.Id == _companyLong?.Company.Id)
            {
                _modified = false;
                Close();
            }
        }

        /// <summary>
        /// Calls from other threads are posted with BeginInvoke, so the sender does not wait for
        /// the texts to reload.
        /// </summary>
        private void LanguageService_LanguageChanged(object sender, string language)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((System.Action)LoadLanguage);
                return;
            }

            LoadLanguage();
        }
        
        /// <summary>
        /// Re-applies every localized text. The tab caption set from the server setting is replaced
        /// by the localized "Custom Fields" text.
        /// </summary>
        private void LoadLanguage()
        {
            UpdateFormTitle();
            AddComboboxItem();

            this.chkChooseOption.Text = LanguageService.GetString("Perform the following action on save:");
            tabDetail.Text = LanguageService.GetString("Detail");
            tabComment.Text = LanguageService.GetString("Comments");
            tabSocialNetwork.Text = LanguageService.GetString("Social Network");
            tabCustomFields.Text = LanguageService.GetString("Custom Fields");
            this.btnApply.Text = LanguageService.GetString("&Save");
            this.btnCancel.Text = LanguageService.GetString("Cancel");
            this.btnApplyAndClose.Text = LanguageService.GetString("Save && &Close");
            this.chkTopMost.Text = LanguageService.GetString("&Always on Top");
        }

        /// <summary>
        /// Rebuilds the follow-up action list in the order RunAction expects. It also resets the
        /// choice to the first item and disables the list, whatever the checkbox state is.
        /// </summary>
        private void AddComboboxItem()
        {
            cmbChooseOption.Properties.Items.Clear();
            cmbChooseOption.Properties.Items.Add(LanguageService.GetString("Compose New Email"));
            cmbChooseOption.Properties.Items.Add(LanguageService.GetString("Compose New Appointment"));
            cmbChooseOption.Properties.Items.Add(LanguageService.GetString("Create New Activity"));
            cmbChooseOption.Properties.Items.Add(LanguageService.GetString("Create New {0}", PELDEBEX.Client.Config.ItemName.Opportunity));
            cmbChooseOption.Properties.Items.Add(LanguageService.GetString("Create New {0}", PELDEBEX.Client.Config.ItemName.Task));
            cmbChooseOption.Properties.Items.Add(LanguageService.GetString("Create Primary Contact and Address"));

            cmbChooseOption.SelectedIndex = 0;
            cmbChooseOption.Enabled = false;
        }
        #endregion

        /// <summary>
        /// The unsubscribes pass new delegates for the same methods. C# delegate equality still
        /// matches and removes the ones added in RegisterHandlers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                EntityItemEvents.UpdateEntityItem -= new UpdateEntityItemEventHandler(EntityItemEvents_UpdateEntityItem);
                EntityItemEvents.RemoveEntityItem -= new RemoveEntityItemEventHandler(EntityItemEvents_RemoveEntityItem);
                LanguageService.LanguageChanged -= new LanguageChangedDlg(LanguageService_LanguageChanged);
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.CheckEdit chkTopMost;
        private DevExpress.XtraEditors.SimpleButton btnApply;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnApplyAndClose;
        private System.Windows.Forms.PictureBox picCompany;
        private DevExpress.XtraTab.XtraTabControl tcDetail;
        private DevExpress.XtraEditors.LabelControl lblCaption;
        private System.Windows.Forms.GroupBox grpTopLine;
        private DevExpress.XtraEditors.LabelControl lblEntity;
        private DevExpress.XtraTab.XtraTabPage tabDetail;
        private DevExpress.XtraTab.XtraTabPage tabCustomFields;
        private DevExpress.XtraTab.XtraTabPage tabComment;
        private DevExpress.XtraTab.XtraTabPage tabSocialNetwork;
        private System.Windows.Forms.GroupBox grpBottomLine;
        private DevExpress.XtraEditors.CheckEdit chkChooseOption;
        private DevExpress.XtraEditors.ComboBoxEdit cmbChooseOption;

        /// <summary>
        /// Builds and lays out the designer controls. The tab order is detail, social network,
        /// custom fields, comments. tabDetail is preselected here, which ownerForm_Load relies on.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmCompany));
            this.chkTopMost = new DevExpress.XtraEditors.CheckEdit();
            this.btnApply = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnApplyAndClose = new DevExpress.XtraEditors.SimpleButton();
            this.picCompany = new System.Windows.Forms.PictureBox();
            this.tcDetail = new DevExpress.XtraTab.XtraTabControl();
            this.tabDetail = new DevExpress.XtraTab.XtraTabPage();
            this.tabSocialNetwork = new DevExpress.XtraTab.XtraTabPage();
            this.tabCustomFields = new DevExpress.XtraTab.XtraTabPage();
            this.tabComment = new DevExpress.XtraTab.XtraTabPage();
            this.lblCaption = new DevExpress.XtraEditors.LabelControl();
            this.grpTopLine = new System.Windows.Forms.GroupBox();
            this.lblEntity = new DevExpress.XtraEditors.LabelControl();
            this.grpBottomLine = new System.Windows.Forms.GroupBox();
            this.chkChooseOption = new DevExpress.XtraEditors.CheckEdit();
            this.cmbChooseOption = new DevExpress.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.chkTopMost.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCompany)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tcDetail)).BeginInit();
            this.tcDetail.SuspendLayout();
            this.grpTopLine.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkChooseOption.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbChooseOption.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // chkTopMost
            // 
            this.chkTopMost.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkTopMost.Location = new System.Drawing.Point(665, 10);
            this.chkTopMost.Name = "chkTopMost";
            this.chkTopMost.Properties.Caption = "Always on Top";
            this.chkTopMost.Size = new System.Drawing.Size(100, 19);
            this.chkTopMost.TabIndex = 49;
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnApply.Location = new System.Drawing.Point(680, 685);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 26);
            this.btnApply.TabIndex = 48;
            this.btnApply.Text = "Save";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(599, 685);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 26);
            this.btnCancel.TabIndex = 47;
            this.btnCancel.Text = "Cancel";
            // 
            // btnApplyAndClose
            // 
            this.btnApplyAndClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApplyAndClose.Location = new System.Drawing.Point(518, 685);
            this.btnApplyAndClose.Name = "btnApplyAndClose";
            this.btnApplyAndClose.Size = new System.Drawing.Size(75, 26);
            this.btnApplyAndClose.TabIndex = 46;
            this.btnApplyAndClose.Text = "Save && Close";
            // 
            // picCompany
            // 
            this.picCompany.Image = Properties.Resources.company1;
            this.picCompany.Location = new System.Drawing.Point(12, 12);
            this.picCompany.Name = "picCompany";
            this.picCompany.Size = new System.Drawing.Size(48, 48);
            this.picCompany.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picCompany.TabIndex = 44;
            this.picCompany.TabStop = false;
            // 
            // tcDetail
            // 
            this.tcDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tcDetail.Appearance.BackColor = System.Drawing.Color.FromArgb(235, 236, 239);
            this.tcDetail.Appearance.Options.UseBackColor = true;
            this.tcDetail.AppearancePage.Header.BackColor = System.Drawing.Color.FromArgb(235, 236, 239);
            this.tcDetail.AppearancePage.Header.Options.UseBackColor = true;
            this.tcDetail.HeaderAutoFill = DevExpress.Utils.DefaultBoolean.False;
            this.tcDetail.Location = new System.Drawing.Point(12, 92);
            this.tcDetail.MultiLine = DevExpress.Utils.DefaultBoolean.True;
            this.tcDetail.Name = "tcDetail";
            this.tcDetail.SelectedTabPage = this.tabDetail;
            this.tcDetail.Size = new System.Drawing.Size(748, 562);
            this.tcDetail.TabIndex = 50;
            this.tcDetail.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tabDetail,
            this.tabSocialNetwork,
            this.tabCustomFields,
            this.tabComment});
            // 
            // tabDetail
            // 
            this.tabDetail.Image = Properties.Resources.details;
            this.tabDetail.Name = "tabDetail";
            this.tabDetail.Size = new System.Drawing.Size(742, 531);
            this.tabDetail.Text = "Detail";
            // 
            // tabSocialNetwork
            // 
            this.tabSocialNetwork.Image = Properties.Resources.social_network;
            this.tabSocialNetwork.Name = "tabSocialNetwork";
            this.tabSocialNetwork.Size = new System.Drawing.Size(758, 598);
            this.tabSocialNetwork.Text = "Social Network";
            // 
            // tabCustomFields
            // 
            this.tabCustomFields.Image = Properties.Resources.custom_fields;
            this.tabCustomFields.Name = "tabCustomFields";
            this.tabCustomFields.Size = new System.Drawing.Size(758, 598);
            this.tabCustomFields.Text = "Custom Fields";
            // 
            // tabComment
            // 
            this.tabComment.Image = Properties.Resources.comment;
            this.tabComment.Name = "tabComment";
            this.tabComment.Size = new System.Drawing.Size(758, 598);
            this.tabComment.Text = "Comments";
            // 
            // lblCaption
            // 
            this.lblCaption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCaption.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lblCaption.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblCaption.Location = new System.Drawing.Point(81, 36);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(549, 19);
            this.lblCaption.TabIndex = 43;
            this.lblCaption.Text = "(no account name)";
            // 
            // grpTopLine
            // 
            this.grpTopLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpTopLine.Location = new System.Drawing.Point(12, 72);
            this.grpTopLine.Name = "grpTopLine";
            this.grpTopLine.Size = new System.Drawing.Size(744, 4);
            this.grpTopLine.TabIndex = 45;
            this.grpTopLine.TabStop = false;
            // 
            // lblEntity
            // 
            this.lblEntity.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblEntity.Location = new System.Drawing.Point(81, 19);
            this.lblEntity.Name = "lblEntity";
            this.lblEntity.Size = new System.Drawing.Size(200, 13);
            this.lblEntity.TabIndex = 51;
            this.lblEntity.Text = "Company";
            // 
            // grpBottomLine
            // 
            this.grpBottomLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpBottomLine.Location = new System.Drawing.Point(12, 666);
            this.grpBottomLine.Name = "grpBottomLine";
            this.grpBottomLine.Size = new System.Drawing.Size(746, 4);
            this.grpBottomLine.TabIndex = 52;
            this.grpBottomLine.TabStop = false;
            // 
            // chkChooseOption
            // 
            this.chkChooseOption.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkChooseOption.Location = new System.Drawing.Point(12, 692);
            this.chkChooseOption.Name = "chkChooseOption";
            this.chkChooseOption.Properties.Caption = "Perform the following action on save:";
            this.chkChooseOption.Size = new System.Drawing.Size(122, 19);
            this.chkChooseOption.TabIndex = 57;
            // 
            // cmbChooseOption
            // 
            this.cmbChooseOption.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbChooseOption.Location = new System.Drawing.Point(140, 692);
            this.cmbChooseOption.Name = "cmbChooseOption";
            this.cmbChooseOption.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbChooseOption.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbChooseOption.Size = new System.Drawing.Size(127, 20);
            this.cmbChooseOption.TabIndex = 56;
            // 
            // FrmCompany
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(768, 723);
            this.Controls.Add(this.chkChooseOption);
            this.Controls.Add(this.cmbChooseOption);
            this.Controls.Add(this.grpBottomLine);
            this.Controls.Add(this.lblEntity);
            this.Controls.Add(this.tcDetail);
            this.Controls.Add(this.chkTopMost);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnApplyAndClose);
            this.Controls.Add(this.grpTopLine);
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.picCompany);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmCompany";
            this.Text = "FrmCompany";
            ((System.ComponentModel.ISupportInitialize)(this.chkTopMost.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCompany)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tcDetail)).EndInit();
            this.tcDetail.ResumeLayout(false);
            this.grpTopLine.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkChooseOption.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbChooseOption.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
