/*
 * Holds the game's localized text in static tables and fills them from three sources: XML
 * TextAssets in Resources, XML files in a local cache read through DataProduce, and a catalog
 * dictionary passed in from the server. Keys that name a LocalizationEnum value go into an array
 * indexed by that value, and any other key goes into a dictionary of dynamic strings;
 * SetStringValue writes both. The static constructor picks the language and preloads the offline
 * files, then LoadDataFiles layers cache and server data over them and records each file's source.
 * When not playing, whole per-language XML files are parsed instead and lookups read those.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Globalization;
using System.Linq;

using UnityEngine;

public class Localizations
{
    /// <summary>
    /// The numeric order matters, because IsFileNeedUpdate compares states with "&lt;": None &lt;
    /// FromResources &lt; FromCache &lt; FromServer.
    /// </summary>
    public enum LocaleFileState
    {
        None,                   // файл локализаций не загружен ни откуда (берем из кода)
        FromResources,          // загружен из Resources
        FromCache,              // загружен из кэша
        FromServer              // загружен с сервера
    }

    /// <summary>
    /// Здесь хранятся исходники локализаций для клиента (вгружаются перед сборкой клиента).
    /// </summary>
    public static readonly string[] sourceFiles = new string[] { "locComix", "locAchievements", "locConditions", "locMapPoints", "locMenus", "locMessages", "locShopItems", "locPublish", "locGoS", "locServerOnly", "locUploaded" };

    /// <summary>
    /// Типы файлов, которые загружаются при старте клиента
    /// </summary>
    public static readonly string[] preloadFiles = new string[] { "locComix", "locMenus", "locMessages", "locShopItems" };

    /// <summary>
    /// Типы файлов, которые грузим из Resources (те, которые поставляем в клиенте)
    /// </summary>
    public static readonly string[] offlineFiles = new string[] { "locMenus", "locMessages" };

    public static readonly string[] available_languages = new string[] { "ru", "en" };
    /// <summary>
    /// Keyed by the file's base name without the language suffix (e.g. "locMenus"), and emptied
    /// whenever the language changes.
    /// </summary>
    private static Dictionary<string, LocaleFileState> filesLoadingState = new Dictionary<string, LocaleFileState>();  // состояние загрузки локализаций

    /// <summary>
    /// Sized to StringsCount slots, the same count EnumeratedStrings builds; every LocalizationEnum
    /// value plus any group_shift must stay below StringsCount or lookups throw.
    /// </summary>
    private static string[] enumerated_locale_strings = new string[(int)LocalizationEnum.StringsCount]; // enumerated strings  - LocalizationEnum
    private static Dictionary<string, string> dynamic_locale_strings = new Dictionary<string, string>();    // dynamic strings     - eg text keys for class attributes, buildings names, and so on
    /// <summary>
    /// Language code -&gt; (key -&gt; text), filled only by LoadMultilanguageStrings;
    /// GetStringForLang checks it first while playing.
    /// </summary>
    private static Dictionary<string, Dictionary<string, string>> multilanguage_locale_strings = new Dictionary<string, Dictionary<string, string>>();

    /// <summary>
    /// Set from Enum.GetNames in the static constructor; SetStringValue and GetString use it to
    /// decide whether a key belongs in the enumerated array or the dynamic table.
    /// </summary>
    private static string[] enumerated_locale_ids = new string[0];                                    // enumerated strings  - LocalizationEnum
    /// <summary>
    /// Mirrors the keys of dynamic_locale_strings and is kept in step with it by SetStringValue.
    /// </summary>
    private static List<string> dynamic_locale_ids = new List<string>();                                    // dynamic strings     - eg text keys for class attributes, buildings names, and so on

    /// <summary>
    /// Maps a key name to a scale factor; GetSizeOfString returns 1.0 for any key that is absent.
    /// </summary>
    private static Dictionary<string, float> meta_string_sizes = new Dictionary<string, float>();            //  sizes for specified localizations

    private static BaseFunctions.SystemLanguages _currentLanguage;
    public static BaseFunctions.SystemLanguages currentLanguage
    {
        get { return _currentLanguage; }
        // Clearing the file states only on a real change means the next LoadDataFiles treats every
        // file as unloaded and reads the cache again, while strings already stored stay until they
        // are overwritten.
        set
        {
            if (_currentLanguage != value)
            {
                Debug.Log("!!! Current Language changed from " + _currentLanguage + " to " + value);
                _currentLanguage = value;
                filesLoadingState.Clear();
            }
        }
    }

    /// <summary>
    /// The key of the text put where no other text applies (e.g. the message of a social request).
    /// </summary>
    public const string notApplicableTag = "NotApplicable";

    /// <summary>
    /// Russian maps to "ru" and every other language to "en", matching the two entries of
    /// available_languages.
    /// </summary>
    public static string currentLangCode
    {
        get
        {
            string lang_name = "en";
            switch (_currentLanguage)
            {
                case BaseFunctions.SystemLanguages.Russian:     // russian is DEFAULT language, if we run in EDITOR MODE
                    lang_name = "ru";
                    break;
            }
            return lang_name;
        }
    }

    private static List<LocalizationXMLStrings> offline_localizations = new List<LocalizationXMLStrings>();      // эти переменные испоьзуются только в случае нахождения клиента в ЭДДИТОРЕ !!!
    public static readonly string locale_offline_path = Application.dataPath + "/LocalizationSources/editor_mode/";       // эти переменные испоьзуются только в случае нахождения клиента в ЭДДИТОРЕ !!!


    static Localizations()
    {
        // In the editor the language is fixed by ParamsLocalizations, whatever the system language
        // is.
        _currentLanguage = (Application.isEditor) ? ParamsLocalizations._EDITOR_MODE_language : BaseFunctions.GetSystemLanguage();
        // This has to run before the SetStringValue calls below, since SetStringValue routes keys
        // by looking them up in this array.
        enumerated_locale_ids = Enum.GetNames(typeof(LocalizationEnum));

        if (Application.isPlaying)
        {
            Debug.Log("Localizations initialized, " + currentLanguage + ";  use server srings: " + ParamsLocalizations._USE_SERVER_STRINGS);

            // пробуем загрузить файлы с перечнем локализованных строк и настроек для сборки клиента
            for (int i = 0; i < offlineFiles.Length; i++)
            {
                // For Russian and "locMenus" this loads "Localizations/locMenus_ru"; a missing
                // asset logs an error and returns null, and the file's state stays None.
                FinalizedXMLStrings strings = LoadFromResources("Localizations/" + offlineFiles[i] + "_" + currentLangCode);
                if (strings != null)
                {
                    for (int j = 0; j < strings.values.Length; j++)
                    {
                        FinalizedXMLValue value = strings.values[j];
                        SetStringValue(value.name, value.value);
                    }
                    // Marked by base name, so cached data for the same file can still replace it
                    // later, because FromResources ranks below FromCache.
                    SetFileState(offlineFiles[i], LocaleFileState.FromResources);
                }
            }
        }
        else
        {
            // при работе в ЭДИТОРЕ грузим локализации из единственного источника
            LoadEditorOfflineLocalizations();
        }
    }



    /// <summary>
    /// Загружает оффлайн локализацию в случаеи работы с EDITOR MODE                <----
    /// </summary>
    public static void LoadEditorOfflineLocalizations()
    {
        // Rebuilt from disk on every call, and every available language is compiled, so both
        // languages' XML files have to exist.
        offline_localizations.Clear();
        foreach (string lang in available_languages)
        {
            offline_localizations.Add(CompileXMLLocalization(lang));
        }

        // If no compiled language matches currentLangCode, index 0 ("ru") is used.
        int langindex = 0;
        for (int i = 0; i < offline_localizations.Count; i++)
        {
            if (offline_localizations[i].language == currentLangCode)
            {
                langindex = i;
                break;
            }
        }

        // Replaces the whole array; keys missing from the file come out as empty strings rather
        // than null, so GetString logs no warning for them.
        enumerated_locale_strings = offline_localizations[langindex].EnumeratedStrings();
        meta_string_sizes = offline_localizations[langindex].meta_string_sizes;
    }


    /// <summary>
    /// While playing, lang_name only selects a multilanguage table; on a miss the text comes from
    /// the current language instead. When not playing, string_name must be a LocalizationEnum name,
    /// and an empty string comes back if no compiled file has lang_name.
    /// </summary>
    public static string GetStringForLang(string string_name, string lang_name, int group_shift = 0)
    {
        string localeStr = string.Empty;

        if (Application.isPlaying)
        {
            if (multilanguage_locale_strings.ContainsKey(lang_name) && multilanguage_locale_strings[lang_name].ContainsKey(string_name))
            {
                localeStr = multilanguage_locale_strings[lang_name][string_name];
            }
            else
            {
                localeStr = GetString(string_name, group_shift);
            }
        }
        else
        {
            for (int i = 0; i < offline_localizations.Count; i++)
            {
                if (offline_localizations[i].language == lang_name)
                {
                    // Enum.Parse throws ArgumentException for a name that is not a
                    // LocalizationEnum member.
                    LocalizationEnum locEnumValue = (LocalizationEnum)Enum.Parse(typeof(LocalizationEnum), string_name);
                    string[] enumerated_strings = offline_localizations[i].EnumeratedStrings();
                    localeStr = enumerated_strings[(int)locEnumValue + group_shift];
                    break;
                }
            }
        }
        return localeStr;
    }

    /// <summary>
    /// The slot is the enum value plus group_shift: a value of 10 with a shift of 2 reads slot 12,
    /// which lets consecutive enum members act as a group.
    /// </summary>
    public static string GetString(LocalizationEnum string_id, int group_shift = 0)
    {
        int enum_index = (int)string_id + group_shift;
        string localstr = string.Empty;

        // A slot is null only if nothing ever set it; an index at or past StringsCount throws
        // IndexOutOfRangeException.
        if (enumerated_locale_strings[enum_index] != null)
        {
            localstr = enumerated_locale_strings[enum_index];
        }
        else
            Debug.Log("WARNING: empty localization for key: " + string_id + (group_shift > 0 ? " +" + group_shift : string.Empty));

        return localstr;
    }

    /// <summary>
    /// Unknown keys log an error and return the key itself, or return an empty string when
    /// is_log_error is false.
    /// </summary>
    public static string GetString(string string_name, int group_shift = 0, bool is_log_error = true)
    {
        // Enum names are checked first; the dynamic table cannot hold them, because SetStringValue
        // sends those names to the array.
        if (enumerated_locale_ids.Contains(string_name))
        {
            return GetString((LocalizationEnum)Enum.Parse(typeof(LocalizationEnum), string_name), group_shift);
        }
        else
        {
            if (dynamic_locale_ids.Contains(string_name))
            {
                return dynamic_locale_strings[string_name];
            }
            else
            {
                if (is_log_error)
                {
                    Debug.LogError("Localization key does not exist: " + string_name);
                    return string_name;
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Depends on the empty result for a missing key, so a key that exists with empty text also
    /// falls through to the default.
    /// </summary>
    public static string GetStringOrDefault(string string_possible, string string_default)
    {
        string result = GetString(string_possible, 0, false);
        if (result == string.Empty)
        {
            result = GetString(string_default);
        }
        return result;
    }

    public static float GetSizeOfString(LocalizationEnum string_id, int group_shift = 0)
    {
        // The shifted number is turned back into a name; if no member has that value, ToString
        // yields digits, nothing matches, and 1.0 is returned.
        string meta_word = ((LocalizationEnum)((int)string_id + group_shift)).ToString();
        if (meta_string_sizes.ContainsKey(meta_word))
        {
            return meta_string_sizes[meta_word];
        }
        return 1.0f;
    }

    public static bool IsKeyExist(string string_key)
    {
        return enumerated_locale_ids.Contains(string_key) || dynamic_locale_ids.Contains(string_key);
    }



    /// <summary>
    /// Список из перечня файлов с локализованными строками
    /// Сначала загружаем их из Resources, потом проверяем кэш на предмет обновления,
    /// последнее, что загружаем - обновления с сервера.
    /// 
    /// Способ загрузки локализации см. SummonerStorage.js --> SummonerStorage.prototype.load_translations
    /// </summary>
    /// <param name="catalog_dict"></param>
    /// <param name="datafiles">Datafiles.</param>
    public static bool LoadDataFiles(IDictionary catalog_dict, string[] datafiles)        // string[] datafiles           - тут перечисляются файлы для загрузки Преформансе роадинг
    {
        // Editor working with local files only: the editor XML files are reloaded and the catalog
        // is ignored.
        if (!ParamsLocalizations._USE_SERVER_STRINGS && Application.isEditor)     // работа с оффлайн локализациейв  EDITOR MODE            <---
        {
            LoadEditorOfflineLocalizations();
            return true;
        }

        string currentLang = currentLangCode;
        // For English this is "metadata_en", which is kept apart from the string files below.
        string metadata_str = "metadata_" + currentLang;

        // пробуем загрузить файлы из кэша
        for (int i = 0; i < datafiles.Length; i++)
        {
            string filename = datafiles[i] + "_" + currentLang;
            // Files the server sent in this call are skipped here because the server pass loads
            // them; so are files already at FromCache or FromServer. A file at FromResources still
            // gets its cached copy.
            if (!catalog_dict.Contains(filename) && IsFileNeedUpdate(datafiles[i], LocaleFileState.FromCache))
            {
                // With the cache disabled nothing is read and the file keeps its current state.
                LocalizationXMLStrings strings = DataProduce.IsCacheEnabled() ? DataProduce.LoadDataFromXMLFile<LocalizationXMLStrings>(filename + ".xml") : null;
                if (strings != null && strings.localizedString != null)
                {
                    for (int j = 0; j < strings.localizedString.Length; j++)
                    {
                        string mkey = strings.localizedString[j].key;
                        string mvalue = strings.localizedString[j].value;
                        SetStringValue(mkey, mvalue);
                    }
                    SetFileState(datafiles[i], LocaleFileState.FromCache);
                }
            }
        }

        // работа непосредственно с сервером.		пробуем загрузить файлы с сервера
        foreach (string fkey in catalog_dict.Keys)
        {
            if (fkey != metadata_str)
            {
                LocalizationXMLStrings strings = new LocalizationXMLStrings();
                List<LocalizedXMLString> sArray = new List<LocalizedXMLString>();

                // The first two parts give the file tag and the language: "locMenus_en" yields
                // "locMenus" and "en", and a key with no '_' gets an empty language and is
                // skipped.
                string[] fkey_split = fkey.Split('_'); // проверка на язык
                string lang_tag = fkey_split[0];
                string lang_name = (fkey_split.Length > 1) ? fkey_split[1] : string.Empty;

                Debug.Log("Update server file " + fkey + ": " + (lang_name == currentLang));
                if (lang_name != currentLang)
                {
                    continue;
                }

                // Each entry is expected to be a dictionary with string "key" and "value" items.
                IList catalog = (IList)catalog_dict[fkey];

                for (int i = 0; i < catalog.Count; i++)
                {
                    IDictionary info = (IDictionary)catalog[i];
                    string mkey = (string)info["key"];
                    string mvalue = (string)info["value"];
                    SetStringValue(mkey, mvalue);
                    sArray.Add(new LocalizedXMLString() { key = mkey, value = mvalue });
                }

                strings.localizedString = sArray.ToArray();
                if (DataProduce.IsCacheEnabled())
                {
                    DataProduce.SaveDataToXMLFile<LocalizationXMLStrings>(strings, fkey + ".xml");
                }
                // FromServer is the top state, so a cache pass later in the session skips this
                // file until the language changes.
                SetFileState(lang_tag, LocaleFileState.FromServer);
            }
        }

        // parse metadata
        if (catalog_dict.Contains(metadata_str))
        {
            // Server metadata replaces every size loaded before.
            meta_string_sizes.Clear();
            LocalizationXMLMeta metadata = new LocalizationXMLMeta();
            List<LocalizedXMLMeta> mArray = new List<LocalizedXMLMeta>();

            IList lroot = (IList)catalog_dict[metadata_str];
            for (int i = 0; i < lroot.Count; i++)
            {
                IDictionary lInfo = (IDictionary)lroot[i];
                LocalizedXMLMeta lmeta = new LocalizedXMLMeta();

                var target_k = (string)lInfo["key"];
                lmeta.key = target_k;

                if (lInfo.Contains("size"))
                {
                    // The invariant culture makes "0.8" parse the same on devices whose locale
                    // uses a comma separator.
                    float size = float.Parse(lInfo["size"].ToString(), CultureInfo.InvariantCulture.NumberFormat);
                    // A size of 1.0 is left out of the dictionary, since the lookup defaults to
                    // 1.0; the entry is still cached with its default size.
                    if (size != 1.0f)
                    {
                        // Dictionary.Add throws if the same key comes twice.
                        meta_string_sizes.Add(target_k, size);
                        lmeta.size = size;
                    }
                }
                mArray.Add(lmeta);
            }

            metadata.metas = mArray.ToArray();
            if (DataProduce.IsCacheEnabled())
            {
                DataProduce.SaveDataToXMLFile<LocalizationXMLMeta>(metadata, metadata_str + ".xml");
            }
        }
        else
        {
            meta_string_sizes.Clear();
            // Without server metadata the sizes come from the cached file; because of the Clear,
            // no cache leaves every size at 1.0.
            LocalizationXMLMeta metadata = DataProduce.IsCacheEnabled() ? DataProduce.LoadDataFromXMLFile<LocalizationXMLMeta>(metadata_str + ".xml") : null;
            if (metadata != null)
            {
                for (int i = 0; i < metadata.metas.Length; i++)
                {
                    if (metadata.metas[i].size != 1.0f)
                        meta_string_sizes.Add(metadata.metas[i].key, metadata.metas[i].size);
                }
            }
        }

        // Always true; a failure shows up as an exception, not as the return value.
        return true;
    }



    /// <summary>
    /// Грузит локализации с сервера
    /// </summary>
    /// <param name="catalog_dict"></param>
    /// <returns></returns>
    public static bool LoadMultilanguageStrings(IDictionary catalog_dict)
    {
        // The catalog maps a language code to a dictionary of key -> text. Entries are added or
        // overwritten but never removed, and the text is stored without the unescaping that
        // SetStringValue does.
        foreach (string lang in catalog_dict.Keys)
        {
            if (!multilanguage_locale_strings.ContainsKey(lang))
            {
                multilanguage_locale_strings.Add(lang, new Dictionary<string, string>());
            }

            IDictionary kvp_catalog = (IDictionary)catalog_dict[lang];

            foreach (string kvp_key in kvp_catalog.Keys)
            {
                string strvalue = (string)kvp_catalog[kvp_key];
                if (!multilanguage_locale_strings[lang].ContainsKey(kvp_key))
                    multilanguage_locale_strings[lang].Add(kvp_key, strvalue);
                else
                    multilanguage_locale_strings[lang][kvp_key] = strvalue;

            }
        }
        return true;
    }


    /// <summary>
    /// Задает локализованную строку (одна из ТРЁХ ВОЗМОЖНЫХ ВАРИАНТОВ ИСХОДНИКОВ)
    /// </summary>
    /// <param name="cat_key"></param>
    /// <param name="cat_text"></param>
    public static void SetStringValue(string cat_key, string cat_text)
    {
        // Turns the two-character sequences backslash-quote and backslash-n into a plain quote and
        // a real newline, so "A\nB" becomes two lines; a null cat_text throws here.
        cat_text = cat_text.Replace("\\'", "'");
        cat_text = cat_text.Replace("\\n", "\n");
        // An enum name is written into the array at that member's value; any other key is added
        // to, or overwritten in, the dynamic table and its key list.
        if (enumerated_locale_ids.Contains(cat_key))
        {
            enumerated_locale_strings[(int)Enum.Parse(typeof(LocalizationEnum), cat_key)] = cat_text;
        }
        else if (!dynamic_locale_ids.Contains(cat_key))
        {
            dynamic_locale_ids.Add(cat_key);
            dynamic_locale_strings.Add(cat_key, cat_text);
        }
        else
        {
            dynamic_locale_strings[cat_key] = cat_text;
        }
    }

    /// <summary>
    /// управление состоянием загрузки локализаций
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static LocaleFileState GetFileState(string fileName)
    {
        if (filesLoadingState.ContainsKey(fileName))
            return filesLoadingState[fileName];
        return LocaleFileState.None;
    }

    public static void SetFileState(string fileName, LocaleFileState state)
    {
        filesLoadingState[fileName] = state;
    }

    /// <summary>
    /// True when the recorded state ranks below the given one: a file at None or FromResources
    /// needs FromCache data, and one at FromCache or FromServer does not.
    /// </summary>
    public static bool IsFileNeedUpdate(string fileName, LocaleFileState state)
    {
        return GetFileState(fileName) < state;
    }

    public static LocalizationXMLStrings LoadFromFile(string fileName)
    {
        return LoadFromFile<LocalizationXMLStrings>(fileName);
    }
    /// <summary>
    /// Opens the file for reading and deserializes all of it as T; a missing file makes the
    /// FileStream constructor throw.
    /// </summary>
    public static T LoadFromFile<T>(string fileName)
    {
        Stream FileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        XmlSerializer Serializer = new XmlSerializer(typeof(T));
        T result = (T)Serializer.Deserialize(FileStream);
        FileStream.Dispose();
        return result;
    }

    /// <summary>
    /// Returns null, after logging an error, when no TextAsset exists under that name.
    /// </summary>
    public static FinalizedXMLStrings LoadFromResources(string resourceName)
    {
        FinalizedXMLStrings result = null;
        TextAsset text = Resources.Load(resourceName) as TextAsset;
        if (text != null)
        {
            Stream FileStream = new MemoryStream(text.bytes);
            XmlSerializer Serializer = new XmlSerializer(typeof(FinalizedXMLStrings));
            result = Serializer.Deserialize(FileStream) as FinalizedXMLStrings;
            FileStream.Dispose();
        }
        else
        {
            Debug.LogError("Missing offline localization: " + resourceName + " !!!");
        }
        return result;
    }


    /// <summary>
    /// Needs both "localization_&lt;lang&gt;.xml" and "metadata_&lt;lang&gt;.xml" in
    /// locale_offline_path, e.g. localization_en.xml and metadata_en.xml for "en".
    /// </summary>
    public static LocalizationXMLStrings CompileXMLLocalization(string lang_name)
    {
        LocalizationXMLStrings result = LoadFromFile(locale_offline_path + "localization_" + lang_name + ".xml");
        LocalizationXMLMeta result_meta = LoadFromFile<LocalizationXMLMeta>(locale_offline_path + "metadata_" + lang_name + ".xml");

        result.meta_string_sizes = result_meta.MetasDictionary();
        return result;
    }

    [Serializable]
    public class LocalizationXMLStrings
    {

        [XmlAttribute("lang")]
        public string language;

        [XmlElement("string")]
        public LocalizedXMLString[] localizedString;

        [XmlIgnore]
        public Dictionary<string, float> meta_string_sizes;

        public LocalizationXMLStrings()
        {
            language = "auto";
            localizedString = new LocalizedXMLString[0];
        }


        /// <summary>
        /// Cache for EnumeratedStrings; once it is filled the raw entries are dropped.
        /// </summary>
        private string[] enumerated_strings = null;
        /// <summary>
        /// Builds the array once: for each enum value it scans every entry and keeps the last one
        /// whose key matches, or an empty string if none does. The work is StringsCount times the
        /// number of entries.
        /// </summary>
        public string[] EnumeratedStrings()
        {
            if (enumerated_strings == null && localizedString != null)
            {
                enumerated_strings = new string[(int)LocalizationEnum.StringsCount];
                for (int i = 0; i < (int)LocalizationEnum.StringsCount; i++)
                {
                    string e_value = ((LocalizationEnum)i).ToString();

                    string filtered_value = string.Empty;
                    for (int key_index = 0; key_index < localizedString.Length; key_index++)
                    {
                        if (localizedString[key_index].key == e_value)
                        {
                            filtered_value = localizedString[key_index].value;
                        }
                    }
                    // Unescapes the same two sequences as SetStringValue, so editor text and
                    // runtime text look the same.
                    enumerated_strings[i] = filtered_value.Replace("\\n", "\n").Replace("\\'", "'");
                }
                // Drops the raw entries; later calls return the cached array, and localizedString
                // is null from here on.
                localizedString = null;
            }
            return enumerated_strings;
        }
    }

    [Serializable]
    public class LocalizedXMLString
    {
        [XmlAttribute("key")]
        public string key;
        [XmlAttribute("value")]
        public string value;

        public LocalizedXMLString()
        {
            key = string.Empty;
            value = string.Empty;
        }
    }

    /// <summary>
    /// Reads a "resources" root whose "string" elements carry the key in a "name" attribute and the
    /// text as element content.
    /// </summary>
    [XmlRoot("resources"), Serializable]
    public class FinalizedXMLStrings
    {
        [XmlElement("string")]
        public FinalizedXMLValue[] values;

        public FinalizedXMLStrings()
        {
            values = new FinalizedXMLValue[0];
        }
    }

    [Serializable]
    public class FinalizedXMLValue
    {
        [XmlAttribute("name")]
        public string name;

        [XmlText]
        public string value;

        public FinalizedXMLValue()
        {
            name = string.Empty;
            value = string.Empty;
        }
    }

    ///===============================================================================================
    ///                Localization Metadata Classes
    ///===============================================================================================
    [Serializable]
    public class LocalizationXMLMeta
    {
        [XmlElement("string")]
        public LocalizedXMLMeta[] metas;

        private Dictionary<string, float> string_sizes = null;
        /// <summary>
        /// Built on first call and cached; it keeps every size, 1.0 included, and a key that occurs
        /// twice makes Add throw.
        /// </summary>
        public Dictionary<string, float> MetasDictionary()
        {
            if (string_sizes == null)
            {
                string_sizes = new Dictionary<string, float>();

                for (int i = 0; i < metas.Length; i++)
                {
                    string_sizes.Add(metas[i].key, metas[i].size);
                }
            }
            return string_sizes;
        }
    }

    [Serializable]
    public class LocalizedXMLMeta
    {
        [XmlAttribute("key")]
        public string key;
        /// <summary>
        /// Stays 1.0 when the attribute is missing, because the constructor sets it before
        /// deserialization.
        /// </summary>
        [XmlAttribute("size")]
        public float size;
        [XmlAttribute("pos_x")]
        public float pos_x;
        [XmlAttribute("pos_y")]
        public float pos_y;

        public LocalizedXMLMeta()
        {
            key = string.Empty;
            size = 1.0f;
            pos_x = 0;
            pos_x = 0;
        }
    }
}
