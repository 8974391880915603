/*
 * Reads the command line, opens the data file, registers FrmCompany as a module and asks a new
 * instance of it to create a company or to load one by name. It then runs that instance as the
 * application's main form. Open does the work. Main turns an ArgumentException from it into a
 * message on standard error and exit code 2.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Entity.CompanyDetail;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Entity.EntityDetail.EventArgs;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Server;

namespace CompanyDetail.Example
{
    /// <summary>
    /// Opens the company form as the shell does:
    ///   CompanyDetail --data FILE new [contact "FIRST LAST" | category NAME]
    ///   CompanyDetail --data FILE load NAME [UPDATE-URL]
    /// </summary>
    public static class Program
    {
        private const string Usage = "usage: CompanyDetail --data FILE (new [contact NAME | category NAME] | load NAME [UPDATE-URL])";

        [STAThread]
        public static int Main(string[] args)
        {
            Form form;
            try
            {
                form = Open(args);
            }
            catch (ArgumentException ex)
            {
                Console.Error.WriteLine(ex.Message);
                // A bad command line ends here, before any window is shown; 0 is returned only
                // after the form has been closed.
                return 2;
            }
            Application.Run(form);
            return 0;
        }

        /// <summary>Opens the data file, registers the module and performs CreateNew or LoadDetail on a new instance.</summary>
        public static Form Open(string[] args)
        {
            // Only the flag, the file and a verb are checked here. The case guards below check the
            // count for each verb, so "new contact" without a name falls to the default and throws
            // the usage text.
            if (args.Length < 3 || args[0] != "--data") throw new ArgumentException(Usage);
            DataStore store = DataStore.Open(args[1]);
            ModuleInfo module = ModuleInfoCollection.InstanceOf().Register(typeof(FrmCompany));
            IModule form = module.CreateModule();
            // The fifth argument is the contact or category name for new, or the update URL for
            // load; with four or fewer arguments it is null.
            string name = args.Length > 4 ? args[4] : null;
            switch (args[2])
            {
                // With no parent named, the logged-in user's entity is passed as the parent item
                // of the new company.
                case "new" when args.Length == 3:
                    form.PerformAction(ActionName.CreateNew, null, new NewFormArgs(PELDEBEX.Client.Global.Global.LoginUserId,
                        store.Item(EntityType.User, PELDEBEX.Client.Global.Global.LoginUserId)));
                    break;
                case "new" when args.Length == 5 && (args[3] == "contact" || args[3] == "category"):
                    // Names are matched trimmed and case-insensitively, and the first match wins.
                    // With no match, Guid.Empty is passed on, and if store.Item then gives null,
                    // the name is reported as unknown.
                    Guid parentId = args[3] == "contact"
                        ? store.Data.Contacts.FirstOrDefault(c => Same(c.FirstName + " " + c.LastName, name))?.Id ?? Guid.Empty
                        : store.Data.Categories.FirstOrDefault(c => Same(c.Name, name))?.Id ?? Guid.Empty;
                    IEntityItem parent = store.Item(args[3] == "contact" ? EntityType.Contact : EntityType.Category, parentId)
                        ?? throw new ArgumentException("No " + args[3] + " is named " + name + ".");
                    form.PerformAction(ActionName.CreateNew, null, new NewFormArgs(PELDEBEX.Client.Global.Global.LoginUserId, parent));
                    break;
                // args[3] is the company name, and any fifth argument is handed to LoadFormArgs.
                case "load" when args.Length <= 5:
                    CompanyRecord company = store.Data.Companies.FirstOrDefault(c => Same(c.Company.CompanyName, args[3]))
                        ?? throw new ArgumentException("No company is named " + args[3] + ".");
                    form.PerformAction(ActionName.LoadDetail, null,
                        new LoadFormArgs(new PELDEBEX.ServerCluster.Object.Entity(EntityType.Company, company.Company.Id), name));
                    break;
                default:
                    throw new ArgumentException(Usage);
            }
            // The module instance is returned as the Form that Main runs.
            return (Form)form;
        }

        /// <summary>
        /// Two nulls compare equal, and " North " matches "north".
        /// </summary>
        private static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
    }
}
