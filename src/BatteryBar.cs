/*
 * Drains a battery indicator by hiding a random number of its child bars, then refills it and
 * repeats on random timers. Start schedules the first run after 12 seconds, each run chains into a
 * reset, and the reset schedules the next run, so the loop continues until OnDestroy cancels it.
 */
using System.Collections;
using UnityEngine;

public class BatteryBar : MonoBehaviour
{
    int randBarCount = 0;

    void Start()
    {
        Invoke(nameof(CoroutineCall_Start_BatteryAnim), 12);
    }

    void CoroutineCall_Start_BatteryAnim()
    {
        StartCoroutine(nameof(Start_BatteryAnim));
    }

    IEnumerator Start_BatteryAnim()
    {
        // The integer Random.Range excludes its upper bound, so with 4 children between 1 and 3
        // bars are hidden, one every 1.5 seconds.
        randBarCount = UnityEngine.Random.Range(1, transform.childCount);

        for (int i = 0; i < randBarCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
            yield return new WaitForSeconds(1.5f);
        }


        StartCoroutine(nameof(Reset_Battery));
    }

    IEnumerator Reset_Battery()
    {
        yield return new WaitForSeconds(15);

        // Re-enables children 2, 1 and 0 in that order, 3 seconds apart, whatever count was
        // hidden.
        for (int i = 2; i >= 0; i--)
        {
            yield return new WaitForSeconds(3);
            transform.GetChild(i).gameObject.SetActive(true);
        }


        float rand_Invoke = UnityEngine.Random.Range(15f, 20f);
        Invoke(nameof(CoroutineCall_Start_BatteryAnim), rand_Invoke);
    }

    void OnDestroy()
    {
        CancelInvoke(nameof(CoroutineCall_Start_BatteryAnim));
        StopCoroutine(nameof(Start_BatteryAnim));
        StopCoroutine(nameof(Reset_Battery));
    }
}
