/*
 * Caches prefabs loaded from Resources, keyed by their localized path, so each prefab is loaded
 * only once until ClearBank empties the cache.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabManager
{

    #region PRIVATE_MEMBER_VARS
    // SINGLETON
    private PrefabManager()
    {
        // Creates the locale list singleton up front, since every GetPrefab call maps paths
        // through it.
        PrefabLocaleListManager.GetInstance();
    }

    Dictionary<string, UnityEngine.GameObject> _prefabsList = new Dictionary<string, UnityEngine.GameObject>();
    #endregion PRIVATE_MEMBER_VARS

    #region INSTANCE
    static PrefabManager SINGLE_INSTANCE = null;

    public static PrefabManager GetInstance()
    {
        if (SINGLE_INSTANCE == null)
        {
            SINGLE_INSTANCE = new PrefabManager();
        }

        return SINGLE_INSTANCE;
    }
    #endregion

    #region PUBLIC_FUNCTIONS

    /// <summary>
    /// A null path is logged and returns null. Otherwise the path is first mapped to its localized
    /// form, which becomes the cache key; a miss loads from Resources, asserts the result is not
    /// null and caches it.
    /// </summary>
    public GameObject GetPrefab(string prefabpath)
    {
        if(prefabpath == null)
        {
            Debug.Log("prefabpath is nUll");
            return null;
        }

        // first try the localized prefab path
        prefabpath = PrefabLocaleListManager.GetInstance().GetLocalizedPath(prefabpath);

        GameObject obj = null;
        if (_prefabsList.ContainsKey(prefabpath))
        {
            obj = _prefabsList[prefabpath];
        }
        else
        {
            obj = (GameObject)Resources.Load(prefabpath);

            Assertion.AssertNotNull(obj, "obj - PREFAB FAIL " + prefabpath);

            _prefabsList.Add(prefabpath, obj);
        }

        return obj;
    }

    /// <summary>
    /// After emptying the cache it asks Unity to unload assets that nothing references any more;
    /// later GetPrefab calls load them again.
    /// </summary>
    public void ClearBank()
    {
        _prefabsList.Clear();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Logs each cached path numbered from 1, then the total count.
    /// </summary>
    public void PrintPrefabs()
    {
        int x = 1;
        foreach(string key in _prefabsList.Keys)
        {
            Debug.Log(x + ".  " + key);
            x++;
        }  

        Debug.Log("count is " + _prefabsList.Keys.Count);
    }

#endregion PUBLIC_FUNCTIONS
}
