/*
 * Loads assets from the Resources folder or from asset bundles, chosen by
 * NsMainScript._isUsingAssetBundle. It caches assets and bundles in two dictionaries keyed by the
 * hash code of the file or bundle name. Load and LoadNotCaching work synchronously. LoadAsync and
 * LoadAssetBundle put requests into one FIFO queue, which a single BeginLoad coroutine drains by
 * running one worker coroutine at a time and waiting for the worker to set _isCurrentLoadComplete.
 * In bundle mode a bundle has to be loaded through LoadAssetBundle before assets can be loaded
 * from it, by either path. Destroy stops all loading and destroys everything cached.
 */
using Ninja_OK_Protocols;
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;


public class NsResourceManager : NsSingletonBehaviour<NsResourceManager>
{
    /// <summary>
    /// One queued request; a null _fileName marks a bundle request, for which _assetBundlePath is
    /// set and _typeOfAsset is null.
    /// </summary>
    private class NsLoadingInfo
    {
        public Type _typeOfAsset;
        public string _fileName;
        public string _assetBundleName;
        public string _assetBundlePath;
        public NotifyLoadComplete _completeHandler;
    }

    /// <summary>
    /// Both caches are keyed by string.GetHashCode of the name rather than the name, and every
    /// lookup in this class hashes the same way.
    /// </summary>
    private Dictionary<int, UnityEngine.AssetBundle> _bundleList;
    private Dictionary<int, UnityEngine.Object> _resourceList;

    /// <summary>
    /// Handshake between BeginLoad and its workers: BeginLoad clears it before starting a worker,
    /// and each worker sets it back to true when it finishes.
    /// </summary>
    private bool _isCurrentLoadComplete = true;
    Queue<NsLoadingInfo> _reservedLoadList;
    public delegate void NotifyLoadComplete(string fileName, UnityEngine.Object loaded);

    public NsResourceManager()
    {
        _bundleList = new Dictionary<int, UnityEngine.AssetBundle>();
        _resourceList = new Dictionary<int, UnityEngine.Object>();
        _reservedLoadList = new Queue<NsLoadingInfo>();
    }


    void Awake()
    {
    }


    /// <summary>
    /// 어셋 번들 또는 리소스폴더에 저장 된 파일만 로드 가능함
    /// </summary>
    /// <param name="assetbundle">assetbundle name : Assetbundle Label</param>
    public T Load<T>(string fileName, NsBundleInfo.NsBundle assetbundle) where T : UnityEngine.Object
    {
        UnityEngine.Object loaded = null;
        // A cache hit skips loading and ignores T, so the cast at the end returns null if the
        // cached asset is of another type.
        int hashCode = fileName.GetHashCode();
        if (!_resourceList.TryGetValue(hashCode, out loaded))
        {
            if (NsMainScript._isUsingAssetBundle == false)
                loaded = Resources.Load(fileName, typeof(T));
            else
                loaded = LoadFromAssetBundle(fileName, assetbundle._name, typeof(T));

            // Failures are not cached, so a later call for the same name tries again.
            if (null == loaded)
            {
                NsLog.Warning("Cannot Load : {0}", fileName);
                return null;
            }

            _resourceList.Add(hashCode, loaded);
        }

        return loaded as T;
    }

    /// <summary>
    /// 로드 예약
    /// </summary>
    public void LoadAsync<T>(string fileName, NsBundleInfo.NsBundle assetbundle, NotifyLoadComplete notify = null) where T : UnityEngine.Object
    {
        // Only queues the request; the result arrives through notify, and a cache hit still comes
        // through that callback.
        NsLoadingInfo info = new NsLoadingInfo();

        info._fileName = fileName;
        info._assetBundleName = assetbundle._name;
        info._completeHandler = notify;
        info._typeOfAsset = typeof(T);

        _reservedLoadList.Enqueue(info);

        // A count of 1 means the queue was empty before this call, and no BeginLoad is running,
        // because BeginLoad dequeues an item only after its load finishes; otherwise the running
        // loop will reach this item.
        if (_reservedLoadList.Count == 1)
        {
            StartCoroutine(BeginLoad());
        }
    }

