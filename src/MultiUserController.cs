/*
 * Keeps each child profile's settings in XML files in persistent storage. UserData.xml lists every
 * child as a StudentName element with Name and IsActive attributes, and each child has its own
 * <name>.xml with a Prefference section of Value attributes, plus a <name>_Categaries.xml. Awake
 * reads the active name from PlayerPrefs, copies default files from application resources when
 * persistent ones are missing, and applies version-gated migrations. Adding, renaming, deleting or
 * switching children edits the cached XDocuments, saves them and raises static events so the UI
 * can refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public class MultiUserController : Singleton<MultiUserController>
{
	private string DefaultChildName = "Child 1";

	[HideInInspector]
	public string CurrentActiveChildName = "Child 1";

	/// <summary>
	/// True only while Awake runs; it suppresses onLoadChildData for the initial profile load.
	/// </summary>
	private bool isLoadFirstTime;

	private XDocument xdoc_allUserData;

	private XDocument xdoc_currentUser;

	private string allUserData_XML_Name = "UserData.xml";

	/// <summary>
	/// Holds the active child's name plus ".xml"; it is reassigned together with
	/// CurrentActiveChildName.
	/// </summary>
	private string currentUser_XML_Name = ".xml";

	/// <summary>
	/// Migration level compared with the LastVersionForUpdateXML pref; migration steps run when the
	/// stored value is lower.
	/// </summary>
	private int CurrentVersionForUpdateXML = 2;

	public static event Action onCurrentChildChange;

	public static event Action onVisibleModeChange;

	public static event Action<string> onRemoveCurrentChildData;

	public static event Action onLoadChildData;

	public static event Action onMoreAppData;

	private void Awake()
	{
		isLoadFirstTime = true;
		// No stored active child means a fresh install: recording the current version here makes
		// CheckForUpdateXMLFileOrNot and VersionViseDeleteSomeFiles read 2 and skip their
		// migrations.
		if (PlayerPrefs.GetString("CurrentActiveChild", string.Empty) == string.Empty)
		{
			PlayerPrefs.SetInt("LastVersionForUpdateXML", CurrentVersionForUpdateXML);
			PlayerPrefs.SetString("CurrentActiveChild", DefaultChildName);
		}
		CurrentActiveChildName = PlayerPrefs.GetString("CurrentActiveChild", DefaultChildName);
		currentUser_XML_Name = CurrentActiveChildName + ".xml";
		// Clears any pending selection that MainScreenUserPopup writes to this pref.
		PlayerPrefs.SetString("SelectChildName", string.Empty);
		// Must run before the version check, which edits the current child's document loaded here.
		ParseDataFiles();
		CheckForUpdateXMLFileOrNot();
		Singleton<AudioManager>.Instance.initAudioStatus();
		isLoadFirstTime = false;
	}

	private void CheckForUpdateXMLFileOrNot()
	{
		// A stored 0 with a profile present (Awake writes the key on fresh installs) gets
		// isPhoneMode = "0" added to every child's file.
		int lastVersion = PlayerPrefs.GetInt("LastVersionForUpdateXML", 0);
		if (lastVersion == 0)
		{
			onCurrentChildUpdateData("isPhoneMode", "0");
			onOtherChildUpdateData("isPhoneMode", "0");
		}
		if (CurrentVersionForUpdateXML > lastVersion)
		{
			// Any upgrade, e.g. stored 1 with current 2, resets IsRateUsHandShow to 0.
			PlayerPrefs.SetInt("IsRateUsHandShow", 0);
		}
		PlayerPrefs.SetInt("LastVersionForUpdateXML", CurrentVersionForUpdateXML);
	}

	private void VersionViseDeleteSomeFiles()
	{
		int lastVersion = PlayerPrefs.GetInt("LastVersionForUpdateXML", 0);
		// Runs for stored versions 0 and 1, inside ParseDataFiles, before
		// CheckForUpdateXMLFileOrNot overwrites the stored version.
		if (lastVersion <= 1)
		{
			Debug.Log("Current Version :: 1");
			string downloadDetails = PlayerPrefs.GetString("PhotoBundleDownloadDataDetails", "1,2,3");
			if (downloadDetails.Trim().Length > 0)
			{
				string[] source = downloadDetails.Split(',');
				// More than three ids, e.g. "1,2,3,5", sets the flag to 1; three or fewer sets it
				// to 2. Either way, the list then becomes "1,2,3,4".
				if (source.Count() > 3)
				{
					PlayerPrefs.SetInt("isNotesForRecetDownload", 1);
				}
				else
				{
					PlayerPrefs.SetInt("isNotesForRecetDownload", 2);
				}
				PlayerPrefs.SetString("PhotoBundleDownloadDataDetails", "1,2,3,4");
			}
			List<string> list = new List<string>();
			list = LoadCreatedUserDataFromAddUser();
			string filePath = string.Empty;
			// Every child's categories file is replaced by a fresh copy of DataFiles/Categaries
			// from application resources.
			for (int i = 0; i < list.Count; i++)
			{
				filePath = list[i] + "_Categaries.xml";
				if (XMLParser.fileExists(filePath, XMLParser.FileLocation.PersistantResource))
				{
					XMLParser.deleteFile(filePath, XMLParser.FileLocation.PersistantResource);
				}
				XDocument xdocument = XMLParser.ParseXML("DataFiles/Categaries", XMLParser.FileLocation.ApplicationResource);
				XMLParser.SaveXML(xdocument, filePath);
				xdocument = null;
			}
			list.Clear();
			PlayerPrefs.SetString("PhotoBundleDownloadDataDetails", "1,2,3,4");
		}
	}

	private void ParseDataFiles()
	{
		// A file counts as missing when it is absent or when parsing returns null.
		bool isFileMissing = true;
		if (XMLParser.fileExists(allUserData_XML_Name, XMLParser.FileLocation.PersistantResource))
		{
			xdoc_allUserData = XMLParser.ParseXML(allUserData_XML_Name, XMLParser.FileLocation.PersistantResource);
			if (xdoc_allUserData != null)
			{
				isFileMissing = false;
			}
		}
		if (isFileMissing)
		{
			// The default is saved to persistent storage and re-read from there, so the cached
			// document matches the saved file. The default child is then added and made active.
			xdoc_allUserData = XMLParser.ParseXML("DataFiles/UserData", XMLParser.FileLocation.ApplicationResource);
			XMLParser.SaveXML(xdoc_allUserData, allUserData_XML_Name);
			xdoc_allUserData = null;
			xdoc_allUserData = XMLParser.ParseXML(allUserData_XML_Name, XMLParser.FileLocation.PersistantResource);
			OnAddNewUser(DefaultChildName, true);
		}
		isFileMissing = true;
		if (XMLParser.fileExists(currentUser_XML_Name, XMLParser.FileLocation.PersistantResource))
		{
			xdoc_currentUser = XMLParser.ParseXML(currentUser_XML_Name, XMLParser.FileLocation.PersistantResource);
			if (xdoc_currentUser != null)
			{
				isFileMissing = false;
			}
		}
		// Runs before the categories load below, so a regenerated categories file is the one that
		// gets loaded.
		VersionViseDeleteSomeFiles();
		if (isFileMissing)
		{
			// Falls back to DefaultChildName; SetCurrentActiveChild then creates that child's file
			// from DataFiles/DefaultChildUser if it is absent.
			SetCurrentActiveChild(DefaultChildName);
		}
		else
		{
			Singleton<ObjectsCategoriesManager>.Instance.LoadXdocCategories(CurrentActiveChildName);
		}
	}

	private DateTime GetCurrentDateTime()
	{
		return DateTime.Now;
	}

	private XDocument createIfChildFileNotAvaiable()
	{
		XDocument xDocument = null;
		bool isFileMissing = true;
		if (XMLParser.fileExists(CurrentActiveChildName + ".xml", XMLParser.FileLocation.PersistantResource))
		{
			// Reads currentUser_XML_Name, which equals the checked name because callers set both
			// first.
			xDocument = XMLParser.ParseXML(currentUser_XML_Name, XMLParser.FileLocation.PersistantResource);
			if (xDocument != null)
			{
				isFileMissing = false;
			}
		}
		if (isFileMissing)
		{
			xDocument = XMLParser.ParseXML("DataFiles/DefaultChildUser", XMLParser.FileLocation.ApplicationResource);
			XMLParser.SaveXML(xDocument, currentUser_XML_Name);
			xDocument = null;
			xDocument = XMLParser.ParseXML(currentUser_XML_Name, XMLParser.FileLocation.PersistantResource);
		}
		return xDocument;
	}

	public List<string> LoadCreatedUserDataFromAddUser()
	{
		// Names come back in document order; a UserData file with no entries gives an empty list.
		IEnumerable<XElement> source = from d in xdoc_allUserData.Descendants("StudentName")
			select d;
		XElement[] students = source.ToArray();
		List<string> list = new List<string>();
		foreach (XElement xElement in students)
		{
			list.Add(xElement.Attribute("Name").Value);
		}
		return list;
	}

	public void SetCurrentActiveChild(string childName, bool isChildChange = false, bool isChildChangeFail = false)
	{
		// Raised before any state changes, so subscribers still see the previous child; it is
		// skipped during Awake and when isChildChangeFail is set.
		if (!isLoadFirstTime && !isChildChangeFail && MultiUserController.onLoadChildData != null)
		{
			MultiUserController.onLoadChildData();
		}
		CurrentActiveChildName = childName;
		PlayerPrefs.SetString("CurrentActiveChild", childName);
		// Both names must be updated before createIfChildFileNotAvaiable, which reads them.
		currentUser_XML_Name = CurrentActiveChildName + ".xml";
		Singleton<ObjectsCategoriesManager>.Instance.LoadXdocCategories(childName);
		xdoc_currentUser = createIfChildFileNotAvaiable();
		// Without isChildChange, only the cached documents switch; IsActive flags, events and
		// audio state stay as they were.
		if (isChildChange)
		{
			ToSetBoolValuesOfUsers(childName);
			if (MultiUserController.onCurrentChildChange != null)
			{
				MultiUserController.onCurrentChildChange();
			}
			Singleton<AudioManager>.Instance.initAudioStatus();
			Singleton<AudioManager>.Instance.initPlayAudioFirstTime();
			if (MultiUserController.onVisibleModeChange != null)
			{
				MultiUserController.onVisibleModeChange();
			}
		}
	}

	public void SaveAllChildDataXML()
	{
		XMLParser.SaveXML(xdoc_allUserData, allUserData_XML_Name);
	}

	public void SaveCurrentActiveChildDataXML()
	{
		XMLParser.SaveXML(xdoc_currentUser, currentUser_XML_Name);
	}

	public void RemoveChildFromAllUserData(string childName)
	{
		SaveAllChildDataXML();
	}

	public void SetCurrentChildModeValue(string PrefsName, string Value, bool isSaveFile = true)
	{
		SetCurrentChildValue(PrefsName, Value, isSaveFile);
		if (MultiUserController.onVisibleModeChange != null)
		{
			MultiUserController.onVisibleModeChange();
		}
	}

	public void SetCurrentChildValue(string PrefsName, string Value, bool isSaveFile = true)
	{
		// Unknown keys are ignored, yet the file is still saved when isSaveFile is true.
		if (xdoc_currentUser.Root.Element("Prefference").Element(PrefsName) != null)
		{
			xdoc_currentUser.Root.Element("Prefference").Element(PrefsName).Attribute("Value")
				.SetValue(Value);
		}
		if (isSaveFile)
		{
			SaveCurrentActiveChildDataXML();
		}
	}

	public int GetCurrentChildValueInt(string PrefsName)
	{
		// Before any child document is loaded, every int setting reads as 1.
		if (xdoc_currentUser == null)
		{
			return 1;
		}
		return xdoc_currentUser.Root.Element("Prefference").Element(PrefsName).Attribute("Value")
			.Value.TryParseInt(0);
	}

	public string GetCurrentChildValueString(string PrefsName)
	{
		return xdoc_currentUser.Root.Element("Prefference").Element(PrefsName)
			.Attribute("Value")
			.Value;
	}

	public bool GetCurrentChildValueBool(string PrefsName)
	{
		return false;
	}

	public float GetCurrentChildValueFloat(string PrefsName)
	{
		return 0f;
	}

	public void onCurrentChildRemoveData(string NameData, bool isSaveFile = true)
	{
		// RemoveAll clears the element's children and attributes but keeps the element itself;
		// subscribers then receive the section name.
		xdoc_currentUser.Root.Element(NameData).RemoveAll();
		if (isSaveFile)
		{
			SaveCurrentActiveChildDataXML();
		}
		if (MultiUserController.onRemoveCurrentChildData != null)
		{
			MultiUserController.onRemoveCurrentChildData(NameData);
		}
	}

	private void onCurrentChildUpdateData(string NameData, string NameValue, bool isSaveFile = true)
	{
		// Adds the key only when it is absent, so an existing value is never overwritten.
		if (xdoc_currentUser.Root.Element("Prefference").Element(NameData) == null)
		{
			XElement xElement = new XElement(NameData);
			XAttribute valueAttribute = new XAttribute("Value", NameValue);
			xElement.Add(valueAttribute);
			xdoc_currentUser.Root.Element("Prefference").Add(xElement);
			if (isSaveFile)
			{
				SaveCurrentActiveChildDataXML();
			}
		}
	}

	private void onOtherChildUpdateData(string NameData, string NameValue)
	{
		List<string> list = new List<string>();
		list = LoadCreatedUserDataFromAddUser();
		// The active child is excluded because onCurrentChildUpdateData handles its cached
		// document.
		list.Remove(CurrentActiveChildName);
		for (int i = 0; i < list.Count; i++)
		{
			string fileName = list[i] + ".xml";
			XDocument xDocument = XMLParser.ParseXML(fileName, XMLParser.FileLocation.PersistantResource);
			// Files that are missing or fail to parse are skipped.
			if (xDocument != null)
			{
				XElement xElement = new XElement(NameData);
				XAttribute valueAttribute = new XAttribute("Value", NameValue);
				xElement.Add(valueAttribute);
				xDocument.Root.Element("Prefference").Add(xElement);
				XMLParser.SaveXML(xDocument, fileName);
			}
		}
	}

	public XElement getCurrentChildData(string NameData)
	{
		return xdoc_currentUser.Root.Element(NameData);
	}

	public void OnAddNewUser(string StudentName, bool IsCurrentActive = false)
	{
		XElement root = xdoc_allUserData.Root;
		XElement xElement = new XElement("StudentName");
		XAttribute nameAttribute = new XAttribute("Name", StudentName);
		// LINQ to XML writes the bool as "true" or "false".
		XAttribute isActiveAttribute = new XAttribute("IsActive", IsCurrentActive);
		xElement.Add(nameAttribute);
		xElement.Add(isActiveAttribute);
		root.Add(xElement);
		if (IsCurrentActive)
		{
			// Making the new child active also rewrites the IsActive flags and raises the change
			// events before UserData is saved again.
			SetCurrentActiveChild(StudentName, true);
		}
		SaveAllChildDataXML();
	}

	public void ToSetBoolValuesOfUsers(string StudentName)
	{
		IEnumerable<XElement> source = from d in xdoc_allUserData.Descendants("StudentName")
			select d;
		XElement[] students = source.ToArray();
		foreach (XElement xElement in students)
		{
			// Marks only the entry matching CurrentActiveChildName, which SetCurrentActiveChild
			// sets to the same name before calling this.
			xElement.Attribute("IsActive").SetValue("false");
			if (xElement.Attribute("Name").Value == CurrentActiveChildName)
			{
				xElement.Attribute("IsActive").SetValue("true");
			}
		}
		SaveAllChildDataXML();
	}

	public bool IsStudentAddAlready(string StudentName)
	{
		bool result = false;
		IEnumerable<XElement> source = from data in xdoc_allUserData.Descendants("StudentName")
			select data;
		XElement[] students = source.ToArray();
		foreach (XElement xElement in students)
		{
			// Case-insensitive, so "child 1" matches an existing "Child 1".
			if (xElement.Attribute("Name").Value.ToLower() == StudentName.ToLower())
			{
				result = true;
				break;
			}
		}
		return result;
	}

	public void OnDeleteXml(string StudentName)
	{
		// File.Delete does not throw for a missing file, so a child without one of these files is
		// still removed.
		File.Delete(Application.persistentDataPath + "/" + StudentName + ".xml");
		File.Delete(Application.persistentDataPath + "/" + StudentName + "_Categaries.xml");
		IEnumerable<XElement> source = from d in xdoc_allUserData.Descendants("StudentName")
			select d;
		XElement[] students = source.ToArray();
		foreach (XElement xElement in students)
		{
			if (xElement.Attribute("Name").Value == StudentName)
			{
				xElement.Remove();
				// Only the first entry with this exact name is removed.
				break;
			}
		}
		SaveAllChildDataXML();
		if (StudentName == CurrentActiveChildName)
		{
			// The first remaining entry becomes active; on this path onCurrentChildChange is
			// raised twice, once inside SetCurrentActiveChild and once below.
			SetCurrentActiveChild(xdoc_allUserData.Root.Element("StudentName").Attribute("Name").Value, true);
		}
		if (MultiUserController.onCurrentChildChange != null)
		{
			MultiUserController.onCurrentChildChange();
		}
	}

	public void OnEditUserDetails(string newXmlName, string oldXmlName)
	{
		// Copies <old>.xml and <old>_Categaries.xml to the new name, deletes the old files, then
		// renames the StudentName entry.
		XDocument xDocument = XMLParser.ParseXML(oldXmlName + ".xml", XMLParser.FileLocation.PersistantResource);
		if (xDocument != null)
		{
			XMLParser.SaveXML(xDocument, newXmlName + ".xml");
		}
		XMLParser.deleteFile(oldXmlName + ".xml", XMLParser.FileLocation.PersistantResource);
		XDocument xCategories = XMLParser.ParseXML(oldXmlName + "_Categaries.xml", XMLParser.FileLocation.PersistantResource);
		if (xCategories != null)
		{
			XMLParser.SaveXML(xCategories, newXmlName + "_Categaries.xml");
		}
		XMLParser.deleteFile(oldXmlName + "_Categaries.xml", XMLParser.FileLocation.PersistantResource);
		XAttribute xAttribute = (from o in xdoc_allUserData.Descendants("StudentName")
			where o.Attribute("Name").Value == oldXmlName
			select o).FirstOrDefault().Attribute("Name");
		if (xAttribute != null)
		{
			xAttribute.SetValue(newXmlName);
		}
		SaveAllChildDataXML();
		// Only renaming the active child reloads the cached documents under the new file name.
		if (CurrentActiveChildName == oldXmlName)
		{
			SetCurrentActiveChild(newXmlName, true);
		}
		if (MultiUserController.onCurrentChildChange != null)
		{
			MultiUserController.onCurrentChildChange();
		}
	}

	public int CheckUsersCount()
	{
		// Counts StudentName elements at any depth under the root.
		return xdoc_allUserData.Root.Descendants("StudentName").Count();
	}

	public void onMoreAppOptionClicked()
	{
		if (MultiUserController.onMoreAppData != null)
		{
			MultiUserController.onMoreAppData();
		}
	}
}
