/*
 * Keeps, per child profile, an XML document of categories, subcategories and pictures with on/off
 * flags, and a matching in-memory tree of Categories, SubCategories and Items built from it.
 * LoadXdocCategories must run first: it reads the profile's saved file, or seeds it from the
 * bundled default, and fills ListOfCategories. The other methods assume that xdoc_categories and
 * that list are already set. Toggle methods change the XML attributes and the tree, and most call
 * SaveCategoryXML right away so the profile file stays in step. LoadItemListInItemList then turns
 * the enabled, downloaded parts into the flat lstOfObject of picture names with their bundle
 * names.
 */
using System;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Category node; Categorynametag holds the raw Name attribute from the XML and Categoryname the
/// display name mapped from it.
/// </summary>
public class Categories
{
	public String Categoryname;
	public String Categorynametag;
	public Boolean IsCategoryEnable;
	/// <summary>
	/// True once the category's picture pack is available; seeded by isAssetDownloadSuccessfully
	/// and later raised from the bundle manager's records.
	/// </summary>
	public Boolean isDownloadedFromAssetBundle;
	public Boolean isCurrentlyDownloadStart;
	/// <summary>
	/// Pack part name read from the VersionName attribute; together with Categoryname it keys the
	/// bundle lookups.
	/// </summary>
	public String VersionName;
	public List<SubCategories> ListOfSubCategories = new List<SubCategories>();
}

public class SubCategories
{
	public String SubCategoryname;
	public String SubCategorynametag;
	public Boolean IsSubCategoryEnable;
	public List<Items> ListOfItemList = new List<Items>();
}

public class Items
{
	public String ObjectName;
	/// <summary>
	/// Read from the IsObjectShow attribute; only items with this set reach lstOfObject.
	/// </summary>
	public Boolean IsObjectEnable;
}

public class ObjectsCategoriesManager : Singleton<ObjectsCategoriesManager> {
	/// <summary>
	/// LoadXdocCategories replaces this with a name prefixed by the child profile, e.g. profile
	/// Kid1 gives Kid1_Categaries.xml.
	/// </summary>
	private String CategoriesXml_Name = "Categaries.xml";
	public List<Categories> ListOfCategories = new List<Categories>();
	
	/// <summary>
	/// Flat list of pictures to show, rebuilt by LoadItemListInItemList and emptied on each profile
	/// load.
	/// </summary>
	public List<DisplayPhotoDetails> lstOfObject = new List<DisplayPhotoDetails>();

	/// <summary>
	/// Working copy of the profile file; every edit is made here and written back by
	/// SaveCategoryXML.
	/// </summary>
	private XDocument xdoc_categories;
	bool isLoadFromResource;

	[HideInInspector]
	public string SelectedCustomizeCategory;

	void Start () {

	}

	public void LoadXdocCategories(string currentChildName){
		// Assume seeding is needed until a saved file parses.
		isLoadFromResource = true;
		CategoriesXml_Name = currentChildName +"_" + "Categaries.xml";

		// Clearing both lists first keeps the previous profile's data from mixing into this one.
		xdoc_categories = null;
		ListOfCategories.Clear ();
		lstOfObject.Clear ();

		if (XMLParser.fileExists (CategoriesXml_Name, XMLParser.FileLocation.PersistantResource)) {
			xdoc_categories = XMLParser.ParseXML (CategoriesXml_Name, XMLParser.FileLocation.PersistantResource, true);
			if(xdoc_categories != null){	
				isLoadFromResource = false;
				FetchXdocDetailsInClass ();
			}
		}

		// Reached when the file is missing or ParseXML returned null.
		if (isLoadFromResource) {
			LoadCategoryXmlFromResource ();
		}
	}

	void LoadCategoryXmlFromResource(){
		// Seeds the profile: the bundled default is saved under the profile file name, then read
		// back from persistent storage so later saves and reads use the same file.
		xdoc_categories = XMLParser.ParseXML ("DataFiles/Categaries");
		SaveCategoryXML ();
		xdoc_categories = null;
		xdoc_categories = XMLParser.ParseXML (CategoriesXml_Name, XMLParser.FileLocation.PersistantResource, true);
		if(xdoc_categories != null)
			FetchXdocDetailsInClass ();		
	}

