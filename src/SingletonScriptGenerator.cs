/*
 * Returns the T component on the GameObject tagged GameManager, creating that object and adding
 * the component when either is missing. If T is already present, the existing one is returned with
 * a warning.
 */
using UnityEngine;

public static class SingletonScriptGenerator
{
	public static T Create<T>() where T : Component
	{
		GameObject manager = GameObject.FindWithTag("GameManager");

		if (manager == null)
		{
			manager = new GameObject("GameManager");
			// Assigning a tag throws unless the tag is defined in the project's tag list.
			manager.tag = "GameManager";
		}

		T component = manager.GetComponent<T>();

		if (component == null)
		{
			component = manager.AddComponent<T>();
		}
		else
		{
			Debug.LogWarningFormat("Can't have two instances of {0}", typeof(T));
		}

		return component;
	}
}