    /// <summary>
    /// 어셋 번들 또는 리소스폴더에 저장 된 파일만 로드 가능함
    /// </summary>
    public static T LoadNotCaching<T>(string fileName, NsBundleInfo.NsBundle assetbundle) where T : UnityEngine.Object
    {
        // Reads the cache neither on the way in nor on the way out, so every call loads again. In
        // bundle mode it needs the singleton instance and a bundle that is already loaded.
        UnityEngine.Object loaded = null;
        if (NsMainScript._isUsingAssetBundle == false)
            loaded = Resources.Load(fileName, typeof(T));
        else
            loaded = instance.LoadFromAssetBundle(fileName, assetbundle._name, typeof(T));

        if (loaded == null)
        {
            NsLog.Warning("Cannot LoadNotCaching : {0}", fileName);
            return null;
        }

        return loaded as T;
    }

    public void LoadAssetBundle(NsBundleInfo.NsBundle assetbundle, NotifyLoadComplete notify = null)
    {
        NsLoadingInfo info = new NsLoadingInfo();

        info._fileName = null;
        // A relative path that LoadAssetBundleInternal prefixes with the current directory.
        info._assetBundlePath = NsBundleInfo.BundleOutputPath + '/' + assetbundle._fileName;
        info._assetBundleName = assetbundle._name;
        info._completeHandler = notify;
        info._typeOfAsset = null;

        _reservedLoadList.Enqueue(info);

        if (_reservedLoadList.Count == 1)
        {
            StartCoroutine(BeginLoad());
        }
    }

    /// <summary>
    /// Logs and returns null for a null source; otherwise the clone is marked to survive scene
    /// loads.
    /// </summary>
    public static T InstantiateDontDestroy<T>(UnityEngine.Object source) where T : UnityEngine.Object
    {
        if (null == source)
        {
            NsLog.Error("[InstantiateDontDestroy] source is null");
            return null;
        }

        var instantiate = UnityEngine.Object.Instantiate(source) as T;
        DontDestroyOnLoad(instantiate);
        return instantiate;
    }



    private IEnumerator BeginLoad()
    {
        while (_reservedLoadList.Count != 0)
        {
            // Cleared before the worker starts because StartCoroutine runs the worker up to its
            // first yield at once; a worker that ends without yielding sets the flag back to true
            // before the wait loop below.
            _isCurrentLoadComplete = false;

            NsLoadingInfo info = _reservedLoadList.Peek();

            // Bundle mode with a bundle name goes to the asset-from-bundle worker or the bundle
            // worker, depending on _fileName. All other requests use Resources, including bundle
            // requests made outside bundle mode, and those end in the empty-filename branch of
            // LoadAsyncInternal.
            if (null != info._assetBundleName && NsMainScript._isUsingAssetBundle == true)
            {
                if (null != info._fileName)
                {
                    StartCoroutine(LoadFromAssetBundleAsync(info));
                }
                else
                {
                    StartCoroutine(LoadAssetBundleInternal(info));
                }
            }
            else
            {
                StartCoroutine(LoadAsyncInternal(info));
            }

            while (!_isCurrentLoadComplete)
            {
                yield return null;
            }

            // The request is removed only now, so the queue stays non-empty during a load and
            // LoadAsync does not start a second BeginLoad.
            _reservedLoadList.Dequeue();
        }
    }
    private IEnumerator LoadAsyncInternal(NsLoadingInfo info)
    {
        // A bundle request handled through Resources ends here: the handler gets the bundle name
        // and a null object.
        if (info._fileName == null)
        {
            NsLog.Warning("Empty filename LoadAsyncInternal");
            if (info._completeHandler != null)
            {
                info._completeHandler(info._assetBundleName, null);
            }
            _isCurrentLoadComplete = true;
            yield break;
        }

        int hashCode = info._fileName.GetHashCode();
        UnityEngine.Object newObject;
        if (!_resourceList.TryGetValue(hashCode, out newObject))
        {
            ResourceRequest request = Resources.LoadAsync(info._fileName, info._typeOfAsset);
            yield return request;

            // On failure nothing is cached and the handler below still runs, with null.
            if (null == request.asset)
            {
                NsLog.Warning("Cannot LoadAsyncInternal : {0}", info._fileName);
            }
            else if (!_resourceList.TryGetValue(hashCode, out newObject))
            {
                _resourceList.Add(hashCode, request.asset);
                newObject = request.asset;
            }
        }

        if (info._completeHandler != null)
        {
            info._completeHandler(info._fileName, newObject);
        }

        _isCurrentLoadComplete = true;
    }

