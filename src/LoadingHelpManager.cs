/*
 * Tracks texture loads by name as a list of LoadingHelpData tasks, each with a phase and a
 * callback that receives the loaded texture. Callers add a task, mark it Loading, pass the texture
 * in through ActionTask and finally call ClearTask. Every lookup matches by exact name and acts on
 * all tasks with that name, because AddTask allows duplicates. GetPhase returns the first match,
 * or Error when none exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class LoadingHelpManager
{
    public List<LoadingHelpData> taskList = new List<LoadingHelpData>();


    public LoadingHelpManager()
    {
        taskList = new List<LoadingHelpData>();
    }

    public void AddTask(string textureName, System.Action<Texture2D> callback)
    {
        taskList.Add(new LoadingHelpData(textureName, callback));        
    }

    public void UpdateTask(string textureName, System.Action<Texture2D> callback)
    {
        // Also moves matching tasks to Loading, so replacing a callback marks the load as started.
        foreach(var item in taskList){
            if(!item.IsTextureName(textureName))continue;
            item.UpdateAction(callback);
        }
    }

    public void StartLoad(string textureName)
    {
        foreach (var item in taskList)
        {
            if (!item.IsTextureName(textureName)) continue;
            item.SetPhase(LoadingHelpPhase.Loading);
        }
    }

    public void UnloadTask()
    {
        foreach (var item in taskList)
        {
            item.SetPhase(LoadingHelpPhase.Unload);
        }
    }

    public void ClearTask(string textureName)
    {
        // Walks backwards so RemoveAt does not shift entries still to be visited. Each removed
        // item is also cleared, for any code still holding it.
        for (int i = taskList.Count - 1; i >= 0; i--)
        {
            if(!taskList[i].IsTextureName(textureName)) continue;
            taskList[i].CleanData();
            taskList.RemoveAt(i);
        }
    }

    public void ActionTask(string textureName, Texture2D texture)
    {
        // Callbacks run inside this loop, so a callback that adds or clears tasks changes the list
        // mid-enumeration and the loop throws.
        foreach (var item in taskList)
        {
            if (!item.IsTextureName(textureName)) continue;
            item.Action(texture);
        }
    }

    public bool IsInTaskList(string textureName)
    {
        foreach (var item in taskList)
        {
            if (item.IsTextureName(textureName))return true;
        }
        return false;
    }

    public LoadingHelpPhase GetPhase(string textureName)
    {
        foreach (var item in taskList)
        {
            if (!item.IsTextureName(textureName)) continue;
            return item.NowPhase;
        }
        return LoadingHelpPhase.Error;
    }
}


public class LoadingHelpData
{
    public LoadingHelpPhase loadingPhase;
    public string textureName;
    public System.Action<Texture2D> callback;


    public LoadingHelpData(string name ,System.Action<Texture2D> callback)
    {
        loadingPhase = LoadingHelpPhase.Wait;
        textureName = name;
        this.callback = callback;
    }

    public void SetPhase(LoadingHelpPhase phase)
    {
        loadingPhase = phase;
    }

    public void Action(Texture2D texture)
    {
        if (callback != null)
        {
            callback.Invoke(texture);
        }
    }

    public void UpdateAction(System.Action<Texture2D> callback)
    {
        this.callback = callback;
        loadingPhase = LoadingHelpPhase.Loading;
    }

    public void CleanData()
    {
        loadingPhase = LoadingHelpPhase.Wait;
        textureName = string.Empty;
        callback = null;
    }

    /// <summary>
    /// 文字列チェック
    /// </summary>
    public bool IsTextureName(string name)
    {
        // Plain string equality, which is ordinal and case-sensitive.
        return textureName == name;
    }
    #region property
    public LoadingHelpPhase NowPhase
    {
        get { return loadingPhase; }
    }
    #endregion
}
