/*
 * Extension methods that run an action on every element of a sequence, with a variant that can
 * stop early on cancellation.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Days.ClientApplication
{
    public static class Extension
    {
        public static void ForEach<T>(this IEnumerable<T> enumrable, Action<T> action)
        {
            foreach( T element in enumrable )
                action.Invoke(element);
        }

        public static void ForEach<T>(
            this IEnumerable<T> enumrable, 
            Action<T> action, 
            CancellationToken ct)
        {
            foreach( T element in enumrable )
            {
                action.Invoke(element);
 
                // Checked only after the action, so a non-empty sequence still processes its first
                // element even when the token is already cancelled.
                if( ct.IsCancellationRequested )
                    break;
            }
        }
    }
}
