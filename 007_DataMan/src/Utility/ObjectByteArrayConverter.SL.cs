using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace DataMan.Utility
{
    /// <summary>
    /// 객체 <-> 바이트 배열 컨버팅 함수 제공 class
    /// </summary>
    public static class ObjectByteArrayConverter
    {
        /// <summary>
        /// 지정객체를 바이트 배열로 변환 한다.
        /// </summary>
        /// <param name="sourceObj">객체</param>
        /// <param name="destinationArray">바이트 배열</param>
        public static void ObjectToByteArray(this object sourceObj, ref byte[] destinationArray)
        {
            // Writes at index 0, so the object's bytes overwrite the start of the destination.
            sourceObj.ObjectToByteArray(ref destinationArray, 0);
        }

        /// <summary>
        /// 지정객체를 바이트 배열로 변환 한다.
        /// </summary>
        /// <param name="sourceObj">객체</param>
        /// <param name="destinationArray">바이트 배열</param>
        /// <param name="destinationIndex">대상 배열 인덱스</param>
        public static void ObjectToByteArray(this object sourceObj, ref byte[] destinationArray, int destinationIndex)
        {
            // The written byte count is discarded here. Callers size the destination themselves.
            int length = 0;

            Marshal.StructureToStream(sourceObj, ref destinationArray, destinationIndex, ref length);
        }

        /// <summary>
        /// 바이트 배열을 지정객체로 변환하여, 내부 대상 객체의 값을 설정 한다.
        /// </summary>
        /// <param name="sourceArray">바이트 배열</param>
        /// <param name="destinationObj">객체</param>
        public static void ByteArrayToObject(this byte[] sourceArray, ref object destinationObj)
        {
            // Rebuilds from index 0 using the runtime type of the current object, which therefore
            // must not be null.
            destinationObj = sourceArray.ByteArrayToObject(0, destinationObj.GetType());
        }

        /// <summary>
        /// 바이트 배열을 지정 자료형으로 변환 한다.
        /// </summary>
        /// <param name="sourceArray">바이트 배열</param>
        /// <param name="destinationType">대상 자료형</param>
        /// <param name="length">복사한 원본 배열 길이</param>
        public static Object ByteArrayToObject(this byte[] sourceArray, Type destinationType, ref int length)
        {
            return sourceArray.ByteArrayToObject(0, destinationType, ref length);
        }

        /// <summary>
        /// 바이트 배열을 지정 자료형으로 변환 한다.
        /// </summary>
        /// <param name="sourceArray">바이트 배열</param>
        /// <param name="sourceIndex">원본 배열 인덱스</param>
        /// <param name="destinationType">대상 자료형</param>
        /// <param name="length">복사한 원본 배열 길이</param>
        public static Object ByteArrayToObject(this byte[] sourceArray, int sourceIndex, Type destinationType, ref int length)
        {
            return Marshal.StreamToStructure(sourceArray, sourceIndex, destinationType, ref length);
        }

        /// <summary>
        /// 바이트 배열을 지정 자료형으로 변환 한다.
        /// </summary>
        /// <param name="sourceArray">바이트 배열</param>
        /// <param name="destinationType">대상 자료형</param>
        public static Object ByteArrayToObject(this byte[] sourceArray, Type destinationType)
        {
            return sourceArray.ByteArrayToObject(0, destinationType);
        }

        /// <summary>
        /// 바이트 배열을 지정 자료형으로 변환 한다.
        /// </summary>
        /// <param name="sourceArray">바이트 배열</param>
        /// <param name="sourceIndex">원본 배열 인덱스</param>
        /// <param name="destinationType">대상 자료형</param>
        public static Object ByteArrayToObject(this byte[] sourceArray, int sourceIndex, Type destinationType)
        {
            int length = 0;
            return Marshal.StreamToStructure(sourceArray, sourceIndex, destinationType, ref length);
        }

        /// <summary>
        /// 바이트 배열을 문자열로 변환 한다.
        /// </summary>
        /// <param name="bytes">문자열로 변환될 바이트 배열</param>
        /// <param name="sourceIndex">원본 배열 인덱스</param>
        /// <param name="sizeOfItem">데이터 길이</param>
        public static string ByteArrayToString(this byte[] bytes, int sourceIndex, int sizeOfItem)
        {
            // Copies exactly sizeOfItem bytes first, so the decoded text never runs past the
            // field.
            return Marshal.ByteArrayCopy(bytes, sourceIndex, sizeOfItem).ByteArrayToString();
        }

        /// <summary>
        /// 바이트 배열을 문자열로 변환 한다.
        /// </summary>
        /// <param name="bytes">문자열로 변환될 바이트 배열</param>
        public static string ByteArrayToString(this byte[] bytes)
        {
            var retValue = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            // Cuts the text at the first NUL, so a fixed-size field padded with zeros returns only
            // its text part.
            var indexOf = retValue.IndexOf('\0');

            if(indexOf >= 0)
            {
                retValue = retValue.Remove(indexOf);
            }

            return retValue;
        }

        /// <summary>
        /// 지정 객체가 갖는 배열에서 지정된 조건에 일치하는 객체 중 첫 번째 객체의 인덱스를 반환 한다.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="match"></param>
        public static int FindIndex<T>(this List<T> array, Predicate<T> match)
        {
            // Returns -1 when nothing matches, because Find then returns default(T).
            return array.IndexOf(array.Find(match));
        }

        /// <summary>
        /// 지정 객체가 갖는 배열에서 지정된 조건에 일치하는 첫 번째 객체를 반환 한다.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="match"></param>
        public static T Find<T>(this List<T> array, Predicate<T> match)
        {
            return exFind(array, match);
        }

        /// <summary>
        /// Linear scan that returns the first match, or default(T) when there is none. For value
        /// types a real match equal to the default cannot be told apart from no match.
        /// </summary>
        public static T exFind<T>(List<T> array, Predicate<T> match)
        {
            // ReSharper disable InconsistentNaming
            for (var i = 0; i < array.Count; i++)
            {
                if(match(array[i]))
                {
                    return array[i];
                }
            }

            return default(T);
            // ReSharper restore InconsistentNaming
        }

        /// <summary>
        /// 지정 객체가 갖는 배열에서 지정된 조건에 일치하는 객체를 반환 한다.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="match"></param>
        public static List<T> FindAll<T>(this List<T> array, Predicate<T> match)
        {
            return exFindAll(array, match);
        }

        /// <summary>
        /// Returns a new list in the original order. An empty list means no match.
        /// </summary>
        public static List<T> exFindAll<T>(List<T> array, Predicate<T> match)
        {
            // ReSharper disable InconsistentNaming
            var retValue = new List<T>();

            for (var i = 0; i < array.Count; i++)
            {
                if(match(array[i]))
                {
                    retValue.Add(array[i]);
                }
            }

            return retValue;
            // ReSharper restore InconsistentNaming
        }

        /// <summary>
        /// Removes the all.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list">The list.</param>
        /// <param name="p">The p.</param>
        public static void RemoveAll<T>(this List<T> list, Predicate<T> p)
        {
            var removelst = new List<int>();
            removelst.Clear();


            for (int i = 0; i < list.Count; i++)
            {
                T item = list[i];

                if (p(item))
                {
                    list.Remove(item);
                    // Steps back after a removal so the element that shifted into slot i is still
                    // tested.
                    i--;
                }
            }
        }

        /// <summary>
        /// 문자열을 바이트로 변환시킨다.(입력값이 없을 경우 0을 반환시킨다.)
        /// </summary>
        /// <param name="value">input a string value.</param>
        /// <returns>The byte type changed string value.</returns>
        public static byte ToByte(this string value)
        {
            // Only the empty string maps to 0. Other invalid text is passed to Convert, which
            // throws on bad format or overflow.
            if (value == "")
            {
                return 0;
            }
            return Convert.ToByte(value);
        }

        /// <summary>
        /// 문자열을 16 비트 부호 없는 정수값으로 변환 한다. (입력값이 없을 경우 0을 반환시킨다.)
        /// </summary>
        /// <param name="value">input a string value.</param>
        /// <returns>unsigned 16bit integer value</returns>
        public static ushort ToUInt16(this string value)
        {
            if (value == "")
            {
                return 0;
            }
            return Convert.ToUInt16(value);
        }

        /// <summary>
        /// 문자열을 16 비트 부호 있는 정수값으로 변환 한다. (입력값이 없을 경우 0을 반환시킨다.)
        /// </summary>
        /// <param name="value">input a string value.</param>
        /// <returns>signed 16bit integer value</returns>        
        public static short ToInt16(this string value)
        {
            if (value == "")
            {
                return 0;
            }
            return Convert.ToInt16(value);
        }

        /// <summary>
        /// 문자열을 32 비트 부호있는 정수값으로 변환 한다.(입력값이 없을 경우 0을 반환시킨다.)
        /// </summary>
        /// <param name="value">input a string value. </param>
        /// <returns>signed 32bit integer value</returns>
        public static int ToInt32(this string value)
        {
            if (value == "")
            {
                return 0;
            }
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// 문자열을 32 비트 부호없는 정수값으로 변환 한다.(입력값이 없을 경우 0을 반환시킨다.)
        /// </summary>
        /// <param name="value">input a sting value. </param>
        /// <returns>unsigned 32bit integer value</returns>
        public static uint ToUInt32(this string value)
        {
            if (value == "")
            {
                return 0;
            }
            return Convert.ToUInt32(value);
        }

        /// <summary>
        /// 문자열을 64 비트 부호없는 값으로 변환 한다.(입력값이 없을 경우 0을 반환시킨다.)
        /// </summary>
        /// <param name="value">input a string value. </param>
        /// <returns>unsigned 64bit integer value</returns>        
        public static ulong ToUInt64(this string value)
        {
            if (value == "")
            {
                return 0;
            }
            return Convert.ToUInt64(value);
        }

        /// <summary>
        /// 문자열을 바이트 배열로 변환 한다.
        /// </summary>
        /// <param name="str">입력될 문자열</param>
        /// <returns>변환된 바이트 배열</returns>
        public static byte[] StringToByte(this string str)
        {
            // An empty string gives an empty array with no terminator. Every other string gets a
            // trailing NUL.
            if (str == "")
            {
                return new byte[] { };
            }

            // End 문자열을 표시하기 위해 입력 문자열 끝에 End 표시를 넣어준다.
            str += "\0";
            return Encoding.UTF8.GetBytes(str);
        }

        public static void SetString(this byte[] buf, string str)
        {
            var tmp = StringToByte(str);

            if (tmp != null)
            {
                // Copies at most buf.Length bytes, so a long string is cut off. When it is cut,
                // the trailing NUL is not written.
                var i = buf.Length > tmp.Length ? tmp.Length : buf.Length;

                Array.Copy(tmp, buf, i);
            }
        }

        /// <summary>
        /// 바이트배열의 지정된 인덱스로부터 바이트배열을 추출한다.
        /// </summary>
        /// <param name="buf">바이트 배열</param>
        /// <param name="index">대상인덱스</param>
        /// <returns>변환된 배열</returns>
        /// <remarks></remarks>
        public static byte[] ToArrayCopy(this byte[] buf, int index)
        {
            // Returns the tail of buf from index to the end. An index equal to buf.Length gives an
            // empty array.
            var tmp = buf.Length - index;

            var cpyBuf = new byte[tmp];

            Array.Copy(buf, index, cpyBuf, 0, tmp);

            return cpyBuf;
        }
    }
}
