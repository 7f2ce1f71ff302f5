using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace DorraRa
{
    /// <summary>
    /// Named native dll
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// Loads the native library using the path given.
        /// </summary>
        /// <param name="dllToLoad"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr LoadLibrary(string dllToLoad);

        /// <summary>
        /// Gets the procedure address for the passed function name which is a void* type.
        /// </summary>
        /// <param name="hModule"></param>
        /// <param name="procedureName"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

        /// <summary>
        /// Frees the native dll reference count.
        /// </summary>
        /// <param name="hModule"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// Gets the delegate for the specified CPP function.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dllHandle"></param>
        /// <param name="functionName"></param>
        /// <returns></returns>
        public static T getDelegateForFunction<T>(IntPtr dllHandle, string functionName) where T:class
        {          
            // Returns null when the export is missing, so callers must check before they invoke.
            T t = default(T);
            //Get function as IntPtr
            IntPtr ptr = GetProcAddress(dllHandle, functionName);
            //Convert the intptr to callable object through the cast
            if (ptr != IntPtr.Zero)
            {
                // T must be a delegate type whose signature matches the native export; any other
                // class gives an error from the marshaller.
                t = Marshal.GetDelegateForFunctionPointer(ptr,typeof(T)) as T;
            }
            return t;
        }
    }
}
