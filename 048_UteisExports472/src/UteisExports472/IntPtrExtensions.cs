using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace UteisExports472
{
    /// <summary>
    /// Extension methods over unmanaged pointers.
    /// </summary>
    public static class IntPtrExtensions
    {
        /// <summary>
        /// Converts a pointer to a generic list of objects, ensuring the correct memory offset is used.
        /// </summary>
        /// <typeparam name="T">Type of the objects to be returned.</typeparam>
        /// <param name="ptr">Pointer to the first object.</param>
        /// <param name="count">Object count in the pointer.</param>
        /// <returns>Generic list of Objects.</returns>
        public static List<T> ToList<T>(this IntPtr ptr, int count)
        {
            var list = new List<T>();

            for (int i = 0; i < count; i++)
            {
                T item = Marshal.PtrToStructure<T>(ptr);
                list.Add(item);

                // The address is advanced in 64-bit arithmetic by the marshalled size of T. For
                // example, with a 16-byte T, the items start at ptr, ptr+16, ptr+32 and so on.
                long iMemorySize = ptr.ToInt64() + Marshal.SizeOf<T>();
                ptr = new IntPtr(iMemorySize);
            }

            return list;
        }
    }
}
