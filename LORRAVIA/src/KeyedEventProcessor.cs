/*
 * Dispatches event arguments to handlers registered under string keys, either to every handler or
 * only to those for chosen keys.
 */
using System;
using System.Collections.Generic;

namespace LORRAVIA
{
    public class KeyedEventProcessor<T> where T : EventArgs
    {
        protected Dictionary<string, Action<object, T>> _key2Actions;

        public KeyedEventProcessor()
        {
            _key2Actions = new Dictionary<string, Action<object, T>>();
        }

        /// <summary>
        /// Ignores null or empty keys, null actions and keys already present, so the first handler
        /// for a key stays until RmvListener removes it.
        /// </summary>
        public void AddListener(string key, Action<object, T> action)
        {
            if (!String.IsNullOrEmpty(key) && action != null &&
                _key2Actions != null && !_key2Actions.ContainsKey(key))
                _key2Actions.Add(key, action);
        }

        public void RmvListener(string key)
        {
            if (!String.IsNullOrEmpty(key) &&
                _key2Actions != null && _key2Actions.ContainsKey(key))
                _key2Actions.Remove(key);
        }

        /// <summary>
        /// Invokes each registered handler in the dictionary's enumeration order.
        /// </summary>
        public void RaiseEvents(object sender, T args)
        {
            if (_key2Actions == null) return;

            foreach (var action in _key2Actions)
                action.Value?.Invoke(sender, args);
        }

        /// <summary>
        /// Keys with no handler are skipped, and a key repeated in keys runs its handler once per
        /// occurrence.
        /// </summary>
        public void RaiseEvents(object sender, T args, IEnumerable<string> keys)
        {
            if (_key2Actions == null || keys == null) 
                return;

            foreach (var key in keys)
                if (_key2Actions.TryGetValue(key, out Action<object, T> action) && action != null)
                    action(sender, args);
        }
    }
}
