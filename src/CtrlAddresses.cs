using System.Collections.Generic;
using System.Linq;
using PELDEBEX.Client.Language;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.Client.Entity.CompanyDetail
{
    /// <summary>
    /// The first address in the list is the company's default one.
    /// </summary>
    public class CtrlAddresses : CtrlItemList<PostAddress>
    {
        public CtrlAddresses() : base(LanguageService.GetString("Addresses:"))
        {
        }

        public override IList<PostAddress> Data
        {
            get
            {
                IList<PostAddress> addresses = base.Data;
                for (int i = 0; i < addresses.Count; i++)
                {
                    addresses[i].IsDefault = i == 0;
                }
                return addresses;
            }
            set
            {
                // OrderBy is stable, so the default address moves to the top and the others keep
                // their order.
                base.Data = value == null ? null : value.OrderBy(a => a == null || !a.IsDefault).ToList();
            }
        }

        protected override string GetText(PostAddress item)
        {
            return item == null ? null : item.FullAddress;
        }

        protected override PostAddress CreateItem(string text)
        {
            return new PostAddress { FullAddress = text };
        }
    }
}
