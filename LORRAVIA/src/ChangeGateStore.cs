/*
 * Keeps named on/off flags in one shared in-memory dictionary, reached through the static
 * Instance.
 */
using System.Collections.Generic;

namespace LORRAVIA
{
    public class ChangeGateStore
    {
        public static ChangeGateStore Instance = new ChangeGateStore();

        private readonly Dictionary<string, bool> _gates = new Dictionary<string, bool>();

        /// <summary>
        /// A gate that was never set reads as false instead of throwing.
        /// </summary>
        public bool Get(string gate) => _gates.TryGetValue(gate, out var value) ? value : false;

        public void Set(string gate, bool value) => _gates[gate] = value;

        public IEnumerable<string> Gates => _gates.Keys;
    }
}
