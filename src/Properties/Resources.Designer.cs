namespace PELDEBEX.Client.Entity.CompanyDetail.Properties
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// The module's images, read from Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("PELDEBEX.Client.Entity.CompanyDetail.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap company1 => (Bitmap)resourceManager.GetObject("company1");

        internal static Bitmap details => (Bitmap)resourceManager.GetObject("details");

        internal static Bitmap social_network => (Bitmap)resourceManager.GetObject("social_network");

        internal static Bitmap custom_fields => (Bitmap)resourceManager.GetObject("custom_fields");

        internal static Bitmap comment => (Bitmap)resourceManager.GetObject("comment");
    }
}
