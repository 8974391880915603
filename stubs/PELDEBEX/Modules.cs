// Stand-ins for the client shell's other modules (PELDEBEX.Client.Framework.Shell): the contact and category
// pickers as small dialogs over the stand-in server's data, and one plain module, registered under every
// other module name the code calls, that writes each action it receives as a line on standard output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELDEBEX.Client.Framework.Attributes;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Default.EventArgs;
using PELDEBEX.Client.Framework.Entity.EntityPanel.EventArgs;
using PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Server;

namespace PELDEBEX.Client.Framework.Shell
{
    using Entity = PELDEBEX.ServerCluster.Object.Entity;

    /// <summary>A dialog that lists items with check boxes, with OK and Cancel.</summary>
    public class PickerForm : BaseForm
    {
        protected readonly CheckedListBox Items = new CheckedListBox { Name = "lstItems", Dock = DockStyle.Fill, CheckOnClick = true };
        protected readonly FlowLayoutPanel ButtonBar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };

        protected PickerForm(string caption, IEnumerable<IEntityItem> items)
        {
            Text = caption;
            Size = new System.Drawing.Size(360, 420);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            ButtonBar.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(Items);
            Controls.Add(ButtonBar);
            AcceptButton = ok;
            CancelButton = cancel;
            foreach (IEntityItem item in items) Items.Items.Add(item);
        }

        /// <summary>Ticks the listed items whose ids are given.</summary>
        protected void Check(IEnumerable<Guid> ids)
        {
            for (int i = 0; i < Items.Items.Count; i++)
            {
                if (ids.Contains(((IEntityItem)Items.Items[i]).Id)) Items.SetItemChecked(i, true);
            }
        }

        protected IEnumerable<IEntityItem> Checked => Items.CheckedItems.Cast<IEntityItem>();

        protected static IEnumerable<IEntityItem> All(IEnumerable<Guid> ids, EntityType type) =>
            ids.Select(id => DataStore.Current.Item(type, id)).OrderBy(i => i.ToString());
    }

    /// <summary>Picks the contacts linked to an item, and takes the name of a new contact.</summary>
    [Module(DefaultModules.ContactPanel)]
    public class ContactPanel : PickerForm
    {
        private readonly TextBox firstName_ = new TextBox { Name = "txtFirstName", Width = 110 };
        private readonly TextBox lastName_ = new TextBox { Name = "txtLastName", Width = 110 };

        public ContactPanel() : base("Select Contacts", All(DataStore.Current.Data.Contacts.Select(c => c.Id), EntityType.Contact))
        {
            var newContact = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 30 };
            newContact.Controls.AddRange(new Control[] { new Label { Text = "New contact:", AutoSize = true }, firstName_, lastName_ });
            Controls.Add(newContact);
            newContact.BringToFront();
            Items.BringToFront();
            AddSupportedAction(DefaultActions.ShowDependentItems, ShowDependentItems);
            AddSupportedAction(DefaultActions.RetriveSelectedObjects, (key, sender, e) =>
                new EntityContactPanelArgs(Checked.Select(i => i.Entity).ToList(), new ContactItem { FirstName = firstName_.Text.Trim(), LastName = lastName_.Text.Trim() }));
        }

        private System.EventArgs ShowDependentItems(string key, object sender, System.EventArgs e)
        {
            var args = (EntityContactPanelArgs)e;
            Check((args.Entities ?? new List<Entity>()).Where(x => x.EntityType == EntityType.Contact).Select(x => x.Id));
            firstName_.Text = args.NewContact?.FirstName;
            lastName_.Text = args.NewContact?.LastName;
            return null;
        }
    }

    /// <summary>Picks categories from the category tree.</summary>
    [Module(DefaultModules.CategoryPanel)]
    public class CategoryPanel : PickerForm
    {
        public CategoryPanel(LoadOptionsArgs options) : base("Select Categories",
            All(DataStore.Current.Data.Categories.Where(c => c.ParentId != Guid.Empty).Select(c => c.Id), EntityType.Category))
        {
            Items.DisplayMember = nameof(CategoryItem.FullPathWithoutAllCategories);
            Check((options?.Options?.SelectedItems ?? new List<IEntityItem>()).Select(i => i.Id));
            AddSupportedAction(DefaultActions.GetSelectedItems, (key, sender, e) =>
                new ParameterEventArgs<IList<IEntityItem>>(Checked.ToList()));
        }
    }

    /// <summary>Every other module: it writes each action it receives, with its arguments, on standard output.</summary>
    public class StandInModule : BaseForm
    {
        public static readonly string[] Names =
        {
            Config.ModuleName.Email, Config.ModuleName.Calendar, Config.ModuleName.Activity, Config.ModuleName.Task,
            Config.ModuleName.Opportunity, Config.ModuleName.CompanySplit, "Note.Editor.Modules.NoteEditor",
            "Main.Shell.Modules.frmMain", "Map.Modules.ctrlMain", "Recording.Capture.Modules.frmCapture"
        };

        private readonly string name_;

        public StandInModule(string name)
        {
            name_ = name;
        }

        public override System.EventArgs PerformAction(string actionId, object sender, System.EventArgs e)
        {
            Console.WriteLine(name_ + ": " + actionId + " " + Describe(e));
            return null;
        }

        public override DialogResult ShowUI(bool modal, Form owner, bool centerToOwner = false)
        {
            Console.WriteLine(name_ + ": ShowUI");
            return DialogResult.OK;
        }

        private static string Describe(object value)
        {
            switch (value)
            {
                case null:
                    return "";
                case string text:
                    return text;
                case IEnumerable items:
                    return "[" + string.Join(", ", items.Cast<object>().Select(Describe)) + "]";
                case System.EventArgs args:
                    return args.GetType().Name + "(" + string.Join(", ", args.GetType().GetProperties()
                        .Select(p => p.Name + "=" + Describe(p.GetValue(args)))) + ")";
                default:
                    return value.ToString();
            }
        }
    }
}
