/*
 * Keeps a set of enum flags as bits in an int and tells a listener about each change. Every flag
 * goes through Convert.ToByte, so only enum values from 0 to 255 work, and larger values throw.
 * Each mutator saves the old bits, changes them, then passes old and new to notifyOfFlagChange.
 * That method works out which enum values turned off and on and invokes NotifyFlagsChanged with
 * the two lists, off first.
 */
using System;
using System.Collections.Generic;

namespace LORRAVIA
{
  public class ByteFlags<T> where T : Enum
  {
    protected int _flags;

    /// <summary>
    /// Invoked after every mutation, even when no bit changed; in that case both lists are empty.
    /// </summary>
    public FlagsChanged<T> NotifyFlagsChanged;

    public ByteFlags(params T[] flags)
    {
      _flags = 0;
      foreach (T flag in flags)
      {
        _flags |= Convert.ToByte(flag);
      }
    }

    public ByteFlags()
    {
      _flags = 0;
    }

    public ByteFlags(ByteFlags<T> other)
    {
      Copy(other);
    }

    protected ByteFlags(int flags)
    {
      _flags = flags;
    }

    protected void notifyOfFlagChange(int oldFlags, int newFlags)
    {
      // Example: old 0b0101 and new 0b0110 give differing 0b0011, removed 0b0001 and added 0b0010.
      var differingFlags = oldFlags ^ newFlags;
      var removedFlags = oldFlags & differingFlags;
      var addedFlags = newFlags & differingFlags;

      var turnedOnFlags = new List<T>();
      var turnedOffFlags = new List<T>();

      foreach (T enumVal in Enum.GetValues(typeof(T)))
      {
        byte asByte = Convert.ToByte(enumVal);
        // An enum value that overlaps both added and removed bits goes only into the turned-on
        // list, and a zero enum value never goes into either list.
        if ((asByte & addedFlags) != 0)
        {
          turnedOnFlags.Add(enumVal);
        }
        else if ((asByte & removedFlags) != 0)
        {
          turnedOffFlags.Add(enumVal);
        }
      }

      NotifyFlagsChanged?.Invoke(turnedOffFlags, turnedOnFlags);
    }

    public void Copy(ByteFlags<T> other)
    {
      var prevFlags = _flags;
      _flags = other._flags;
      notifyOfFlagChange(prevFlags, _flags);
    }

    public ByteFlags<T> Clone()
    {
      var returnVal = new ByteFlags<T>(this);
      return returnVal;
    }
    

    public bool AnyFlagsPresent()
    {
      return _flags != 0;
    }

    public bool IsFlagPresent(T flag)
    {
      return (_flags & Convert.ToByte(flag)) != 0;
    }

    public bool IsFlagOnlyPresent(T flag)
    {
      return (IsFlagPresent(flag) && ((_flags ^ Convert.ToByte(flag)) == 0));
    }

    public void ToggleFlag(T flag)
    {
      var prevFlags = _flags;
      _flags ^= Convert.ToByte(flag);
      notifyOfFlagChange(prevFlags, _flags);
    }

    public void SetFlag(T flag, bool isActive)
    {
      var prevFlags = _flags;
      byte asByte = Convert.ToByte(flag);
      if (isActive)
      {
        _flags |= asByte;
      }
      else
      {
        if (IsFlagPresent(flag))
        {
          _flags ^= asByte;
        }
      }
      notifyOfFlagChange(prevFlags, _flags);
    }

    public void ClearFlags()
    {
      var prevFlags = _flags;
      _flags = 0;
      notifyOfFlagChange(prevFlags, _flags);
    }
  }
}
