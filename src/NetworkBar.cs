/*
 * Weakens a signal indicator by hiding a random number of its child bars quickly, then restoring
 * them and repeating on random timers. Start schedules the first run after 8 seconds, each run
 * chains into a reset, and the reset schedules the next run, until OnDestroy cancels the pending
 * call and both coroutines.
 */
using System.Collections;
using UnityEngine;

public class NetworkBar : MonoBehaviour
{
    int randBarCount = 0;

    void Start()
    {
        Invoke(nameof(CoroutineCall_Start_NetwrokAnim), 8);
    }

    void CoroutineCall_Start_NetwrokAnim()
    {
        StartCoroutine(nameof(Start_NetworkAnim));
    }

    IEnumerator Start_NetworkAnim()
    {
        // Random.Range with ints excludes the upper bound: with 5 children, 1 to 4 bars hide, 0.1
        // seconds apart.
        randBarCount = UnityEngine.Random.Range(1, transform.childCount);

        for (int i = 0; i < randBarCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
            yield return new WaitForSeconds(0.1f);
        }


        StartCoroutine(nameof(Reset_Network));
    }

    IEnumerator Reset_Network()
    {
        yield return new WaitForSeconds(4f);

        // Restores exactly the bars that were hidden, last hidden first; with randBarCount 3 it
        // enables children 2, 1, 0, one per second.
        for (int i = randBarCount - 1; i >= 0; i--)
        {
            yield return new WaitForSeconds(1);
            transform.GetChild(i).gameObject.SetActive(true);
        }


        float rand_Invoke = UnityEngine.Random.Range(15f, 20f);
        Invoke(nameof(CoroutineCall_Start_NetwrokAnim), rand_Invoke);
    }

    void OnDestroy()
    {
        CancelInvoke(nameof(CoroutineCall_Start_NetwrokAnim));
        StopCoroutine(nameof(Start_NetworkAnim));
        StopCoroutine(nameof(Reset_Network));
    }
}
