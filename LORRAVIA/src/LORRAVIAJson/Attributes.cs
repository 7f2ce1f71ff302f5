using System;

namespace LORRAVIAJson
{
    /// <summary>
    /// Marks a field or property to be written. Once any member of a class (or of its base classes)
    /// is marked, only the marked members are written, private ones included.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class SerializableAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a class whose members are written as part of the classes derived from it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class BaseClassAttribute : Attribute
    {
    }

    /// <summary>
    /// Values declared as this class (or one derived from it) are written with their concrete type,
    /// so they read back as that type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class RuntimeTypeAttribute : Attribute
    {
    }
}
