using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Media;
#if RFCEXE
using System.Linq;
#endif


namespace LORRAVIA
{
    public class PropertyList : KeyedCollection<string, PropertyData>, IReadOnlyObservableKeyedCollection<string, PropertyData>
    {
#region IReadonlyObservableKeyedCollection methods and members
        public bool ReadOnlyContainsKey(string key)
        { return Contains(key); }
        public bool ReadOnlyTryGetValue(string key, out PropertyData value)
        {
            bool contains = Contains(key);
            if(contains)
            {
                value = this[key];
                return contains;
            }
            value = null;
            return contains;
        }
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected override string GetKeyForItem(PropertyData item)
        {
            return item.ID;
        }
        protected override void ClearItems()
        {
            base.ClearItems();
            if(CollectionChanged != null)
            {
                CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
            }
        }
        protected override void InsertItem(int index, PropertyData item)
        {
            base.InsertItem(index, item);
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, item));
            }
        }
        protected override void SetItem(int index, PropertyData item)
        {
            PropertyData oldValue = Items[index];
            base.SetItem(index, item);
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, item, oldValue));
            }
        }
        protected override void RemoveItem(int index)
        {
            PropertyData oldValue = Items[index];
            base.RemoveItem(index);
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Remove, oldValue));
            }
        }

#endregion IReadonlyObservableKeyedCollection methods and members

        public static Color getDefaultPropertyColor(int index, IReadOnlyList<Color> DEFAULT_COLOURS, double BLEND_MAX_FACTOR, double BLEND_STEP_SIZE)
        {
            Color newCol = DEFAULT_COLOURS[index % DEFAULT_COLOURS.Count];
            if ((DEFAULT_COLOURS.Count) <= (index))
            {
                int steps = (int)Math.Ceiling(BLEND_MAX_FACTOR / BLEND_STEP_SIZE);
                int blendIndex = (index / DEFAULT_COLOURS.Count) % (steps * 2);
                byte toCol = blendIndex % 2 == 1 ? (byte)0 : (byte)255;
                int step = ((blendIndex) / 2) + 1;
                double blend = Math.Min(BLEND_MAX_FACTOR, (step * BLEND_STEP_SIZE));
                byte R = (byte)(newCol.R + blend * (toCol - newCol.R));
                byte G = (byte)(newCol.G + blend * (toCol - newCol.G));
                byte B = (byte)(newCol.B + blend * (toCol - newCol.B));

                newCol = Color.FromArgb(255, R, G, B);
            }
            return newCol;
        }

        public Color getNextDefaultColor(IReadOnlyList<Color> DEFAULT_COLOURS, double BLEND_MAX_FACTOR, double BLEND_STEP_SIZE)
        {
            return getDefaultPropertyColor(Count, DEFAULT_COLOURS, BLEND_MAX_FACTOR, BLEND_STEP_SIZE);
        }
    }
}
