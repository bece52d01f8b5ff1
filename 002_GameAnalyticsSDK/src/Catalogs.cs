using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Entry point for loading every catalog from the server and for the local file-hash cache that
/// lets the server skip files the client already has.
/// </summary>
public class Catalogs
{
	/// <summary>
	/// XmlSerializer cannot write a Dictionary, so the map is stored as two parallel arrays:
	/// hash_names[i] pairs with hash_values[i].
	/// </summary>
	[Serializable]
	public class SerializedHashcodes
	{
		[XmlElement("hn")]
		public string[]	hash_names;
		
		[XmlElement("hv")]
		public string[]	hash_values;
		
		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to rebuild this class from the
		/// file.
		/// </summary>
		public SerializedHashcodes()
		{
		}
		
		/// <summary>
		/// Both arrays get the dictionary's count and are filled in one pass, so each name and its
		/// value share an index.
		/// </summary>
		public void SetValues(Dictionary<string, string> hashcodes)
		{
			hash_names = new string[hashcodes.Count];
			hash_values = new string[hashcodes.Count];
			
			int i = 0;
			foreach (string hashName in hashcodes.Keys)
			{
				hash_names[i] = hashName;
				hash_values[i] = hashcodes[hashName];
				++i;
			}
		}
		
		/// <summary>
		/// If either array is missing, the result is an empty dictionary, so the server treats
		/// every file as unknown. A name repeated in the file keeps its last value.
		/// </summary>
		public Dictionary<string, string> GetValues()
		{
			Dictionary<string, string> hashcodes = new Dictionary<string, string>();
			if ((hash_names != null) && (hash_values != null))
			{
				for (int i = 0; i < hash_names.Length; ++i)
				{
					hashcodes[hash_names[i]] = hash_values[i];
				}
			}
			return hashcodes;
		}
	}
	
	/// <summary>
	/// The callback in LoadFromServer calls this once per server reply, passing false on the first
	/// failure and true only when every section present in the reply has loaded.
	/// </summary>
	public delegate void CatalogLoadDelegate(bool isLoadingSuccessful);
	
	private const string HASHCODE_FILE = "hashcodes.xml";
	
	/// <summary>
	/// Set only after a full successful load. Nothing here resets it to false.
	/// </summary>
	public static bool is_loaded = false;
	
	/// <summary>
	/// Список md5-хешей файлов каталогов.
	/// Сюда записываются хеши всех файлов каталогов, полученных с сервера,
	/// сохраняются в HASHCODE_FILE и отправляются на сервер при каждом запросе
	/// каталога, чтобы сервер понимал, нужно ли вернуть обновлённый файл или клиент
	/// уже имеет последнюю его версию.
	/// </summary>
	public static Dictionary<string, string> hashcodes = null;
	
