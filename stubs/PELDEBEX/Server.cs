// Stand-in for the CRM server (PELDEBEX.ServerCluster.*) and the client's way to it (PELDEBEX.Client.Access.Proxy.ServerProvider):
// it keeps the data in memory, loads it from an XML data file and writes it back after every change. Reads
// hand out copies, so edits reach the store only through an insert or update.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Extension;
using PELDEBEX.ServerCluster.IM;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Server
{
    using Entity = PELDEBEX.ServerCluster.Object.Entity;

    /// <summary>The whole content of the data file.</summary>
    [XmlRoot("ServerData")]
    public class ServerData
    {
        public Guid CurrentUserId { get; set; }
        public List<UserRecord> Users { get; set; } = new List<UserRecord>();
        public List<CompanyRecord> Companies { get; set; } = new List<CompanyRecord>();
        public List<Contact> Contacts { get; set; } = new List<Contact>();
        public List<CategoryRecord> Categories { get; set; } = new List<CategoryRecord>();
        public List<EntityRelationItem> Relations { get; set; } = new List<EntityRelationItem>();
        public List<ServerSetting> Settings { get; set; } = new List<ServerSetting>();
        public List<CompanyMeta> CompanyMetas { get; set; } = new List<CompanyMeta>();
        public List<MSWordTemplateLong> Templates { get; set; } = new List<MSWordTemplateLong>();
        public AdministrationData Administration { get; set; } = new AdministrationData();
    }

    public class UserRecord
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public Guid ContactId { get; set; }
        public string PostAddress { get; set; }
    }

    public class CompanyRecord
    {
        public Company Company { get; set; }
        public List<EmailAddress> Emails { get; set; } = new List<EmailAddress>();
        public List<PhoneNumber> Phones { get; set; } = new List<PhoneNumber>();
        public List<PostAddress> Addresses { get; set; } = new List<PostAddress>();
        public IMAccount IMAccount { get; set; }
        public List<ServerSetting> CustomFields { get; set; } = new List<ServerSetting>();
    }

    public class CategoryRecord
    {
        public Guid Id { get; set; }
        public Guid ParentId { get; set; }
        public string Name { get; set; }
    }

    public class AdministrationData
    {
        public List<MandatoryField> MandatoryFields { get; set; } = new List<MandatoryField>();
        public List<Linking> AllowedLinking { get; set; } = new List<Linking>();
        public Guid DefaultCategoryId { get; set; }
        public bool ShowPriority { get; set; }
        public bool ShowIsPurchased { get; set; }
    }

    /// <summary>The open data file and the operations on it.</summary>
    public class DataStore
    {
        private static DataStore current_;

        private DataStore(string filePath)
        {
            FilePath = Path.GetFullPath(filePath);
            using (var reader = File.OpenRead(FilePath))
            {
                Data = (ServerData)Serializer(typeof(ServerData)).Deserialize(reader);
            }
        }

        public static DataStore Current => current_ ?? throw new InvalidOperationException("No server data file is open.");

        /// <summary>The seed data file that ships beside the program.</summary>
        public static string SeedPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.xml");

        public string FilePath { get; }
        public ServerData Data { get; }

        /// <summary>Opens a data file, creating it from the seed when it does not exist.</summary>
        public static DataStore Open(string filePath)
        {
            if (!File.Exists(filePath))
            {
                File.Copy(SeedPath, filePath);
            }
            return current_ = new DataStore(filePath);
        }

        public void Save()
        {
            using (var writer = File.Create(FilePath))
            {
                Serializer(typeof(ServerData)).Serialize(writer, Data);
            }
        }

        /// <summary>A deep copy, so that what a reader changes does not reach the store.</summary>
        public static T Copy<T>(T item)
        {
            if (item == null) return item;
            var serializer = Serializer(typeof(T));
            var text = new StringWriter();
            serializer.Serialize(text, item);
            return (T)serializer.Deserialize(new StringReader(text.ToString()));
        }

        private static readonly Dictionary<Type, XmlSerializer> serializers_ = new Dictionary<Type, XmlSerializer>();

        private static XmlSerializer Serializer(Type type)
        {
            lock (serializers_)
            {
                if (!serializers_.TryGetValue(type, out var serializer))
                {
                    serializers_[type] = serializer = new XmlSerializer(type);
                }
                return serializer;
            }
        }

        public CompanyRecord FindCompany(Guid id) => Data.Companies.FirstOrDefault(c => c.Company.Id == id);

        /// <summary>Reads a company with its fields, custom field values and social profile; no relations.</summary>
        public CompanyLong ReadCompany(Guid id)
        {
            CompanyRecord record = FindCompany(id) ?? throw new InvalidOperationException("Company " + id + " does not exist.");
            record = Copy(record);
            var companyLong = new CompanyLong
            {
                Company = record.Company,
                OwnerEntity = new Entity(EntityType.User, record.Company.OwnerId),
                EmailAddresses = record.Emails,
                PhoneNumbers = record.Phones,
                PostAddresses = record.Addresses,
                IMAccount = record.IMAccount,
                CompanyMetas = Copy(Data.CompanyMetas),
                Extension = new CompanyExtension()
            };
            foreach (CompanyMeta meta in Data.CompanyMetas)
            {
                companyLong.Extension.Extensions[meta.Name] = record.CustomFields.FirstOrDefault(f => f.Name == meta.Name)?.Value;
            }
            return companyLong;
        }

        /// <summary>Stores a company and links it to its business entities; returns its id.</summary>
        public Guid WriteCompany(CompanyLong companyLong, bool isNew)
        {
            Company company = Copy(companyLong.Company);
            CompanyRecord record = FindCompany(company.Id);
            if (isNew)
            {
                if (record != null)
                {
                    throw new CustomException.DatabaseException(CustomException.ErrorCode.DuplicateKeyDetected, "Company " + company.Id + " already exists.");
                }
                company.Id = Guid.NewGuid();
                record = new CompanyRecord();
                Data.Companies.Add(record);
            }
            else if (record == null)
            {
                throw new InvalidOperationException("Company " + company.Id + " does not exist.");
            }
            if (companyLong.OwnerEntity != null && companyLong.OwnerEntity.EntityType == EntityType.User)
            {
                company.OwnerId = companyLong.OwnerEntity.Id;
            }
            record.Company = company;
            record.Emails = Copy((companyLong.EmailAddresses ?? new List<EmailAddress>()).ToList());
            record.Phones = Copy((companyLong.PhoneNumbers ?? new List<PhoneNumber>()).ToList());
            record.Addresses = Copy((companyLong.PostAddresses ?? new List<PostAddress>()).ToList());
            record.IMAccount = Copy(companyLong.IMAccount);
            if (record.IMAccount != null)
            {
                record.IMAccount.EntityId = company.Id;
            }
            record.CustomFields = companyLong.Extension == null ? new List<ServerSetting>()
                : companyLong.Extension.Extensions.Where(f => f.Value != null)
                    .Select(f => new ServerSetting { Name = f.Key, Value = f.Value.ToString() }).ToList();

            Data.Relations.RemoveAll(r => r.RelationType == Common.EntityRelationType.Drop
                && r.EntityType1 == EntityType.Company && r.Id1 == company.Id);
            foreach (Entity entity in companyLong.BusinessEntities ?? new List<Entity>())
            {
                Data.Relations.Add(new EntityRelationItem(EntityType.Company, company.Id, entity.EntityType, entity.Id, Common.EntityRelationType.Drop));
            }
            Save();
            return company.Id;
        }

        public void DeleteCompany(Guid id)
        {
            Data.Companies.RemoveAll(c => c.Company.Id == id);
            Data.Relations.RemoveAll(r => (r.EntityType1 == EntityType.Company && r.Id1 == id) || (r.EntityType2 == EntityType.Company && r.Id2 == id));
            Save();
        }

        /// <summary>The cached item for an entity, or null when nothing is stored under it.</summary>
        public IEntityItem Item(EntityType type, Guid id)
        {
            switch (type)
            {
                case EntityType.Company:
                    Company company = FindCompany(id)?.Company;
                    return company == null ? null : new EntityItem(type, id, company.CompanyName, company.IsSystem);
                case EntityType.Contact:
                    Contact contact = Data.Contacts.FirstOrDefault(c => c.Id == id);
                    return contact == null ? null : new ContactItem(id, contact.FirstName, contact.LastName);
                case EntityType.Category:
                    CategoryRecord category = Data.Categories.FirstOrDefault(c => c.Id == id);
                    return category == null ? null : new CategoryItem(id, category.Name, CategoryPath(category));
                case EntityType.User:
                    UserRecord user = Data.Users.FirstOrDefault(u => u.Id == id);
                    return user == null ? null : new EntityItem(type, id, user.Name);
                default:
                    return null;
            }
        }

        /// <summary>The path below the root category, e.g. "Clients/Key accounts".</summary>
        private string CategoryPath(CategoryRecord category)
        {
            var names = new List<string>();
            for (CategoryRecord c = category; c != null && c.ParentId != Guid.Empty; c = Data.Categories.FirstOrDefault(p => p.Id == c.ParentId))
            {
                names.Insert(0, c.Name);
            }
            return string.Join("/", names);
        }
    }
}