	private bool isAssetDownloadSuccessfully(string Categoryname, string VersionName)
	{
		// Sets the starting downloaded flag from fixed rules. Only a category name containing
		// Common Words with version Part1 starts as downloaded. Every other pair, including
		// Animals and Birds Part1, starts false and can be raised later by
		// setIsDownloadFromAssetBundle.
		if (Categoryname.Contains ("Animals") &&  VersionName.Equals ("Part1"))
			return false;
		else if (Categoryname.Contains ("Birds") &&  VersionName.Equals ("Part1"))
			return false;
		else if (Categoryname.Contains ("Common Words") &&  VersionName.Equals ("Part1"))
			return true;
		return false;
	}

	public void setIsDownloadFromAssetBundle(){
		// Only raises flags that are still false: it looks up the bundle manager's record matching
		// both category name and version and copies its isBundleDownloaded. When no record
		// matches, the flag is left untouched.
		for (int i = 0; i < ListOfCategories.Count; i++) {
			if(!ListOfCategories[i].isDownloadedFromAssetBundle){
				int index = Singleton<PhotoAssetBundleManager>.Instance.lstPhotoBundleDataDetails.FindIndex (f => f.CategoryName == ListOfCategories [i].Categoryname && f.BundleVersionName == ListOfCategories [i].VersionName);
				if (index > -1) {
					ListOfCategories [i].isDownloadedFromAssetBundle = Singleton<PhotoAssetBundleManager>.Instance.lstPhotoBundleDataDetails [index].isBundleDownloaded;
				}
			}
		}
	}

	#region : - Get Name and ID -
	/// <summary>
	/// Maps a Name attribute id to its display name, e.g. txt_Cloths gives Clothing; any unknown id
	/// falls back to Common Words.
	/// </summary>
	string GetCategoryNameFromId(string txtID)
	{
		string ObjectName = "Common Words";
		
		switch(txtID)
		{
		case "txt_common_words":
			ObjectName="Common Words";
			break;
		case "txt_At_The_House":
			ObjectName="In The House";
			break;
		case "txt_Domestic_Animals":
			ObjectName="Domestic Animals";
			break;
		case "txt_Fruits":
			ObjectName="Fruits";
			break;
		case "txt_Vegetables":
			ObjectName="Vegetables";
			break;
		case "txt_Wild_Animals":
			ObjectName="Wild Animals";
			break;
		case "txt_birds":
			ObjectName="Birds";
			break;
		case "txt_Sea_Animals":
			ObjectName="Sea Animals";
			break;
		case "txt_Toys":
			ObjectName="Toys";
			break;
		case "txt_Cloths":
			ObjectName="Clothing";
			break;
		case "txt_Food":
			ObjectName="Food";
			break;
		case "txt_Flowers":
			ObjectName="Flowers";
			break;
		case "txt_Transport":
			ObjectName="Transport";
			break;
		case "txt_Numbers":
			ObjectName="Numbers";
			break;
		case "txt_Nature":
			ObjectName="Natural";
			break;
		case "txt_Instruments":
			ObjectName="Musical Instruments";
			break;
		case "txt_Mixed_Photos":
			ObjectName="Mixed Photos";
			break;
		case "txt_Insects":
			ObjectName="Insects";
			break;
		default:
			ObjectName="Common Words";
			break;
		}
		return ObjectName;
	}

