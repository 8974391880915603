// Stand-in for the client shell's cache (PELDEBEX.Client.Access.Cache): the same stored data as the
// stand-in server, seen from the client. Company insert, update and delete tell every open screen through
// EntityItemEvents, with the caller as sender.
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.Server;
using EntityRelationType = PELDEBEX.ServerCluster.Common.EntityRelationType;

namespace PELDEBEX.Client.Access.Cache
{
    using Entity = PELDEBEX.ServerCluster.Object.Entity;

    public static class Shared
    {
        public static CommonCache CommonDB { get; } = new CommonCache();
        public static EmailAddressCache EmailAddressDB { get; } = new EmailAddressCache();
        public static EntityRelationCache EntityRelationDB { get; } = new EntityRelationCache();
        public static ContactCache ContactDB { get; } = new ContactCache();
        public static CompanyCache CompanyDB { get; } = new CompanyCache();
        public static CategoryCache CategoryDB { get; } = new CategoryCache();
        public static UserCache UserDB { get; } = new UserCache();

        public static string GetEntityName(Entity entity) => CommonDB.GetEntityItem(entity)?.Name;

        internal static ServerData Data => DataStore.Current.Data;
    }

    public class CommonCache
    {
        public IEntityItem GetEntityItem(Entity entity) => entity == null ? null : DataStore.Current.Item(entity.EntityType, entity.Id);

        /// <summary>Every company that has this email address.</summary>
        public IList<Entity> GetEntitiesFromEmailAddress(Guid userId, string email) =>
            Shared.Data.Companies
                .Where(c => c.Emails.Any(e => string.Equals(e.Email, email, StringComparison.OrdinalIgnoreCase)))
                .Select(c => new Entity(EntityType.Company, c.Company.Id)).ToList();
    }

    public class EmailAddressCache
    {
        /// <summary>The entity's first email address, which is its default.</summary>
        public EmailAddress ReadDefault(Entity entity) =>
            DataStore.Copy(DataStore.Current.FindCompany(entity.Id)?.Emails.FirstOrDefault());
    }

    public class EntityRelationCache
    {
        /// <summary>The ids linked to (type1, id1) of type2, whichever way round the link was stored.</summary>
        public Guid[] ListAllIds(EntityType type1, Guid id1, EntityType type2, EntityRelationType relationType) =>
            Shared.Data.Relations.Where(r => r.RelationType == relationType)
                .Select(r => r.OtherEnd(type1, id1, type2)).Where(id => id.HasValue).Select(id => id.Value).Distinct().ToArray();

        public bool Contains(EntityRelationItem relation) =>
            ListAllIds(relation.EntityType1, relation.Id1, relation.EntityType2, relation.RelationType).Contains(relation.Id2);

        public void Insert(object sender, EntityRelationItem relation)
        {
            Shared.Data.Relations.Add(DataStore.Copy(relation));
            DataStore.Current.Save();
        }
    }

    public class ContactCache
    {
        public Guid Insert(object sender, ContactLong contactLong)
        {
            Contact contact = DataStore.Copy(contactLong.Contact);
            contact.Id = Guid.NewGuid();
            if (contactLong.OwnerEntity != null) contact.OwnerId = contactLong.OwnerEntity.Id;
            Shared.Data.Contacts.Add(contact);
            DataStore.Current.Save();
            return contact.Id;
        }

        public ContactItem ContactFromContactId(Guid id) => (ContactItem)DataStore.Current.Item(EntityType.Contact, id);
    }

    public class CompanyCache
    {
        /// <summary>True when another company already has this name.</summary>
        public bool IsDuplicate(Guid id, string name) =>
            Shared.Data.Companies.Any(c => c.Company.Id != id && string.Equals(c.Company.CompanyName, name, StringComparison.OrdinalIgnoreCase));

        public Guid Insert(object sender, CompanyLong companyLong)
        {
            Guid id = DataStore.Current.WriteCompany(companyLong, true);
            EntityItemEvents.RaiseUpdate(sender, CompanyFromCompanyId(id));
            return id;
        }

        public void Update(object sender, CompanyLong companyLong)
        {
            Guid id = DataStore.Current.WriteCompany(companyLong, false);
            EntityItemEvents.RaiseUpdate(sender, CompanyFromCompanyId(id));
        }

        public CompanyLong Read(Guid id) => DataStore.Current.ReadCompany(id);

        public IEntityItem CompanyFromCompanyId(Guid id) => DataStore.Current.Item(EntityType.Company, id);

        public void Delete(object sender, Guid id)
        {
            IEntityItem item = CompanyFromCompanyId(id);
            DataStore.Current.DeleteCompany(id);
            if (item != null) EntityItemEvents.RaiseRemove(sender, item);
        }
    }

    public class CategoryCache
    {
        public CategoryItem CategoryFromCategoryId(Guid id) => (CategoryItem)DataStore.Current.Item(EntityType.Category, id);
    }

    public class UserCache
    {
        public UserRecord CurrentUserPublicInfo() => Shared.Data.Users.FirstOrDefault(u => u.Id == Shared.Data.CurrentUserId);
    }
}
