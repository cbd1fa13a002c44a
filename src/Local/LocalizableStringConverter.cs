/*
 * Converts LocalizableString values to and from JSON in the shape of an array of single-key
 * objects, where each object maps one language to its text. Reading also accepts a bare string, a
 * single object or such an array, and treats a bare string as text in the current, default or
 * English language. Reading an object or array first materialises it as a JToken and hands it to
 * ReadJToken, one token at a time. Writing builds the JSON text by hand and emits it raw, using
 * each language's code as the key where one exists and the enum name otherwise, both of which the
 * reader accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ACL.Sys;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Waiver.Local
{
    /// <summary>
    /// Registered with Newtonsoft.Json; CanConvert claims only the single LocalizableString type.
    /// </summary>
    public class LocalizableStringConverter : JsonConverter
    {
        public override bool CanRead { get { return true; } }

        /// <summary>
        /// A value to default to the LocalizableString string.
        /// </summary>
        public static LocalizableString DefaultLocalizableString(string value)
        {
            // A language counts as unset when it equals default(Languages), the enum's zero value,
            // so the fallback order is current language, then default language, then English.
            if (ACL.Sys.Local.CurrentLanguage != default(ACL.Sys.Languages))
                return LocalizableStringExtension.SetValue(null, ACL.Sys.Local.CurrentLanguage, value);
            else if (ACL.Sys.Local.DefaultLanguage != default(ACL.Sys.Languages))
                return LocalizableStringExtension.SetValue(null, ACL.Sys.Local.DefaultLanguage, value);
            else
                return LocalizableStringExtension.SetValue(null, ACL.Sys.Languages.English, value);
        }

        /// <summary>
        /// Every language value, in enum order, with duplicates removed so aliases of one value are
        /// tried only once; ReadJToken relies on this order to decide which language wins.
        /// </summary>
        static Languages[] Languages = Enum.GetValues(typeof(Languages)).OfType<Languages>().Distinct().ToArray();

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(LocalizableString);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null yields null for both the single and the array form.
            if (reader.TokenType == JsonToken.Null)
                return null;

            if (objectType == typeof(LocalizableString[]))
            {
                if (reader.TokenType == JsonToken.StartArray)
                {
                    // Steps past StartArray so the loop starts on the first element; after each
                    // element the recursive call leaves the reader on that element's last token,
                    // and the Read below moves to the next one.
                    reader.Read();

                    List<LocalizableString> list = new List<LocalizableString>();
                    while (reader.TokenType != JsonToken.EndArray)
                    {
                        var ls = (LocalizableString)ReadJson(reader, typeof(LocalizableString), null, serializer);
                        list.Add(ls);
                        reader.Read();
                    }
                    // Elements that read as null, such as JSON nulls or unsupported tokens, are
                    // dropped rather than kept as holes.
                    return list.Where(l => l != null).ToArray();
                }
                return null;
            }

            if (objectType != typeof(LocalizableString))
                return null;


            // for backwards compatibility, deserialise simple strings to our localized string type.
            LocalizableString localizableValue = null;

            // Token types other than string, object or array fall through and produce null.
            if (reader.TokenType == JsonToken.String)
            {
                string value = (string)serializer.Deserialize(reader, typeof(string));

                if (value != null)
                {
                    localizableValue = DefaultLocalizableString(value);
                }
            }
            else if (reader.TokenType == JsonToken.StartObject)
            {
                var item = serializer.Deserialize<JToken>(reader);

                localizableValue = ReadJToken(localizableValue, item);
            }
            else if (reader.TokenType == JsonToken.StartArray)
            {
                // Each array element is folded into the same value, so [{"A":"x"},{"B":"y"}]
                // yields one LocalizableString holding both languages.
                var array = serializer.Deserialize<JToken>(reader).Children();
                foreach (var item in array)
                {
                    localizableValue = ReadJToken(localizableValue, item);
                }
            }
            return localizableValue;
        }

        /// <summary>
        /// Return a copy of reader.
        /// </summary>
        public static JsonReader CopyReaderForObject(JsonReader reader, JObject jObject)
        {
            // The new reader walks the JObject but keeps the outer reader's culture, date, float
            // and depth settings, so a nested deserialisation parses values the same way the outer
            // one would.
            JsonReader jObjectReader = jObject.CreateReader();
            jObjectReader.Culture = reader.Culture;
            jObjectReader.DateFormatString = reader.DateFormatString;
            jObjectReader.DateParseHandling = reader.DateParseHandling;
            jObjectReader.DateTimeZoneHandling = reader.DateTimeZoneHandling;
            jObjectReader.FloatParseHandling = reader.FloatParseHandling;
            jObjectReader.MaxDepth = reader.MaxDepth;
            jObjectReader.SupportMultipleContent = reader.SupportMultipleContent;
            return jObjectReader;
        }

        /// <summary>
        /// Adds at most one language from the token and returns the updated value, which starts as
        /// whatever the caller passes, possibly null. For each language in enum order it tries
        /// three keys: the enum name, the LanguageInfo code, then the numeric enum value as text;
        /// the first non-blank hit wins and stops the search. So an object holding two languages
        /// contributes only the one that comes first in enum order, which is why the writer emits
        /// one object per language.
        /// </summary>
        static LocalizableString ReadJToken(LocalizableString ls, JToken item)
        {
            foreach (var lang in Languages)
            {
                // String name first.
                var value = (string)item[lang.ToString()];
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // SetValue returns the resulting value, so it must be reassigned rather than
                    // discarded.
                    ls = ls.SetValue(lang, value);
                    break;
                }

                LanguageInfo info = (LanguageInfo)lang;
                if (info != null)
                {
                    value = (string)item[info.Code];
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        ls = ls.SetValue(lang, value);
                        break;
                    }
                }

                value = (string)item[((int)lang).ToString()];
                if (!string.IsNullOrWhiteSpace(value))
                {
                    ls = ls.SetValue(lang, value);
                    break;
                }
            }
            return ls;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Null is written as an empty array, the same shape used for an empty
            // LocalizableString.
            if (value == null)
                writer.WriteRawValue("[]");
            else
            {
                StringBuilder str = new StringBuilder();

                if (value is LocalizableString localizableString)
                {
                    str.Append(WriteJsonLocalizableString(localizableString));
                }
                if (value is LocalizableString[] localizableStrings)
                {
                    str.Append("[");
                    var ls = localizableStrings.Select(l => WriteJsonLocalizableString(l)).ToList();
                    str.Append(string.Join(",", ls));
                    str.Append("]");
                }

                // Written raw because the JSON text has already been built by hand; the writer
                // adds no escaping of its own.
                writer.WriteRawValue(str.ToString());
            }
        }

        /// <summary>
        /// For example, a value with English "Hi" and a second language "Hallo" becomes
        /// [{"&lt;key1&gt;":"Hi"},{"&lt;key2&gt;":"Hallo"}], with each key chosen by
        /// WriteJsonLocalizedString.
        /// </summary>
        string WriteJsonLocalizableString(LocalizableString localizableString)
        {
            if (localizableString == null || localizableString.Count() == 0)
                return "[]";

            StringBuilder str = new StringBuilder();

            str.Append("[");

            var lss = localizableString.Select(l => WriteJsonLocalizedString(l)).ToList();
            str.Append(string.Join(",", lss));

            str.Append("]");

            return str.ToString();
        }

        string WriteJsonLocalizedString(LocalizableString.LocalizedString ls)
        {
            LanguageInfo info = (LanguageInfo)ls.Language;
            // Falls back to the enum name when the cast gives no LanguageInfo or its code is
            // blank; ReadJToken accepts either key. JsonConvert.ToString quotes and escapes the
            // text.
            if (string.IsNullOrWhiteSpace(info?.Code))
            {
                return "{\"" + ls.Language.ToString() + "\":" + JsonConvert.ToString(ls.Value) + "}";
            }
            return "{\"" + info.Code + "\":" + JsonConvert.ToString(ls.Value) + "}";
        }
    }
}
