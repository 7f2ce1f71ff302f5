/*
 * Keeps named locks, one per property name, each recording a reason plus an optional holder and
 * its type. AddLock replaces any lock already under a name. Queries return false or Unknown for
 * null or missing names instead of throwing. Clone and CopyTo give the copy its own Lock objects
 * but share the holder references. DisplayLock reads a PropertyLocker on every property get to
 * give a control its enabled state, tooltip text and tooltip visibility.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
namespace DorraRa
{
    /// <summary>
    /// Used to lock properties from being changed, used for control informtion
    /// </summary>
    public class PropertyLocker : ICopyable
    {
        /// <summary>
        /// Reasons for a lock
        /// </summary>
        public enum eLockReason
        {
            [Description("Completed Calibration")]
            Calibration,
            /// <summary>
            /// Unknown and GENERIC share the description "Locked", so their shown text is
            /// identical.
            /// </summary>
            [Description("Locked")]
            Unknown,
            [Description("GHB Strength Calibration")]
            GHBCalibration,
            [Description("MC Strength Calibration")]
            MCCalibration,
            [Description("Locked")]
            GENERIC,
            [Description("Hidden")]
            Hidden,
            [Description("Unavailable")]
            Unavailable,
        }
        /// <summary>
        /// Contains all the locks
        /// </summary>
        private Dictionary<String, Lock> Locks;

        /// <summary>
        /// Default constructor
        /// </summary>
        public PropertyLocker()
        {
            // Keys use the default string comparer, which is ordinal and case-sensitive, so "Name"
            // and "name" are separate locks.
            Locks = new Dictionary<string, Lock>();
        }
        /// <summary>
        /// Add a lock
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="lockReason"></param>
        /// <param name="lockHolder"></param>
        /// <returns></returns>
        public bool AddLock(String propertyName, eLockReason lockReason = eLockReason.Unknown, object lockHolder = null)
        {
            // Removing first lets Locks.Add below succeed, since Dictionary.Add throws on an
            // existing key; the newest reason and holder win. HasLock returns false for null, so
            // this runs before the null check without throwing.
            if (HasLock(propertyName))
            {
                RemoveLock(propertyName);
            }

            if (propertyName == null)
            {
                return false;
            }


            // The holder type stays null when no holder is given, which makes LockHolderInfo
            // return false for that lock.
            Type lockHolderType = null;
            if (lockHolder != null)
            {
                lockHolderType = lockHolder.GetType();
            }

            Locks.Add(propertyName, new Lock(propertyName , lockReason, lockHolder, lockHolderType));
            return true;
        }
        /// <summary>
        /// Remove a lock by name
        /// </summary>
        /// <param name="lockName"></param>
        /// <returns></returns>
        public bool RemoveLock(String lockName)
        {
            if (!HasLock(lockName))
            {
                return false;
            }
            Locks.Remove(lockName);
            return true;
        }

        /// <summary>
        /// Remove locks by names
        /// </summary>
        /// <param name="locksToRemove"></param>
        /// <returns></returns>
        public bool RemoveLocks(List<String> locksToRemove)
        {
            // Stops at the first name not present and returns false. Names before it are already
            // removed, and names after it are not attempted. For example, ["a","x","b"] with only
            // a and b locked removes a, returns false and keeps b.
            foreach (String lockName in locksToRemove)
            {
                if (!RemoveLock(lockName))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Check if we have a lock
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public bool HasLock(String propertyName)
        {
            if (propertyName == null)
            {
                return false;
            }
            Lock l;
            if (Locks.TryGetValue(propertyName, out l))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Get reason by lock name
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public PropertyLocker.eLockReason LockReason(String propertyName)
        {
            // Null and missing names both give Unknown, which is also the default reason AddLock
            // stores, so only HasLock tells them apart.
            if (propertyName == null)
            {
                return eLockReason.Unknown;
            }

            Lock l;
            if (Locks.TryGetValue (propertyName, out l))
            {
                return l.LockReason;
            }

            return PropertyLocker.eLockReason.Unknown;
        }
        /// <summary>
        /// Check if object has a lock
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="lockHolder"></param>
        /// <param name="lockHolderType"></param>
        /// <returns></returns>
        public bool LockHolderInfo(String propertyName, out Object lockHolder, out Type lockHolderType)
        {
            lockHolder = null;
            lockHolderType = null;

            if (propertyName == null)
            {
                return false;
            }
            Lock l;
            if (Locks.TryGetValue(propertyName, out l))
            {
                lockHolder = l.LockHolder;
                lockHolderType = l.LockHolderType;
            }
            // Returns true only when the lock exists and has a holder. A lock added without a
            // holder returns false with both outputs null.
            if (lockHolder == null || lockHolderType == null)
            {
                return false;
            }
            return true;
        }

        public void CopyTo(Object destination)
        {
            // The destination must be a PropertyLocker. Its existing locks are cleared, then each
            // entry is cloned, so later changes to one locker's Lock objects do not reach the
            // other.
            PropertyLocker dest = destination as PropertyLocker;

            dest.Locks.Clear();
            foreach (KeyValuePair<string, Lock> kvp in Locks)
            {
                dest.Locks.Add(kvp.Key, kvp.Value.Clone() as Lock);
            }
        }

        public Object Clone()
        {
            PropertyLocker clone = new PropertyLocker();

            CopyTo(clone);

            return clone;
        }

        public void RemoveAllWithLockReason(PropertyLocker.eLockReason lockReason)
        {
            // Keys are collected first and removed afterwards, because removing from a Dictionary
            // while enumerating it throws InvalidOperationException. Every collected key exists,
            // so RemoveLocks removes them all.
            List<String> locksToRemove = new List<String>();

            foreach (KeyValuePair<String, Lock> kvp in Locks)
            {
                if (kvp.Value.LockReason.Equals(lockReason))
                {
                    locksToRemove.Add(kvp.Key);
                }
            }

            RemoveLocks(locksToRemove);
        }

        public void RemoveAllWithLockHolder(Object lockholder)
        {
            List<String> locksToRemove = new List<String>();

            foreach (KeyValuePair<String, Lock> kvp in Locks)
            {
                // Object.Equals uses the holder's own Equals and treats two nulls as equal, so
                // passing null removes every lock that was added without a holder.
                if (Object.Equals(kvp.Value.LockHolder, lockholder))
                {
                    locksToRemove.Add(kvp.Key);
                }
            }

            RemoveLocks(locksToRemove);
        }
    }

    public class Lock : ICloneable
    {
        public Lock(String propertyName, PropertyLocker.eLockReason lockReason, Object lockHolder, System.Type lockHolderType)
        {
            LockReason = lockReason;
            PropertyName = propertyName;
            LockHolder = lockHolder;
            LockHolderType = lockHolderType;
        }

        public PropertyLocker.eLockReason LockReason
        {
            get;
            set;
        }
        public String PropertyName
        {
            get;
            set;
        }
        public Object LockHolder
        {
            get;
            set;
        }
        public System.Type LockHolderType
        {
            get;
            set;
        }
        public object Clone()
        {
            // The new Lock shares the same holder object and type; only the Lock record itself is
            // new.
            return new Lock(PropertyName,LockReason, LockHolder, LockHolderType);
        }
    }

    /// <summary>
    /// Computes its values from the referenced locker on every get, so adding or removing a lock
    /// shows up on the next read.
    /// </summary>
    public class DisplayLock : INotifyPropertyChanged
    {
        protected PropertyLocker _propertyLocker;
        protected String _propertyName;
        public DisplayLock(String propertyName, PropertyLocker propertyLocker)
        {
            _propertyLocker = propertyLocker;
            _propertyName = propertyName;
        }

        public bool IsEnabled
        {
            get { return !_propertyLocker.HasLock(_propertyName); }
        }

        public String ToolTipText
        {
            // Passes the reason to EnumHelper.Description; when no lock exists, that reason is
            // Unknown.
            get { return EnumHelper.Description(_propertyLocker.LockReason(_propertyName)); }
     
        }
        public System.Windows.Visibility IsToolTipVisible
        {
            get
            {
                if (IsEnabled)
                {
                    // Hidden, unlike Collapsed, keeps the tooltip's layout space while the control
                    // is enabled.
                    return System.Windows.Visibility.Hidden;
                }

                return System.Windows.Visibility.Visible;
            }                
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
