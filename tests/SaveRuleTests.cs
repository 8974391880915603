/*
 * Drives the company form through Session to check which saves go through, which are refused and
 * what gets stored. Each test starts the form on a temporary copy of the data file and can change
 * the administration settings before the form opens. It then fills editors and clicks buttons, and
 * answers each modal dialog with a given button text. Assertions read the dialog captions and
 * texts and the stored data through DataStore.Current and the shared relation and company stores.
 * Disposing a session closes the form by answering No and deletes its folder.
 */
using System;
using System.IO;
using System.Linq;
using DevExpress.XtraEditors;
using PELDEBEX.Client.Access.Cache;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Entity.EntityDetail.EventArgs;
using PELDEBEX.ServerCluster.Object;
using Xunit;

namespace CompanyDetail.Tests
{
    /// <summary>The rules a save goes through, and the settings and branches they rest on.</summary>
    public class SaveRuleTests
    {
        /// <summary>
        /// With one mandatory field the form expects a HINT naming it; with several it expects
        /// INFORMATION asking that at least one of them be filled.
        /// </summary>
        [Theory]
        [InlineData("HINT", "Please enter a value for the following:\n\nWebsite", MandatoryField.CompanyWebsiteField)]
        [InlineData("INFORMATION", "At least one of the following fields needs to be fill with value:\n\nWebsite\nCategory\nEmail Address\nPhone\nAddress",
            MandatoryField.CompanyWebsiteField, MandatoryField.CompanyCategoryField, MandatoryField.CompanyEmailField,
            MandatoryField.CompanyPhoneNumberField, MandatoryField.CompanyAddressField)]
        public void MissingMandatoryFieldsStopTheSave(string caption, string text, params MandatoryField[] mandatory)
        {
            using (var s = Session.Start(data =>
            {
                data.Administration.MandatoryFields = mandatory.ToList();
                data.Administration.DefaultCategoryId = Guid.Empty;
            }, "new"))
            {
                s.Edit("m_tbName").Text = "Fabrikam";
                // The website is cleared, and a new company has no category, email, phone or
                // address, so every listed field is empty.
                s.Edit("m_tbURL").Text = "";
                // Single checks that exactly one dialog appeared; Answer clicked its OK button.
                var dialog = Session.Answer(() => s.Click("btnApply"), "OK").Single();
                Assert.Equal(caption, dialog.Caption);
                // Carriage returns are removed so the text matches whether the message breaks
                // lines with CRLF or LF.
                Assert.Equal(text, dialog.Text.Replace("\r", ""));
                // Stored returns null when no company has that name, so this shows the refused
                // save wrote nothing.
                Assert.Null(s.Stored("Fabrikam"));
            }
        }

        [Theory]
        [InlineData("Fabrikam", "bad site", "Website is not valid url.")]
        [InlineData("", "http://northwind.example.com", "You must fill out the Company field.")]
        [InlineData("Fabrikam", "office@contoso.example.com", "Email address already in use by\nCompany : Contoso Ltd")]
        public void AnInvalidWebsiteAnEmptyNameOrAnEmailOfAnotherCompanyStopTheSave(string name, string value, string message)
        {
            // The empty-name case edits the loaded Northwind Traders, and the other cases use a
            // new company. Clearing the mandatory fields leaves only the rule under test to
            // refuse.
            using (var s = Session.Start(data => data.Administration.MandatoryFields.Clear(), name == "" ? new[] { "load", "Northwind Traders" } : new[] { "new" }))
            {
                s.Edit("m_tbName").Text = name;
                // A value containing @ goes into a new row of the emails section; any other value
                // goes into the website editor.
                if (value.Contains("@"))
                {
                    AddEmail(s).Text = value;
                }
                else
                {
                    s.Edit("m_tbURL").Text = value;
                }
                Assert.Equal(message, Session.Answer(() => s.Click("btnApply"), "OK").Single().Text);
                // No company was added or removed.
                Assert.Equal(3, s.Data.Companies.Count);
                // Northwind Traders keeps its stored name even in the case that blanked it on
                // screen.
                Assert.NotNull(s.Stored("Northwind Traders"));
            }
        }

        [Fact]
        public void ANewContactIsInsertedOnceWhenTheFirstSaveIsRefused()
        {
            using (var s = Session.Start("new"))
            {
                s.Edit("m_tbName").Text = "Acme";
                // The fill callback types the contact's names into the dialog before OK is
                // clicked.
                Session.Answer(() => s.Click("m_btnAddContacts"), dialog =>
                {
                    Session.Find<System.Windows.Forms.TextBox>(dialog, "txtFirstName").Text = "Jane";
                    Session.Find<System.Windows.Forms.TextBox>(dialog, "txtLastName").Text = "Roe";
                }, "OK");
                TextEdit email = AddEmail(s);
                email.Text = "info@northwind.example.com";
                // An email already present in the data is expected to raise one message and refuse
                // the save.
                Assert.Single(Session.Answer(() => s.Click("btnApply"), "OK"));
                email.Text = "info@acme.example.com";
                // The changed email lets this second save pass without any dialog.
                s.Click("btnApply");

                Guid jane = s.Data.Contacts.Single(c => c.FirstName == "Jane" && c.LastName == "Roe").Id;
                // The company links exactly one contact, Jane, so the refused first save did not
                // insert her a second time.
                Assert.Equal(new[] { jane }, Session.Links(s.Stored("Acme").Company.Id, EntityType.Contact));
            }
        }

