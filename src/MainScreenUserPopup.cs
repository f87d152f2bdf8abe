/*
 * Main-screen dropdown for switching the active child profile. It shows itself only after the
 * first user has been added and lists the active child first. Picking another name stores it in
 * the SelectChildName pref and opens ParentSectionPopUp flagged as a child change. The active
 * black background marks the list as open, and the list is rebuilt whenever MultiUserController
 * raises onCurrentChildChange.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainScreenUserPopup : MonoBehaviour
{
	[SerializeField]
	private Dropdown DropDownBtn;

	private GameObject Img_BlackBG;

	private List<string> userName = new List<string>();

	private void Start()
	{
		onCurrentChildChange();
	}

	private void OnEnable()
	{
		Img_BlackBG = transform.Find("Img-BlackBG").gameObject;
		MultiUserController.onCurrentChildChange += onCurrentChildChange;
	}

	private void OnDisable()
	{
		MultiUserController.onCurrentChildChange -= onCurrentChildChange;
	}

	private void onCurrentChildChange()
	{
		// Until the IsFirstTimeUserAdd pref is 1, the canvas is left as it is and no names are
		// loaded.
		if (PlayerPrefs.GetInt("IsFirstTimeUserAdd", 0) == 1)
		{
			GetComponent<Canvas>().enabled = true;
			LoadUserName();
		}
	}

	public void LoadUserName()
	{
		userName.Clear();
		DropDownBtn.ClearOptions();
		userName = Singleton<MultiUserController>.Instance.LoadCreatedUserDataFromAddUser();
		string currentActiveChildName = Singleton<MultiUserController>.Instance.CurrentActiveChildName;
		// Requires the active name to be in the list; moving it to index 0 makes it the shown
		// value, e.g. [A, B, C] with B active becomes [B, A, C] and value ends as 0.
		userName.RemoveAt(userName.IndexOf(currentActiveChildName));
		userName.Insert(0, currentActiveChildName);
		DropDownBtn.RefreshShownValue();
		DropDownBtn.AddOptions(userName);
		DropDownBtn.value = userName.IndexOf(currentActiveChildName);
	}

	public void OnBlackBgClick()
	{
		CloseDropDown();
	}

	public void OnDropDown_UserChange(int userIndex)
	{
		if (InputController.canInput)
		{
			// Index 0 is always the active child, so choosing it only closes the list.
			if (userIndex > 0)
			{
				// Resetting to 0 keeps the active child shown; the chosen name is still read from
				// the unchanged options on the next line.
				DropDownBtn.value = 0;
				PlayerPrefs.SetString("SelectChildName", DropDownBtn.options[userIndex].text);
				PlayerPrefs.Save();
				GameObject popup = Singleton<StackManager>.Instance.SpawnUIScreen("ParentSectionPopUp", false, true);
				Singleton<GameUIController>.Instance.NextOpen_ParentShareScreen = GameUIController.NEXTOPEN_PARENTSHARESCREEN.otherScreen;
				popup.GetComponent<ParentSectionScript>().isChildChange = true;
			}
			CloseDropDown();
		}
	}

	private void CloseDropDown()
	{
		if (Img_BlackBG.activeSelf && InputController.canInput)
		{
			// Closing locks input for 0.5 s so the same tap cannot immediately reopen the list.
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<AudioManager>.Instance.PlayButtonClickSound();
			Img_BlackBG.SetActive(false);
			DropDownBtn.Hide();
		}
	}

	public void OnPointerClickClick(UnityEngine.EventSystems.BaseEventData eventData)
	{
		if (!Img_BlackBG.activeSelf && InputController.canInput)
		{
			Img_BlackBG.SetActive(true);
			Singleton<AudioManager>.Instance.PlayButtonClickSound();
			transform.Find("Blocker").GetComponent<Canvas>().enabled = false;
		}
		else if (Img_BlackBG.activeSelf && InputController.canInput)
		{
			CloseDropDown();
		}
	}

	public void OnSelectClick(UnityEngine.EventSystems.BaseEventData eventData)
	{
		if (Img_BlackBG.activeSelf && InputController.canInput)
		{
			CloseDropDown();
		}
	}
}
