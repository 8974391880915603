using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CompanyDetail.Example;
using DevExpress.XtraEditors;
using PELDEBEX.Client.Access.Cache;
using PELDEBEX.Client.Entity.CompanyDetail;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CompanyDetail.Tests
{
    /// <summary>A dialog the test answered: its caption and its text.</summary>
    public sealed class Dialog
    {
        public string Caption;
        public string Text;
    }

    /// <summary>
    /// The company form opened as the start opens it, on a temporary copy of the seed data, shown and
    /// driven as a user would drive it.
    /// </summary>
    public sealed class Session : IDisposable
    {
        public static readonly Guid User = new Guid("a0000000-0000-0000-0000-000000000001");
        public static readonly Guid OtherUser = new Guid("a0000000-0000-0000-0000-000000000002");
        public static readonly Guid Northwind = new Guid("b0000000-0000-0000-0000-000000000001");
        public static readonly Guid Contoso = new Guid("b0000000-0000-0000-0000-000000000003");
        public static readonly Guid Maria = new Guid("c0000000-0000-0000-0000-000000000001");
        public static readonly Guid Thomas = new Guid("c0000000-0000-0000-0000-000000000002");
        public static readonly Guid Clients = new Guid("d0000000-0000-0000-0000-000000000002");
        public static readonly Guid KeyAccounts = new Guid("d0000000-0000-0000-0000-000000000003");
        public static readonly Guid Suppliers = new Guid("d0000000-0000-0000-0000-000000000004");
        public static readonly Guid Prospects = new Guid("d0000000-0000-0000-0000-000000000005");

        public readonly string Folder;
        public Form Form;

        public Session(string folder = null)
        {
            Folder = folder ?? Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "companydetail-" + Guid.NewGuid())).FullName;
        }

        public string DataFile => Path.Combine(Folder, "crm.xml");

        public ServerData Data => DataStore.Current.Data;

        /// <summary>Starts the program's form with the start's arguments, e.g. "load", "Northwind Traders".</summary>
        public static Session Start(params string[] args) => new Session().Open(null, args);

        public static Session Start(Action<ServerData> prepare, params string[] args) => new Session().Open(prepare, args);

        public Session Open(Action<ServerData> prepare, params string[] args)
        {
            if (prepare != null)
            {
                DataStore store = DataStore.Open(DataFile);
                prepare(store.Data);
                store.Save();
            }
            Form = Program.Open(new[] { "--data", DataFile }.Concat(args).ToArray());
            Form.Show();
            Pump();
            return this;
        }

        /// <summary>Opens the data file without a form, as the older form needs it.</summary>
        public Session OpenData()
        {
            DataStore.Open(DataFile);
            return this;
        }

        /// <summary>The stored company, as the server reads it now.</summary>
        public CompanyRecord Stored(string name) => DataStore.Current.Data.Companies.SingleOrDefault(c => c.Company.CompanyName == name);

        /// <summary>The ids of the items of a type that a company is linked to.</summary>
        public static Guid[] Links(Guid company, EntityType type) =>
            Shared.EntityRelationDB.ListAllIds(EntityType.Company, company, type, EntityRelationType.Drop).OrderBy(id => id).ToArray();

        public TextEdit Edit(string name) => Find<TextEdit>(name);

        /// <summary>The texts of the editors inside a control, e.g. the rows of the emails section.</summary>
        public string[] Texts<T>() where T : Control => All<TextEdit>(Find<T>()).Select(e => e.Text).ToArray();

        /// <summary>What act writes on standard output, where the stand-in modules write the actions they receive.</summary>
        public static string Output(Action act)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                act();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        public static void Pump()
        {
            for (int i = 0; i < 5; i++) Application.DoEvents();
        }

        public T Find<T>(string name = null) where T : Control => Find<T>(Form, name);

        public static T Find<T>(Control root, string name = null) where T : Control =>
            All<T>(root).FirstOrDefault(c => name == null || c.Name == name) ?? throw new InvalidOperationException("No " + typeof(T).Name + " " + name);

        public static IEnumerable<T> All<T>(Control root) where T : Control
        {
            foreach (Control child in root.Controls)
            {
                if (child is T found) yield return found;
                foreach (T inner in All<T>(child)) yield return inner;
            }
        }

        public void Click(string buttonName) => Find<Button>(buttonName).PerformClick();

        /// <summary>Selects a tab as the user does.</summary>
        public void Tab(string tabName)
        {
            var tabs = Find<DevExpress.XtraTab.XtraTabControl>("tcDetail");
            tabs.SelectedTabPage = Find<DevExpress.XtraTab.XtraTabPage>(tabName);
            Pump();
        }

        /// <summary>
        /// Runs act and answers each modal dialog it opens, in turn, with the next button text: a timer
        /// finds the dialog among the open forms, lets fill work on it, and clicks the button.
        /// </summary>
        public static List<Dialog> Answer(Action act, params string[] buttons) => Answer(act, null, buttons);

        public static List<Dialog> Answer(Action act, Action<Form> fill, params string[] buttons)
        {
            var seen = new List<Dialog>();
            var before = Application.OpenForms.Cast<Form>().ToList();
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => !before.Contains(f) && f.Visible && f.Modal);
                if (dialog == null || seen.Count == buttons.Length) return;
                seen.Add(new Dialog { Caption = dialog.Text, Text = MessageText(dialog) });
                fill?.Invoke(dialog);
                All<Button>(dialog).First(b => b.Text == buttons[seen.Count - 1]).PerformClick();
            };
            timer.Start();
            try
            {
                act();
                Pump();
            }
            finally
            {
                timer.Dispose();
            }
            return seen;
        }

        /// <summary>The text of a message box, which Mono draws itself.</summary>
        private static string MessageText(Form dialog) =>
            dialog.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(dialog) as string;

        public void Dispose()
        {
            if (Form != null && !Form.IsDisposed)
            {
                Answer(Form.Close, "No");
            }
            Directory.Delete(Folder, true);
        }
    }
}