	public static void LoadFromServer(CatalogLoadDelegate loadDelegate)
	{
		// GetHashcodes returns the static dictionary itself, not a copy.
		Dictionary<string, string> hashcodes = GetHashcodes();
		/* Очень хитро: при загрузке каталога достижений со всеми его картинками
		 * может получиться ровно 1Мб передаваемых данных. Тогда ZIP (!) архив каталогов
		 * получается больше мегабайта, и загрузка крашится. Чтобы это предотвратить,
		 * читаем сначала сам каталог, делаем таблицу с изображениями достижений,
		 * а потом только отправляем запрос на сервер, с указанием хешей картинок.
		 * В таком случае, если картинки на устройстве актуальны, размер архива каталогов
		 * уменьшается до 3-5Кб и 1Мб никогда не превысит. */
		AchievementsCatalog.LoadCachedCatalog(ref hashcodes);
		
		// The keys and values arrays are parallel. Example: sourceFiles {"a","b"} sends
		// locale_files "a,b,metadata".
		string[] keys = new string[] { "hashcodes", "locale_files" };
		string[] values	= new string[] { MiniJSON_dortador.jsonEncode(hashcodes), string.Join(",", Localizations.sourceFiles) + ",metadata" };
		ConnectionManager.CallServerApi("get_catalogs", keys, values, delegate(string result, bool success) {
			// A section missing from the reply is skipped, and that catalog keeps its current
			// values. The first section that fails stops the load, so the sections after it are
			// left unloaded.
			if (success && !string.IsNullOrEmpty(result))
			{
				IDictionary data = (IDictionary)MiniJSON_dortador.jsonDecode(result);
				if (data.Contains("levels"))
				{
					if (!LevelExpirience.LoadCatalog(data["levels"]))
					{
						loadDelegate(false);
						return;
					}
				}
				if (data.Contains("weapons"))
				{
					if (!WeaponCatalog.LoadAllCatalog(data["weapons"]))
					{
						loadDelegate(false);
						return;
					}
				}
				if (data.Contains("shields"))
				{
					if (!ShieldCatalog.LoadAllCatalog(data["shields"]))
					{
						loadDelegate(false);
						return;
					}
				}
				if (data.Contains("armors"))
				{
					if (!ArmorCatalog.LoadAllCatalog(data["armors"]))
					{
						loadDelegate(false);
						return;
					}
				}
				if (data.Contains("battle_parameters"))
				{
					if (!BattleCatalog.LoadAllCatalog(data["battle_parameters"]))
					{
						loadDelegate(false);
						return;
					}
				}
				if (data.Contains("cards"))
				{
					if (!CardsCatalog.LoadCatalog(data["cards"]))
					{
						loadDelegate(false);
						return;
					}
				}
				if (data.Contains("currency"))
				{
					if (!CurrencyCatalog.LoadAllCatalog(data["currency"]))
					{
						loadDelegate(false);
						return;
					}
				}
				if (data.Contains("main"))
				{
					if (!MainCatalog.LoadAllCatalog(data["main"]))
					{
						loadDelegate(false);
						return;
					}
				}
				if (data.Contains("skins"))
				{
					if (!SkinCatalog.LoadAllCatalog(data["skins"]))
					{
						loadDelegate(false);
						return;
					}
				}
				if (data.Contains("map"))
				{
					if (!MapCatalog.LoadAllCatalog(data["map"]))
					{
						loadDelegate(false);
						return;
					}
				}
				if (data.Contains("daily_rewards"))
				{
					if (!DailyRewardControl.LoadAllCatalog(data["daily_rewards"]))
					{
						loadDelegate(false);
						return;
					}
				}
				if (data.Contains("clans"))
				{
					if (!ClanCatalog.LoadAllCatalog(data["clans"]))
					{
						loadDelegate(false);
						return;
					}
				}
				if (data.Contains("achievements"))
				{
					if (!AchievementsCatalog.LoadAllCatalog((IList)data["achievements"]))
					{
						loadDelegate(false);
						return;
					}
				}
				if (data.Contains("localization_strings"))
				{
					if (!Localizations.LoadDataFiles((IDictionary)data["localization_strings"], Localizations.sourceFiles))
					{
						loadDelegate(false);
						return;
					}
				}
				if (data.Contains("multilanguage_localizations"))
				{
					if (!Localizations.LoadMultilanguageStrings((IDictionary)data["multilanguage_localizations"]))
					{
						loadDelegate(false);
						return;
					}
				}
				if (data.Contains("boosters"))
				{
					Debug.Log("try load boosters catalog");
					
					if (!BoostersCatalog.LoadAllCatalog(data["boosters"]))
					{
						loadDelegate(false);
						return;
					}
				}
				// Hashes are saved only after every section has loaded. If a load fails, the old
				// hashes stay, and the server resends the data on the next request.
				if (data.Contains("hashcodes"))
				{
					ParseAndSaveHashcodes(data["hashcodes"]);
				}
				is_loaded = true;
				loadDelegate(true);
			}
			else
			{
				loadDelegate(false);
			}
		});
	}
	