    private IEnumerator LoadAssetBundleInternal(NsLoadingInfo info)
    {
        int hashCode = info._assetBundleName.GetHashCode();
        AssetBundle bundle;


        if (!_bundleList.TryGetValue(hashCode, out bundle))
        {
            string name = "file:///" + System.IO.Directory.GetCurrentDirectory() + info._assetBundlePath;
            name = name.Replace("\\", "/");

            using (WWW bundleloader = new WWW(name))
            {
                yield return bundleloader;

                if (bundleloader.assetBundle != null)
                {
                    _bundleList.Add(hashCode, bundleloader.assetBundle);
                    bundle = bundleloader.assetBundle;
                }
                else
                {
                    NsLog.Warning("LoadAssetBundleInternal [{0}], error : {1}", info._assetBundleName, bundleloader.error);
                }
            }
        }

        // The handler runs even when the download failed; it then receives a null bundle.
        if (info._completeHandler != null)
        {
            info._completeHandler(info._assetBundleName, bundle);
        }

        _isCurrentLoadComplete = true;
    }

    private IEnumerator LoadFromAssetBundleAsync(NsLoadingInfo info)
    {
        int bundleHash = info._assetBundleName.GetHashCode();
        AssetBundle bundle;
        // The bundle must already be cached by LoadAssetBundle; when it is missing the request
        // ends with a warning and the handler is not called.
        if (!_bundleList.TryGetValue(bundleHash, out bundle))
        {
            NsLog.Warning("Not exist that Assetbundle : {0} file: {1}", info._assetBundleName, info._fileName);
            _isCurrentLoadComplete = true;
            yield break;
        }

        int assetHash = info._fileName.GetHashCode();
        UnityEngine.Object loadedObject = null;
        if (!_resourceList.TryGetValue(assetHash, out loadedObject))
        {
            if (info._fileName == null)
            {
                NsLog.Warning("Using mainasset : LoadFromAssetBundleAsync");

                if (null != bundle.mainAsset)
                {
                    loadedObject = bundle.mainAsset;
                    _resourceList.Add(assetHash, bundle.mainAsset);
                }
            }
            else
            {
                string finalName = info._fileName;
                // Bundle assets are looked up by the last path segment only, e.g.
                // "Prefab/UI/GUI_Atlas" becomes "GUI_Atlas", while the cache key still uses the
                // full path.
                int removePos = info._fileName.LastIndexOf('/');
                if (0 <= removePos)
                {
                    finalName = finalName.Remove(0, removePos + 1);
                }

                AssetBundleRequest request = bundle.LoadAssetAsync(finalName, info._typeOfAsset);
                yield return request;

                if (null != request.asset)
                {
                    // Checked again for the same reason as in LoadAsyncInternal: another load may
                    // have cached this name during the yield.
                    if (!_resourceList.TryGetValue(assetHash, out loadedObject))
                    {
                        _resourceList.Add(assetHash, request.asset);
                        loadedObject = request.asset;
                    }
                }
                else
                {
                    NsLog.Error("1. Cannot load from bundle - assetbundle : {0}, file : {1}", info._assetBundleName, info._fileName);
                }
            }
        }

        if (info._completeHandler != null)
        {
            info._completeHandler(info._fileName, loadedObject);
        }

        _isCurrentLoadComplete = true;
    }

    /// <summary>
    /// Synchronous lookup inside a bundle that is already loaded. Nothing is cached here; Load does
    /// the caching. A null resourceName returns the bundle's main asset.
    /// </summary>
    private UnityEngine.Object LoadFromAssetBundle(string resourceName, string bundleName, Type type)
    {
        if (bundleName == null)
        {
            NsLog.Error("input bundle name!");
            return null;
        }

        // 번들 검사
        AssetBundle bundle;
        int bundleHash = bundleName.GetHashCode();
        if (!_bundleList.TryGetValue(bundleHash, out bundle))
        {
            NsLog.Warning("Not exist Assetbundle : {0}", bundleName);
            return null;
        }

        UnityEngine.Object loaded = null;
        if (resourceName == null)
        {
            NsLog.Warning("Using mainasset : LoadFromBundleDirectInternal");
            loaded = bundle.mainAsset;
        }
        else
        {
            string finalName = resourceName;
            int removePos = resourceName.LastIndexOf('/');
            if (0 <= removePos)
            {
                finalName = finalName.Remove(0, removePos + 1);
            }

            loaded = bundle.LoadAsset(finalName, type);
        }


        // Logs the failure and still returns null, which the callers then report again in their
        // own way.
        if (null == loaded)
        {
            NsLog.Error("2. Cannot load from bundle - assetbundle : {0}, file : {1}", bundleName, resourceName);
        }


        return loaded;
    }

