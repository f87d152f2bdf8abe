/*
 * Destroys its GameObject a set number of seconds (2 by default) after RemoveGameObjectAfterTime,
 * unless the component is disabled first.
 */
using UnityEngine;

public class Destroy_Object_Time : MonoBehaviour
{

    void OnDisable()
    {
        CancelInvoke("GameOBject_Destroy");
    }

    public void RemoveGameObjectAfterTime(float GameObjectRemoveTime = 2f)
    {
        Invoke("GameOBject_Destroy", GameObjectRemoveTime);
    }

    void GameOBject_Destroy()
    {
        Destroy(gameObject);
    }
}
