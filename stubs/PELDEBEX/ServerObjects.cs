// Stand-in for the CRM server's object model (PELDEBEX.ServerCluster.*): the entities, properties and
// settings that the server hands to the client. Plain data, serialized to the stand-in server's XML file.
using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Object
{
    public enum EntityType { Company, Contact, Category, User, Account }

    /// <summary>A reference to one stored item: its type and id.</summary>
    public class Entity
    {
        public Entity() { }

        public Entity(EntityType entityType, Guid id)
        {
            EntityType = entityType;
            Id = id;
        }

        public EntityType EntityType { get; set; }
        public Guid Id { get; set; }

        public override string ToString() => EntityType + ":" + Id;
    }
}

namespace PELDEBEX.ServerCluster.Common
{
    public enum EntityRelationType { Drop, Detail }
}

namespace PELDEBEX.ServerCluster.Property
{
    public class EmailAddress
    {
        public string Email { get; set; }
        public override string ToString() => Email;
    }

    public class PhoneNumber
    {
        public string Number { get; set; }
        public override string ToString() => Number;
    }

    public class PostAddress
    {
        public string FullAddress { get; set; }
        public bool IsDefault { get; set; }
        public override string ToString() => FullAddress;
    }
}

namespace PELDEBEX.ServerCluster.MetaData
{
    public interface IEntityMeta
    {
        string Name { get; }
    }

    /// <summary>The definition of one company custom field.</summary>
    public class CompanyMeta : IEntityMeta
    {
        public string Name { get; set; }
    }
}

namespace PELDEBEX.ServerCluster.Extension
{
    /// <summary>A company's custom field values, by field name.</summary>
    public class CompanyExtension
    {
        public IDictionary<string, object> Extensions { get; } = new Dictionary<string, object>();
        public bool IsRemoved { get; set; }
    }
}

namespace PELDEBEX.ServerCluster.IM
{
    using PELDEBEX.ServerCluster.Object;

    /// <summary>An entity's social network profile.</summary>
    public class IMAccount
    {
        public EntityType EntityType { get; set; }
        public Guid EntityId { get; set; }
        public string Facebook { get; set; }
        public string Twitter { get; set; }
        public string Skype { get; set; }
        public string LinkedIn { get; set; }
        public string GooglePlus { get; set; }
    }
}

namespace PELDEBEX.ServerCluster.Task
{
    /// <summary>A task item; only named as a type argument.</summary>
    public class Task
    {
    }
}

namespace PELDEBEX.ServerCluster.Server
{
    public class ServerSetting
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}

namespace PELDEBEX.ServerCluster.CustomException
{
    public enum ErrorCode { DuplicateKeyDetected }

    public class DatabaseException : Exception
    {
        public DatabaseException(ErrorCode errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public ErrorCode ErrorCode { get; }
    }
}

namespace PELDEBEX.ServerCluster.Entity
{
    using PELDEBEX.ServerCluster.Extension;
    using PELDEBEX.ServerCluster.IM;
    using PELDEBEX.ServerCluster.MetaData;
    using PELDEBEX.ServerCluster.Property;
    using Entity = PELDEBEX.ServerCluster.Object.Entity;

    public class Company
    {
        public Guid Id { get; set; }
        public Guid OwnerId { get; set; }
        public Guid CheckoutUserId { get; set; }
        public string CompanyName { get; set; }
        public string Homepage { get; set; }
        public decimal Priority { get; set; }
        public bool IsPurchased { get; set; }
        public bool IsSystem { get; set; }
        public string Comment { get; set; }

        public override string ToString() => CompanyName;
    }

    /// <summary>A company with everything stored with it.</summary>
    public class CompanyLong
    {
        public Company Company { get; set; }
        public Entity OwnerEntity { get; set; }
        public IList<Entity> BusinessEntities { get; set; }
        public IList<CompanyMeta> CompanyMetas { get; set; }
        public CompanyExtension Extension { get; set; }
        public IMAccount IMAccount { get; set; }
        public IList<EmailAddress> EmailAddresses { get; set; } = new List<EmailAddress>();
        public IList<PhoneNumber> PhoneNumbers { get; set; } = new List<PhoneNumber>();
        public IList<PostAddress> PostAddresses { get; set; } = new List<PostAddress>();
    }

    public class Contact
    {
        public Guid Id { get; set; }
        public Guid OwnerId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }

    public class ContactLong
    {
        public Contact Contact { get; set; }
        public Entity OwnerEntity { get; set; }
    }

    public enum MSWordTemplateType { Company, Contact }

    /// <summary>A Word template: its text holds [Field] placeholders.</summary>
    public class MSWordTemplateLong
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public MSWordTemplateType Type { get; set; }
        public bool IsDefault { get; set; }
        public string Text { get; set; }
    }
}
