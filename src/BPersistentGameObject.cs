using UnityEngine;

public class BPersistentGameObject : MonoBehaviour 
{
    //persistent gameObject: only the first instance with a given name survives scene loads, later duplicates destroy themselves.
    private bool isPrimary = false;

    /// <summary>
    /// Counts every live instance whose object name equals this one, itself included; a count of
    /// exactly 1 marks this as the first, so it alone persists.
    /// </summary>
    void Awake()
    {
        int count = 0;
        BPersistentGameObject[] objs = FindObjectsOfType<BPersistentGameObject>();
        for (int i = 0; i < objs.Length; i++)
        {
            BPersistentGameObject current = objs[i];
            if(current.name == this.gameObject.name)
            {
                count++;
            }
        }

        if(count == 1)
        {
            isPrimary = true;
            DontDestroyOnLoad(this);
        }
    }

    void Start()
    {
        // Destruction waits until Start so every instance's Awake has counted the others before
        // any duplicate disappears.
        if(!isPrimary)
        {
            Destroy(this.gameObject);
        }
    }
}
