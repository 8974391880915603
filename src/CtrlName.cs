/*
 * A WinForms user control that edits the name section of a company detail record: name, website,
 * purchased flag, priority, and the linked contacts and categories. The Data setter keeps the
 * CompanyDetailData object and fills the editors and the two summary labels; the getter copies the
 * editor values back into that same object before returning it. The contact and category buttons
 * open picker modules and merge what is picked into m_data.BusinessEntities through UpdateData,
 * which replaces only entities of the picked type. On Load it resizes the table rows to the name
 * textbox height, hides or rearranges the priority and purchased row according to global flags,
 * and reports the resulting height. Labels are localized at construction and again on each
 * LanguageChanged event, which Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Entity.EntityPanel.EventArgs;
using PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs;
using PELDEBEX.Client.Language;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.Client.Entity.CompanyDetail
{
    using Entity = PELDEBEX.ServerCluster.Object.Entity;

    public partial class CtrlName : UIElement<CompanyDetailData>
    {
        #region Variables
        /// <summary>
        /// Raised from OnLoad with the total row height that GetPreferHeight computes, so a host
        /// can size the control.
        /// </summary>
        public event DesiredHeightChangedDelegate DesiredHeightChanged;

        /// <summary>
        /// Raised with the current name text whenever the name editor's value changes.
        /// </summary>
        public event CompanyNameChangedDelegate CompanyNameChanged;

        /// <summary>
        /// The record that every handler reads and writes. It stays null until the Data setter
        /// runs, so the buttons and label updates assume Data was assigned first.
        /// </summary>
        private CompanyDetailData m_data = null;
        #endregion

        #region Construction

        public CtrlName()
        {
            // The designer code runs first so that the controls exist before SetupUI and
            // RegCommands touch them.
            InitializeComponent();

            if (!this.DesignMode)
            {
                SetupUI();
                RegCommands();
            }
        }

        /// <summary>
        /// Setup the UI Control
        /// </summary>
        private void SetupUI()
        {
            // With UseMnemonic off, an ampersand in a contact or category name is shown literally
            // and is not treated as an access key.
            m_lblContacts.UseMnemonic = false;
            m_lblCategories.UseMnemonic = false;
            LoadLanguage();
        }

        /// <summary>
        /// The LanguageChanged subscription made here is removed in Dispose, so the two must stay
        /// paired.
        /// </summary>
        private void RegCommands()
        {
            this.Load += new EventHandler(OnLoad);
            m_tbName.EditValueChanged += new System.EventHandler(OnCompanyNameChanged);
            m_btnSelectCategory.Click += new System.EventHandler(OnCategoryButtonClick);
            m_btnAddContacts.Click += new EventHandler(BtnAddContacts_Click);
            /// Multi language support
            LanguageService.LanguageChanged += new Language.LanguageChangedDlg(OnLanguageChanged);
        }

        /// <summary>
        /// Add Contact button clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAddContacts_Click(object sender, EventArgs e)
        {
            // A new contact panel module is created on each click, and the using block disposes it
            // whether the dialog is accepted or cancelled.
            using (Framework.IModule contactPanel = Framework.ModuleInfoCollection.InstanceOf()[Framework.DefaultModules.ContactPanel].CreateModule())
            {
                // The panel gets all current business entities and the pending contact, so it can
                // start from the existing selection.
                contactPanel.PerformAction(Client.Framework.DefaultActions.ShowDependentItems,
                                           this,
                                           new EntityContactPanelArgs(
                                               m_data.BusinessEntities,     /// Related entities
                                               m_data.NewContactItem));     /// Pass the pending contact
                // Any result other than OK leaves m_data and the label unchanged.
                if (contactPanel.ShowUI(true, this.ParentForm, false) != DialogResult.OK)
                    return;
                // After OK, the selected entities and the possibly edited pending contact are read
                // back from the panel.
                EntityContactPanelArgs args = (EntityContactPanelArgs)contactPanel.PerformAction(Client.Framework.DefaultActions.RetriveSelectedObjects, this, null);
                m_data.NewContactItem = args.NewContact;    /// Then save pending contact if any
                // Only Contact entries are replaced. For example, {Contact A, Category X} with the
                // selection {Contact B} becomes {Contact B, Category X}.
                UpdateData(EntityType.Contact, args.Entities);
                UpdateContactToolTip();
            }
        }

        /// <summary>
        /// Name changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCompanyNameChanged(object sender, EventArgs e)
        {
            if (this.CompanyNameChanged != null)
                this.CompanyNameChanged(this, this.m_tbName.Text);
        }
        
        private void OnLoad(object sender, EventArgs e)
        {
            // Height layout runs on Load rather than in the constructor, and the result goes to
            // any subscriber.
            int nDesireHeight = GetPreferHeight();

            if (this.DesiredHeightChanged != null)
                this.DesiredHeightChanged(this, nDesireHeight);
        }
        #endregion

        #region Function Block

         /// <summary>
        /// replace Entity.Id and EntityType with new data
        /// other entity type won't change
        /// </summary>
        /// <param name="t"></param>
        /// <param name="entityList"></param>
        private void UpdateData(EntityType t, IList<Entity> entityList)
        {
            // The new list starts with the selection in its given order. Old entities of other
            // types are appended in their old order, skipping any the list already contains by
            // Equals. Old entities of type t are all dropped, so an empty selection clears that
            // type.
            List<Entity> entities = new List<Entity>();
            entities.AddRange(entityList);
            if (m_data.BusinessEntities != null)
            {
                foreach (Entity it in m_data.BusinessEntities)
                {
                    if (it.EntityType != t)
                    {
                       if(!entities.Contains(it))
                        entities.Add(it);
                    }
                }
            }
            // The property gets a new list object and is not modified in place.
            m_data.BusinessEntities = entities;

        }
        /// <summary>
        /// Category button clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCategoryButtonClick(object sender, EventArgs e)
        {
            bool isSystem = false;

            // A new company with Guid.Empty is never looked up, and a cache miss also counts as
            // not system. Only a cached company marked IfSystem blocks category editing.
            if (m_data.Id != Guid.Empty)
            {
                IEntityItem entity = Client.Access.Cache.Shared.CommonDB.GetEntityItem(new Entity(EntityType.Company, this.m_data.Id));

                if (entity != null)
                    isSystem = entity.IfSystem;
            }

            if (isSystem)
            {
                // The message is formatted with the company name. The method then returns without
                // opening the picker.
                string message = LanguageService.GetString(Client.Language.Resources.ResourceKeys.SelectCategoryTip, new object[]{ this.m_data.CompanyName});

                string caption = LanguageService.GetString(Client.Language.Resources.ResourceKeys.SelectCategoryCaption);

                Library.FormLibrary.PELDEBEXMessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Categories already linked are resolved through the shared cache to preselect them in
            // the picker. Entities the cache cannot resolve are left out.
            IList<IEntityItem> entityItems = new List<IEntityItem>();

            if (m_data.BusinessEntities != null)
            {
                foreach (Entity entity in m_data.BusinessEntities)
                {
                    if (entity.EntityType == EntityType.Category)
                    {
                        IEntityItem entityItem = Access.Cache.Shared.CommonDB.GetEntityItem(entity);
                        if (entityItem != null)
                        {
                            entityItems.Add(entityItem);
                        }
                    }
                }
            }

            // The MultiSelectOptions passed here carry the preselected items into the category
            // panel.
            using (Framework.IModule categoryPanel = Framework.ModuleInfoCollection.InstanceOf()[Framework.DefaultModules.CategoryPanel].CreateModule(
                new LoadOptionsArgs(true,false, false, false, false, new LoadOptionsArgs.MultiSelectOptions(true, entityItems), null, null, null, null), false))
            {
                // The form is centred on the main form, and ShowUI gets no owner.
                Library.FormLibrary.Common.CenterFormStartPosition((Form)categoryPanel, Global.Global.FrmMain);

                if (categoryPanel.ShowUI(true, null, false) != DialogResult.OK)
                    return;

                    // Each selected item is reduced to its Entity, then merged so that only
                    // Category entries are replaced.
                    List<Entity> entities = ((Framework.Default.EventArgs.ParameterEventArgs<IList<IEntityItem>>)Framework.Actions.PerformAction(categoryPanel, Client.Framework.DefaultActions.GetSelectedItems, this, null))
                        .Value.Select(listItem => listItem.Entity).ToList();
                    UpdateData(EntityType.Category, entities);

                // Reached only after OK, because cancel returns earlier.
                UpdateCategoryToolTip();
            }
        }

        /// <summary>
        /// Update category tooltip
        /// </summary>
        private void UpdateCategoryToolTip()
        {
            // Each Category entity is looked up in the category cache and contributes its full
            // path. Ids the cache cannot find are skipped, so two found paths P1 and P2 give "P1,
            // P2".
            List<string> categories = new List<string>();

            if (m_data.BusinessEntities != null)                       /// Add the new categories name to the list
            {
                foreach (Entity entity in this.m_data.BusinessEntities)
                {
                    if (entity.EntityType == EntityType.Category)
                    {
                        CategoryItem category = Client.Access.Cache.Shared.CategoryDB.CategoryFromCategoryId(entity.Id);
                        if (category != null) categories.Add(category.FullPathWithoutAllCategories);
                    }
                }
            }

            String[] temp = categories.ToArray();
            // An empty list shows as an empty string. The names are joined with ", ".
            m_lblCategories.Text = temp.Length == 0 ? string.Empty : string.Join(", ", temp);
        }

        /// <summary>
        /// Update contact tooltip
        /// </summary>
        private void UpdateContactToolTip()
        {
            List<string> contacts = new List<string>();

            // The pending contact comes first, as its ToString text, and it is left out when that
            // text is empty. NewContactItem is dereferenced without a null check, so Data must
            // supply a value.
            if (!string.IsNullOrEmpty(this.m_data.NewContactItem.ToString()))
            {
                contacts.Add(this.m_data.NewContactItem.ToString());
            }

            if (m_data.BusinessEntities != null)                       /// Add the contact names to the list
            {
                foreach (Entity entity in this.m_data.BusinessEntities)
                {
                    if (entity.EntityType == EntityType.Contact)
                    {
                        ContactItem contact = Client.Access.Cache.Shared.ContactDB.ContactFromContactId(entity.Id);
                        // Contacts are shown as first name, a space, and last name. For example, a
                        // pending "X" plus first name F and last name L gives "X, F L".
                        if (contact != null) contacts.Add(contact.FirstName + " " + contact.LastName);
                    }
                }
            }

            String[] temp = contacts.ToArray();
            m_lblContacts.Text = temp.Length == 0 ? string.Empty : string.Join(", ", temp);
        }
        #endregion
        public override CompanyDetailData Data
        {
            get
            {
                // The editor values are written into the shared m_data instance, which is returned
                // itself and not a copy. Null text becomes "" and other text is trimmed.
                m_data.CompanyName = m_tbName.Text == null ? "" : m_tbName.Text.Trim();
                m_data.Website = m_tbURL.Text == null ? "" : m_tbURL.Text.Trim();
                m_data.IsPurchased = m_cbIsPurchased.Checked;
                // The cast needs EditValue to hold a decimal, as the designer and the setter
                // assign.
                m_data.Priority = (decimal)m_spnPriority.EditValue;

                return this.m_data;
            }
            set
            {
                // The object is kept by reference, so the button handlers later change the
                // caller's instance directly.
                m_data = value;

                // Null or empty values show as empty, and other values are trimmed before display.
                m_tbName.Text = string.IsNullOrEmpty(value.CompanyName) ? string.Empty : value.CompanyName.Trim();
                m_tbURL.Text = string.IsNullOrEmpty(value.Website) ? string.Empty : value.Website.Trim();

                m_cbIsPurchased.Checked = value.IsPurchased;
                m_spnPriority.EditValue = value.Priority;

                // Both labels are rebuilt from the new record, and the contact update reads
                // NewContactItem.
                UpdateContactToolTip();
                UpdateCategoryToolTip();
            }
        }

        /// <summary>
        /// Set it to read-only mode
        /// </summary>
        /// <param name="isEnabled"></param>
        public override void SetEnabled(bool isEnabled)
        {
            // Only the name editor becomes read-only. The other editors and the buttons keep their
            // state.
            m_tbName.Properties.ReadOnly = !isEnabled;
        }

        public int GetHeight()
        {
            // Sums every row, including the final spacer row. With the designer values, 5×26+5
            // gives 135, the control's designed height.
            float height = 0;

            foreach (RowStyle rowStyle in m_pnlTable.RowStyles)
            {
                height += rowStyle.Height;
            }

            return (int)height;
        }

        private int GetPreferHeight()
        {
            int heightOfTextbox = m_tbName.Height;
            int heightOfLabel = m_lblNameTip.Height;
            int heightOfButton = m_btnAddContacts.Height;
            int heightOfcheckbox = m_cbIsPurchased.Height;

            // A row is the textbox height plus 3 pixels above and below. For a textbox of 20, the
            // row is 26, a label of 13 is offset (26−13)/2=6, a button of 23 is offset 1 and a
            // checkbox of 20 is offset 3. Integer division rounds down.
            int newRowHeight  = heightOfTextbox + 6;
            int heightDifOfLabel = (newRowHeight - heightOfLabel) / 2;
            int heightDifOfTextbox = (newRowHeight - heightOfTextbox) / 2;
            int heightDifOfButton = (newRowHeight - heightOfButton) / 2;
            int heightDifOfCheckbox = (newRowHeight - heightOfcheckbox) / 2;

            // Count−1 leaves the last spacer row at its designed height.
            for (int i = 0; i < m_pnlTable.RowStyles.Count - 1; i++)
            {
                m_pnlTable.RowStyles[i].Height = newRowHeight;
            }

            // With both flags off, the priority and purchased row collapses to zero. With 26-pixel
            // rows the total becomes 4×26+0+5=109.
            if (!Global.Global.ShowPriority && !Global.Global.ShowIsPurchased)
            {
                m_pnlTable.RowStyles[m_pnlTable.GetRow(this.m_lblIsPurchasedTip)].Height = 0;
            }
            else if(Global.Global.ShowPriority && !Global.Global.ShowIsPurchased)
            {
                // With priority only, the priority label moves into column 0 of that row in place
                // of the hidden purchased label. The spinner is then stretched across the whole
                // panel from its left edge.
                m_lblPriorityTip.Parent = m_pnlTable;
                m_lblPriorityTip.Anchor = AnchorStyles.Left;
                m_pnlTable.SetColumn(m_lblPriorityTip, 0);
                m_pnlTable.SetRow(m_lblPriorityTip, m_pnlTable.GetRow(this.m_lblIsPurchasedTip));
                m_spnPriority.Left = 0;
                m_spnPriority.Width = m_pnlPriority.Width;
                m_spnPriority.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            }


            // Visibility is applied after the layout branch above, because that branch may already
            // have moved m_lblPriorityTip into the table.
            this.m_lblPriorityTip.Visible = this.m_spnPriority.Visible = Global.Global.ShowPriority;
            this.m_lblIsPurchasedTip.Visible = this.m_cbIsPurchased.Visible = Global.Global.ShowIsPurchased;
            // These offsets centre each child vertically within a row of newRowHeight, using the
            // differences computed above.
            m_cbIsPurchased.Top = heightDifOfCheckbox;
            m_lblPriorityTip.Top = heightDifOfLabel;
            m_spnPriority.Top = heightDifOfTextbox;
            m_btnAddContacts.Top = heightDifOfButton;
            m_lblContacts.Top = heightDifOfLabel;
            m_btnSelectCategory.Top = heightDifOfButton;
            m_lblCategories.Top = heightDifOfLabel;

            // The total is summed after the row changes, applied to the table, and returned for
            // DesiredHeightChanged.
            int height = GetHeight();
            m_pnlTable.Height = height;
            return height;
        }

        
        #region Multi language support
        /// <summary>
        /// Multi language support
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLanguageChanged(object sender, string e)
        {
            // The event may arrive on another thread, so BeginInvoke queues LoadLanguage on the
            // control's thread without waiting for it.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(LoadLanguage));
                return;
            }
            LoadLanguage();
        }

        /// <summary>
        /// Load strings from resource file for multi language support
        /// </summary>
        private void LoadLanguage()
        {
            // These captions replace the designer text. The contact and category captions use the
            // configured plural entity names, also passed into the localized "Select" string.
            m_lblNameTip.Text = LanguageService.GetString(Client.Language.Resources.ResourceKeys.CompanyName);
            m_lblURLTip.Text = LanguageService.GetString(Client.Language.Resources.ResourceKeys.Website);
            m_lblContactsTip.Text = PELDEBEX.Client.Config.EntityName.ContactPlural + ":";
            m_btnAddContacts.Text = LanguageService.GetString(Client.Language.Resources.ResourceKeys.Select, new object[] { PELDEBEX.Client.Config.EntityName.ContactPlural });
            m_lblCategoryTip.Text = PELDEBEX.Client.Config.EntityName.CategoryPlural + ":";
            m_btnSelectCategory.Text = LanguageService.GetString(Client.Language.Resources.ResourceKeys.Select, new object[] { PELDEBEX.Client.Config.EntityName.CategoryPlural });
        }
        #endregion
        
        /// <summary>
        /// The handler removed here matches the one added in RegCommands, because delegates to the
        /// same method and target compare equal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                /// Multi language support
                LanguageService.LanguageChanged -= new Language.LanguageChangedDlg(OnLanguageChanged);
                // The designer fields never assign components, so it can be null here.
                if (this.components != null) this.components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
