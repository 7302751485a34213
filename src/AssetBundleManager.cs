/*
 * Loads asset bundles from the streaming assets path in coroutines and hands each bundle to a
 * caller's function. It then unloads the bundle and reports how many loads are still running.
 */
using System;
using System.Collections;
using UnityEngine;

public class AssetBundleManager : SingletonMonoBehaviour<AssetBundleManager>
{
    int loadingCount = 0;
    Action<int> loadedCallback = (int count) => { };

    private void Awake()
    {
        if (CheckInstance())
        {
            return;
        }
    }

    public void SetCallback(Action<int> callback)
    {
        loadedCallback = callback;
    }

    public void ResetCallback()
    {
        loadedCallback = (int count) => { };
    }

    public void LoadAssetBundle(string assetName, Action<AssetBundle> func)
    {
        var path = Const.StreamingAssetsPath + assetName.ToLower();
        StartCoroutine(Load(path, func));
    }

    IEnumerator Load(string path, Action<AssetBundle> func)
    {
        loadingCount++;
        WWW www = new WWW(path);
        yield return www;
        
        AssetBundle assetBundle = www.assetBundle;
        func(assetBundle);

        // Unload(false) frees the bundle but keeps any assets the function already loaded from it.
        assetBundle.Unload(false);
        www.Dispose();

        // The count rises before each request and falls after its bundle is handed over, so the
        // callback gets 0 once every started load has finished.
        loadedCallback(--loadingCount);
    }
}