	/// <summary>
	/// MiniJSON gives numbers as boxed doubles, which must be unboxed as double before converting.
	/// Casting straight to int would throw. The fraction is truncated: 2.9 gives 2.
	/// </summary>
	public static int GetIntField(IDictionary data, string key, int defaultValue = 0)
	{
		if	(data != null && data.Contains(key))
		{
			return (int)((double)data[key]);
		}
		return defaultValue;
	}
	
	public static string GetStringField(IDictionary data, string key, string defaultValue = "")
	{
		if	(data != null && data.Contains(key))
		{
			return (string)data[key];
		}
		return defaultValue;
	}
	
	/// <summary>
	/// Unboxed as double first, for the same reason as GetIntField.
	/// </summary>
	public static float GetFloatField(IDictionary data, string key, float defaultValue = 0)
	{
		if	(data != null && data.Contains(key))
		{
			return (float)((double)data[key]);
		}
		return defaultValue;
	}
	
	/// <summary>
	/// A key holding a non-bool value throws InvalidCastException instead of falling back to the
	/// default.
	/// </summary>
	public static bool GetBoolField(IDictionary data, string key, bool defaultValue = false)
	{
		if (data != null && data.Contains(key))
		{
			return (bool)data[key];
		}
		return defaultValue;
	}
	
	/// <summary>
	/// Read from disk only on the first call. With the cache disabled or no file, the result is an
	/// empty dictionary, so the server sends every file.
	/// </summary>
	public static Dictionary<string, string> GetHashcodes()
	{
		if (hashcodes == null)
		{
			/* Данные берутся из XML файла - сериализация списка возвращает null, но
			 * при этом записывает в файл что-то типа "System.Collections.Generic.List`1[System.String]",
			 * поэтому для сериализации списка применяется специальный класс
			 * SerializedHashcodes, который для файла превращается в:
			 * <SerializedHashcodes>
			 *     <hn>admobilebanner.plist</hn>
			 *     <hn>AppIcon.png</hn>
			 *     <hv>7fa8431c831e3067f7bec22bde6510ad</hv>
			 *     <hv>fe7d4d777e7a0343d7bf8a365296d34b</hv>
			 * </SerializedHashcodes> */
			SerializedHashcodes shashcodes = DataProduce.IsCacheEnabled() ? DataProduce.LoadDataFromXMLFile<SerializedHashcodes>(HASHCODE_FILE) : null;
			if (shashcodes != null)
			{
				hashcodes = shashcodes.GetValues();
			}
			else
			{
				hashcodes = new Dictionary<string, string>();
			}
		}
		return hashcodes;
	}
	
	/// <summary>
	/// Парсит список хешей из объекта, полученного из JSON, сохраняет в hashcodes.
	/// </summary>
	/// <param name="catalogData">Объект, содержащий хеши, полученный из JSON.</param>
	public static void ParseAndSaveHashcodes(object catalogData)
	{
		// Replaces the whole dictionary instead of merging it, so a file missing from this reply
		// is dropped from the cache. Callers still holding the old instance from GetHashcodes will
		// not see the new values.
		hashcodes = new Dictionary<string, string>();
		IDictionary hashes = (IDictionary)catalogData;
		foreach (string key in hashes.Keys)
		{
			hashcodes[key] = (string)hashes[key];
		}
		SerializedHashcodes shashcodes = new SerializedHashcodes();
		shashcodes.SetValues(hashcodes);
		/* Данные сохраняются в XML файл - сериализация списка возвращает null,
		 * поэтому применяется специальный класс для сериализации.
		 * В итоге получается файл типа:
		 * <SerializedHashcodes>
		 *     <hn>admobilebanner.plist</hn>
		 *     <hn>AppIcon.png</hn>
		 *     <hv>7fa8431c831e3067f7bec22bde6510ad</hv>
		 *     <hv>fe7d4d777e7a0343d7bf8a365296d34b</hv>
		 * </SerializedHashcodes> */
		if (DataProduce.IsCacheEnabled())
		{
			// With the cache disabled, the hashes live only in memory for this session.
			DataProduce.SaveDataToXMLFile<SerializedHashcodes>(shashcodes, HASHCODE_FILE);
		}
	}
}
