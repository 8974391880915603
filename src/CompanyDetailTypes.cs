/*
 * Declares a callback signature carrying a company name, plus a two-value mode enum.
 */
namespace PELDEBEX.Client.Entity.CompanyDetail
{
  public delegate void CompanyNameChangedDelegate(object sender, string companyName);

  public enum Mode
  {
    New,
    Load,
  }
}
