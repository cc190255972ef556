// Stand-in for Steamworks.NET (sign-in and achievements service): one local stand-in user, not the real library.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public sealed class Callback<T>
    {
        private static readonly List<Callback<T>> registered = new List<Callback<T>>();

        private readonly Action<T> func;

        private Callback(Action<T> func)
        {
            this.func = func;
        }

        public static Callback<T> Create(Action<T> func)
        {
            Callback<T> callback = new Callback<T>(func);
            registered.Add(callback);
            return callback;
        }

        /// <summary>
        /// Handlers run at once, inside this call, while Steamworks.NET waits for
        /// SteamAPI.RunCallbacks.
        /// </summary>
        internal static void Dispatch(T param)
        {
            foreach (Callback<T> callback in registered.ToArray())
                callback.func(param);
        }
    }
}
