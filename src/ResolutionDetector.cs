/*
 * Reads the screen's shape: AspectRatio is width over height; screenType drives the scalers
 * (Tall, Normal or Wide) and ourStoryType also tells 16:10 screens apart (NormalTall) to choose the
 * story screen. A change of screen size is announced through OnResolutionChangedEvent.
 */
using System;
using UnityEngine;

public class ResolutionDetector : Singleton<ResolutionDetector>
{
    public static event Action<Vector2> OnResolutionChangedEvent;

    [HideInInspector]
    public ScreenType screenType = ScreenType.Normal;
    [HideInInspector]
    public ScreenType ourStoryType = ScreenType.Normal;
    [HideInInspector]
    public float AspectRatio;

    Vector2 screenSize;

    void Awake()
    {
        DetectResolution();
    }

    void Update()
    {
        if (screenSize.x != Screen.width || screenSize.y != Screen.height)
        {
            DetectResolution();
            if (OnResolutionChangedEvent != null)
            {
                OnResolutionChangedEvent(screenSize);
            }
        }
    }

    void DetectResolution()
    {
        screenSize = new Vector2(Screen.width, Screen.height);
        AspectRatio = (float)Screen.width / (float)Screen.height;
        if (AspectRatio < 1.5f)
        {
            screenType = ScreenType.Tall;
            ourStoryType = ScreenType.Tall;
        }
        else if (AspectRatio < 1.7f)
        {
            screenType = ScreenType.Normal;
            ourStoryType = ScreenType.NormalTall;
        }
        else if (AspectRatio < 1.9f)
        {
            screenType = ScreenType.Normal;
            ourStoryType = ScreenType.Normal;
        }
        else
        {
            screenType = ScreenType.Wide;
            ourStoryType = ScreenType.Wide;
        }
    }
}
