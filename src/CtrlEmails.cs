/*
 * Specialises the item list for e-mail addresses: each row shows an address's Email, and each
 * non-empty row is read back as a new EmailAddress holding only that text.
 */
using PELDEBEX.Client.Language;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.Client.Entity.CompanyDetail
{
    public class CtrlEmails : CtrlItemList<EmailAddress>
    {
        public CtrlEmails() : base(LanguageService.GetString("Emails:"))
        {
        }

        protected override string GetText(EmailAddress item)
        {
            return item == null ? null : item.Email;
        }

        protected override EmailAddress CreateItem(string text)
        {
            return new EmailAddress { Email = text };
        }
    }
}
