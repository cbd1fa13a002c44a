/*
 * Holds one registration, stored as a JSON file. Only the fields not marked JsonIgnore and the
 * Fields dictionary take part in serialization. Load reads the file and recovers a missing ID from
 * the file name. It then tidies the template name and copies Location, Template and Language into
 * Fields. Older entry formats are converted, and keys starting with "@" or equal to "a#1" are
 * removed. Any failure makes Load return null. Template looks up its template by location on every
 * read and throws if none is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Waiver.Forms;

namespace Waiver.Model
{
    /// <summary>
    /// the document hold the registration information.
    /// serialize/deserialize of this class is the json-document.
    /// </summary>
    public class WaiverDocument
    {
        /// <summary>
        /// These fields are not serialized, and Load does not fill them.
        /// </summary>
        [JsonIgnore] public string FirstName;
        [JsonIgnore] public string MiddleName;
        [JsonIgnore] public string LastName;
        [JsonIgnore] public string EMail;

        [JsonIgnore] public DateTime ReservationDate;
        [JsonIgnore] public DateTime DateOfBirth;
        [JsonIgnore] public Measure Weight;

        public Guid ID;
        public DateTimeOffset Created;              // when this document was created or loaded
        public DateTimeOffset Completed;            // when this document is ready

        public string TemplateName;
        public string Language;
        public string Location;
        /// <summary>
        /// A process-wide fallback, used by Load only when a file has no Location.
        /// </summary>
        public static string? DefaultLocation = null;

        [JsonConverter(typeof(StringEnumConverter))]
        public WaiverStatus Status;

        [JsonIgnore]
        public UI.TemplateFile? Template
        {
            // The repository is chosen by Location, so Location must be set before this is read.
            get {
                var repo = UI.TemplateRepository.GetRepositoryForLocation(this.Location);
                var tpl = repo.GetByNameOrDefault(this.TemplateName);   
                if (tpl == null) throw new Exception($"cannot find template for {TemplateName ?? "<null>"} or {UI.TemplateRepository.DefaultTemplateName} @{Location}");
                return tpl;
            }
        }
        /// <summary>
        /// Returns default(T) both when the key is absent and when the stored object has another
        /// type, for example a Measure still held as a JObject.
        /// </summary>
        private T GetFieldValue<T>(string name)
        {
            return TryGetFieldValue(name) is T data ? data : default(T);
        }
        private object? TryGetFieldValue(string name)
        {
            if (Fields == null) return null;
            if (!Fields.TryGetValue(name, out var val)) return null;
            return val;
        }
        
        public Dictionary<string, object> Fields { get; private set; } = new Dictionary<string, object>();

        public static WaiverDocument Load(string path)
        {
            try
            {
                var wd = ACL.Sys.JsonHelper.Load<WaiverDocument>(path);
                
                if (wd.ID==default)                                              // lese GUID aus dem Dateinamen
                {
                    var filename = System.IO.Path.GetFileNameWithoutExtension(path);
                    if (filename.StartsWith(WaiverStore.WaiverFilePrefix))
                    {
                        // Guid.Parse throws on a malformed name, and the catch below then makes
                        // Load return null.
                        wd.ID = Guid.Parse(filename.Substring(WaiverStore.WaiverFilePrefix.Length));
                    }
                }
                // fields is the same dictionary object as wd.Fields, so every write below changes
                // the document.
                var fields = wd.Fields;

                if (wd.TemplateName.StartsWith("waiver-"))                     // entferne "waiver-" prefix, da dies
                    wd.TemplateName = wd.TemplateName.Substring("waiver-".Length);// nicht mehr der Template-Dateiname ist, ist aber kompatibel
                if (wd.TemplateName.Contains('.'))                              // entferne irrtuemlich angehaengte Endung
                    wd.TemplateName = System.IO.Path.GetFileNameWithoutExtension(wd.TemplateName);

                // A Location stored in the file takes precedence over DefaultLocation.
                var location = wd.Location ?? DefaultLocation;
                if (location != null) { 
                    wd.Location = location; 
                    fields[DocumentField.FieldNames.Location] = location; 
                }
                
                // This must run after Location is set, because Template resolves through Location.
                // An unknown template throws here, and Load returns null.
                fields[DocumentField.FieldNames.Template] = wd.Template.Name;// overwrite eventually foreign ideas of the authors
                fields[DocumentField.FieldNames.Language] = wd.Language;

                // When no reservation date is stored, the date part of Created is used, as a
                // DateTime.
                if (!fields.ContainsKey(DocumentField.FieldNames.ReservationDate)) fields[DocumentField.FieldNames.ReservationDate] = wd.Created.Date;

                // We still have old Documents in JSON and need to convert them here:
                foreach (var field in fields.ToArray())
                {
                    // The loop runs over a ToArray snapshot, so assigning fields[key] inside it
                    // does not disturb the enumeration.
                    switch (field.Key)
                    {
                        case DocumentField.FieldNames.Weight:
                        case DocumentField.FieldNames.Height: 
                            // Only JObject entries are converted to Measure. Values that already
                            // have another type are left as they are.
                            if (field.Value is JObject jobj) fields[field.Key] = jobj.ToObject(typeof(Measure));
                            break;
                        default: break;
                    }
                    if (field.Key.StartsWith("signature"))
                    {
                        // A signature entry that is not a string makes this cast throw, and Load
                        // then returns null.
                        var signature = (string)field.Value;
                        if (signature != null && signature.StartsWith("{"))
                        { // load old uncompressed
                            // Text that starts with "{" is taken to be uncompressed and is
                            // replaced by its compressed Base64 form.
                            fields[field.Key] = UI.SignaturePadComponent.Signature.CompressBase64(signature);
                        }
                    }
                }

                // The matching keys are collected with ToArray first, so removing them does not
                // change the collection being iterated.
                foreach (var name in fields.Keys.Where(k => k.StartsWith("@") || k == "a#1").ToArray()) fields.Remove(name);

                return wd;
            }
            catch(Exception) { 
                // Every exception is turned into null, so callers must check the result before
                // using it.
                return null; 
            }
        }
    }
}
