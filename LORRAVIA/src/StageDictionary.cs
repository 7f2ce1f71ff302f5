using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.Linq;

namespace LORRAVIA
{
    /// <summary>
    /// A general class for associating values with a range of stages.
    /// The values are associated with a particular stage and all subsequent stages (unless overridden).
    /// </summary>
    public class StageDictionary<T> : SortedDictionary<Stage, T> 
        where T : ICloneable, IStageableValues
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
        /// Cache for sequential lookups. Every change to the entries sets last_used_key to null to
        /// drop this cache.
        /// </summary>
        Stage last_used_key;
        T last_used_value;

        /// <summary>
        /// Returned for stages before every key, and for any query while the dictionary is empty.
        /// </summary>
        T default_value;

        /// <summary>
        /// Constructor
        /// </summary>
        public StageDictionary(IStagedProject proj_, T initial_value) : base (new StageComparer(proj_))
        {
            proj = proj_;
            default_value = initial_value;
            keys = Keys.ToList();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public StageDictionary(IEnumerable<Stage> stages, IEnumerable<T> stage_values, IStagedProject proj_, T initial_value) : base(new StageComparer(proj_))
        {
            // When the counts differ, nothing is added and proj and default_value stay unset.
            if (stages.Count() != stage_values.Count())
            {
                return;
            }

            proj = proj_;
            default_value = initial_value;

            for(int i = 0; i < stages.Count(); i++)
            {
                Stage s = stages.ElementAt(i);
                T stage_value = stage_values.ElementAt(i);

                Add(s, stage_value);
            }

            keys = Keys.ToList();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public StageDictionary(IEnumerable<T> stage_values, IStagedProject proj_, T initial_value) : base(new StageComparer(proj_))
        {
            proj = proj_;
            default_value = initial_value;

            foreach (T val in stage_values)
            {
                Stage s = val.Stage;

                Add(s, val);
            }

            keys = Keys.ToList();
        }

        public StageDictionary(StageDictionary<T> copy_obj) : base(new StageComparer(copy_obj.proj))
        {
            copyFrom(copy_obj);
        }

        /// <summary>
        /// Drops each entry whose value equals the one before it, keeping the first of each run.
        /// Example: A,A,B,A at k0..k3 keep k0, k2 and k3. Equality is decided by T.Equals.
        /// </summary>
        public void Arxive()
        {
            List<Stage> removable_keys = new List<Stage>();

            int i = 0;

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
                    i = j;
                }
            }

            foreach (Stage s in removable_keys)
            {
                Remove(s);
            }
        }

        public void copyFrom(StageDictionary<T> copy_obj)
        {
            proj = copy_obj.proj;
            default_value = copy_obj.default_value;

            // Old entries are cleared first, so only copy_obj's entries remain afterwards.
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
                // Values are cloned because Add writes the Stage property into the stored value.
                // Without the clone, that write could change objects that copy_obj still holds.
                T val = (T)entry.Value.Clone();

                Add(entry.Key, val);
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
                T val = default_value;

                // An empty store answers every stage with default_value and skips the search.
                if (Count == 0)
                {
                    return default_value;
                }

                if (!TryGetValue(s, out val))
                {
                    // The cached value is reused only when s is exactly one stage index after the
                    // previous query.
                    if (last_used_key != null && proj.getIndex(s) - proj.getIndex(last_used_key) == 1)
                    {
                        // The requested stage is one after the previously requested stage,
                        // which saves us a binary search. We can return the previously used
                        // value.
                        val = last_used_value;
                    }
                    else
                    {
                        if (keys == null || keys.Count != Count)
                        {
                            keys = Keys.ToList();
                        }

                        // Gives the index of the last key before s, or -1 when s comes before
                        // every key. Example: keys at indices 1,4 and s at 3 gives 0.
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
                
                last_used_key = s;
                last_used_value = val;

                return val;
            }
        }

        /// <summary>
        /// Tests membership in the project's stage list, not in this dictionary.
        /// </summary>
        public new bool ContainsKey(Stage s)
        {
            return proj.Stages.Contains(s);
        }

        public void SetDefaultValue (T val)
        {
            default_value = val;
            last_used_key = null;
        }

        public new void Add(Stage s, T stage_value)
        {
            if (base.ContainsKey(s))
            {
                Update(s, stage_value);

                return;
            }

            // The stored value's Stage is set to its key, so each value records the stage it is
            // filed under.
            base.Add(s, stage_value);
            ((IStageableValues)base[s]).Stage = s;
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

                // Keys equal to s stay. Only keys strictly after s are removed.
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
            ((IStageableValues)base[s]).Stage = s;
            last_used_key = null;

            keys = Keys.ToList();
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
            // Result is in the range -1..keys.Count-1, where -1 means no key comes before value.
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

            // The loop never tests the final index, so this check moves past it when that key is
            // also before value.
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
