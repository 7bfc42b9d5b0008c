/*
 * Defines asset bundles by source folder, derives each bundle's name and file name from the
 * folder's last path segment, and finds the bundle an asset path belongs to by substring match.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class NsBundleInfo
{	
	public static string BundleExt = ".unity3d";

    /// <summary>
    /// Built once at static initialization from the platform enum's name, e.g. "/Resource/Android".
    /// </summary>
    public static string BundleOutputPath = "/Resource/" + Application.platform;

    public static NsBundle PrefabCharacter    = new NsBundle("Prefab/Character");
    public static NsBundle PrefabCollider     = new NsBundle("Prefab/Collider");
    public static NsBundle PrefabEffect       = new NsBundle("Prefab/Effect");
    public static NsBundle PrefabProjectile   = new NsBundle("Prefab/Projectile");
    public static NsBundle PrefabWorldObject  = new NsBundle("Prefab/WorldObject");
    public static NsBundle PrefabUI           = new NsBundle("Prefab/UI");
    public static NsBundle PrefabEtc          = new NsBundle("Prefab/Etc");
    public static NsBundle PrefabAI           = new NsBundle("Prefab/AiLogic");

    public static NsBundle Script             = new NsBundle("Script");
    public static NsBundle Settings           = new NsBundle("Settings");
    public static NsBundle Shader             = new NsBundle("Shader");
    public static NsBundle Sound              = new NsBundle("Sound");
    public static NsBundle Textures           = new NsBundle("Textures");
    public static NsBundle Materials          = new NsBundle("Materials");

    /// <summary>
    /// Order matters: FindBundleByPath returns the first entry here whose source path occurs in the
    /// given path.
    /// </summary>
    public static NsBundle[] _allBundles = {      
                                PrefabCharacter,  
                                PrefabCollider,   
                                PrefabEffect,     
                                PrefabProjectile, 
                                PrefabWorldObject,
                                PrefabUI,
                                PrefabEtc,        
                                Script,           
                                Settings,         
                                Shader,           
                                Sound,            
                                Textures,            
                                Materials            
    };

    public static NsBundle FindBundleByPath(string path)
    {
        for (int i = 0; i < _allBundles.Length; ++i)
        {
            // Contains matches anywhere, so "Assets/Prefab/Effect/Hit.prefab" matches
            // PrefabEffect; when nothing matches, the loop ends and null is returned.
            if (true == path.Contains(_allBundles[i]._sourcePath))
            {
                return _allBundles[i];
            }
        }

        return null;
    }

    public class NsBundle
    {
        public string _name;
        public string _fileName;
        public string _sourcePath;

        public NsBundle(string sourcePath)
        {
            // For "Prefab/Character" the last '/' is at 6, so index 7 gives _name "Character" and
            // _fileName "Character.unity3d"; with no '/', as in "Sound", index is 0 and Remove(0,
            // 0) keeps the whole string.
            int index = sourcePath.LastIndexOf('/') + 1;
            if (0 <= index)
            {
                _name = sourcePath.Remove(0, index);
            }
            else
            {
                _name = sourcePath;
            }

            _fileName = _name + BundleExt;
            _sourcePath = sourcePath;
        }

    }
}
