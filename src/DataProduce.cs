using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The local cache: objects saved as XML files in Application.persistentDataPath.
/// </summary>
public class DataProduce
{
	/// <summary>
	/// Web builds have no storage of their own, so nothing is cached there.
	/// </summary>
	public static bool IsCacheEnabled()
	{
		return !MainInterface.isWeb;
	}

	/// <summary>
	/// The object saved under fileName, or null when there is no such file or it cannot be read.
	/// </summary>
	public static T LoadDataFromXMLFile<T>(string fileName) where T : class
	{
		string path = GetPath(fileName);
		if (!File.Exists(path))
		{
			return null;
		}
		try
		{
			using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				return new XmlSerializer(typeof(T)).Deserialize(stream) as T;
			}
		}
		catch (Exception e)
		{
			Debug.Log("Cannot read " + fileName + ": " + e.Message);
			return null;
		}
	}

	public static void SaveDataToXMLFile<T>(T data, string fileName)
	{
		using (Stream stream = new FileStream(GetPath(fileName), FileMode.Create, FileAccess.Write))
		{
			new XmlSerializer(typeof(T)).Serialize(stream, data);
		}
	}

	private static string GetPath(string fileName)
	{
		return Path.Combine(Application.persistentDataPath, fileName);
	}
}
