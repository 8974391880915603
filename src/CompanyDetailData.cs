/*
 * Holds one company's editable details: name, website, priority, purchase flag, id, and its email,
 * phone, post address and related entity lists.
 */
using System.Collections.Generic;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.Client.Entity.CompanyDetail
{
    public class CompanyDetailData
    {
        public string CompanyName;
        public string Website;
        public ContactItem NewContactItem;
        public IList<EmailAddress> Emails;
        public IList<PhoneNumber> Phones;
        public IList<PostAddress> Addresses;
        public IList<PELDEBEX.ServerCluster.Object.Entity> BusinessEntities;
        public decimal Priority;
        public bool IsPurchased;
        public System.Guid Id;

        /// <summary>
        /// Starts each instance with a fresh contact item, so NewContactItem is non-null until
        /// reassigned.
        /// </summary>
        public CompanyDetailData()
        {
            NewContactItem = new PELDEBEX.Client.Framework.Business.ContactItem();
        }
    }
}
