/*
 * Converts objects to and from bytes with BinaryFormatter, giving the payload that PipeStream
 * sends. Every type in the object graph must carry [Serializable]. Deserialization failures come
 * back as null rather than as exceptions.
 */
using System;
using System.IO;
using System.Runtime.Serialization;                 //BinaryFormatter 사용
using System.Runtime.Serialization.Formatters.Binary;


namespace PipeLibrary.PipeUtility
{
    public class ObjectManager
    {
        /// <summary>
        /// Object를 byte[] 로 리턴함. Object는 [Serializable] 선언할 것.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static byte[] ObjectToBytes(object obj)
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, obj);

            // GetBuffer returns the whole internal buffer, which can be longer than the data, so
            // only ms.Length bytes are copied.
            byte[] arr = new byte[ms.Length];
            Buffer.BlockCopy(ms.GetBuffer(), 0, arr, 0, arr.Length);
            return arr;
        }

        /// <summary>
        /// byte[] to Object으로 변경함.
        /// </summary>
        /// <param name="buf"></param>
        /// <returns></returns>
        public static object BytesToObject(byte[] buf)
        {
            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                MemoryStream ms = new MemoryStream();
                ms.Write(buf, 0, buf.Length);
                ms.Seek(0, SeekOrigin.Begin);
                return bf.Deserialize(ms);
            }
            catch (SerializationException)
            {
                // Callers get null both for malformed bytes and for any other error, so a null
                // result can't tell them apart.
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
