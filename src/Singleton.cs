/*
 * Generic MonoBehaviour singleton. Instance returns an existing T from the scene or creates a
 * GameObject holding one, and Awake keeps the first instance and destroys the GameObjects of later
 * duplicates.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Component
{

	private static T instance;

	
	
	public static T Instance
	{
		get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    GameObject obj = new GameObject();
                    instance = obj.AddComponent<T>();
                }
            }
            return instance; 
        }
	}

    void Awake ()
	{
		gameObject.name = GetComponentName();
		if (instance == null)
		{
			instance = this as T;
		}
		else if (instance != this)
		{
			Destroy (gameObject);
		}
		
	}

	/// <summary>
	/// Component.ToString reads "objectName (TypeName)", so this returns the type name between the
	/// parentheses.
	/// </summary>
	string GetComponentName()
	{
		string name = this.ToString();

		int index_1 = name.IndexOf("(")+1;
		int index_2 = name.IndexOf(")", index_1);

		return name.Substring(index_1, (index_2 - index_1));
	}
	
}
