/*
 * Drives the current company detail form end to end through a Session helper. Each test starts a
 * session with an action such as "new" or "load" and its arguments, sets editors, clicks buttons
 * by control name, and then checks the form's controls or what was stored. Session.Answer runs a
 * step that may raise dialogs, answers them, and returns the dialogs shown so their caption and
 * text can be checked. Session.Output captures console output. Several tests open a second Session
 * on the same Folder to check what carries over from one opening to the next, or how one window
 * reacts to a save or delete made in another.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using PELDEBEX.Client.Access.Cache;
using PELDEBEX.Client.Entity.CompanyDetail;
using PELDEBEX.ServerCluster.Object;
using Xunit;

namespace CompanyDetail.Tests
{
    /// <summary>What the current company form does, each driven as a user drives it.</summary>
    public class CurrentFormTests
    {
        [Fact]
        public void NewCompanyHasHttpHomepageAndTheDefaultCategory()
        {
            using (var s = Session.Start("new"))
            {
                Assert.Equal("http://", s.Edit("m_tbURL").Text);
                s.Edit("m_tbName").Text = "Fabrikam";
                s.Click("btnApply");

                var stored = s.Stored("Fabrikam").Company;
                Assert.Equal("http://", stored.Homepage);
                Assert.Equal(new[] { Session.Prospects }, Session.Links(stored.Id, EntityType.Category));
            }
        }

        /// <summary>
        /// Starting under a contact (the extra arguments "contact" and a name) shows that contact
        /// on the form and links the company to it on save. The category link expected here is
        /// Clients, not the Prospects default of the test above.
        /// </summary>
        [Fact]
        public void NewCompanyUnderAContactLinksTheContactAndItsCategories()
        {
            using (var s = Session.Start("new", "contact", "Maria Anders"))
            {
                Assert.Equal("Maria Anders", s.Find<LabelControl>("m_lblContacts").Text);
                s.Edit("m_tbName").Text = "Fabrikam";
                s.Click("btnApply");

                Guid id = s.Stored("Fabrikam").Company.Id;
                Assert.Equal(new[] { Session.Maria }, Session.Links(id, EntityType.Contact));
                Assert.Equal(new[] { Session.Clients }, Session.Links(id, EntityType.Category));
            }
        }

        /// <summary>
        /// Checks every tab of a stored company just after load: the details, the lists, the linked
        /// contacts and categories, and the title. Apply starts disabled because nothing has
        /// changed yet.
        /// </summary>
        [Fact]
        public void LoadShowsEveryTabOfTheStoredCompany()
        {
            using (var s = Session.Start("load", "Northwind Traders"))
            {
                Assert.Equal("Northwind Traders", s.Edit("m_tbName").Text);
                Assert.Equal("http://northwind.example.com", s.Edit("m_tbURL").Text);
                Assert.True(s.Find<CheckEdit>("m_cbIsPurchased").Checked);
                Assert.Equal(3m, s.Find<SpinEdit>("m_spnPriority").EditValue);
                Assert.Equal(new[] { "info@northwind.example.com", "sales@northwind.example.com" }, s.Texts<CtrlEmails>());
                Assert.Equal(new[] { "+44 20 7946 0001" }, s.Texts<CtrlPhones>());
                Assert.Equal(new[] { "1 Market Street, London", "7 Dock Road, Hull" }, s.Texts<CtrlAddresses>());
                Assert.Equal("Maria Anders", s.Find<LabelControl>("m_lblContacts").Text);
                Assert.Equal("Clients/Key accounts", s.Find<LabelControl>("m_lblCategories").Text);
                Assert.Equal("Company - Northwind Traders Details", s.Form.Text);
                Assert.False(s.Find<SimpleButton>("btnApply").Enabled);
                // In a WinForms button caption a doubled ampersand shows one literal "&", and
                // "&Close" makes C the access key.
                Assert.Equal("Save && &Close", s.Find<SimpleButton>("btnApplyAndClose").Text);

                // Each tab is selected before its controls are read, so their contents are checked
                // only after that page has been shown.
                s.Tab("tabSocialNetwork");
                Assert.Equal(new[] { "http://facebook.example.com/northwind", "http://twitter.example.com/northwind", "northwind.traders", "http://linkedin.example.com/northwind" },
                    s.Texts<CtrlSocialNetwork>());
                s.Tab("tabCustomFields");
                // The tab reads "Extra Fields" after load. The language test below shows it
                // becoming "Custom Fields" once the shell's language switch relabels the form.
                Assert.Equal("Extra Fields", s.Find<XtraTabPage>("tabCustomFields").Text);
                Assert.Equal(new[] { "Retail", "120" }, s.Texts<CtrlCustomFields>());
                s.Tab("tabComment");
                Assert.Equal(new[] { "Orders every quarter." }, s.Texts<CtrlComment>());
            }
        }

        /// <summary>
        /// A third argument to load is an update URL. The form shows it in place of the stored
        /// homepage and counts it as an unsaved change, which enables Apply and adds "*" to the
        /// title.
        /// </summary>
        [Fact]
        public void AnUpdateUrlReplacesTheHomepageAndMarksTheFormModified()
        {
            using (var s = Session.Start("load", "Northwind Traders", "http://northwind.example.org"))
            {
                Assert.Equal("http://northwind.example.org", s.Edit("m_tbURL").Text);
                Assert.True(s.Find<SimpleButton>("btnApply").Enabled);
                Assert.EndsWith("*", s.Form.Text);
            }
        }

        /// <summary>
        /// There is no using block here because the form is closed explicitly. A new Session on the
        /// same Folder then reopens the renamed company, so the values are checked as read back
        /// from storage, not from the first form.
        /// </summary>
        [Fact]
        public void EditedNameWebsitePurchasedAndPrioritySaveAndTheTitleFollows()
        {
            var s = Session.Start("load", "Northwind Traders");
            s.Edit("m_tbName").Text = "Northwind Ltd";
            s.Edit("m_tbURL").Text = "http://northwind.example.net";
            s.Find<CheckEdit>("m_cbIsPurchased").Checked = false;
            s.Find<SpinEdit>("m_spnPriority").EditValue = 5m;
            // The title follows the edited name at once, with "*" marking unsaved changes. After
            // Apply the star is gone.
            Assert.Equal("Company - Northwind Ltd Details*", s.Form.Text);
            s.Click("btnApply");
            Assert.Equal("Company - Northwind Ltd Details", s.Form.Text);
            s.Form.Close();

            using (var next = new Session(s.Folder).Open(null, "load", "Northwind Ltd"))
            {
                Assert.Equal("http://northwind.example.net", next.Edit("m_tbURL").Text);
                Assert.False(next.Find<CheckEdit>("m_cbIsPurchased").Checked);
                Assert.Equal(5m, next.Find<SpinEdit>("m_spnPriority").EditValue);
            }
        }

        [Fact]
        public void EmailsPhonesAndAddressesAreAddedRemovedAndSaved()
        {
            using (var s = Session.Start("load", "Northwind Traders"))
            {
                var table = Session.Find<TableLayoutPanel>(s.Find<CtrlDetails>(), "m_TableLayout");
                // RowStyles[2] is the emails row. Its height is read before Add so that the growth
                // of 26 for one added email can be measured.
                float emailsRow = table.RowStyles[2].Height;
                Session.All<Button>(s.Find<CtrlEmails>()).Single(b => b.Text == "Add").PerformClick();
                Assert.Equal(emailsRow + 26, table.RowStyles[2].Height);
                Session.All<TextEdit>(s.Find<CtrlEmails>()).Last().Text = "orders@northwind.example.com";
                // Northwind has one phone, so removing the first one leaves none. It has two
                // addresses, so removing the first leaves "7 Dock Road, Hull".
                Session.All<Button>(s.Find<CtrlPhones>()).First(b => b.Text == "Remove").PerformClick();
                Session.All<Button>(s.Find<CtrlAddresses>()).First(b => b.Text == "Remove").PerformClick();
                s.Click("btnApply");

                var stored = s.Stored("Northwind Traders");
                Assert.Equal(new[] { "info@northwind.example.com", "sales@northwind.example.com", "orders@northwind.example.com" }, stored.Emails.Select(e => e.Email));
                Assert.Empty(stored.Phones);
                Assert.Equal("7 Dock Road, Hull", stored.Addresses.Single().FullAddress);
                // The one remaining address is stored as the default once the first has been
                // removed.
                Assert.True(stored.Addresses.Single().IsDefault);
            }
        }

        [Fact]
        public void ChosenCategoriesAreShownAndSavedWithTheContactsKept()
        {
            using (var s = Session.Start("load", "Northwind Traders"))
            {
                // Answer runs the click, lets the callback tick "Suppliers" in the picker dialog,
                // and then presses OK.
                Session.Answer(() => s.Click("m_btnSelectCategory"), dialog => Tick(dialog, "Suppliers"), "OK");
                Assert.Equal("Clients/Key accounts, Suppliers", s.Find<LabelControl>("m_lblCategories").Text);
                Assert.True(s.Find<SimpleButton>("btnApply").Enabled);
                s.Click("btnApply");

                // The stored category links are Key accounts and Suppliers, although the label
                // showed "Clients/Key accounts". The contact link to Maria is unchanged by the
                // category save.
                Assert.Equal(new[] { Session.KeyAccounts, Session.Suppliers }, Session.Links(Session.Northwind, EntityType.Category));
                Assert.Equal(new[] { Session.Maria }, Session.Links(Session.Northwind, EntityType.Contact));
            }
        }

        /// <summary>
        /// Head Office is a system company, so the category button raises only a message, captioned
        /// as in ResourceKeys.SelectCategoryCaption. That message is the one dialog shown.
        /// </summary>
        [Fact]
        public void TheCategoriesOfASystemCompanyCannotBeChosen()
        {
            using (var s = Session.Start("load", "Head Office"))
            {
                var dialogs = Session.Answer(() => s.Click("m_btnSelectCategory"), "OK");
                Assert.Equal("Select Categories", dialogs.Single().Caption);
                Assert.Contains("Head Office is a system company", dialogs.Single().Text);
            }
        }

        [Fact]
        public void ChosenAndNewContactsAreLinkedOnSaveAndPutInTheCompanysCategories()
        {
            using (var s = Session.Start("load", "Northwind Traders"))
            {
                // In the contact picker one existing contact is ticked and a new one is typed into
                // the first and last name boxes. Both are added on OK.
                Session.Answer(() => s.Click("m_btnAddContacts"), dialog =>
                {
                    Tick(dialog, "Thomas Hardy");
                    Session.Find<TextBox>(dialog, "txtFirstName").Text = "Nina";
                    Session.Find<TextBox>(dialog, "txtLastName").Text = "Novak";
                }, "OK");
                // Before the save, the new contact leads the label, followed by the existing ones.
                // After the save, the label lists Nina Novak last.
                Assert.Equal("Nina Novak, Maria Anders, Thomas Hardy", s.Find<LabelControl>("m_lblContacts").Text);
                s.Click("btnApply");

                Guid nina = s.Data.Contacts.Single(c => c.FirstName == "Nina" && c.LastName == "Novak").Id;
                // Nina's id exists only after the save creates the contact. The links are
                // therefore compared in Guid order rather than in the order they were added.
                Assert.Equal(new[] { Session.Maria, Session.Thomas, nina }.OrderBy(id => id), Session.Links(Session.Northwind, EntityType.Contact));
                // The new contact is also placed in the company's Key accounts category, read back
                // through the relation table with the Drop relation type.
                Assert.Contains(nina, Shared.EntityRelationDB.ListAllIds(EntityType.Category, Session.KeyAccounts, EntityType.Contact, PELDEBEX.ServerCluster.Common.EntityRelationType.Drop));
                Assert.Equal("Maria Anders, Thomas Hardy, Nina Novak", s.Find<LabelControl>("m_lblContacts").Text);
            }
        }

        [Fact]
        public void SocialNetworkIsSavedAndAnInvalidUrlStopsTheSave()
        {
            using (var s = Session.Start("load", "Northwind Traders"))
            {
                s.Tab("tabSocialNetwork");
                var editors = Session.All<TextEdit>(s.Find<CtrlSocialNetwork>()).ToArray();
                // Editor 0 is Facebook and editor 2 is Skype, in the order of the four values
                // checked in the load test.
                editors[0].Text = "not a url";
                // An invalid URL raises exactly one message and stops the save, so the stored
                // Facebook value stays as loaded.
                var dialogs = Session.Answer(() => s.Click("btnApply"), "OK");
                Assert.Equal("Facebook is not valid url.", dialogs.Single().Text);
                Assert.Equal("http://facebook.example.com/northwind", s.Stored("Northwind Traders").IMAccount.Facebook);

                editors[0].Text = "http://facebook.example.com/nw";
                // A plain Skype name saves as typed, unlike the Facebook field, which must hold a
                // URL.
                editors[2].Text = "nw.traders";
                s.Click("btnApply");
                Assert.Equal("http://facebook.example.com/nw", s.Stored("Northwind Traders").IMAccount.Facebook);
                Assert.Equal("nw.traders", s.Stored("Northwind Traders").IMAccount.Skype);
            }
        }

        [Fact]
        public void CustomFieldValueIsSaved()
        {
            using (var s = Session.Start("load", "Northwind Traders"))
            {
                s.Tab("tabCustomFields");
                // The first custom field editor holds the Industry value, which is looked up by
                // name in the stored fields.
                Session.All<TextEdit>(s.Find<CtrlCustomFields>()).First().Text = "Shipping";
                s.Click("btnApply");
                Assert.Equal("Shipping", s.Stored("Northwind Traders").CustomFields.Single(f => f.Name == "Industry").Value);
            }
        }

        [Fact]
        public void CommentIsSaved()
        {
            using (var s = Session.Start("load", "Northwind Traders"))
            {
                s.Tab("tabComment");
                s.Find<MemoEdit>().Text = "Call back in May.";
                s.Click("btnApply");
                Assert.Equal("Call back in May.", s.Stored("Northwind Traders").Company.Comment);
            }
        }

        /// <summary>
        /// Cancel with unsaved changes asks under the caption "CONFIRM SAVE CHANGES". Yes saves and
        /// closes, No closes without saving, and Cancel keeps the form open and unsaved.
        /// </summary>
        [Theory]
        [InlineData("Yes", true, false)]
        [InlineData("No", false, false)]
        [InlineData("Cancel", false, true)]
        public void ClosingWithChangesAsksWhetherToSave(string answer, bool saved, bool staysOpen)
        {
            using (var s = Session.Start("load", "Northwind Traders"))
            {
                s.Edit("m_tbName").Text = "Northwind Ltd";
                var dialogs = Session.Answer(() => s.Click("btnCancel"), answer);
                Assert.Equal("CONFIRM SAVE CHANGES", dialogs.Single().Caption);
                // The rename makes the save visible: a stored company named "Northwind Ltd" exists
                // only if Yes led to a save.
                Assert.Equal(saved, s.Stored("Northwind Ltd") != null);
                Assert.Equal(staysOpen, !s.Form.IsDisposed);
            }
        }

        [Fact]
        public void SaveAndCloseSavesAndClosesWithoutAsking()
        {
            using (var s = Session.Start("load", "Northwind Traders"))
            {
                s.Edit("m_tbName").Text = "Northwind Ltd";
                // Save & Close raises no dialog at all, so the "No" answer handed to Answer is
                // never used.
                Assert.Empty(Session.Answer(() => s.Click("btnApplyAndClose"), "No"));
                Assert.NotNull(s.Stored("Northwind Ltd"));
                Assert.True(s.Form.IsDisposed);
            }
        }

        /// <summary>
        /// Ticking chkChooseOption and picking an index in cmbChooseOption chooses an action to run
        /// after Save &amp; Close. Each index reaches a different module, which is found by the
        /// start of a console line and checked for the company's name or id.
        /// </summary>
        [Theory]
        [InlineData(0, "Email.Editor.Modules.EmailEditor: CreateEmail", "Recipients=[Northwind Traders <info@northwind.example.com>]")]
        [InlineData(1, "Calendar.Editor.Modules.CalendarEditor: CreateAppointment", "Subject=Company : Northwind Traders - , Recipient=, Entities=[Company:b0000000-0000-0000-0000-000000000001]")]
        [InlineData(2, "Activity.Editor.Modules.ActivityEditor: CreateEntity", "Name=Northwind Traders - Activity, Entity=Company:b0000000-0000-0000-0000-000000000001")]
        [InlineData(3, "Opportunity.Editor.Modules.OpportunityEditor: CreateEntity", "Name=Northwind Traders - Opportunity, Entities=[Company:b0000000-0000-0000-0000-000000000001]")]
        [InlineData(4, "Task.Module.Viewer: CreateEntity", "Name=Northwind Traders - Task, Entities=[Company:b0000000-0000-0000-0000-000000000001]")]
        [InlineData(5, "MSWordDocument: written", "Company Letter - b0000000-0000-0000-0000-000000000001.txt")]
        public void TheActionOnSaveReachesItsModuleWithTheCompany(int action, string module, string arguments)
        {
            using (var s = Session.Start("load", "Northwind Traders"))
            {
                s.Find<CheckEdit>("chkChooseOption").Checked = true;
                s.Find<ComboBoxEdit>("cmbChooseOption").SelectedIndex = action;
                // Index 5 shows up as MSWordDocument's "written" line. Its file name is the
                // template name "Company Letter", a dash and the company id.
                string output = Session.Output(() => s.Click("btnApplyAndClose"));

                // Single fails the test if the module writes no matching line, or more than one.
                string line = output.Split('\n').Single(l => l.StartsWith(module));
                Assert.Contains(arguments, line);
            }
        }

        [Fact]
        public void TheShellsLanguageSwitchLabelsTheFormAgain()
        {
            using (var s = Session.Start("load", "Northwind Traders"))
            {
                Assert.Equal("Extra Fields", s.Find<XtraTabPage>("tabCustomFields").Text);
                s.Find<ComboBoxEdit>("cmbChooseOption").SelectedIndex = 3;
                // ChangeLanguage raises LanguageChanged. The form then relabels its custom fields
                // tab and resets the action combo from index 3 back to 0.
                PELDEBEX.Client.Language.LanguageService.ChangeLanguage("English");
                Assert.Equal("Custom Fields", s.Find<XtraTabPage>("tabCustomFields").Text);
                Assert.Equal(0, s.Find<ComboBoxEdit>("cmbChooseOption").SelectedIndex);
            }
        }

        /// <summary>
        /// The always-on-top choice carries over: it is ticked in one session that closes with
        /// Cancel, and a new form opened from the same Folder is ticked and on top.
        /// </summary>
        [Fact]
        public void AlwaysOnTopHoldsFromOneOpeningToTheNext()
        {
            var s = Session.Start("load", "Northwind Traders");
            s.Find<CheckEdit>("chkTopMost").Checked = true;
            Assert.True(s.Form.TopMost);
            s.Click("btnCancel");

            using (var next = new Session(s.Folder).Open(null, "new"))
            {
                Assert.True(next.Find<CheckEdit>("chkTopMost").Checked);
                Assert.True(next.Form.TopMost);
            }
        }

        /// <summary>
        /// Two forms show the same company. Saving in the second reloads the first, and deleting
        /// the company closes both without a dialog, even though the first holds an unsaved URL
        /// edit.
        /// </summary>
        [Fact]
        public void ASaveInAnotherWindowReloadsTheFormAndADeleteClosesItWithoutAsking()
        {
            using (var first = Session.Start("load", "Northwind Traders"))
            {
                var second = new Session(first.Folder).Open(null, "load", "Northwind Traders");
                second.Edit("m_tbName").Text = "Northwind Ltd";
                second.Click("btnApply");
                Assert.Equal("Northwind Ltd", first.Edit("m_tbName").Text);

                first.Edit("m_tbURL").Text = "http://northwind.example.net";
                // The "Yes" answer would only be used by a save prompt. The empty list shows that
                // none appears.
                Assert.Empty(Session.Answer(() => Shared.CompanyDB.Delete(this, Session.Northwind), "Yes"));
                Assert.True(first.Form.IsDisposed);
                Assert.True(second.Form.IsDisposed);
            }
        }

        /// <summary>Ticks an item in a picker dialog's list.</summary>
        internal static void Tick(Form dialog, string text)
        {
            var list = Session.Find<CheckedListBox>(dialog, "lstItems");
            list.SetItemChecked(Enumerable.Range(0, list.Items.Count).Single(i => list.GetItemText(list.Items[i]) == text), true);
        }
    }
}
