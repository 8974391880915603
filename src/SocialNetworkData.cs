namespace PELDEBEX.Client.Entity.CompanyDetail
{
    /// <summary>
    /// A company's social network profile as shown on the social network tab.
    /// </summary>
    public class SocialNetworkData
    {
        public string Facebook;
        public string Twitter;
        public string Skype;
        public string LinkedIn;
        public string GooglePlus;
    }
}
