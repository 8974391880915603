/*
 * Specialises the item list for phone numbers: each row shows a number's Number text, and each
 * non-empty row is read back as a new PhoneNumber holding only that text.
 */
using PELDEBEX.Client.Language;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.Client.Entity.CompanyDetail
{
    public class CtrlPhones : CtrlItemList<PhoneNumber>
    {
        public CtrlPhones() : base(LanguageService.GetString("Phones:"))
        {
        }

        protected override string GetText(PhoneNumber item)
        {
            return item == null ? null : item.Number;
        }

        protected override PhoneNumber CreateItem(string text)
        {
            return new PhoneNumber { Number = text };
        }
    }
}
