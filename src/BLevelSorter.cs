using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

[System.Serializable]
[ExecuteInEditMode]
public class BLevelSorter : MonoBehaviour 
{
    MeshRenderer playerSprite;

    #if UNITY_EDITOR
    [MenuItem("Window/SortLevel")]
    public static void ShowWindow()
    {
        var loadedLevels = GameObject.FindObjectsOfType<BLevelSorter>();
        for (int i = 0; i < loadedLevels.Length; i++)
        {
            var lvlSorter = loadedLevels[i];
            applySortToChildren(lvlSorter.transform, null, 0);
        }
    }
    #endif

    public static void SetSortOrder(MeshRenderer _obj)
    {
        Vector3 tmpViewport = Camera.main.WorldToViewportPoint(_obj.transform.position);
        _obj.sortingOrder = getSortOrder(tmpViewport.y);
    }

    void Awake()
    {
    }

    static void applySortToChildren(Transform _source, MeshRenderer _parent, int _parentShift)
    {
        int children = _source.childCount;

        if(children > 0)
        {
            MeshRenderer[] spriteChildrenLine = new MeshRenderer[children];
            for (int i = 0; i < children; i++)
            {
                spriteChildrenLine[i] = _source.GetChild(i).GetComponent<MeshRenderer>();
            }
            sortLayersFromPosition(spriteChildrenLine, _parent, _parentShift);
        }
    }

    static void sortLayersFromPosition(MeshRenderer[] _sprites, MeshRenderer _parent, int _parentShift)
    {
        for (int i = 0; i < _sprites.Length; i++)
        {
            MeshRenderer sprite = _sprites[i];
            if(sprite == null)
                continue;

            Renderer r = sprite.GetComponent<Renderer>();
            if(r == null || r.sortingLayerName != "Foreground")
                continue;

            int previousOrder = sprite.sortingOrder;
            if(_parent == null)
            {
                Vector3 tmpViewport = Camera.main.WorldToViewportPoint(sprite.transform.position);
                sprite.sortingOrder = getSortOrder(tmpViewport.y);
            }
            else
            {
                // Moves by as much as its parent did, keeping its order relative to the parent, so
                // that sorting again changes nothing.
                sprite.sortingOrder += _parentShift;
            }
            applySortToChildren(sprite.transform, sprite, sprite.sortingOrder - previousOrder);
        }
    }

    static int getSortOrder(float _y)
    {
        return -1 * (int)(100f * _y); //precision
    }
}
