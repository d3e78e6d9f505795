using UnityEngine;

/// <summary>
/// Base of the UI scripts.
/// </summary>
public class BBaseUI : MonoBehaviour
{
    protected virtual void Awake()
    {
    }
}