    /// <summary>
    /// Waits for Unity's cache system, then downloads the bundle or reads it from the cache with
    /// version 0. It stores the bundle under the hash of fileName, so GetLoadedAssetBundle and the
    /// loaders find it only if the bundle's _name is the same string.
    /// </summary>
    public IEnumerator LoadAssetbundleFromWeb(string fileName)
    {
        while (!Caching.ready)
        {
            yield return null;
        }

        int hashCode = fileName.GetHashCode();
        AssetBundle bundle;
        if (!_bundleList.TryGetValue(hashCode, out bundle))
        {
            using (WWW bundleloader = WWW.LoadFromCacheOrDownload("http://naver.com//" + fileName, 0))
            {
                yield return bundleloader;

                if (bundleloader.assetBundle != null)
                {
                    _bundleList.Add(hashCode, bundleloader.assetBundle);
                }
                else
                {
                    NsLog.Warning(bundleloader.error);
                }
            }
        }
    }

    /// <summary>
    /// Checks only the asset cache, by the same hash Load uses.
    /// </summary>
    public bool IsLoadedResource(string fileName)
    {
        int assetHash = fileName.GetHashCode();
        return _resourceList.ContainsKey(assetHash);
    }

    /// <summary>
    /// Returns null when the name is not cached.
    /// </summary>
    public UnityEngine.Object GetLoadedObject(string fileName)
    {
        UnityEngine.Object loaded;
        _resourceList.TryGetValue(fileName.GetHashCode(), out loaded);
        return loaded;
    }

    /// <summary>
    /// Looks up by the bundle's _name, matching the key used by LoadAssetBundleInternal.
    /// </summary>
    public AssetBundle GetLoadedAssetBundle(NsBundleInfo.NsBundle assetbundle)
    {
        AssetBundle loaded;
        _bundleList.TryGetValue(assetbundle._name.GetHashCode(), out loaded);
        return loaded;
    }



    /// <summary>
    /// Stops every coroutine running on this component, including loads started with the
    /// IEnumerator form of StartCoroutine.
    /// </summary>
    public void Destroy()
    {
        // Coroutines stop first, so no worker can add to the caches after they are cleared.
        // Clearing the queue afterwards lets the next LoadAsync see a count of 1 and start a fresh
        // BeginLoad.
        StopAllCoroutines();

        DestroyResources();
        DestroyBundles();
        _reservedLoadList.Clear();
    }

    public void DestroyBundles()
    {
        foreach (var bundle in _bundleList)
        {
            // Unload(true) also unloads objects loaded from the bundle, and then the bundle object
            // itself is destroyed with asset destruction allowed.
            bundle.Value.Unload(true);
            DestroyImmediate(bundle.Value, true);
        }
        _bundleList.Clear();
    }

    public void DestroyResources()
    {
        // Destroys the cached assets themselves, so references held elsewhere, such as those in
        // NsMaintainResources, then point to destroyed objects.
        foreach (var resource in _resourceList)
        {
            DestroyImmediate(resource.Value, true);
        }
        _resourceList.Clear();
    }

    public void DestroyObject(string fileName)
    {
        UnityEngine.Object instance;
        int hashCode = fileName.GetHashCode();
        // Destroys and removes one entry; a later Load of the same name loads it again.
        if (_resourceList.TryGetValue(hashCode, out instance))
        {
            DestroyImmediate(instance, true);
            _resourceList.Remove(hashCode);
        }
    }

    public void UnloadUnused()
    {
        // Starts Unity's unload of unreferenced assets and does not wait for it to finish.
        Resources.UnloadUnusedAssets();
    }
}
