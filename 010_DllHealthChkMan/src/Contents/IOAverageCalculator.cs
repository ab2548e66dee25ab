using System;
using CommonLib.Control;

namespace DllHealthChkMan.Contents
{
	/// <summary>
	/// Calculate average IO.
	/// </summary>
	public sealed class IOAverageCalculator
	{
		private int indexWrite = -1;

		private int maxinumCycle;
		private double[] resultListWrite;
		private int countWrite;
		private double averageWrite;

		/// <summary>
		/// create an instance with argument cycle.
		/// </summary>
		/// <param name="checkCycle"></param>
		public IOAverageCalculator(int checkCycle)
		{
			maxinumCycle = checkCycle;
			resultListWrite = new double[maxinumCycle];
		}

		/// <summary>
		/// default constructor.
		/// with no order of using it, use {@link #IOAverageCalculator(int checkCycle) IOAverageCalculator(int checkCycle)}.
		/// </summary>
		public IOAverageCalculator()
		{
			maxinumCycle = 0;
			resultListWrite = null;
		}

		/// <summary>
		/// 최근의 값들의 평균을 구하기 위해서, 초기 설정한 횟수만큼의 숫자들의 평균을 구하는 함수.
		/// 이 함수를 호출하여서 횟수를 넘어가게 되면 오래된 값부터 삭제한다.
		/// </summary>
		/// <param name="lastvalue"></param>
		/// <returns></returns>
		public int InsertWriteInfo(double lastvalue)
		{
			try
			{
				// The index wraps around, so with a cycle of 3 the writes go to slots 0, 1, 2, 0
				// and so on. The oldest value is overwritten.
				indexWrite = ((indexWrite + 1) % maxinumCycle);

				resultListWrite[indexWrite] = lastvalue;

				//the reason why this code is here is that getting average doesn't make quick
				if (countWrite < maxinumCycle) { countWrite++; }
			}
			catch (Exception e)
			{
				NVRUtil.OutputDebugString(1, this, string.Format("### DllHealthChkManager::InsertWriteInfo() failed [{0}] ###\n", e.Message));
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// cycle만큼 횟수만큼의 Write값들을 모아 평균을 구한 후 리턴합니다. 값의 단위는 바이트(Byte)입니다.
		/// </summary>
		/// <returns></returns>
		public double getWriteAverage()
		{
			try
			{
				double sum = 0.0;
				if (countWrite != 0)
				{
					// Before the buffer is full, the filled slots are 0 through countWrite-1.
					// After that, every slot is in use, so adding from index 0 is correct either
					// way.
					for (int index = 0; index < countWrite; index++)
					{
						sum += resultListWrite[index];
					}
					averageWrite = sum / countWrite;
				}
				else
				{
					// With no samples yet, the average is 0 and not an error. Callers treat only
					// negative values as failure.
					averageWrite = 0;
				}
			}
			catch (Exception e)
			{
				NVRUtil.OutputDebugString(1, this, string.Format("### DllHealthChkManager::getWriteAverage() fail : [{0}] ###\n", e.Message));
				return -1;
			}

			return averageWrite;
		}
	}
}
