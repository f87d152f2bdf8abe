/*
 * Gate for taps: canInput is read by every handler before it acts. DisableInputForDelay blocks
 * input for a while and lets it back in on its own; DisableInput blocks it until EnableInput.
 */
using UnityEngine;

public class InputController : Singleton<InputController>
{
    public static bool canInput = true;

    public void DisableInputForDelay(float delay)
    {
        canInput = false;
        CancelInvoke("EnableInput");
        Invoke("EnableInput", delay);
    }

    public void DisableInput()
    {
        CancelInvoke("EnableInput");
        canInput = false;
    }

    public void EnableInput()
    {
        canInput = true;
    }
}
