using System.Collections.Generic;
using PELDEBEX.ServerCluster.Extension;
using PELDEBEX.ServerCluster.MetaData;

namespace PELDEBEX.Client.Entity.CompanyDetail
{
    /// <summary>
    /// A company's custom field values together with the field definitions to show them by.
    /// </summary>
    public class CustomFieldsData
    {
        public CompanyExtension Extension;
        public IList<IEntityMeta> Metadatas;
    }
}
