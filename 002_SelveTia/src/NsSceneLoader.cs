/*
 * Loads a list of scenes in which the first replaces the current scene and the rest are added on
 * top, then calls one completion handler. The synchronous path calls LoadScene for each name and
 * delays the handler by a frame. The asynchronous path starts one AsyncOperation per scene, each
 * held back from activation until its load is nearly done, and a second coroutine waits until all
 * of them finish. The handler and the operation list are shared fields, so each call replaces the
 * handler stored by the one before.
 */
using Ninja_OK_Protocols;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;


public class NsSceneLoader : NsSingletonBehaviour<NsSceneLoader>
{
    private enum LoadingType
    {
        LOADLEVELASYNC,
        LOADLEVELADDITIVEASYNC,
    }

    public delegate void NotifyLoadComplete();

    private NotifyLoadComplete _completeHandler;
    private List<AsyncOperation> _listAsync;

    private void Awake()
    {
        _listAsync = new List<AsyncOperation>();
    }

    /// <summary>
    /// An empty array logs a warning and returns without calling the handler.
    /// </summary>
    public void LoadLevel(NotifyLoadComplete handler, string[] sceneArray, bool isAsync = false)
    {
        if (sceneArray.Length == 0)
        {
            NsLog.Warning("맵 이름 스트링이 비어 있음");
            return;
        }

        _completeHandler = handler;
        if (isAsync)
        {
            // The array is known to be non-empty here, so the first MoveNext always lands on the
            // first name, which is loaded as a single scene.
            var values = sceneArray.GetEnumerator();
            values.MoveNext();
            LoadLevelAsync(values.Current.ToString(), LoadingType.LOADLEVELASYNC);

            while (values.MoveNext())
            {
                LoadLevelAsync(values.Current.ToString(), LoadingType.LOADLEVELADDITIVEASYNC);
            }

            StartCoroutine(LoadingWholeProgressCheck());
        }
        else
        {
            LoadLevelSync(sceneArray);
        }
    }

    private void LoadLevelSync(string[] sceneArray)
    {
        var values = sceneArray.GetEnumerator();
        values.MoveNext();

        Stopwatch watch = Stopwatch.StartNew();
        NsLog.Log("Try to LoadLevel {0}", values.Current);
        // Names are lower-cased on this path; the elapsed time logged covers only the LoadScene
        // call.
        SceneManager.LoadScene(values.Current.ToString().ToLower());
        watch.Stop();
        NsLog.Log("LoadLevelSync [{0}] time : {1}", values.Current, watch.Elapsed);

        while (values.MoveNext())
        {
            watch = Stopwatch.StartNew();
            NsLog.Log("Try to LoadLevelAdditive {0}", values.Current);
            SceneManager.LoadScene(values.Current.ToString().ToLower(), LoadSceneMode.Additive);
            watch.Stop();
            NsLog.Log("LoadLevelSync [{0}] time : {1}", values.Current, watch.Elapsed);
        }

        // Passes the handler as a value, so a later LoadLevel that replaces _completeHandler does
        // not change which handler this call fires.
        StartCoroutine(NotifyCompleteNextFrame(_completeHandler));
    }

    // LoadScene finishes loading only in the next frame, so the handler waits for it.
    private IEnumerator NotifyCompleteNextFrame(NotifyLoadComplete handler)
    {
        yield return null;

        if (handler != null)
        {
            handler();
        }
    }


    private void LoadLevelAsync(string name, LoadingType type)
    {
        AsyncOperation async = null;
        switch (type)
        {
            case LoadingType.LOADLEVELASYNC:
                async = SceneManager.LoadSceneAsync(name);
                break;

            case LoadingType.LOADLEVELADDITIVEASYNC:
                async = SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
                break;

            default:
                break;
        }

        // An operation that failed to start is logged and left out of _listAsync, so the overall
        // wait does not include it.
        if (async == null)
        {
            string message = string.Format("Failed to begin [{0}] LoadLevel", name);
            NsLog.Error(message);
            return;
        }

        // this MEANS Activation is ready... 
        // not yet given Activation right...
        // when this Value changed by Engine,
        // The Scene is Ready to Show...
        async.allowSceneActivation = false;

        _listAsync.Add(async);


        StartCoroutine(LoadingProgressCheck(async));
    }

    private IEnumerator LoadingProgressCheck(AsyncOperation aSync)
    {
        // While activation is held back, Unity's progress stops at 0.9, so reaching 0.9 means the
        // data is loaded; each scene is then activated as soon as its own load is ready.
        while (0.9f > aSync.progress)
        {
            yield return null;
        }

        // Activation!!
        aSync.allowSceneActivation = true;
    }

    /// <summary>
    /// Walks _listAsync in order and moves to the next operation only once the current one reports
    /// isDone; e.g. with three scenes it waits on index 0, then 1, then 2, and then breaks.
    /// </summary>
    private IEnumerator LoadingWholeProgressCheck()
    {
        int index = 0;
        while (true)
        {
            AsyncOperation aSync = _listAsync[index];
            if (!aSync.isDone)
            {
                yield return null;
            }
            else
            {
                index++;
                if (index >= _listAsync.Count)
                {
                    break;
                }
            }
        }

        NsLog.Log("Complete load scene!");

        // The list is cleared before the handler runs, so the handler can start another load with
        // an empty list.
        _listAsync.Clear();

        if (_completeHandler != null)
        {
            _completeHandler();
        }
    }
}
