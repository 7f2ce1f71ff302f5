/*
 * Declares contracts used across the library: copying to another object or cloning, paired begin
 * and end suppression calls, locker properties, a preview collection-changed event, and building a
 * WPF Binding for a control.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DorraRa
{
    public interface ICopyable
    {
        void CopyTo(Object destination);
        Object Clone();
    }


    public interface ISuppressableObject
    {
       void beginSuppressedActions();
       void endSuppressedActions();
    }

    public interface ILockableProperty
    {
        PropertyLocker Locker
        {
            get;set;
        }
    }

    public interface ILockableDisplay
    {
        DisplayLock DisplayLocker
        {
            get;
            set;
        }
    }

    public interface INotifyPreviewCollectionChanged
    {
        event NotifyCollectionChangedEventHandler PreviewCollectionChanged;
    }

    internal interface IBindingSettingControl
    {
        /// <summary>
        /// ValidatedTextBox implements this by returning a new Binding with g6 formatting and a
        /// DefaultRule first in its rules; the caller applies it.
        /// </summary>
        Binding CreateBindingForControl(PropertyPath Path, IValueConverter Converter,
            CultureInfo ConverterCulture, Object ConverterParameter, string ELementName, RelativeSource RelativeSource,
            Object Source, bool ValidatesOnDataErrors, bool ValidatesOnExceptions, String StringFormat,
            BindingMode Mode, UpdateSourceTrigger UpdateSourceTrigger, bool IsAsync);
    }
}
