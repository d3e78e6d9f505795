/*
 * Ensures a single copy of a named prefab exists: if no BPersistentGameObject bears the clone
 * name, it loads Prefabs/NameToCheck from Resources and instantiates it, then destroys its own
 * GameObject either way.
 */
using UnityEngine;

public class BPersistentGameObjectMaker : MonoBehaviour 
{
    public string NameToCheck;

    void Awake()
    {
        int count = 0;
        // Instantiate names each copy with a "(Clone)" suffix, so that is what gets matched.
        string nameToCheck = NameToCheck + "(Clone)";
        BPersistentGameObject[] objs = FindObjectsOfType<BPersistentGameObject>();
        for (int i = 0; i < objs.Length; i++)
        {
            BPersistentGameObject current = objs[i];
            if(current.name == nameToCheck)
            {
                count++;
            }
        }

        if(count == 0)
        {
            GameObject newObj = Resources.Load<GameObject>("Prefabs/" + NameToCheck);
            GameObject.Instantiate(newObj);
        }

        Destroy(this.gameObject);
    }
}