        /// <summary>Adds the only row of a new company's emails section and returns its editor.</summary>
        private static TextEdit AddEmail(Session s)
        {
            var emails = s.Find<PELDEBEX.Client.Entity.CompanyDetail.CtrlEmails>();
            // Single requires the section to have one button and, after the click, one editor, so
            // this only suits a company with no emails yet.
            Session.All<System.Windows.Forms.Button>(emails).Single().PerformClick();
            return Session.All<TextEdit>(emails).Single();
        }

        [Fact]
        public void ADuplicateNameAsksAndOnlyYesSaves()
        {
            using (var s = Session.Start("new"))
            {
                s.Edit("m_tbName").Text = "Contoso Ltd";
                // Answering No to the CONFIRM dialog keeps only the existing Contoso Ltd.
                Assert.Equal("CONFIRM", Session.Answer(() => s.Click("btnApply"), "No").Single().Caption);
                Assert.Single(s.Data.Companies, c => c.Company.CompanyName == "Contoso Ltd");
                Session.Answer(() => s.Click("btnApply"), "Yes");
                // Yes stores a second company with the same name.
                Assert.Equal(2, s.Data.Companies.Count(c => c.Company.CompanyName == "Contoso Ltd"));
            }
        }

        [Fact]
        public void ANewCompanyOnceSavedIsUpdatedOnTheNextSave()
        {
            using (var s = Session.Start("new"))
            {
                s.Edit("m_tbName").Text = "Fabrikam";
                s.Click("btnApply");
                s.Edit("m_tbURL").Text = "http://fabrikam.example.com";
                s.Click("btnApply");
                // Single would throw if the second Apply had inserted another Fabrikam instead of
                // updating the first.
                Assert.Equal("http://fabrikam.example.com", s.Data.Companies.Single(c => c.Company.CompanyName == "Fabrikam").Company.Homepage);
            }
        }

        [Fact]
        public void WithoutSharingANewCompanyUnderAContactGetsTheDefaultCategoryAndNoContactCategoryLinks()
        {
            // The form starts under contact Maria Anders with no linking allowed.
            using (var s = Session.Start(data => data.Administration.AllowedLinking.Clear(), "new", "contact", "Maria Anders"))
            {
                s.Edit("m_tbName").Text = "Fabrikam";
                s.Click("btnApply");
                Guid id = s.Stored("Fabrikam").Company.Id;
                Assert.Equal(new[] { Session.Prospects }, Session.Links(id, EntityType.Category));
                // No relation has a category as its first side with Prospects as that category.
                Assert.DoesNotContain(s.Data.Relations, r => r.EntityType1 == EntityType.Category && r.Id1 == Session.Prospects);
            }
        }

        [Fact]
        public void ACompanyThatCannotBeReadLeavesAMessageAndTheFormIgnoresOtherCompaniesChanges()
        {
            using (var s = new Session().OpenData())
            {
                // OpenData gives this form its data file, and the form is built through the module
                // registry rather than Program.Open.
                var form = (BaseForm)ModuleInfoCollection.InstanceOf().Register(typeof(PELDEBEX.Client.Entity.CompanyDetail.FrmCompany)).CreateModule();
                s.Form = form;
                // No stored company has a freshly generated id, so the load fails.
                var dialog = Session.Answer(() => form.PerformAction(ActionName.LoadDetail, null,
                    new LoadFormArgs(new PELDEBEX.ServerCluster.Object.Entity(EntityType.Company, Guid.NewGuid()))), "OK").Single();
                Assert.Equal("ERROR", dialog.Caption);
                Assert.Equal("Could not load selected company. Use <Refresh> to retry.", dialog.Text);
                Shared.CompanyDB.Update(this, Shared.CompanyDB.Read(Session.Northwind));
                Shared.CompanyDB.Delete(this, Session.Northwind);
                // Changes made to Northwind through the shared company store must leave the failed
                // form open.
                Assert.False(form.IsDisposed);
            }
        }

        [Fact]
        public void AnActionOnAnUnsavedCompanyAsksToSaveFirstAndNoRunsNothing()
        {
            using (var s = Session.Start("new"))
            {
                s.Find<CheckEdit>("chkChooseOption").Checked = true;
                Dialog dialog = null;
                // The dialog is captured inside the lambda because Output returns only the text
                // written to standard output.
                string output = Session.Output(() => dialog = Session.Answer(() => s.Click("btnCancel"), "No").Single());
                Assert.Equal("Do you want to save this company ?", dialog.Text);
                // Answering No runs no action, so CreateEmail never reaches the output.
                Assert.DoesNotContain("CreateEmail", output);
            }
        }
    }
}
