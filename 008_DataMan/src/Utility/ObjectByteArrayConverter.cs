/*
 * Extension methods that copy marshalable structures to and from byte arrays by pinning the array
 * and calling Marshal.StructureToPtr or PtrToStructure, plus a decoder for NUL-terminated strings.
 * The caller must size the array to at least the structure's marshalled size plus any offset,
 * since the pointer is used directly.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace DataMan.Utility
{
    public static class ObjectByteArrayConverter
    {
        public static void ObjectToByteArray(this object sourceObj, ref byte[] destinationArray)
        {
            unsafe
            {
                fixed ( byte* ptr = destinationArray )
                {
                    Marshal.StructureToPtr( sourceObj, (IntPtr)ptr, true );
                }
            }
        }

        public static void ObjectToByteArray(this object sourceObj, ref byte[] destinationArray, int destinationIndex)
        {
            unsafe
            {
                fixed (byte* ptr = destinationArray)
                {
                    // The offset is in bytes from the array's start, so several structures can be
                    // packed one after another, such as a header followed by its body.
                    Marshal.StructureToPtr(sourceObj, (IntPtr)( ptr + destinationIndex ), true);
                }
            }
        }

        public static void ByteArrayToObject(this byte[] sourceArray, ref object destinationObj)
        {
            unsafe
            {
                fixed ( byte* ptr = sourceArray )
                {
                    // Fills the existing destination instance in place instead of creating a new
                    // one.
                    Marshal.PtrToStructure((IntPtr)ptr, destinationObj);
                }
            }
        }

        public static object ByteArrayToObject(this byte[] sourceArray, Type destinationType)
        {
            unsafe
            {
                fixed ( byte* ptr = sourceArray )
                {
                    return Marshal.PtrToStructure((IntPtr)ptr, destinationType);
                }
            }
        }

        public static object ByteArrayToObject(this byte[] sourceArray, int sourceIndex, Type destinationType)
        {
            unsafe
            {
                fixed (byte* ptr = sourceArray)
                {
                    // Reads a structure starting sourceIndex bytes into the array, for example a
                    // body that follows a header.
                    return Marshal.PtrToStructure( (IntPtr)( ptr + sourceIndex ), destinationType );
                }

            }
        }

        public static string ByteArrayToString(this byte[] bytes)
        {
            // Decodes with the process default encoding and cuts at the first NUL, so "AB\0\0"
            // becomes "AB". Without a NUL the whole array is kept.
            string text = Encoding.Default.GetString(bytes);
            int index = text.IndexOf('\0');
            if (index >= 0)
            {
                text = text.Remove(index);
            }
            return text;
        }
    }
}
