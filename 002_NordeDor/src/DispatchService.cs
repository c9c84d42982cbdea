/*
 * Runs an action on the WPF application dispatcher's thread, calling it directly when already
 * there and otherwise blocking until it completes.
 */
using System;

namespace NordeDor
{
    public static class DispatchService
    {
        public static void Invoke(Action action)
        {
            var dispatchObject = System.Windows.Application.Current.Dispatcher;

            // A null dispatcher also runs the action inline.
            if (dispatchObject == null || dispatchObject.CheckAccess())
                action();
            else
                dispatchObject.Invoke(action);
        }
    }
}
