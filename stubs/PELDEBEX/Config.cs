// Stand-in for the client shell's configuration (PELDEBEX.Client.Config): names, administration settings
// (read from the stand-in server's data) and the per-user list settings (saved to a file per user).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Server;

namespace PELDEBEX.Client.Config
{
    public static class EntityName
    {
        public static string Company => "Company";
        public static string Category => "Category";
        public static string ContactPlural => "Contacts";
        public static string CategoryPlural => "Categories";
    }

    public static class ItemName
    {
        public static string Task => "Task";
        public static string Opportunity => "Opportunity";
    }

    public static class ModuleName
    {
        public static string Email => "Email.Editor.Modules.EmailEditor";
        public static string Calendar => "Calendar.Editor.Modules.CalendarEditor";
        public static string Activity => "Activity.Editor.Modules.ActivityEditor";
        public static string Task => "Task.Module.Viewer";
        public static string Opportunity => "Opportunity.Editor.Modules.OpportunityEditor";
        public static string CompanySplit => "Entity.CompanySplit.Modules.ctrlCompanySplit";
    }

    public static class ActionName
    {
        public static string CreateEmail => "CreateEmail";
        public static string CreateAppointment => "CreateAppointment";
        public static string CreateEntity => "CreateEntity";
        public static string CreateNew => "CreateNew";
        public static string LoadDetail => "LoadDetail";
    }

    public enum Linking { AllowShareContactsCompanies, AllowShareCompanysContacts }

    public enum MandatoryField
    {
        CompanyCompanyNameField, CompanyWebsiteField, CompanyCategoryField,
        CompanyEmailField, CompanyPhoneNumberField, CompanyAddressField
    }

    public class AdministrationSetting
    {
        public bool IsAllowed { get; set; }
    }

    /// <summary>A set of administration options: those listed are allowed.</summary>
    public class AdministrationSettings<T>
    {
        private readonly List<T> allowed_;

        public AdministrationSettings(IEnumerable<T> allowed)
        {
            allowed_ = allowed.ToList();
        }

        public AdministrationSetting this[T option] => new AdministrationSetting { IsAllowed = Contains(option) };

        public bool Contains(T option) => allowed_.Contains(option);
    }

    /// <summary>The administration settings, as last loaded from the server.</summary>
    public class Administration
    {
        private static readonly Administration instance_ = new Administration();
        private static DataStore loadedFrom_;
        private static AdministrationSettings<Linking> linking_;
        private static AdministrationSettings<MandatoryField> mandatory_;

        public static Administration InstanceOf() => instance_;

        public static AdministrationSettings<Linking> LinkingSettings => Loaded(() => linking_);
        public static AdministrationSettings<MandatoryField> MandatoryFields => Loaded(() => mandatory_);

        public void LoadConfig()
        {
            loadedFrom_ = DataStore.Current;
            AdministrationData data = DataStore.Copy(loadedFrom_.Data.Administration);
            linking_ = new AdministrationSettings<Linking>(data.AllowedLinking);
            mandatory_ = new AdministrationSettings<MandatoryField>(data.MandatoryFields);
        }

        private static T Loaded<T>(Func<T> setting)
        {
            if (loadedFrom_ != DataStore.Current) instance_.LoadConfig();
            return setting();
        }
    }

    public class CompanySettingConfig
    {
        public static CompanySettingConfig InstanceOf() => new CompanySettingConfig();

        public Guid DefaultCategoryId => DataStore.Current.Data.Administration.DefaultCategoryId;
    }

    public class EntityListConfig
    {
        public bool TopMost { get; set; }
    }

    /// <summary>The user's list settings, kept in a file per user beside the data file.</summary>
    public class EntityList
    {
        private static EntityList instance_;

        public EntityListConfig CompanyConfig { get; set; } = new EntityListConfig();

        [XmlIgnore]
        public string FilePath { get; set; }

        public static EntityListConfig Company => InstanceOf().CompanyConfig;

        public static EntityList InstanceOf()
        {
            DataStore store = DataStore.Current;
            string path = Path.Combine(Path.GetDirectoryName(store.FilePath), store.Data.CurrentUserId + ".entitylist.xml");
            if (instance_?.FilePath != path)
            {
                var serializer = new XmlSerializer(typeof(EntityList));
                if (File.Exists(path))
                {
                    using (var reader = File.OpenRead(path)) instance_ = (EntityList)serializer.Deserialize(reader);
                }
                else
                {
                    instance_ = new EntityList();
                }
                instance_.FilePath = path;
            }
            return instance_;
        }

        public void SaveConfig()
        {
            using (var writer = File.Create(FilePath)) new XmlSerializer(typeof(EntityList)).Serialize(writer, this);
        }
    }

    /// <summary>The Word template the user works with: the default company template.</summary>
    public class MSWordTemplate
    {
        public static MSWordTemplate instanceOf() => new MSWordTemplate();

        public Guid MSWordTemplateId =>
            DataStore.Current.Data.Templates.FirstOrDefault(t => t.Type == MSWordTemplateType.Company && t.IsDefault)?.Id ?? Guid.Empty;
    }
}
