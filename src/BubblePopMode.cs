/*
 * Menu handler for the balloon-popping modes. Each mode button stores a panel name in
 * GameUIController, then a shared routine plays the balloon animation and, 0.8 s later, replaces
 * this menu with the GamePlay screen; the close button pops this screen off the stack.
 */
using UnityEngine;

public class BubblePopMode : MonoBehaviour
{
	public void OnCloseBtnClicked()
	{
		if (InputController.canInput)
		{
			Singleton<AudioManager>.Instance.PlayButtonClickSound();
			Singleton<StackManager>.Instance.OnBackButtonPressed(false);
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
		}
	}

	public void OnRegulerBalloonModeClicked()
	{
		Singleton<GameUIController>.Instance.gameModeName = "RegularBalloonMainPanel";
		SpawnBalloonModeGameplay();
	}

	public void OnAnimalBalloonModeClicked()
	{
		Singleton<GameUIController>.Instance.gameModeName = "AnimalBalloonMainPanel";
		SpawnBalloonModeGameplay();
	}

	public void OnSmileyBalloonModeClicked()
	{
		Singleton<GameUIController>.Instance.gameModeName = "SmileyBalloonMainPanel";
		SpawnBalloonModeGameplay();
	}

	public void OnFruitModeClicked()
	{
		Singleton<GameUIController>.Instance.gameModeName = "FruitBalloonMainPanel";
		SpawnBalloonModeGameplay();
	}

	private void SpawnBalloonModeGameplay()
	{
		Singleton<GameUIController>.Instance.ShowBalloonAnimation(true);
		// The 2.5 s input lock outlasts the 0.8 s delay before StartGame, so a second tap cannot
		// queue another start.
		Singleton<InputController>.Instance.DisableInputForDelay(2.5f);
		// Invoke finds the method by its name string, so renaming StartGame stops the game from
		// starting, with no compile error.
		Invoke("StartGame", 0.8f);
	}

	private void StartGame()
	{
		Singleton<StackManager>.Instance.OnBackButtonPressed(true);
		Singleton<GameUIController>.Instance.GamePlayBG = 2;
		Singleton<StackManager>.Instance.SpawnUIScreen("GamePlay", false, true);
	}
}
