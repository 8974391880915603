// Stand-in for the client shell's action arguments (PELDEBEX.Client.Framework.*.EventArgs, .Common, .Task, .Generic with Generic.StandardKeys) and its Main.Shell.Types enums:
// what one module hands another with an action. Plain holders of what the caller passed.
using System;
using System.Collections.Generic;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.Utils.Mail;
using ServerEntity = PELDEBEX.ServerCluster.Object.Entity;

namespace PELDEBEX.Client.Framework.Common
{
    public class CreateEntityEventArgs : System.EventArgs
    {
        public CreateEntityEventArgs(string name, ServerEntity entity) { Name = name; Entity = entity; }
        public string Name { get; }
        public ServerEntity Entity { get; }
    }
}

namespace PELDEBEX.Client.Framework.Task
{
    public class CreateTaskEventArgs : System.EventArgs
    {
        public CreateTaskEventArgs(string name, IList<ServerEntity> entities) { Name = name; Entities = entities; }
        public string Name { get; }
        public IList<ServerEntity> Entities { get; }
    }
}

namespace PELDEBEX.Client.Framework.Opportunity.EventArgs
{
    public class CreateOpportunityEventArgs : System.EventArgs
    {
        public CreateOpportunityEventArgs(string name, IList<ServerEntity> entities) { Name = name; Entities = entities; }
        public string Name { get; }
        public IList<ServerEntity> Entities { get; }
    }
}

namespace PELDEBEX.Client.Framework.Calendar.Editor.EventArgs
{
    public class ComposeNewAppointmentArgs : System.EventArgs
    {
        public ComposeNewAppointmentArgs(string subject, IList<ServerEntity> entities) : this(subject, null, entities) { }
        public ComposeNewAppointmentArgs(string subject, string recipient, IList<ServerEntity> entities) { Subject = subject; Recipient = recipient; Entities = entities; }
        public string Subject { get; }
        public string Recipient { get; }
        public IList<ServerEntity> Entities { get; }
    }
}

namespace PELDEBEX.Client.Framework.Email.Editor.EventArgs
{
    public class ComposeNewEmailEventArgs : System.EventArgs
    {
        public ComposeNewEmailEventArgs(IList<EmailRecipient> recipients) { Recipients = recipients; }
        public ComposeNewEmailEventArgs(string recipient) { Recipient = recipient; }
        public IList<EmailRecipient> Recipients { get; }
        public string Recipient { get; }
    }
}

namespace PELDEBEX.Client.Framework.Entity.EntityDetail.EventArgs
{
    /// <summary>Opens a detail screen on a new item; the parent is what it was created from (the user when nothing else).</summary>
    public class NewFormArgs : System.EventArgs
    {
        public NewFormArgs(Guid userId, IEntityItem parentEntity) { UserId = userId; ParentEntity = parentEntity; }
        public Guid UserId { get; }
        public IEntityItem ParentEntity { get; }
    }

    /// <summary>Opens a detail screen on a stored item; an update URL replaces its homepage.</summary>
    public class LoadFormArgs : System.EventArgs
    {
        public LoadFormArgs(ServerEntity entity, string updateUrl = null) { Entity = entity; UpdateUrl = updateUrl; }
        public ServerEntity Entity { get; }
        public string UpdateUrl { get; }
    }
}

namespace PELDEBEX.Client.Framework.Entity.EntityPanel.EventArgs
{
    /// <summary>The contacts linked to an item and the contact typed in but not stored yet.</summary>
    public class EntityContactPanelArgs : System.EventArgs
    {
        public EntityContactPanelArgs(IList<ServerEntity> entities, ContactItem newContact) { Entities = entities; NewContact = newContact; }
        public IList<ServerEntity> Entities { get; }
        public ContactItem NewContact { get; }
    }
}

namespace PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs
{
    /// <summary>How a picker panel opens; the stand-in category panel uses only the multi-select options.</summary>
    public class LoadOptionsArgs : System.EventArgs
    {
        public LoadOptionsArgs(bool multiSelect, bool showRoot, bool allowAdd, bool allowEdit, bool allowDelete,
            MultiSelectOptions multiSelectOptions, object rootItem, object filter, object sorting, object tag)
        {
            Options = multiSelectOptions;
        }

        public MultiSelectOptions Options { get; }

        public class MultiSelectOptions
        {
            public MultiSelectOptions(bool enabled, IList<IEntityItem> selectedItems) { SelectedItems = selectedItems; }
            public IList<IEntityItem> SelectedItems { get; }
        }
    }

    public class SelectItemsArgs : System.EventArgs
    {
        public SelectItemsArgs(EntityType entityType, IEntityItem[] items) { EntityType = entityType; Items = items; }
        public EntityType EntityType { get; }
        public IEntityItem[] Items { get; }
    }
}

namespace PELDEBEX.Client.Framework.Default.EventArgs
{
    using PELDEBEX.Client.Framework.Main.Shell.Types;

    public class ParameterEventArgs<T> : System.EventArgs
    {
        public ParameterEventArgs(T value) { Value = value; }
        public T Value { get; }
    }

    public class MultiEntityArgs : System.EventArgs
    {
        public MultiEntityArgs(EntityType entityType, List<ItemType> itemTypes, IEntityItem[] items, object parent, EntityRelationType relationType)
        {
            EntityType = entityType; Items = items; RelationType = relationType;
        }
        public EntityType EntityType { get; }
        public IEntityItem[] Items { get; }
        public EntityRelationType RelationType { get; }
    }
}

namespace PELDEBEX.Client.Framework.Generic
{
    public enum StandardKeys { Compose }

    public class ComposeArgs : System.EventArgs
    {
        public ComposeArgs(string subject, IList<ServerEntity> entities, object parent, EntityRelationType relationType) { Subject = subject; Entities = entities; RelationType = relationType; }
        public string Subject { get; }
        public IList<ServerEntity> Entities { get; }
        public EntityRelationType RelationType { get; }
    }
}

namespace PELDEBEX.Client.Framework.Note.Editor.EventArgs
{
    public class ComposeNewNoteArgs : Generic.ComposeArgs
    {
        public ComposeNewNoteArgs(string subject, IList<ServerEntity> entities, object parent, EntityRelationType relationType) : base(subject, entities, parent, relationType) { }
    }
}

namespace PELDEBEX.Client.Framework.Opportunity.Editor.EventArgs
{
    public class ComposeNewOpportunityArgs : Generic.ComposeArgs
    {
        public ComposeNewOpportunityArgs(string subject, IList<ServerEntity> entities, object parent, EntityRelationType relationType) : base(subject, entities, parent, relationType) { }
    }
}

namespace PELDEBEX.Client.Framework.Main.Shell.Types
{
    public enum NavBarItemType { Map }

    public enum ItemType { }
}

namespace PELDEBEX.Client.Framework.Main.Shell.EventArgs
{
    using PELDEBEX.Client.Framework.Main.Shell.Types;

    public class ShowNavBarItemArgs : System.EventArgs
    {
        public ShowNavBarItemArgs(NavBarItemType item) { Item = item; }
        public NavBarItemType Item { get; }
    }
}

namespace PELDEBEX.Client.Framework.Map.EventArgs
{
    public class FindLocationEventArgs : System.EventArgs
    {
        public FindLocationEventArgs(EntityType entityType, IEntityItem[] items, PostAddress from, PostAddress[] to) { Items = items; From = from; To = to; }
        public IEntityItem[] Items { get; }
        public PostAddress From { get; }
        public PostAddress[] To { get; }
    }
}
