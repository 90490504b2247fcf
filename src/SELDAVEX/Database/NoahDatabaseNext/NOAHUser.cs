/*
 * Represents the examiner as the module server's current user: Name and Initials are read from it
 * on each access, and assigning them has no effect. Save and Delete throw NotSupportedException.
 * The remaining profile fields are plain in-memory storage that this class does not persist. The
 * property collection is empty: it reports no names, no property exists, no type is known, and
 * every indexer access throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using SELDAVEX.Common.DatabaseInterface;

namespace SELDAVEX.Database.NoahDatabaseNext
{
    public class NOAHUser : IExaminer, IPropertyCollection, INotifyPropertyChanged
    {
        private readonly INoahXModuleInterface noahModuleServer;

        public NOAHUser(INoahXModuleInterface moduleserver)
        {
            noahModuleServer = moduleserver;
        }

        public event PropertyChangedEventHandler PropertyChanged;


        public void Save()
        {
            throw new NotSupportedException("not supported by Himsa");
        }

        public void Delete()
        {
            throw new NotSupportedException("not supported by Himsa");
        }

        public int Id { get; private set; }
        public Guid UniqueId { get; set; }

        /// <summary>
        /// Read on every access, so it follows whichever user the server currently reports. The
        /// empty setter discards any assigned value.
        /// </summary>
        public string Name { get => noahModuleServer.CurrentUser.Name; set { } }

        public string Initials { get => noahModuleServer.CurrentUser.Initials; set { } }

        public DateTime CreateDate { get; set; }

        public bool IsEnabled { get; set; }

        public string UserName { get; set; }


        public string Pid { get; set; }

        public string Title { get; set; }

        public string Department { get; set; }

        public DateTime UpdateDate { get; set; }

        public string Address { get; set; }

        public string Address2 { get; set; }

        public string State { get; set; }

        public string County { get; set; }

        public string City { get; set; }

        public string ZipCode { get; set; }

        public int CountryId { get; set; }

        public string Country { get; private set; }

        public string WorkMobile { get; set; }

        public string WorkPhone { get; set; }

        public string WorkPhoneDirect { get; set; }

        public string WorkEmail { get; set; }

        public string Telephone { get; set; }

        public string Fax { get; set; }

        public string Email { get; set; }

        public bool IsEvaluator { get; set; }

        public string XmlInfo { get; set; }

        public string Remarks { get; set; }

        public IImage Image { get; set; }

        public IClinic Clinic { get; private set; }

        public IEnumerable<ISession> Sessions { get; private set; }

        /// <summary>
        /// A new empty array on each call, matching PropertyExists, which always returns false.
        /// </summary>
        public IEnumerable<string> PropertyNames => new string[0];

        public bool PropertyExists(string propertyName)
        {
            return false;
        }

        public Type GetPropertyType(string propertyName)
        {
            return null;
        }

        /// <summary>
        /// Both accessors throw, since this collection defines no properties.
        /// </summary>
        public object this[string propertyName]
        {
            get => throw new NotSupportedException("The property is not supported.");
            set => throw new NotSupportedException("The property is not supported.");
        }
    }
}
