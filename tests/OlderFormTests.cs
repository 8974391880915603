/*
 * Tests the older FrmCompany, built directly rather than through a Session start action. The form
 * receives a LoadCompany or NewCompany action key through PerformAction, is shown and pumped, and
 * is then attached to a Session that opened the data. The tests follow the check-out user on the
 * stored company: a load or save by this user sets it to Session.User and closing clears it. A
 * company held by another user opens read-only and stays held.
 */
using System;
using System.Linq;
using DevExpress.XtraEditors;
using PELDEBEX.Client.Entity.CompanyDetail;
using PELDEBEX.Client.Framework.Entity.EntityDetail.EventArgs;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Server;
using Xunit;
using OlderForm = PELDEBEX.Client.Entity.CompanyDetail.CompanyDetail.FrmCompany;

namespace CompanyDetail.Tests
{
    /// <summary>The older version of the screen, created directly: check-out, check-in and read-only mode.</summary>
    public class OlderFormTests
    {
        /// <summary>
        /// Opens the data, loads the given company into a new older form by its action key, and
        /// pumps messages so the form is ready before a test drives it.
        /// </summary>
        private static Session Load(Guid company)
        {
            var s = new Session().OpenData();
            var form = new OlderForm();
            form.PerformAction("Entity.CompanyDetail.SupportedKeys.LoadCompany", null, new LoadFormArgs(new PELDEBEX.ServerCluster.Object.Entity(EntityType.Company, company)));
            s.Form = form;
            form.Show();
            Session.Pump();
            return s;
        }

        /// <summary>
        /// Reads the company as currently stored, so check-out can be checked without going through
        /// the form.
        /// </summary>
        private static Company StoredCompany(Guid id) => DataStore.Current.FindCompany(id).Company;

        [Fact]
        public void NewCompanyIsSavedCheckedOutAndCheckedInOnClose()
        {
            using (var s = new Session().OpenData())
            {
                var form = new OlderForm();
                form.PerformAction("Entity.CompanyDetail.SupportedKeys.NewCompany", null,
                    new NewFormArgs(Session.User, DataStore.Current.Item(EntityType.User, Session.User)));
                s.Form = form;
                form.Show();
                Session.Pump();
                s.Edit("m_tbName").Text = "Woodgrove Bank";
                // The older form's buttons are m_cmdApply and m_cmdCancel, where the current form
                // uses btnApply and btnCancel.
                s.Click("m_cmdApply");

                Company stored = s.Stored("Woodgrove Bank").Company;
                Assert.Equal(Session.User, stored.CheckoutUserId);
                s.Click("m_cmdCancel");
                Assert.Equal(Guid.Empty, StoredCompany(stored.Id).CheckoutUserId);
            }
        }

        [Fact]
        public void LoadChecksTheCompanyOutAndCloseChecksItIn()
        {
            using (var s = Load(Session.Northwind))
            {
                Assert.Equal(Session.User, StoredCompany(Session.Northwind).CheckoutUserId);
                Assert.False(s.Edit("m_tbName").Properties.ReadOnly);
                s.Click("m_cmdCancel");
                Assert.Equal(Guid.Empty, StoredCompany(Session.Northwind).CheckoutUserId);
            }
        }

        [Fact]
        public void ACompanyHeldByAnotherUserIsReadOnlyAndStaysHeld()
        {
            using (var s = Load(Session.Contoso))
            {
                Assert.True(s.Edit("m_tbName").Properties.ReadOnly);
                Assert.All(Session.All<TextEdit>(s.Find<CtrlEmails>()), editor => Assert.True(editor.Properties.ReadOnly));
                s.Click("m_cmdCancel");
                Assert.Equal(Session.OtherUser, StoredCompany(Session.Contoso).CheckoutUserId);
            }
        }

        [Fact]
        public void SavingACompanyAnotherUserTookOverIsRefused()
        {
            using (var s = Load(Session.Northwind))
            {
                // Setting the stored check-out to another user after load stands for a takeover.
                // Apply then raises a conflict dialog, answered No, and nothing is stored under
                // the new name.
                StoredCompany(Session.Northwind).CheckoutUserId = Session.OtherUser;
                s.Edit("m_tbName").Text = "Northwind Ltd";
                var dialogs = Session.Answer(() => s.Click("m_cmdApply"), "No");
                // The caption is compared as key text because the shell's GetString returns its
                // key unchanged when there are no arguments.
                Assert.Equal("Form.Entity.CompanyDetail.frmCompany.SaveConflict.Caption", dialogs.Single().Caption);
                Assert.Null(s.Stored("Northwind Ltd"));
            }
        }

        [Fact]
        public void AfterASaveTheFormStaysOnTopWhenAlwaysOnTopIsTicked()
        {
            using (var s = Load(Session.Northwind))
            {
                // m_chkTopMost is the older form's always-on-top box. The test checks that TopMost
                // still holds after Apply.
                s.Find<CheckEdit>("m_chkTopMost").Checked = true;
                s.Edit("m_tbName").Text = "Northwind Ltd";
                s.Click("m_cmdApply");
                Assert.NotNull(s.Stored("Northwind Ltd"));
                Assert.True(s.Form.TopMost);
            }
        }

        [Fact]
        public void ASaveInAnotherWindowIsShown()
        {
            using (var s = Load(Session.Northwind))
            {
                // A current form, opened through a new Session on the same Folder, saves a rename
                // and closes, and the older form then shows the new name.
                var current = new Session(s.Folder).Open(null, "load", "Northwind Traders");
                current.Edit("m_tbName").Text = "Northwind Ltd";
                current.Click("btnApplyAndClose");
                Assert.Equal("Northwind Ltd", s.Edit("m_tbName").Text);
            }
        }
    }
}
