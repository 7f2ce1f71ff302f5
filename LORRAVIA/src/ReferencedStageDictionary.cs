using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRAVIA
{
    /// <summary>
    /// A general class for associating values with a range of stages.
    /// The values are associated with a particular stage and all subsequent stages (unless overridden).
    /// </summary>
    public class ReferencedStageDictionary<T> : SortedDictionary<Stage, T>
    {
        /// <summary>
        /// Keeps track of the stages inside of the design workflow.
        /// </summary>
        public IStagedProject proj;

        /// <summary>
        /// Used to speedup value retrieval.
        /// </summary>
        List<Stage> keys;
        /// <summary>
        /// Cache for sequential lookups. If the next query is the stage right after last_used_key
        /// and has no explicit entry, last_used_value is returned without a search. Every change to
        /// the entries sets last_used_key to null to drop this cache.
        /// </summary>
        Stage last_used_key;
        T last_used_value;

        /// <summary>
        /// Returned for stages earlier than every key, and for any query while the dictionary is
        /// empty.
        /// </summary>
        T default_value;

        /// <summary>
        /// Constructor
        /// </summary>
        public ReferencedStageDictionary(IStagedProject proj_, T initial_value) : base(new StageComparer(proj_))
        {
            proj = proj_;
            default_value = initial_value;
            keys = Keys.ToList();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ReferencedStageDictionary(IEnumerable<Stage> stages, IEnumerable<T> stage_values, IStagedProject proj_, T initial_value) : base(new StageComparer(proj_))
        {
            // When the counts differ, nothing is added and proj and default_value stay unset.
            if (stages.Count() != stage_values.Count())
            {
                return;
            }

            proj = proj_;
            default_value = initial_value;

            // Add replaces any earlier value for a repeated stage, so the last value given for a
            // stage wins.
            for(int i = 0; i < stages.Count(); i++)
            {
                Stage s = stages.ElementAt(i);
                T stage_value = stage_values.ElementAt(i);

                Add(s, stage_value);
            }

            keys = Keys.ToList();
        }

        public ReferencedStageDictionary(ReferencedStageDictionary<T> copy_obj) : base(new StageComparer(copy_obj.proj))
        {
            copyFrom(copy_obj);
        }

        /// <summary>
        /// Drops each entry whose value equals the value of the entry just before it. Lookups
        /// return the same values afterwards. Example: values A,A,B,B,B,A at keys k0..k5 keep k0,
        /// k2 and k5.
        /// </summary>
        public void Arxive()
        {
            List<Stage> removable_keys = new List<Stage>();

            int i = 0;

            // Keys.Count is read again on every pass, but entries are only removed after the scan,
            // so the indices stay stable.
            while (i < Keys.Count - 1)
            {
                int j = i + 1;

                while (j < Keys.Count && Values.ElementAt(i).Equals(Values.ElementAt(j)))
                {
                    removable_keys.Add(Keys.ElementAt(j));

                    j++;
                }

                if (j == i + 1)
                {
                    i++;
                }
                else
                {
                    // Jump past the whole run of equal values. The run's first entry is the one
                    // kept.
                    i = j;
                }
            }

            foreach (Stage s in removable_keys)
            {
                Remove(s);
            }
        }

        public void copyFrom(ReferencedStageDictionary<T> copy_obj)
        {
            proj = copy_obj.proj;
            default_value = copy_obj.default_value;

            // Old entries are cleared before copying, so the result holds only copy_obj's entries
            // and no merge takes place.
            if (this.Count > 0)
            {
                Clear();

                if (keys != null)
                {
                    keys.Clear();
                }
            }

            foreach (KeyValuePair<Stage, T> entry in copy_obj)
            {
                Add(entry.Key, entry.Value);
            }

            keys = Keys.ToList();
        }

        /// <summary>
        /// Returns the value assocaited with a given stage. If there is not a
        /// value associated with that exact stage, it returns the value associated
        /// with the stage before the one specified.
        /// </summary>
        /// <param name="s">Stage to query for values.</param>
        public new T this[Stage s]
        {
            get
            {
                // An empty store answers every stage with default_value, so the search never runs
                // on an empty keys list.
                if (!this.Any())
                {
                    return default_value;
                }
                
                T val;

                if (!TryGetValue(s, out val))
                {
                    // Only a gap of exactly one stage index qualifies. A stage with its own entry
                    // is caught earlier by TryGetValue.
                    if (last_used_key != null && proj.getIndex(s) - proj.getIndex(last_used_key) == 1)
                    {
                        // The requested stage is one after the previously requested stage,
                        // which saves us a binary search. We can return the previously used
                        // value.
                        val = last_used_value;
                    }
                    else
                    {
                        // keys is rebuilt when its size no longer matches the dictionary, so the
                        // search never reads a stale list.
                        if (keys == null || keys.Count != Count)
                        {
                            keys = Keys.ToList();
                        }

                        // Gives the index of the last key before s, or -1 when s comes before
                        // every key. Example: keys at stage indices 2,5,9 and s at 7 gives 1, so
                        // the value stored at stage 5 is returned.
                        int ind = BinarySearchIndx(s);

                        if (ind >= 0)
                        {
                            val = this[keys[ind]];
                        }
                        else
                        {
                            val = default_value;
                        }
                    }
                }
                
                // The cache is updated after every lookup, including exact hits and default
                // results.
                last_used_key = s;
                last_used_value = val;

                return val;
            }
        }

        /// <summary>
        /// Tests membership in the project's stage list, not in this dictionary. Use
        /// ContainsKeyExplicit to check for a stored entry.
        /// </summary>
        public new bool ContainsKey(Stage s)
        {
            return proj.Stages.Contains(s);
        }

        public bool ContainsKeyExplicit(Stage s)
        {
            return base.ContainsKey(s);
        }

        public void SetDefaultValue (T val)
        {
            default_value = val;
            last_used_key = null;
        }

        /// <summary>
        /// Adding a stage that already has an entry overwrites it through Update instead of
        /// throwing.
        /// </summary>
        public new void Add(Stage s, T stage_value)
        {
            if (base.ContainsKey(s))
            {
                Update(s, stage_value);

                return;
            }

            base.Add(s, stage_value);
            last_used_key = null;

            keys = Keys.ToList();
        }

        public void RemoveKeys(List<Stage> s)
        {
            foreach (Stage k in s.Intersect(keys))
            {
                Remove(k);
            }

            keys = Keys.ToList();
        }

        /// <summary>
        /// Removes all key-value pairs that occur after the argument stage.
        /// </summary>
        /// <param name="s">The last stage to keep entries for.</param>
        public void RemoveAfter(Stage s)
        {
            List<Stage> remove = new List<Stage>();

            for (int i = keys.Count - 1; i >= 0; i--)
            {
                Stage k = keys[i];

                // Keeps s itself and every key before it. Only keys strictly after s are removed.
                if (proj.lessThan(s, k))
                {
                    remove.Add(k);
                }
            }

            foreach (Stage k in remove)
            {
                Remove(k);
            }

            keys = Keys.ToList();
        }

        public void Update(Stage s, T stage_value)
        {
            base[s] = stage_value;
            last_used_key = null;

            keys = Keys.ToList();
        }

        /// <summary>
        /// Writes stageValue at s and at every later key, so stages from s onward all resolve to
        /// stageValue.
        /// </summary>
        public void UpdateAndPropagate(Stage s, T stageValue)
        {
            Update(s, stageValue);

            // Now update every entry at or after stage 's'.
            foreach (Stage key in keys.Where(key => proj.lessThanOrEqual(s, key)))
            {
                base[key] = stageValue;
            }
        }

        public new void Clear()
        {
            base.Clear();

            if (keys != null)
            {
                keys.Clear();
            }

            last_used_key = null;
        }

        public new bool Remove(Stage s)
        {
            if (base.ContainsKey(s))
            {
                base.Remove(s);
                last_used_key = null;

                if (keys != null)
                {
                    keys.Remove(s);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes all entries for a given value.
        /// </summary>
        /// <param name="value">The value to remove.</param>
        public void RemoveValue(T value)
        {
            List<Stage> removable_keys = new List<Stage>();

            // go through the entries and find all the keys with the argument value
            foreach (KeyValuePair<Stage, T> kvp in this)
            {
                if (kvp.Value.Equals(value))
                {
                    removable_keys.Add(kvp.Key);
                }
            }

            foreach (Stage key in removable_keys)
            {
                Remove(key);
            }
        }

        /// <summary>
        /// Performs a binary search to quickly find the last stage (of those in the dictionary) that
        /// is less than the argument value.
        /// </summary>
        /// <param name="value">The stage to query for.</param>
        /// <returns>The index of the last stage less than the argument value.</returns>
        int BinarySearchIndx(Stage value)
        {
            if (keys == null)
            {
                throw new ArgumentNullException("keys");
            }

            int lowerBound = 0;
            int upperBound = keys.Count() - 1;

            while (lowerBound < upperBound)
            {
                int idx = (upperBound + lowerBound) >> 1; // equivalent to the expression ((upperBound + lowerBound) / 2)

                if (proj.lessThan(keys[idx], value))
                {
                    lowerBound = idx + 1;
                }
                else
                {
                    upperBound = idx;
                }
            }

            // The loop stops at the last index without testing it, so this check moves past it
            // when that key is also before value.
            if (proj.lessThan(keys[lowerBound], value))
            {
                lowerBound++;
            }

            return lowerBound - 1;
        }

        public T DefaultValue
        {
            get
            {
                return default_value;
            }
        }
    }
}