	/// <summary>
	/// Reverse of GetCategoryNameFromId, used to find the XML Category whose Name matches a display
	/// name, e.g. Clothing gives txt_Cloths.
	/// </summary>
	string GetCategoryIDFromName(string txtName)
	{
		string ObjectID = "txt_common_words";
		
		switch(txtName)
		{
		case "Common Words":
			ObjectID="txt_common_words";
			break;
		case "In The House":
			ObjectID="txt_At_The_House";
			break;
		case "Domestic Animals":
			ObjectID="txt_Domestic_Animals";
			break;
		case "Fruits":
			ObjectID="txt_Fruits";
			break;
		case "Vegetables":
			ObjectID="txt_Vegetables";
			break;
		case "Wild Animals":
			ObjectID="txt_Wild_Animals";
			break;
		case "Birds":
			ObjectID="txt_birds";
			break;
		case "Sea Animals":
			ObjectID="txt_Sea_Animals";
			break;
		case "Toys":
			ObjectID="txt_Toys";
			break;
		case "Clothing":
			ObjectID="txt_Cloths";
			break;
		case "Food":
			ObjectID="txt_Food";
			break;
		case "Flowers":
			ObjectID="txt_Flowers";
			break;
		case "Transport":
			ObjectID="txt_Transport";
			break;
		case "Numbers":
			ObjectID="txt_Numbers";
			break;
		case "Natural":
			ObjectID="txt_Nature";
			break;
		case "Musical Instruments":
			ObjectID="txt_Instruments";
			break;
		case "Mixed Photos":
			ObjectID="txt_Mixed_Photos";
			break;
		case "Insects":
			ObjectID="txt_Insects";
			break;
		default:
			ObjectID="Common Words";
			break;
		}
		return ObjectID;
	}

	/// <summary>
	/// Subcategory id to display name; unknown ids fall back to Common.
	/// </summary>
	string GetSubCategoryNameFromId(string txtID)
	{
		string ObjectName = "Common";
		
		switch(txtID)
		{
		case "txt_common":
			ObjectName="Common";
			break;
		case "txt_domestic":
			ObjectName="Domestic";
			break;
		case "txt_wild":
			ObjectName="Wild";
			break;
		case "txt_sea":
			ObjectName="Sea";
			break;
		case "txt_insects":
			ObjectName="Insects";
			break;
		case "txt_birds":
			ObjectName="Birds";
			break;
		case "txt_fruits":
			ObjectName="Fruits";
			break;
		case "txt_vegetables":
			ObjectName="Vegetables";
			break;
		case "txt_common_food":
			ObjectName="Common Food";
			break;
		case "txt_objects":
			ObjectName="Objects";
			break;
		case "txt_flower":
			ObjectName="Flower";
			break;
		default:
			ObjectName="Common";
			break;
		}
		return ObjectName;
	}
	#endregion

	/// <summary>
	/// Walks Category, SubCategory and Element nodes in document order and builds one object per
	/// node. Every node needs the attributes read here, and a flag is true only when the attribute
	/// text is exactly true. Contains compares by reference, so each newly built object is added.
	/// </summary>
	private void FetchXdocDetailsInClass(){
		foreach (XElement xCategory in xdoc_categories.Root.Descendants("Category")) {
			Categories objCategory = new Categories ();
			objCategory.Categorynametag = xCategory.Attribute ("Name").Value;
			objCategory.Categoryname = GetCategoryNameFromId (xCategory.Attribute ("Name").Value);
			objCategory.IsCategoryEnable = xCategory.Attribute ("isOn").Value == "true";
			objCategory.VersionName = xCategory.Attribute ("VersionName").Value;
			objCategory.isDownloadedFromAssetBundle = isAssetDownloadSuccessfully (objCategory.Categoryname, objCategory.VersionName);
			foreach (XElement xSubCategories in xCategory.Descendants("SubCategory")) {
				SubCategories objSubCategories = new SubCategories ();
				objSubCategories.SubCategorynametag = xSubCategories.Attribute ("Name").Value;
				objSubCategories.SubCategoryname = GetSubCategoryNameFromId (xSubCategories.Attribute ("Name").Value);
				objSubCategories.IsSubCategoryEnable = xSubCategories.Attribute ("isOn").Value == "true";

				foreach (XElement xItem in xSubCategories.Descendants("Element")) {
					Items objItem = new Items ();
					objItem.ObjectName = xItem.Attribute ("Name").Value;
					objItem.IsObjectEnable = xItem.Attribute ("IsObjectShow").Value == "true";

					if (objSubCategories.ListOfItemList.Count == 0 || !objSubCategories.ListOfItemList.Contains (objItem)) {
						objSubCategories.ListOfItemList.Add (objItem);
					}
					objItem = null;
				}

				if (objCategory.ListOfSubCategories.Count == 0 || !objCategory.ListOfSubCategories.Contains (objSubCategories)) {
					objCategory.ListOfSubCategories.Add (objSubCategories);
				}
				objSubCategories = null;
			}

			if (ListOfCategories.Count == 0 || !ListOfCategories.Contains (objCategory)) {
				ListOfCategories.Add (objCategory);
			}
			objCategory = null;
		}
		// Once the tree is built, download flags are refreshed from the bundle manager's records.
		if (ListOfCategories != null && (ListOfCategories.Count > 0))
			setIsDownloadFromAssetBundle ();
	}

