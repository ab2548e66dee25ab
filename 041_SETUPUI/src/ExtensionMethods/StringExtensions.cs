/*
 * Reverses the order of the two-character groups in a string while keeping the two characters of
 * each group in their original order.
 */
using System;

namespace ExtensionMethods
{
    public static class StringExtensions
    {
        public static string ToLittleEndian(this string value)
        {
            if (value == null)
            {
                // The null check is explicit because an extension method can be called on a null
                // reference.
                throw new NullReferenceException();
            }

            // 비트 변환으로 이루어진 이후의 값들을 저장해두기 위한 배열
            char[] tempValue = value.ToCharArray();

            // 바꿀 비트가 홀수면 변환하지 않는다.
            if (tempValue.Length % 2 != 0)
            {
                // An odd length gives an empty result rather than an exception.
                return string.Empty;
            }

            // Each step swaps the pair at i with its mirror pair counted from the end. For
            // "AABBCCDD", i=0 gives "DDBBCCAA", i=2 gives "DDCCBBAA", and i=4 ends the loop. With
            // an odd number of pairs, the middle pair is swapped with itself.
            for (int i = 0; i < tempValue.Length / 2; i += 2)
            {
                // 앞에서부터의 인덱스
                int firstStartIndex = i;
                int firstEndIndex = i + 1;

                // 뒤에서부터의 인덱스
                int lastIndex = tempValue.Length - 2 - i;
                int lastEndIndex = tempValue.Length - 1 - i;

                char firstTemp = tempValue[firstStartIndex];
                char firstEndTemp = tempValue[firstEndIndex];

                char lastTemp = tempValue[lastIndex];
                char lastEndTemp = tempValue[lastEndIndex];

                tempValue[lastIndex] = firstTemp;
                tempValue[lastEndIndex] = firstEndTemp;

                tempValue[firstStartIndex] = lastTemp;
                tempValue[firstEndIndex] = lastEndTemp;
            }

            return new string(tempValue);
        }
    }
}
