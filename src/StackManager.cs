/*
 * Keeps the open screens on a stack. Screens are loaded from Resources/Prefabs/UIScreens under the
 * UI canvas, stretched over it; the main screen pushes itself. A back press first asks the top
 * screen's OnBackButton where it has one, then closes it. When a game mode closes (or nothing is
 * left), the main screen shows again behind the book with the menu music.
 */
using System.Collections.Generic;
using UnityEngine;

public class StackManager : Singleton<StackManager>
{
    /// <summary>
    /// The last entry is the top screen. Destroyed entries are pruned whenever PeekScreen runs.
    /// </summary>
    List<GameObject> screenStack = new List<GameObject>();
    /// <summary>
    /// Set by PushScreen when the pushed object carries a MainScreen component. Back presses hide
    /// it instead of destroying it.
    /// </summary>
    GameObject mainScreen;

    void Update()
    {
        // Escape is also Android's back key. It is ignored while InputController blocks input.
        if (Input.GetKeyDown(KeyCode.Escape) && InputController.canInput)
        {
            OnBackButtonPressed(true);
        }
    }

    public GameObject SpawnUIScreen(string screenName, bool isHidePreviousScreen = false, bool isAddToStack = true)
    {
        GameObject screen = Instantiate(Resources.Load<GameObject>("Prefabs/UIScreens/" + screenName), Singleton<GameUIController>.Instance.UICanvas.transform);
        screen.name = screenName;
        RectTransform rect = screen.GetComponent<RectTransform>();
        // Zero anchors-to-offsets stretch the screen over the whole canvas, whatever the prefab's
        // own layout.
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
        rect.localScale = Vector3.one;
        // The previous top is hidden before the push so that it is still the one peeked.
        if (isHidePreviousScreen && PeekScreen() != null)
        {
            PeekScreen().SetActive(false);
        }
        if (isAddToStack)
        {
            PushScreen(screen);
        }
        // The pop-up sound plays even when the screen is not pushed.
        Singleton<UIAudioController>.Instance.PlayPopUpSpanSound();
        return screen;
    }

    public GameObject SpawnPrefabFromResources(string path, bool isActive = false, Transform parent = null, bool isAddToStack = false)
    {
        // A null parent means the UI canvas. The object stays inactive unless isActive is true.
        GameObject prefab = Instantiate(Resources.Load<GameObject>(path), parent == null ? Singleton<GameUIController>.Instance.UICanvas.transform : parent);
        prefab.SetActive(isActive);
        if (isAddToStack)
        {
            PushScreen(prefab);
        }
        return prefab;
    }

    public void PushScreen(GameObject screen)
    {
        if (screen.GetComponent<MainScreen>() != null)
        {
            mainScreen = screen;
        }
        screenStack.Add(screen);
    }

    public GameObject PeekScreen()
    {
        screenStack.RemoveAll(screen => screen == null);
        return screenStack.Count > 0 ? screenStack[screenStack.Count - 1] : null;
    }

    public void PopScreeen()
    {
        if (PeekScreen() != null)
        {
            // Peek has just pruned destroyed entries, so this removes the live top.
            screenStack.RemoveAt(screenStack.Count - 1);
        }
    }

    /// <summary>
    /// Example: with [main, settings], a back press asks settings, pops and destroys it, and plays
    /// the despawn sound; main is then top again and is not reshown. Closing a GamePlayUI screen
    /// reshows main even when other screens remain.
    /// </summary>
    public void OnBackButtonPressed(bool isAskScreen = true)
    {
        GameObject topScreen = PeekScreen();
        if (topScreen == null)
        {
            return;
        }
        if (isAskScreen)
        {
            Component backHandler = FindBackHandler(topScreen);
            // The handler is invoked by reflection; a false return keeps the screen, as GamePlayUI
            // does while its exit toast is shown.
            if (backHandler != null && !(bool)backHandler.GetType().GetMethod("OnBackButton").Invoke(backHandler, null))
            {
                return;
            }
            // The main screen stays when it is the last one.
            if (topScreen == mainScreen && screenStack.Count == 1)
            {
                return;
            }
        }
        PopScreeen();
        if (topScreen == mainScreen)
        {
            // The main screen is only deactivated and keeps its mainScreen reference, so
            // ShowMainScreen can bring it back.
            topScreen.SetActive(false);
            return;
        }
        Destroy(topScreen);
        Singleton<UIAudioController>.Instance.PlayPopUpDespanSound();
        // Main returns when the stack has emptied or when the closed screen carried GamePlayUI.
        if (mainScreen != null && (PeekScreen() == null || topScreen.GetComponent<GamePlayUI>() != null))
        {
            ShowMainScreen();
        }
    }

    Component FindBackHandler(GameObject screen)
    {
        foreach (MonoBehaviour behaviour in screen.GetComponents<MonoBehaviour>())
        {
            // Only a public method with no parameters that returns bool counts. The first matching
            // component wins.
            System.Reflection.MethodInfo method = behaviour.GetType().GetMethod("OnBackButton", System.Type.EmptyTypes);
            if (method != null && method.ReturnType == typeof(bool))
            {
                return behaviour;
            }
        }
        return null;
    }

    void ShowMainScreen()
    {
        mainScreen.SetActive(true);
        // Re-pushed only when it is not already on top, so it is never listed twice in a row.
        if (PeekScreen() != mainScreen)
        {
            PushScreen(mainScreen);
        }
        Singleton<GameUIController>.Instance.ShowBalloonAnimation(false);
        StartCoroutine(Singleton<BackgroundMusicController>.Instance.MainMenuBackgroundMusic());
    }

    public void ReleaseAllMemeory()
    {
        Resources.UnloadUnusedAssets();
        // Collection runs after unloading unused assets.
        System.GC.Collect();
    }

    public void OpenRateUS()
    {
        Application.OpenURL(Singleton<GameUIController>.Instance.RateUsURL);
    }
}
