/*
 * Provides a single shared event bus. For each event name it keeps handler lists keyed by the
 * object they listen to, and the center itself serves as the key for global handlers. RaiseEvent
 * runs the sender's list and then the global list. AddObserver and RemoveObserver edit these
 * lists, but they swap in a copy instead of changing a list that is currently being run. As a
 * result, a handler that subscribes or unsubscribes during a raise does not disturb the loop in
 * progress. CleanList prunes empty lists and event names that have no lists left.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class EventCenter
{
    public static readonly EventCenter instance = new EventCenter();

    private Dictionary<string, Dictionary<object, List<Action<object, object>>>> eventList = new Dictionary<string, Dictionary<object, List<Action<object, object>>>>();

    /// <summary>
    /// Holds the lists RaiseEvent is currently iterating. AddObserver and RemoveObserver check this
    /// set to choose between editing a list in place and replacing it with a copy.
    /// </summary>
    private HashSet<List<Action<object, object>>> invokingHandles = new HashSet<List<Action<object, object>>>();

    public void RaiseEvent(string eventName, object sender = null, object parameter = null)
    {
        if (string.IsNullOrEmpty(eventName))
        {
            Debug.LogError("EventName should not be empty!");
            return;
        }

        if (!eventList.ContainsKey(eventName))
            return;

        Dictionary<object, List<Action<object, object>>> handlesDic = eventList[eventName];

        // A null sender skips this branch, so only global handlers run. Each handler receives the
        // sender and then the parameter.
        if (sender != null && handlesDic.ContainsKey(sender))
        {
            List<Action<object, object>> list = handlesDic[sender];
            // Only the outermost raise of a list marks it and clears the mark.
            bool marked = invokingHandles.Add(list);

            // The loop indexes the list it captured, so a copy swapped in by AddObserver during
            // the loop is not seen until the next raise.
            for (int i = 0; i < list.Count; i++)
            {
                list[i](sender, parameter);
            }

            if (marked)
                invokingHandles.Remove(list);
        }
        
        // Global handlers run after the sender-bound ones, and they run even when the sender has
        // no entry.
        if (handlesDic.ContainsKey(this))
        {
            List<Action<object, object>> list = handlesDic[this];
            bool marked = invokingHandles.Add(list);

            for (int i = 0; i < list.Count; i++)
            {
                list[i](sender, parameter);
            }

            if (marked)
                invokingHandles.Remove(list);
        }

    }

    public void AddObserver(string eventName, Action<object, object> handle, object observableObject = null)// 若 observableObject 為 null，則這個監聽會是 global 的
    {
        if (string.IsNullOrEmpty(eventName))
        {
            Debug.LogError("EventName should not be empty!");
            return;
        }

        if (handle == null)
        {
            Debug.LogError("Handle should not be null!");
            return;
        }

        if (!eventList.ContainsKey(eventName))
        {
            eventList.Add(eventName, new Dictionary<object, List<Action<object, object>>>());
        }

        Dictionary<object, List<Action<object, object>>> handlesDic = eventList[eventName];
        object dicKey = observableObject != null ? observableObject : this;
        if (!handlesDic.ContainsKey(dicKey))
        {
            handlesDic.Add(dicKey, new List<Action<object, object>>());
        }

        List<Action<object, object>> handleList = handlesDic[dicKey];
        // Adding the same delegate twice under one key has no effect.
        if (!handleList.Contains(handle))
        {
            if (invokingHandles.Contains(handleList))
            {
                // copy to list
                handlesDic[dicKey] = handleList = new List<Action<object, object>>(handleList);
            }
            handleList.Add(handle);
        }
    }

    public void RemoveObserver(string eventName, Action<object, object> handle, object observableObject = null)
    {
        if (string.IsNullOrEmpty(eventName))
        {
            Debug.LogError("EventName should not be empty!");
            return;
        }

        if (handle == null)
        {
            Debug.LogError("Handle should not be null!");
            return;
        }

        if (!eventList.ContainsKey(eventName))
            return;

        Dictionary<object, List<Action<object, object>>> handlesDic = eventList[eventName];
        object dicKey = observableObject != null ? observableObject : this;
        if (!handlesDic.ContainsKey(dicKey))
            return;

        List<Action<object, object>> handleList = handlesDic[dicKey];
        // Only the first matching delegate is removed, and an unknown handle is ignored without
        // any log.
        int index = handleList.IndexOf(handle);
        if (index != -1)
        {
            if (invokingHandles.Contains(handleList))
            {
                // copy to list
                handlesDic[dicKey] = handleList = new List<Action<object, object>>(handleList);
            }
            handleList.RemoveAt(index);
        }
    }

    public void CleanList()// to avoid memory leak
    {
        // The keys are copied to arrays first, because removing from a Dictionary while
        // enumerating its Keys throws.
        string[] eventKeys = new string[eventList.Keys.Count];
        eventList.Keys.CopyTo(eventKeys, 0);
        for (int i = eventKeys.Length - 1; i >= 0; --i)// 倒序以避免在遍歷期間修改叢集
        {
            string eventName = eventKeys[i];
            Dictionary<object, List<Action<object, object>>> handlesDic = eventList[eventName];
            object[] dicKeys = new object[handlesDic.Keys.Count];
            handlesDic.Keys.CopyTo(dicKeys, 0);
            for (int j = dicKeys.Length - 1; j >= 0; --j)// 倒序以避免在遍歷期間修改叢集
            {
                object dicKey = dicKeys[j];
                List<Action<object, object>> handleList = handlesDic[dicKey];
                // Only empty lists are dropped, and an event name is removed once none of its keys
                // remain.
                if (handleList.Count == 0)
                {
                    handlesDic.Remove(dicKey);
                }
            }
            if (handlesDic.Count == 0)
            {
                eventList.Remove(eventName);
            }
        }
    }
}
