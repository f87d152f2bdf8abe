/*
 * Loads XML documents either from Unity Resources or from files under the persistent data path,
 * optionally decrypted through DataEncryptor, and saves or deletes such files. Directory names are
 * passed through DataEncryptor.GetEncryptedString before they become folder names, so callers
 * supply the plain name for both reading and writing. Parsing returns null when a resource or
 * persistent file can't be found.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Linq;
using UnityEngine;

public class XMLParser
{
	public enum FileLocation
	{
		/// <summary>
		/// Values start at 1, so a default-valued FileLocation matches no case: ParseXML returns
		/// null and fileExists returns false.
		/// </summary>
		ApplicationResource = 1,
		PersistantResource
	}

	public enum PersistantDirectory
	{
		CommonLevels,
		SpecialLevels,
		Episodelevels,
		None
	}

	public static XDocument ParseXML(string path, FileLocation location = FileLocation.ApplicationResource, bool isEncrypted = true, string directoryName = "None")
	{
		XDocument result = null;
		switch (location)
		{
		case FileLocation.ApplicationResource:
			try
			{
				// A missing resource makes Resources.Load return null. The exception from ToString
				// or parsing is swallowed and the result stays null.
				result = XDocument.Parse(Resources.Load(path).ToString());
			}
			catch (Exception)
			{
			}
			break;
		case FileLocation.PersistantResource:
		{
			// The literal "None" reads from the persistent root; any other name reads from its
			// encrypted-name subfolder.
			bool fileFound = (directoryName == PersistantDirectory.None.ToString()) ? fileExists(path, FileLocation.PersistantResource) : FileExistsInDirectory(path, directoryName);
			if (fileFound)
			{
				byte[] bytes = (directoryName == PersistantDirectory.None.ToString()) ? File.ReadAllBytes(Application.persistentDataPath + "/" + path) : File.ReadAllBytes(Application.persistentDataPath + "/" + DataEncryptor.GetEncryptedString(directoryName) + "/" + path);
				string s = (!isEncrypted) ? Encoding.UTF8.GetString(bytes, 0, bytes.Length) : DataEncryptor.Decrypt(Encoding.UTF8.GetString(bytes, 0, bytes.Length));
				// Unlike the resource branch, parse or decrypt failures here are not caught and
				// reach the caller.
				result = XDocument.Parse(s);
			}
			break;
		}
		}
		return result;
	}

	public static bool fileExists(string path, FileLocation location)
	{
		switch (location)
		{
		case FileLocation.ApplicationResource:
			// Returns true without checking, so resource paths are only validated when they are
			// loaded.
			return true;
		case FileLocation.PersistantResource:
			return File.Exists(Application.persistentDataPath + "/" + path);
		default:
			return false;
		}
	}

	public static bool FileExistsInDirectory(string fileName, string directoryName, bool doEncrypt = true)
	{
		if (doEncrypt)
		{
			directoryName = DataEncryptor.GetEncryptedString(directoryName);
		}
		DirectoryInfo directoryInfo = new DirectoryInfo(Application.persistentDataPath + "/" + directoryName);
		if (!directoryInfo.Exists)
		{
			return false;
		}
		return File.Exists(Application.persistentDataPath + "/" + directoryName + "/" + fileName);
	}

	public static void SaveXMLToPath(XDocument xDoc, string fileName, string directoryName, bool doEncrypt = true)
	{
		// The folder name is always encrypted; doEncrypt affects only the file contents. If the
		// encrypted name is null or empty, nothing is written.
		directoryName = DataEncryptor.GetEncryptedString(directoryName);
		if (!string.IsNullOrEmpty(directoryName))
		{
			byte[] bytes = Encoding.UTF8.GetBytes((!doEncrypt) ? xDoc.ToString() : DataEncryptor.Encrypt(xDoc.ToString()));
			DirectoryInfo directoryInfo = new DirectoryInfo(Application.persistentDataPath + "/" + directoryName);
			if (!directoryInfo.Exists)
			{
				directoryInfo.Create();
			}
			// Overwrites any existing file of the same name.
			File.WriteAllBytes(Application.persistentDataPath + "/" + directoryName + "/" + fileName, bytes);
		}
	}

	public static void SaveXML(XDocument xDoc, string fileName, bool doEncrypt = true)
	{
		byte[] bytes = Encoding.UTF8.GetBytes((!doEncrypt) ? xDoc.ToString() : DataEncryptor.Encrypt(xDoc.ToString()));
		File.WriteAllBytes(Application.persistentDataPath + "/" + fileName, bytes);
	}

	public static void deleteFile(string path, FileLocation location)
	{
		switch (location)
		{
		// Resource paths are left untouched; only persistent files can be deleted.
		case FileLocation.ApplicationResource:
			break;
		case FileLocation.PersistantResource:
		{
			if (File.Exists(Application.persistentDataPath + "/" + path))
			{
				File.Delete(Application.persistentDataPath + "/" + path);
			}
			break;
		}
		}
	}
}