	/// <summary>
	/// Nested filter: an item is listed only if its category is enabled and downloaded, its
	/// subcategory is enabled and the item itself is enabled. The bundle name is resolved once per
	/// category and shared by its items.
	/// </summary>
	public void LoadItemListInItemList(){
		lstOfObject.Clear ();

		foreach (Categories objCategory in ListOfCategories) {
			if (objCategory.IsCategoryEnable && objCategory.isDownloadedFromAssetBundle) {
				string bundlename = Singleton<PhotoAssetBundleManager>.Instance.getBundleName (objCategory.Categoryname,objCategory.VersionName);

				foreach (SubCategories subitem in objCategory.ListOfSubCategories) {
					if (subitem.IsSubCategoryEnable) {
						foreach (Items item in subitem.ListOfItemList) {
							if (item.IsObjectEnable) {
								lstOfObject.Add(new DisplayPhotoDetails(item.ObjectName, bundlename));
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Matches by display name converted to its id. SetValue on a bool writes true or false, the
	/// same text FetchXdocDetailsInClass reads back. The file is saved before the in-memory flag
	/// changes.
	/// </summary>
	public void EnableDisableCategory(String categoryname, Boolean Value)
	{
		foreach (XElement xCategory in xdoc_categories.Root.Descendants("Category"))
		{
			if(xCategory.Attribute("Name").Value == GetCategoryIDFromName(categoryname))
			{
				xCategory.Attribute("isOn").SetValue(Value);
			}
		}
		SaveCategoryXML ();
		foreach (Categories objCategory in ListOfCategories) {
			if(objCategory.Categoryname == categoryname) {
				objCategory.IsCategoryEnable = Value;
			}
		}
			
	}

	/// <summary>
	/// Writes the in-memory item flags of one category back into the XML and saves. Call it after
	/// EnableDisableitems, which changes only memory. The category, and each subcategory and item
	/// in its XML, must have a match in the tree, since the Find results are used without checks.
	/// </summary>
	public void storeCategoryForSaveUpdatedItem(String category)
	{
		Categories objCategory_item = ListOfCategories.Find (f => f.Categoryname == category);
		List<SubCategories> objSubCategory_list = objCategory_item.ListOfSubCategories;

		foreach (XElement xCategory in xdoc_categories.Root.Descendants("Category")) {
			if(GetCategoryNameFromId (xCategory.Attribute ("Name").Value)== objCategory_item.Categoryname) {
				foreach (XElement xSubCategories in xCategory.Descendants("SubCategory")) {
					SubCategories objSubCategory_item = objSubCategory_list.Find (sub => sub.SubCategoryname == GetSubCategoryNameFromId (xSubCategories.Attribute ("Name").Value));

					foreach (XElement xItem in xSubCategories.Descendants("Element")) {
						Items objItem_item = objSubCategory_item.ListOfItemList.Find (itemList => itemList.ObjectName == xItem.Attribute ("Name").Value);
						xItem.Attribute("IsObjectShow").SetValue(objItem_item.IsObjectEnable);
					}
				}
			}
		}

		SaveCategoryXML ();
	}

	/// <summary>
	/// Sets one item's flag in memory only. Each break stops after the first match at its level, so
	/// with repeated names only the first is changed.
	/// </summary>
	public void EnableDisableitems(string Category, string SubCategory, string item, bool isOn)
	{
		foreach (Categories objCategory in ListOfCategories) {
			if (objCategory.Categoryname == Category) {
				foreach (SubCategories objSubCategory in objCategory.ListOfSubCategories) {
					if (objSubCategory.SubCategoryname == SubCategory) {
						foreach (Items objItem in objSubCategory.ListOfItemList) {
							if (objItem.ObjectName == item) {
								objItem.IsObjectEnable = isOn;
								break;
							}

						}
						break;
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Takes a comma-separated list of display names, e.g. Fruits,Toys, and turns each one on in
	/// the tree and in the XML before saving. Every name must exactly match a loaded category, with
	/// no spaces after the commas.
	/// </summary>
	public void EnableAllCategory(string avaliableCategory)
	{
		List<string> lstAvaliableCategory = avaliableCategory.Split (',').ToList ();

		for(int i =0 ; i< lstAvaliableCategory.Count ; i++)
		{
			int index = ListOfCategories.FindIndex (f => f.Categoryname == lstAvaliableCategory [i]);
			ListOfCategories [index].IsCategoryEnable = true;
		}

		foreach (XElement xCategory in xdoc_categories.Root.Descendants("Category"))
		{
			int checkFind = lstAvaliableCategory.FindIndex (f => f == GetCategoryNameFromId (xCategory.Attribute ("Name").Value));
			if (checkFind > -1)
			{
				xCategory.Attribute("isOn").SetValue(true);
			}
		}
		SaveCategoryXML ();
	}
	public void disableAllCategory(string avaliableCategory)
	{
		List<string> lstAvaliableCategory = avaliableCategory.Split (',').ToList ();
		// The first loaded category is always left on; its name is kept to spare it in the XML
		// pass below.
		ListOfCategories [0].IsCategoryEnable = true;
		string firstCategoryName = ListOfCategories [0].Categoryname;

		// Every listed name but the first loaded category is switched off in memory, as in the XML
		// pass below; each name must match a loaded category.
		for(int i =0 ; i< lstAvaliableCategory.Count ; i++)
		{
			Debug.Log (lstAvaliableCategory[i]);
			int index = ListOfCategories.FindIndex (f => f.Categoryname == lstAvaliableCategory [i]);
			ListOfCategories [index].IsCategoryEnable = index == 0;
		}

		foreach (XElement xCategory in xdoc_categories.Root.Descendants("Category"))
		{
			Debug.Log (xCategory.Attribute ("Name").Value);
			int checkFind = lstAvaliableCategory.FindIndex (f => f == GetCategoryNameFromId (xCategory.Attribute ("Name").Value));
			if (checkFind > -1)
			{
				// Listed categories are turned off in the XML, except the one that is first in
				// ListOfCategories.
				if (GetCategoryNameFromId (xCategory.Attribute ("Name").Value) == firstCategoryName)
					xCategory.Attribute ("isOn").SetValue (true);
				else
					xCategory.Attribute ("isOn").SetValue (false);
			}
		}
		SaveCategoryXML ();
	}
	/// <summary>
	/// Writes the working document under the current profile file name; before LoadXdocCategories
	/// runs, that is the plain Categaries.xml name.
	/// </summary>
	public void SaveCategoryXML(){
		XMLParser.SaveXML (xdoc_categories,CategoriesXml_Name, true);
	}

		
}

/// <summary>
/// One picture to display: its object name and the asset bundle that holds it.
/// </summary>
public class DisplayPhotoDetails
{
	public string PhotoName;
	public string PhotoBundle;

	public DisplayPhotoDetails(string _PhotoName,string _PhotoBundle)
	{
		PhotoName = _PhotoName;
		PhotoBundle = _PhotoBundle;
	}
}
