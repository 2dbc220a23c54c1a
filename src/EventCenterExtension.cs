/*
 * Lets any object raise or observe events on the shared EventCenter, with the calling object
 * passed as the sender when raising.
 */
using System;

public static class EventCenterExtension//https://docs.microsoft.com/zh-tw/dotnet/csharp/programming-guide/classes-and-structs/extension-methods
{
    //發送Event
    public static void RaiseEvent(this object obj, string eventName, object parameter = null)
    {
        EventCenter.instance.RaiseEvent(eventName, obj, parameter);
    }

    //加入等待者
    public static void AddObserver(this object obj, string eventName, Action<object, object> handle, object observableObject = null)
    {
        // The receiver object is not used here, so an observer stays global unless
        // observableObject is supplied.
        EventCenter.instance.AddObserver(eventName, handle, observableObject);
    }

    public static void RemoveObserver(this object obj, string eventName, Action<object, object> handle, object observableObject = null)
    {
        EventCenter.instance.RemoveObserver(eventName, handle, observableObject);
    }
}