namespace PELDEBEX.ServerCluster.Client
{
    using PELDEBEX.ServerCluster.Server;

    /// <summary>The client's connection to the server.</summary>
    public interface IClientImpl
    {
        ServerSettingTable ServerSettingDB { get; }
        CompanyTable CompanyDB { get; }
        CompanyMetaTable CompanyMetaDB { get; }
        MSWordTemplateTable MSWordTemplateDB { get; }
    }

    /// <summary>The connection to the stand-in server: the open data file.</summary>
    public class ClientImpl : IClientImpl
    {
        public ServerSettingTable ServerSettingDB { get; } = new ServerSettingTable();
        public CompanyTable CompanyDB { get; } = new CompanyTable();
        public CompanyMetaTable CompanyMetaDB { get; } = new CompanyMetaTable();
        public MSWordTemplateTable MSWordTemplateDB { get; } = new MSWordTemplateTable();
    }

    public class ServerSettingTable
    {
        public ServerSetting Get(string name) => DataStore.Copy(DataStore.Current.Data.Settings.FirstOrDefault(s => s.Name == name));
    }

    public class CompanyTable
    {
        public CompanyLong Read(Guid id) => DataStore.Current.ReadCompany(id);

        /// <summary>Takes the company for the current user, unless another user holds it.</summary>
        public void CheckOut(Guid id)
        {
            Company company = DataStore.Current.FindCompany(id)?.Company;
            if (company != null && company.CheckoutUserId == Guid.Empty)
            {
                company.CheckoutUserId = DataStore.Current.Data.CurrentUserId;
                DataStore.Current.Save();
            }
        }

        /// <summary>Releases the company when the current user holds it.</summary>
        public void CheckIn(Guid id)
        {
            Company company = DataStore.Current.FindCompany(id)?.Company;
            if (company != null && company.CheckoutUserId == DataStore.Current.Data.CurrentUserId)
            {
                company.CheckoutUserId = Guid.Empty;
                DataStore.Current.Save();
            }
        }
    }

    public class CompanyMetaTable
    {
        public IList<CompanyMeta> LoadAll() => DataStore.Copy(DataStore.Current.Data.CompanyMetas);
    }

    public class MSWordTemplateTable
    {
        public MSWordTemplateLong ReadDefault(MSWordTemplateType type) =>
            DataStore.Copy(DataStore.Current.Data.Templates.FirstOrDefault(t => t.Type == type && t.IsDefault));

        public MSWordTemplateLong Read(Guid id) => DataStore.Copy(DataStore.Current.Data.Templates.FirstOrDefault(t => t.Id == id));
    }
}

namespace PELDEBEX.Client.Access.Proxy
{
    using PELDEBEX.ServerCluster.Client;

    public static class ServerProvider
    {
        public static IClientImpl Server { get; } = new ClientImpl();
    }
}
