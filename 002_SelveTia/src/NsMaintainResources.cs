/*
 * Loads four fixed assets once through NsResourceManager and keeps them in a dictionary keyed by
 * NsMaintainResourceType. Get returns the stored object cast to the requested type, and
 * Instantiate clones it as a DontDestroyOnLoad object. Initialize must run exactly once before
 * either is used, because Dictionary.Add throws on a repeated key.
 */
using System.Collections.Generic;
using UnityEngine;

public class NsMaintainResources : NsSingletonManaged<NsMaintainResources>
{
    private Dictionary<NsMaintainResourceType, UnityEngine.Object> _list = new Dictionary<NsMaintainResourceType, UnityEngine.Object>();

    public void Initialize()
    {
        // A failed Load returns null, and that null is still stored under its key, so Get then
        // returns null and Instantiate logs an error and returns null.
        UnityEngine.Object loadedResource = null;

        //이펙트
        loadedResource = NsSingletonBehaviour<NsResourceManager>.instance.Load<GameObject>("Prefab/Effect/CFXM_Flash", NsBundleInfo.PrefabEffect);
        _list.Add(NsMaintainResourceType.TimingEffect, loadedResource);

        //ui 리소스
        loadedResource = NsSingletonBehaviour<NsResourceManager>.instance.Load<GameObject>("Prefab/UI/GUI_Atlas", NsBundleInfo.PrefabUI);
        _list.Add(NsMaintainResourceType.GuiAtlas, loadedResource);

        //용암 텍스쳐
        loadedResource = NsSingletonBehaviour<NsResourceManager>.instance.Load<Texture2D>("fbx/map/textures/lava_01_h1", NsBundleInfo.Textures);
        _list.Add(NsMaintainResourceType.DissolveTexture, loadedResource);

        //용암 머티리얼
        loadedResource = NsSingletonBehaviour<NsResourceManager>.instance.Load<Material>("material/deadCharacterEffect", NsBundleInfo.Materials);
        _list.Add(NsMaintainResourceType.DissolveMaterial, loadedResource);
    }

    public T Instantiate<T>(NsMaintainResourceType type) where T : UnityEngine.Object
    {
        UnityEngine.Object value;
        if (_list.TryGetValue(type, out value))
        {
            // Each call makes a new clone that survives scene loads; the caller owns and must
            // destroy it.
            return NsResourceManager.InstantiateDontDestroy<T>(value);
        }

        return null;
    }

    public T Get<T>(NsMaintainResourceType type) where T : UnityEngine.Object
    {
        UnityEngine.Object value;
        if (_list.TryGetValue(type, out value))
        {
            // The cast gives null when the stored asset is not a T, e.g.
            // Get<Material>(NsMaintainResourceType.DissolveTexture).
            return value as T;
        }

        return null;
    }

    public void Destroy()
    {
        // Drops only the references here; the assets stay in NsResourceManager's cache, where they
        // were put by Load.
        _list.Clear();
    }
}
