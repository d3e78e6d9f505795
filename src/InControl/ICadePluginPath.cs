/*
 * Declares an empty ScriptableObject type in the InControl namespace.
 */
namespace InControl
{
	using UnityEngine;


	public class ICadePluginPath : ScriptableObject
	{
	}
}
