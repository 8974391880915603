// Stand-in for the client shell's language service, global state, form library and background worker (PELDEBEX.Client.Language, PELDEBEX.Client.Global, PELDEBEX.Library.*, PELDEBEX.Utils.*, PELDEBEX.Client.Framework.Generic.AsyncWorker).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Generic;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Server;

namespace PELDEBEX.Client.Language
{
    public delegate void LanguageChangedDlg(object sender, string language);

    /// <summary>English only: the key is the text, formatted with the arguments when there are any.</summary>
    public static class LanguageService
    {
        public static event LanguageChangedDlg LanguageChanged;

        public static bool Enabled => true;

        /// <summary>The shell's language switch: tells every open screen to label itself again.</summary>
        public static void ChangeLanguage(string language) => LanguageChanged?.Invoke(null, language);

        public static string GetString(string key, params object[] args) =>
            args == null || args.Length == 0 ? key : string.Format(key, args);
    }
}

namespace PELDEBEX.Client.Language.Resources
{
    public static class ResourceKeys
    {
        public const string SelectCategoryTip = "{0} is a system company: its categories cannot be changed.";
        public const string SelectCategoryCaption = "Select Categories";
        public const string CompanyName = "Company Name:";
        public const string Website = "Website:";
        public const string Select = "Select {0}...";
    }
}

namespace PELDEBEX.Client.Global
{
    /// <summary>The shell's session: the user logged in and the shell's settings, from the server data.</summary>
    public static class Global
    {
        public static Form FrmMain { get; set; }

        public static Guid LoginUserId => DataStore.Current.Data.CurrentUserId;

        public static Guid LoginContactId => CurrentUser?.ContactId ?? Guid.Empty;

        public static string LoginContact => CurrentUser?.Name;

        public static bool ShowPriority => DataStore.Current.Data.Administration.ShowPriority;

        public static bool ShowIsPurchased => DataStore.Current.Data.Administration.ShowIsPurchased;

        private static UserRecord CurrentUser => DataStore.Current.Data.Users.FirstOrDefault(u => u.Id == LoginUserId);
    }
}

namespace PELDEBEX.Library.FormLibrary
{
    public static class PELDEBEXMessageBox
    {
        public static DialogResult Show(string text) => MessageBox.Show(text);

        public static DialogResult Show(string text, string caption) => MessageBox.Show(text, caption);

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) =>
            MessageBox.Show(text, caption, buttons, icon);

        public static DialogResult Show(IWin32Window owner, string text, string caption) => MessageBox.Show(owner, text, caption);

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) =>
            MessageBox.Show(owner, text, caption, buttons, icon);
    }

    public static class Common
    {
        /// <summary>Centers a form on its owner, or on the screen when there is none.</summary>
        public static void CenterFormStartPosition(Form form, Form owner)
        {
            if (owner == null)
            {
                form.StartPosition = FormStartPosition.CenterScreen;
                return;
            }
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new System.Drawing.Point(owner.Left + (owner.Width - form.Width) / 2, owner.Top + (owner.Height - form.Height) / 2);
        }
    }

    /// <summary>Shows a printed report.</summary>
    public class FrmPrintEntity : Form
    {
        public FrmPrintEntity(string report)
        {
            Text = "Print";
            Size = new System.Drawing.Size(500, 400);
            Controls.Add(new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical, Text = report });
        }
    }
}

namespace PELDEBEX.Library.ControlLibrary
{
    /// <summary>Lets the mouse wheel scroll a panel wherever the pointer is inside it.</summary>
    public class ScrollHelper
    {
        private readonly ScrollableControl panel_;

        public ScrollHelper(ScrollableControl panel)
        {
            panel_ = panel;
        }

        public void EnableScrollOnMouseWheel()
        {
            Watch(panel_);
        }

        private void Watch(Control control)
        {
            if (control != panel_) control.MouseWheel += (s, e) => Scroll(e.Delta);
            control.ControlAdded += (s, e) => Watch(e.Control);
            foreach (Control child in control.Controls) Watch(child);
        }

        private void Scroll(int delta)
        {
            System.Drawing.Point position = panel_.AutoScrollPosition;
            panel_.AutoScrollPosition = new System.Drawing.Point(-position.X, Math.Max(0, -position.Y - delta));
        }
    }
}

namespace PELDEBEX.Library.ClientLibrary
{
    using PELDEBEX.Client.Access.Cache;

    public static class Entity
    {
        /// <summary>The display name of an entity type.</summary>
        public static string GetEntityName(EntityType entityType, bool singular, bool lowerCase)
        {
            string name = singular ? entityType.ToString() : entityType == EntityType.Category ? "Categories" : entityType + "s";
            return lowerCase ? name.ToLower() : name;
        }
    }

    /// <summary>Fills a Word template with an item's values and writes the document beside the data file.</summary>
    public class MSWordDocument
    {
        public string Populate(MSWordTemplateLong template, IEntityItem item)
        {
            CompanyLong company = Shared.CompanyDB.Read(item.Id);
            string text = template.Text
                .Replace("[CompanyName]", company.Company.CompanyName)
                .Replace("[Homepage]", company.Company.Homepage)
                .Replace("[Email]", string.Join(", ", company.EmailAddresses))
                .Replace("[Phone]", string.Join(", ", company.PhoneNumbers))
                .Replace("[Address]", string.Join(Environment.NewLine, company.PostAddresses));
            string folder = Path.Combine(Path.GetDirectoryName(DataStore.Current.FilePath), "documents");
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, template.Name + " - " + company.Company.Id + ".txt");
            File.WriteAllText(path, text);
            Console.WriteLine("MSWordDocument: written " + path);
            return path;
        }
    }

    /// <summary>Prints items in the background: the report lists each item by type and name.</summary>
    public class PrintWorker : AsyncWorker<IEntityItem[], string>
    {
        protected override string Run(IEntityItem[] input) =>
            string.Join(Environment.NewLine, input.Where(i => i != null).Select(i => i.EntityType + ": " + i.Name));
    }
}

namespace PELDEBEX.Client.Framework.Generic
{
    /// <summary>Runs work on a background thread and reports its result or its exception.</summary>
    public abstract class AsyncWorker<TIn, TOut>
    {
        public delegate void WorkerCompletedDelegate(object sender, bool ifSuccessful, TOut result);

        public delegate void WorkerExceptionDelegate(object sender, Exception ex);

        public event WorkerCompletedDelegate WorkerCompleted;
        public event WorkerExceptionDelegate WorkerException;

        protected abstract TOut Run(TIn input);

        public void BeginRun(TIn input, bool showProgress, bool cancellable, Form owner)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    WorkerCompleted?.Invoke(this, true, Run(input));
                }
                catch (Exception ex)
                {
                    WorkerException?.Invoke(this, ex);
                }
            });
        }
    }
}

namespace PELDEBEX.Utils.Common
{
    public static class AppLogger
    {
        private static readonly ILoggerFactory factory_ = LoggerFactory.Create(builder =>
            builder.AddConsole(options => options.LogToStandardErrorThreshold = LogLevel.Trace));

        /// <summary>A logger that writes to standard error.</summary>
        public static ILogger CreateLogger(Type type) => factory_.CreateLogger(type?.FullName ?? "PELDEBEX");
    }
}

namespace PELDEBEX.Utils.Mail
{
    public class EmailRecipient
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public override string ToString() => Name + " <" + Address + ">";
    }
}
