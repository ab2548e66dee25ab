/*
 * Converts between objects and flat byte arrays by reflection. StreamToStructure reads a type's
 * public instance fields, base-class fields first as listed by getFieldInfo, from a running offset
 * into a byte array; StructureToStream writes them back in the same order, so the two must agree
 * on layout. Fields whose type lies outside the System namespace are treated as nested structures
 * and handled recursively, and arrays take their element count from MarshalAs SizeConst. System
 * fields go through GetValueFromBytes or GetFieldBytesFromObject, which use BitConverter and so
 * the machine's byte order. SizeOf computes the byte size a type occupies under these rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using DataMan.Diagnostics;
using DataMan.Utility;

namespace DataMan
{
    /// <summary>
    /// Inside namespace DataMan this class hides System.Runtime.InteropServices.Marshal, so an
    /// unqualified Marshal.SizeOf in this namespace, as in Packet, calls the reflection-based
    /// SizeOf below.
    /// </summary>
    public static class Marshal
    {
        /// <summary>
        /// Stream으로 들어오는 데이타로부터 정보를 인식하여 구조체에 할당합니다.
        /// </summary>
        /// <param name="sourceArray">추출할 소스 바이트배열</param>
        /// <param name="sourceIndex">소스 인덱스</param>
        /// <param name="destinationType">생성할 구조체</param>
        /// <param name="length">입력된 바이트 배열로부터 생성한 구조체의 길이를 반환합니다.</param>
        /// <returns>생성된 구조체 객체</returns>
        public static object StreamToStructure(byte[] sourceArray, int sourceIndex, Type destinationType, ref int length)
        {
            // Holds the byte count consumed by the most recent field or element read; it is reused
            // across fields and added to the running length after each one.
            var localLength = 0;

            // length is both the running offset from sourceIndex while fields are read and, on
            // return, the total number of bytes consumed.
            length = 0;

            // With no input bytes, a non-System type comes back default-constructed with its
            // fields at their defaults, and a System type comes back as null; length stays 0
            // either way.
            if (sourceArray == null)
            {
                if (destinationType.Namespace != "System")
                {
                    return Activator.CreateInstance(destinationType);
                }

                return null;
            }

            // A System-namespace destination such as Int32 is decoded as one value by
            // GetValueFromBytes, which reports the bytes it consumed through length.
            if (destinationType.Namespace == "System")
            {
                return GetValueFromBytes(sourceArray, destinationType, 0, SizeOf(destinationType), ref length);
            }

            // Activator.CreateInstance needs a value type or a public parameterless constructor;
            // the instance is then filled one field at a time.
            var obj = Activator.CreateInstance(destinationType);

            // The order of this list is the wire layout: each field is read directly after the
            // previous one, and StructureToStream writes in the same order.
            var fi = destinationType.getFieldInfo().ToArray();
            // ReSharper disable InconsistentNaming
            var val = new object();
            // ReSharper restore InconsistentNaming

            foreach (var p in fi)
            {
                // Field types outside System, nested structures or arrays of them, are read by
                // recursing into StreamToStructure at the current offset.
                if(p.FieldType.Namespace != "System")
                {
                    if (p.FieldType.IsArray)
                    {
                        // An array field must carry a MarshalAs attribute, because att[0] is read
                        // unconditionally and its SizeConst fixes how many elements are read,
                        // whatever the data holds.
                        var att = (MarshalAsAttribute[])p.GetCustomAttributes(typeof(MarshalAsAttribute), true);

                        // ReSharper disable InconsistentNaming
                        var size = att[0].SizeConst;
                        // ReSharper restore InconsistentNaming

                        var arr = Array.CreateInstance(p.FieldType.GetElementType(), size);

                        // ReSharper disable InconsistentNaming
                        for (var i = 0; i < size; i++)
                        {
                            object tmpVal = Activator.CreateInstance(p.FieldType.GetElementType());

                            // Each element starts at sourceIndex + length, and length already
                            // includes the elements before it; three 6-byte elements after a
                            // 4-byte field are read at relative offsets 4, 10 and 16.
                            tmpVal = StreamToStructure(sourceArray, sourceIndex + length, p.FieldType.GetElementType(), ref localLength);
                            // ReSharper restore InconsistentNaming

                            arr.SetValue(tmpVal, i);

                            // Element sizes go straight into length here so the next element
                            // starts after this one.
                            length = length + localLength;
                        }

                        val = arr;
                        // Reset because the elements' bytes were already added to length inside
                        // the loop; the addition after SetValue must add nothing for the array as
                        // a whole.
                        localLength = 0;
                    }
                    else
                    {
                        val = Activator.CreateInstance(p.FieldType);

                        // A nested structure is read recursively; its total consumed size comes
                        // back in localLength and is added below.
                        val = StreamToStructure(sourceArray, sourceIndex + length, p.FieldType, ref localLength);
                    }
                }
                else
                {
                    // System-typed fields, scalars or primitive arrays, are decoded at the current
                    // offset, and the byte count they take is returned in localLength.
                    val = GetValueFromBytes(sourceArray, p, sourceIndex + length, ref localLength);
                }

                // FieldInfo.SetValue on a boxed struct updates the boxed copy held in obj, which
                // is the object returned.
                p.SetValue(obj, val);

                // Advances the running offset past the field just read.
                length = length + localLength;
            }

            return obj;
        }

        /// <summary>
        /// 구조체로부터 Stream을 생성합니다.
        /// </summary>
        /// <param name="sourceObj">Stream을 생성할 원본 객체</param>
        /// <param name="destinationArray">생성할 소스 바이트배열</param>
        /// <param name="curIndex">현재 타겟인덱스</param>
        /// <param name="length">생성된 바이트배열의 길이</param>
        public static void StructureToStream(object sourceObj, ref byte[] destinationArray, int curIndex, ref int length)
        {
            // Same field order as StreamToStructure, so bytes written here read back field for
            // field.
            var fi = sourceObj.GetType().getFieldInfo().ToArray();
            // Kept so the total bytes written can be derived from how far curIndex moved.
            var startIndex = curIndex;
            length = 0;

            foreach (var p in fi)
            {
                // Non-System field types are written recursively starting at the current index.
                if (p.FieldType.Namespace != "System")
                {
                    if (p.FieldType.IsArray)
                    {
                        var att = (MarshalAsAttribute[])p.GetCustomAttributes(typeof(MarshalAsAttribute), true);
                        // The count comes from SizeConst rather than the array's own length, so
                        // the field's array must hold at least SizeConst elements or GetValue(i)
                        // throws.
                        var size = att[0].SizeConst;

                        for (var i = 0; i < size; i++)
                        {
                            // The recursive call sets length to the element's byte size, which
                            // then moves curIndex so the next element follows directly.
                            StructureToStream(((Array)p.GetValue(sourceObj)).GetValue(i), ref destinationArray, curIndex, ref length);

                            curIndex += length;
                        }

                        // Zeroed because curIndex already moved past every element; without this
                        // the shared curIndex += length below would skip the last element's size a
                        // second time.
                        length = 0;
                    }
                    else
                    {
                        // The recursive call writes the nested structure and leaves its total byte
                        // count in length for the advance below.
                        StructureToStream(p.GetValue(sourceObj), ref destinationArray, curIndex, ref length);
                    }
                }
                else
                {
                    // Bytes for a System-typed field; their count, not SizeOf, decides how far the
                    // index moves.
                    var temp = GetFieldBytesFromObject(sourceObj, p);

                    // destinationArray is not resized here, so the caller must have sized it for
                    // the whole structure, for example with SizeOf.
                    ByteArrayCopy(temp, 0, temp.Length, ref destinationArray, curIndex);

                    length = temp.Length;
                }
                // Moves the write position past the field just written.
                curIndex += length;
            }

            // Reports the bytes written for this object; starting at index 4 with two Int32
            // fields, curIndex ends at 12 and length is 8.
            length = curIndex - startIndex;
        }

        /// <summary>
        /// Builds the field list by recursing up the base-type chain and appending the type's own
        /// fields after its ancestors', so base-class fields come first. DeclaredOnly keeps each
        /// field from appearing twice. For a struct the chain continues through ValueType and
        /// Object, which add no public instance fields.
        /// </summary>
        public static List<FieldInfo> getFieldInfo(this Type type)
        {
            var Fi = new List<FieldInfo>();
            var newFi = new List<FieldInfo>();

            // Only public instance fields take part; private, internal and static fields are never
            // serialized.
            Fi = type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance).ToList();

            if (type.BaseType != null)
            {
                newFi = getFieldInfo(type.BaseType);
                newFi.AddRange(Fi);
                Fi = newFi;
            }
            return Fi;
        }

        /// <summary>
        /// 형식의 인스턴스에 의해 사용된 메모리 크기
        /// </summary>
        /// <param name="type">Size를 구할 구조체 타입</param>
        /// <returns>type 형식의 인스턴스에 의해 사용된 메모리 크기</returns>
        public static int SizeOf(Type type)
        {
            // Sums the byte size of each public field returned by Type.GetFields(), following the
            // same System/non-System and array rules as the read and write paths.
            var fi = type.GetFields();
            var length = 0;

            foreach (var p in fi)
            {

                if (p.FieldType.Namespace != "System")
                {
                    if (!p.FieldType.IsArray)
                    {
                        // A nested structure adds its own computed size, found recursively.
                        length += SizeOf(p.FieldType);
                    }
                    else
                    {
                        var att = (MarshalAsAttribute[])p.GetCustomAttributes(typeof(MarshalAsAttribute), true);
                        // An array of structures adds SizeConst times the element size; four
                        // 6-byte elements add 24.
                        length += att[0].SizeConst * SizeOf(p.FieldType.GetElementType());
                    }
                }
                else
                {
                    if (p.FieldType.IsArray)
                    {
                        var att = (MarshalAsAttribute[])p.GetCustomAttributes(typeof(MarshalAsAttribute), true);
                        var size = att[0].SizeConst;

                        // Primitive arrays are matched by type name; each adds SizeConst times its
                        // element width, so an Int32[] with SizeConst 10 adds 40. Any array type
                        // without a case adds nothing.
                        switch(p.FieldType.Name)
                        {
                            case "Boolean[]":
                                length += size * 1;
                                break;
                            case "SByte[]":
                                length += size * 1;
                                break;
                            case "byte[]":
                                length += size * 1;
                                break;
                            case "Byte[]":
                                length += size * 1;
                                break;
                            case "char[]":
                                length += size * 2;
                                break;
                            case "Char[]":
                                length += size * 2;
                                break;
                            case "Decimal[]":
                                length += size * 16;
                                break;
                            case "Double[]":
                                length += size * 8;
                                break;
                            case "Int16[]":
                                length += size * 2;
                                break;
                            case "Int32[]":
                                length += size * 4;
                                break;
                            case "Int64[]":
                                length += size * 8;
                                break;
                            case "Single[]":
                                length += size * 4;
                                break;
                            case "UInt16[]":
                                length += size * 2;
                                break;
                            case "UInt32[]":
                                length += size * 4;
                                break;
                            case "UInt64[]":
                                length += size * 8;
                                break;
                        }
                    }
                    else
                    {
                        // Scalar widths here match what BitConverter reads and writes for each
                        // type. Any System type without a case, such as String, adds 0.
                        switch (Type.GetTypeCode(p.FieldType))
                        {
                            case TypeCode.Boolean:
                                length += 1;
                                break;
                            case TypeCode.SByte:
                                length += 1;
                                break;
                            case TypeCode.Byte:
                                length += 1;
                                break;
                            case TypeCode.Char:
                                length += 2;
                                break;
                            case TypeCode.Decimal:
                                length += 16;
                                break;
                            case TypeCode.Double:
                                length += 8;
                                break;
                            case TypeCode.Int16:
                                length += 2;
                                break;
                            case TypeCode.Int32:
                                length += 4;
                                break;
                            case TypeCode.Int64:
                                length += 8;
                                break;
                            case TypeCode.Single:
                                length += 4;
                                break;
                            case TypeCode.UInt16:
                                length += 2;
                                break;
                            case TypeCode.UInt32:
                                length += 4;
                                break;
                            case TypeCode.UInt64:
                                length += 8;
                                break;
                        }
                    }
                }
            }

            // The total is a fixed size that does not depend on any instance's actual contents.
            return length;
        }

        /// <summary>
        /// 바이트배열로부터 특정 타입의 객체를 생성합니다.
        /// </summary>
        /// <param name="bytes">객체를 생성할 바이트 배열</param>
        /// <param name="type">생성할 객체의 타입</param>
        /// <param name="startIndex">바이트 배열으로부터 정보를 분석할 시작위치</param>
        /// <param name="arraySize">생성할 객체의 사이즈 (생성되는 객체가 배열이 아닌 경우 0으로 지정)</param>
        /// <param name="length">객체의 길이</param>
        public static object GetValueFromBytes(byte[] bytes, Type type, int startIndex, int arraySize, ref int length)
        {
            // ReSharper disable PossibleNullReferenceException
            // ReSharper disable InconsistentNaming
            var value = new object();
            // ReSharper restore InconsistentNaming
            // ReSharper restore PossibleNullReferenceException

            try
            {
                // Array types use arraySize as the element count and need the MarshalAs size from
                // the caller; scalar types ignore arraySize.
                if (type.IsArray)
                {
                    // Array의 길이가 넘치는 경우 Return
                    if (bytes.Length < startIndex + arraySize) { return null; }

                    // Array types are matched by name. Each case reads arraySize elements at
                    // startIndex plus index times element width and sets length to the bytes used.
                    // An unmatched type returns the placeholder object with length unchanged.
                    switch (type.Name)
                    {
                        case "Boolean[]":
                            // ReSharper disable HeuristicUnreachableCode
                            // ReSharper disable LocalVariableHidesMember
                            var boolArr = new bool[arraySize];
                            // BitConverter.ToBoolean treats any nonzero byte as true and reads one
                            // byte per element.
                            for (var i = 0; i < arraySize; i++) { boolArr[i] = BitConverter.ToBoolean(bytes, startIndex + i); }
                            value = boolArr;
                            length = arraySize;
                            break;
                            // ReSharper restore LocalVariableHidesMember
                            // ReSharper restore HeuristicUnreachableCode
                        case "SByte[]":
                            // ReSharper disable LocalVariableHidesMember
                            var sbyteArr = new sbyte[arraySize];
                            // The cast keeps the bit pattern, so a byte 0xFF becomes -1.
                            for (var i = 0; i < arraySize; i++) { sbyteArr[i] = (sbyte)bytes[startIndex + i]; }
                            value = sbyteArr;
                            length = arraySize;
                            break;
                            // ReSharper restore LocalVariableHidesMember
                        case "Byte[]":
                            // ByteArrayCopy returns a new array, so the result does not share
                            // storage with bytes.
                            value = ByteArrayCopy(bytes, startIndex, arraySize);
                            length = arraySize;
                            break;
                        case "Char[]":
                            // ReSharper disable LocalVariableHidesMember
                            var charArr = new char[arraySize];
                            // Elements are two bytes apart; three chars starting at offset 10 are
                            // read at 10, 12 and 14, and length becomes 6.
                            for (var i = 0; i < arraySize; i++) { charArr[i] = BitConverter.ToChar(bytes, startIndex + (i * 2)); }
                            value = charArr;
                            length = arraySize * 2;
                            break;
                            // ReSharper restore LocalVariableHidesMember
                        case "Double[]":
                            // ReSharper disable LocalVariableHidesMember
                            var doubleArr = new double[arraySize];
                            for (var i = 0; i < arraySize; i++) { doubleArr[i] = BitConverter.ToDouble(bytes, startIndex + (i * 8)); }
                            value = doubleArr;
                            length = arraySize * 8;
                            break;
                            // ReSharper restore LocalVariableHidesMember
                        case "Int16[]":
                            // ReSharper disable LocalVariableHidesMember
                            var int16Arr = new short[arraySize];
                            for (var i = 0; i < arraySize; i++) { int16Arr[i] = BitConverter.ToInt16(bytes, startIndex + (i * 2)); }
                            value = int16Arr;
                            length = arraySize * 2;
                            break;
                            // ReSharper restore LocalVariableHidesMember
                        case "Int32[]":
                            // ReSharper disable LocalVariableHidesMember
                            var int32Arr = new int[arraySize];
                            for (var i = 0; i < arraySize; i++) { int32Arr[i] = BitConverter.ToInt32(bytes, startIndex + (i * 4)); }
                            value = int32Arr;
                            length = arraySize * 4;
                            break;
                            // ReSharper restore LocalVariableHidesMember
                        case "Int64[]":
                            // ReSharper disable LocalVariableHidesMember
                            var int64Arr = new long[arraySize];
                            for (var i = 0; i < arraySize; i++) { int64Arr[i] = BitConverter.ToInt64(bytes, startIndex + (i * 8)); }
                            value = int64Arr;
                            length = arraySize * 8;
                            break;
                            // ReSharper restore LocalVariableHidesMember
                        case "UInt16[]":
                            // ReSharper disable LocalVariableHidesMember
                            var uint16Arr = new ushort[arraySize];
                            for (var i = 0; i < arraySize; i++) { uint16Arr[i] = BitConverter.ToUInt16(bytes, startIndex + (i * 2)); }
                            value = uint16Arr;
                            length = arraySize * 2;
                            break;
                            // ReSharper restore LocalVariableHidesMember
                        case "UInt32[]":
                            // ReSharper disable LocalVariableHidesMember
                            var uint32Arr = new uint[arraySize];
                            for (var i = 0; i < arraySize; i++) { uint32Arr[i] = BitConverter.ToUInt32(bytes, startIndex + (i * 4)); }
                            value = uint32Arr;
                            length = arraySize * 4;
                            break;
                            // ReSharper restore LocalVariableHidesMember
                        case "UInt64[]":
                            // ReSharper disable LocalVariableHidesMember
                            var uint64Arr = new ulong[arraySize];
                            for (var i = 0; i < arraySize; i++) { uint64Arr[i] = BitConverter.ToUInt64(bytes, startIndex + (i * 8)); }
                            value = uint64Arr;
                            length = arraySize * 8;
                            break;
                            // ReSharper restore LocalVariableHidesMember
                    }
                }
                else
                {
                    // Each scalar case sets length first and then checks bounds, so a short buffer
                    // returns null with length already set; an Int32 at index 6 of an 8-byte array
                    // gives null and length 4.
                    switch (Type.GetTypeCode(type))
                    {
                        case TypeCode.Boolean:
                            length = 1;
                            if (bytes.Length < startIndex + length) { return null; }
                            value = BitConverter.ToBoolean(bytes, startIndex);
                            break;
                        case TypeCode.SByte:
                            length = 1;
                            if (bytes.Length < startIndex + length) { return null; }
                            value = (sbyte)bytes[startIndex];
                            break;
                        case TypeCode.Byte:
                            length = 1;
                            if (bytes.Length < startIndex + length) { return null; }
                            // Takes the single byte through a one-byte copy rather than indexing.
                            value = ByteArrayCopy(bytes, startIndex, 1)[0];
                            break;
                        case TypeCode.Char:
                            length = 2;
                            if (bytes.Length < startIndex + length) { return null; }
                            value = BitConverter.ToChar(bytes, startIndex);
                            break;
                        case TypeCode.Double:
                            length = 8;
                            if (bytes.Length < startIndex + length) { return null; }
                            value = BitConverter.ToDouble(bytes, startIndex);
                            break;
                        case TypeCode.Int16:
                            length = 2;
                            if (bytes.Length < startIndex + length) { return null; }
                            value = BitConverter.ToInt16(bytes, startIndex);
                            break;
                        case TypeCode.Int32:
                            length = 4;
                            if (bytes.Length < startIndex + length) { return null; }
                            value = BitConverter.ToInt32(bytes, startIndex);
                            break;
                        case TypeCode.Int64:
                            length = 8;
                            if (bytes.Length < startIndex + length) { return null; }
                            value = BitConverter.ToInt64(bytes, startIndex);
                            break;
                        case TypeCode.Single:
                            length = 4;
                            if (bytes.Length < startIndex + length) { return null; }
                            value = BitConverter.ToSingle(bytes, startIndex);
                            break;
                        case TypeCode.UInt16:
                            length = 2;
                            if (bytes.Length < startIndex + length) { return null; }
                            value = BitConverter.ToUInt16(bytes, startIndex);
                            break;
                        case TypeCode.UInt32:
                            length = 4;
                            if (bytes.Length < startIndex + length) { return null; }
                            value = BitConverter.ToUInt32(bytes, startIndex);
                            break;
                        case TypeCode.UInt64:
                            length = 8;
                            if (bytes.Length < startIndex + length) { return null; }
                            value = BitConverter.ToUInt64(bytes, startIndex);
                            break;
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception is logged and swallowed; the method then returns whatever value
                // held at that point, the placeholder object if no case finished.
                SolralixDebug.WriteLine("Exception : {0} - {1}", ex.GetBaseException().StackTrace, ex);
            }

            // Returns a boxed value, a primitive array, or null when bounds checks fail.
            return value;
        }

        /// <summary>
        /// 바이트배열로부터 특정 타입의 객체를 생성합니다.
        /// </summary>
        /// <param name="bytes">객체를 생성할 바이트 배열</param>
        /// <param name="fi">생성할 객체의 필드정보</param>
        /// <param name="startIndex">바이트 배열으로부터 정보를 분석할 시작위치</param>
        /// <param name="length">객체의 길이</param>
        public static object GetValueFromBytes(byte[] bytes, FieldInfo fi, int startIndex, ref int length)
        {
            // ReSharper disable InconsistentNaming
            if (bytes == null) { return null; }
            // ReSharper restore InconsistentNaming

            var value = new object();
            // Stays 0 for scalar fields, where GetValueFromBytes ignores the array size.
            var size = 0;

            if (fi.FieldType.IsArray)
            {
                var array = (MarshalAsAttribute[])fi.GetCustomAttributes(typeof(MarshalAsAttribute), true);
                // The MarshalAs SizeConst supplies the element count for array fields; a field
                // without the attribute fails on array[0].
                size = array[0].SizeConst;
            }

            // Delegates to the Type overload, which sets length to the bytes consumed.
            value = GetValueFromBytes(bytes, fi.FieldType, startIndex, size, ref length);
            return value;
        }

        /// <summary>
        /// 필드타입 객체로부터 바이트 배열을 생성한다.
        /// </summary>
        /// <param name="obj">원본객체</param>
        /// <param name="fi">필드정보</param>
        public static byte[] GetFieldBytesFromObject(object obj, FieldInfo fi)
        {
            // Stays null for field types without a case below, for example Double[] or Char[].
            byte[] value = null;

            if (fi.FieldType.IsArray)
            {
                var array = (MarshalAsAttribute[])fi.GetCustomAttributes(typeof(MarshalAsAttribute), true);
                var size = array[0].SizeConst;
                
                switch (fi.FieldType.Name)
                {
                    case "Boolean[]":
                        // The output is fixed at SizeConst bytes, one byte per flag (1 or 0); a
                        // shorter array leaves the remaining bytes 0, and the field's array must
                        // not be longer than SizeConst.
                        value = new byte[size];
                        var bltmp = (bool[])fi.GetValue(obj);
                        for (var i = 0; i < bltmp.Length; i++)
                        {
                            value[i] = (byte)(bltmp[i] ? 1 : 0);
                        }
                        break;
                    // The result is the field's own array cast to byte[], so its length is the
                    // array's length, not SizeConst.
                    case "SByte[]":
                        // ReSharper disable PossibleNullReferenceException
                        value = new byte[size];
                        // ReSharper restore PossibleNullReferenceException
                        value = (byte[])fi.GetValue(obj);
                        break;
                    // The buffer is the larger of SizeConst and the actual length; SizeConst 8
                    // with 3 bytes gives 8 bytes with the last 5 zero, while a longer array is
                    // kept whole.
                    case "Byte[]":
                        var btmp = (byte[])fi.GetValue(obj);
                        // ReSharper disable PossibleNullReferenceException
                        value = new byte[Math.Max(size, btmp.Length)];
                        // ReSharper restore PossibleNullReferenceException
                        ByteArrayCopy(btmp, 0, btmp.Length, ref value, 0);
                        break;
                    // Each value goes to offset 4*i in a buffer of SizeConst*4 bytes; unfilled
                    // slots stay zero. The field's array must not exceed SizeConst elements.
                    case "Int32[]":
                        // ReSharper disable PossibleNullReferenceException
                        value = new byte[size * 4];
                        // ReSharper restore PossibleNullReferenceException
                        var itmp = (int[])fi.GetValue(obj);
                        for (var i = 0; i < itmp.Length; i++)
                        {
                            var tmp = BitConverter.GetBytes(itmp[i]);
                            ByteArrayCopy(tmp, 0, tmp.Length, ref value, 4 * i);
                        }
                        break;
                    // Same pattern as Int32[] with 2-byte elements at offset 2*i.
                    case "Int16[]":
                        value = new byte[size * 2];
                        var itmp16 = (short[])fi.GetValue(obj);
                        for (var i = 0; i < itmp16.Length; i++)
                        {
                            var tmp = BitConverter.GetBytes(itmp16[i]);
                            ByteArrayCopy(tmp, 0, tmp.Length, ref value, 2 * i);
                        }
                        break;
                    // Same pattern with 8-byte elements at offset 8*i.
                    case "Int64[]":
                        value = new byte[size * 8];
                        var itmp64 = (long[])fi.GetValue(obj);
                        for (var i = 0; i < itmp64.Length; i++)
                        {
                            var tmp = BitConverter.GetBytes(itmp64[i]);
                            ByteArrayCopy(tmp, 0, tmp.Length, ref value, 8 * i);
                        }
                        break;
                    // Unsigned 16-bit values, 2 bytes each at offset 2*i.
                    case "UInt16[]":
                        // ReSharper disable PossibleNullReferenceException
                        value = new byte[size * 2];
                        // ReSharper restore PossibleNullReferenceException
                        var utmp16 = (ushort[])fi.GetValue(obj);
                        for (var i = 0; i < utmp16.Length; i++)
                        {
                            var tmp = BitConverter.GetBytes(utmp16[i]);
                            ByteArrayCopy(tmp, 0, tmp.Length, ref value, 2 * i);
                        }
                        break;
                    // Unsigned 32-bit values, 4 bytes each at offset 4*i.
                    case "UInt32[]":
                        // ReSharper disable PossibleNullReferenceException
                        value = new byte[size * 4];
                        // ReSharper restore PossibleNullReferenceException
                        var utmp32 = (uint[])fi.GetValue(obj);
                        for (var i = 0; i < utmp32.Length; i++)
                        {
                            var tmp = BitConverter.GetBytes(utmp32[i]);
                            ByteArrayCopy(tmp, 0, tmp.Length, ref value, 4 * i);
                        }
                        break;
                }
            }
            else
            {
                // Scalars are unboxed to their exact type before BitConverter.GetBytes, since
                // unboxing to a different type throws InvalidCastException.
                switch (Type.GetTypeCode(fi.FieldType))
                {
                    case TypeCode.Boolean:
                        // ReSharper disable PossibleNullReferenceException
                        value = BitConverter.GetBytes((bool)fi.GetValue(obj));
                        // ReSharper restore PossibleNullReferenceException
                        break;
                    // Byte has no BitConverter overload, so it is placed in a one-byte array
                    // directly.
                    case TypeCode.Byte:
                        // ReSharper disable PossibleNullReferenceException
                        value = new byte[1];
                        // ReSharper restore PossibleNullReferenceException
                        value[0] = (byte)fi.GetValue(obj);
                        break;
                    case TypeCode.Char:
                        // ReSharper disable PossibleNullReferenceException
                        value = BitConverter.GetBytes((char)fi.GetValue(obj));
                        // ReSharper restore PossibleNullReferenceException
                        break;
                    case TypeCode.Double:
                        // ReSharper disable PossibleNullReferenceException
                        value = BitConverter.GetBytes((double)fi.GetValue(obj));
                        // ReSharper restore PossibleNullReferenceException
                        break;
                    case TypeCode.Int16:
                        // ReSharper disable PossibleNullReferenceException
                        value = BitConverter.GetBytes((short)fi.GetValue(obj));
                        // ReSharper restore PossibleNullReferenceException
                        break;
                    case TypeCode.Int32:
                        // ReSharper disable PossibleNullReferenceException
                        value = BitConverter.GetBytes((int)fi.GetValue(obj));
                        // ReSharper restore PossibleNullReferenceException
                        break;
                    case TypeCode.Int64:
                        // ReSharper disable PossibleNullReferenceException
                        value = BitConverter.GetBytes((long)fi.GetValue(obj));
                        // ReSharper restore PossibleNullReferenceException
                        break;
                    case TypeCode.SByte:
                        // ReSharper disable PossibleNullReferenceException
                        value = BitConverter.GetBytes((sbyte)fi.GetValue(obj));
                        // ReSharper restore PossibleNullReferenceException
                        break;
                    case TypeCode.Single:
                        // ReSharper disable PossibleNullReferenceException
                        value = BitConverter.GetBytes((float)fi.GetValue(obj));
                        // ReSharper restore PossibleNullReferenceException
                        break;
                    case TypeCode.UInt16:
                        // ReSharper disable PossibleNullReferenceException
                        value = BitConverter.GetBytes((ushort)fi.GetValue(obj));
                        // ReSharper restore PossibleNullReferenceException
                        break;
                    case TypeCode.UInt32:
                        // ReSharper disable PossibleNullReferenceException
                        value = BitConverter.GetBytes((uint)fi.GetValue(obj));
                        // ReSharper restore PossibleNullReferenceException
                        break;
                    case TypeCode.UInt64:
                        // ReSharper disable PossibleNullReferenceException
                        value = BitConverter.GetBytes((ulong)fi.GetValue(obj));
                        // ReSharper restore PossibleNullReferenceException
                        break;
                }
            }
            // The caller copies these bytes into the stream and advances by their length.
            return value;
        }

        /// <summary>
        /// 필드타입 객체로부터 String 형식의 문자열을 생성합니다.
        /// </summary>
        /// <param name="obj">원본객체</param>
        /// <param name="fi">필드정보</param>
        public static string GetFieldValueFromObject(object obj, FieldInfo fi)
        {
            string value = null;

            if (fi.FieldType.IsArray)
            {
                // Array fields are turned into bytes and decoded as UTF-8 up to the first NUL;
                // other fields use their ToString, which requires a non-null value.
                value = GetFieldBytesFromObject(obj, fi).ByteArrayToString();
            }
            else
            {
                // ReSharper disable PossibleNullReferenceException
                value = fi.GetValue(obj).ToString();
                // ReSharper restore PossibleNullReferenceException
            }
            return value;
        }

        /// <summary>
        /// 바이트배열의 원본인덱스에서부터 정해진 크기만큼 지정된 대상 바이트배열의 지정된 인덱스에 복사합니다.
        /// </summary>
        /// <param name="sourceArray">원본 바이트 배열</param>
        /// <param name="sourceIndex">원본 바이트배열의 인덱스</param>
        /// <param name="itemSize">복사될 바이트의 크기</param>
        /// <param name="destinationArray">복사될 바이트배열</param>
        /// <param name="destinationIndex">복사될 바이트배열의 인덱스</param>
        public static void ByteArrayCopy(byte[] sourceArray, int sourceIndex, int itemSize, ref byte[] destinationArray, int destinationIndex)
        {
            // ReSharper disable InconsistentNaming
            var tmp = sourceArray;
            
            // Positive when more bytes are requested than the source array holds.
            var temp = itemSize - tmp.Length;
            // The count copied is the smaller of itemSize and the source's full length; asking for
            // 4 bytes from a 10-byte array copies 4.
            var index = (sourceArray.Length > itemSize) ? itemSize : sourceArray.Length;

            // Array.Copy throws if sourceIndex plus the count runs past the source or the
            // destination lacks room; the destination is never resized despite being passed by
            // ref.
            Array.Copy(tmp, sourceIndex, destinationArray, destinationIndex, index);

            if (temp > 0)
            {
                tmp[tmp.Length] = 0;
            }
            // ReSharper restore InconsistentNaming
        }

        /// <summary>
        /// 바이트배열의 원본인덱스에서부터 정해진 크기만큼 지정된 대상 바이트배열의 지정된 인덱스에 복사합니다.
        /// </summary>
        /// <param name="sourceArray">원본 바이트 배열</param>
        /// <param name="sourceIndex">원본 바이트배열의 인덱스</param>
        /// <param name="itemSize">복사될 바이트의 크기</param>
        public static byte[] ByteArrayCopy(byte[] sourceArray, int sourceIndex, int itemSize)
        {
            // A fresh array of itemSize bytes, so any bytes not copied remain zero.
            var temp = new byte[itemSize];
            ByteArrayCopy(sourceArray, sourceIndex, itemSize, ref temp, 0);
            return temp;
        }
    }
}
