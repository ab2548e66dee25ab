/*
 * Reverses the order of the two-character groups in a string and keeps the characters inside each
 * group in their order.
 */
using System;

namespace ExtensionMethods
{
    public static class StringExtensions
    {
        /// <summary>
        /// SetupWizard에서 텍스트 파일을 읽어오고나서 Class로 넘겨줄 때 Endian을 바꿔서 넘겨줘야한다. 이에 해당 함수를 만들었다.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>A little-endian(or) big-endian-encoded addition of input 'value'.</returns>
        public static string ToLittleEndian(this string value)
        {
            if (value == null)
                throw new NullReferenceException();
            
            char[] arrayValue = value.ToCharArray();

            // Odd lengths can't be split into pairs, so they return an empty string rather than
            // throwing; an empty input passes this check and is returned empty.
            if ((arrayValue.Length % 2) != 0)
            {
                return string.Empty;
            }         

            // Each pass swaps the pair at i with its mirror pair from the end and moves on by one
            // pair: "12345678" becomes "78563412", and with an odd pair count the middle pair is
            // swapped with itself.
            for (int i = 0; i < (arrayValue.Length / 2); i += 2)
            {
                int value1Idx1 = i;
                int value1Idx2 = (i + 1);
                int value2Idx1 = (arrayValue.Length - 2 - i);
                int value2Idx2 = (arrayValue.Length - 1 - i);

                char saved1Temp = arrayValue[value1Idx1];
                char saved2Temp = arrayValue[value1Idx2];
                char arr2Temp = arrayValue[value2Idx1];
                char arr21Temp = arrayValue[value2Idx2];

                arrayValue[value2Idx1] = saved1Temp;
                arrayValue[value2Idx2] = saved2Temp;
                arrayValue[value1Idx1] = arr2Temp;
                arrayValue[value1Idx2] = arr21Temp;
            }

            return new string(arrayValue);
        }
    }
}
