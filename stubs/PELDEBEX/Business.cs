// Stand-in for the client shell's business layer (PELDEBEX.Client.Framework.Business): the cached items
// that screens show, the item events, and UIElement, the base of the detail controls.
using System;
using System.Windows.Forms;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.Client.Framework.Business
{
    using Entity = PELDEBEX.ServerCluster.Object.Entity;

    public interface IEntityItem
    {
        EntityType EntityType { get; }
        Guid Id { get; }
        string Name { get; }
        bool IfSystem { get; }
        Entity Entity { get; }
    }

    /// <summary>One stored item as the cache hands it out.</summary>
    public class EntityItem : IEntityItem
    {
        public EntityItem(EntityType entityType, Guid id, string name, bool ifSystem = false)
        {
            EntityType = entityType;
            Id = id;
            name_ = name;
            IfSystem = ifSystem;
        }

        private readonly string name_;
        public EntityType EntityType { get; }
        public Guid Id { get; }
        public virtual string Name => name_;
        public bool IfSystem { get; }
        public Entity Entity => new Entity(EntityType, Id);
        public override string ToString() => Name;
    }

    /// <summary>A contact; with an empty Id it is a contact typed in but not stored yet.</summary>
    public class ContactItem : EntityItem
    {
        public ContactItem() : this(Guid.Empty, null, null) { }

        public ContactItem(Guid id, string firstName, string lastName) : base(EntityType.Contact, id, null)
        {
            FirstName = firstName;
            LastName = lastName;
        }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public override string Name => ToString();
        public override string ToString() => ((FirstName ?? "") + " " + (LastName ?? "")).Trim();
    }

    public class CategoryItem : EntityItem
    {
        public CategoryItem(Guid id, string name, string fullPath) : base(EntityType.Category, id, name)
        {
            FullPathWithoutAllCategories = fullPath;
        }

        /// <summary>The category's path below the root, e.g. "Clients/Key accounts".</summary>
        public string FullPathWithoutAllCategories { get; }
    }

    /// <summary>A link between two items; the store keeps these as they are.</summary>
    public class EntityRelationItem
    {
        public EntityRelationItem() { }

        public EntityRelationItem(EntityType entityType1, Guid id1, EntityType entityType2, Guid id2, EntityRelationType relationType)
        {
            EntityType1 = entityType1;
            Id1 = id1;
            EntityType2 = entityType2;
            Id2 = id2;
            RelationType = relationType;
        }

        public EntityType EntityType1 { get; set; }
        public Guid Id1 { get; set; }
        public EntityType EntityType2 { get; set; }
        public Guid Id2 { get; set; }
        public EntityRelationType RelationType { get; set; }

        /// <summary>The id at the other end when one end is (type, id) and the other end has otherType.</summary>
        internal Guid? OtherEnd(EntityType type, Guid id, EntityType otherType)
        {
            if (EntityType1 == type && Id1 == id && EntityType2 == otherType) return Id2;
            if (EntityType2 == type && Id2 == id && EntityType1 == otherType) return Id1;
            return null;
        }
    }

    public delegate void UpdateEntityItemEventHandler(object sender, IEntityItem entityItem);

    public delegate void RemoveEntityItemEventHandler(object sender, IEntityItem entityItem, IEntityItem parentEntityItem);

    /// <summary>Tells every open screen that an item was saved or removed.</summary>
    public static class EntityItemEvents
    {
        public static event UpdateEntityItemEventHandler UpdateEntityItem;
        public static event RemoveEntityItemEventHandler RemoveEntityItem;

        internal static void RaiseUpdate(object sender, IEntityItem item) => UpdateEntityItem?.Invoke(sender, item);

        internal static void RaiseRemove(object sender, IEntityItem item) => RemoveEntityItem?.Invoke(sender, item, null);
    }

    public delegate void DesiredHeightChangedDelegate(object sender, int height);

    /// <summary>
    /// Base of the detail controls. It raises Modified whenever the user changes something inside it:
    /// an editor's value, a label whose text shows a choice, or a UIElement nested in it.
    /// </summary>
    public class UIElement<T> : UserControl, INestedElement
    {
        private T data_;

        public UIElement()
        {
            ControlAdded += (s, e) => Watch(e.Control);
        }

        public event EventHandler Modified;

        public virtual T Data
        {
            get => data_;
            set => data_ = value;
        }

        public bool IsEnabled
        {
            set => SetEnabled(value);
        }

        /// <summary>The base passes the state on to the UIElements nested inside.</summary>
        public virtual void SetEnabled(bool isEnabled)
        {
            ForEachNested(this, nested => nested.SetEnabled(isEnabled));
        }

        protected void OnModified()
        {
            Modified?.Invoke(this, EventArgs.Empty);
        }

        private void Changed(object sender, EventArgs e) => OnModified();

        private void Watch(Control control)
        {
            if (control is INestedElement nested)
            {
                nested.Modified += Changed;
                return;
            }
            if (control is DevExpress.XtraEditors.BaseEdit edit)
            {
                edit.EditValueChanged += Changed;
                return;
            }
            if (control is DevExpress.XtraEditors.LabelControl)
            {
                control.TextChanged += Changed;
            }
            control.ControlAdded += (s, e) => Watch(e.Control);
            foreach (Control child in control.Controls)
            {
                Watch(child);
            }
        }

        private static void ForEachNested(Control parent, Action<INestedElement> action)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is INestedElement nested) action(nested);
                else ForEachNested(child, action);
            }
        }
    }

    /// <summary>What a UIElement needs of another UIElement nested inside it.</summary>
    internal interface INestedElement
    {
        event EventHandler Modified;
        void SetEnabled(bool isEnabled);
    }
}
