/*
 * Declares the numeric codes for a front panel: key up and down codes, the kind of front device,
 * and per-LED state codes. Only LCDFRONT is visible outside the assembly.
 */
namespace DllLCDMan
{
	/// <summary>
	/// Each key has an up code from 1 to 6 and a down code from 7 to 12, so down = up + 6 (for
	/// example ESC: 6 becomes 12).
	/// </summary>
	internal enum KEYINPUT
	{
		KEY_DOWN_ESC = 12,
		KEY_DOWN_BOTTOM = 11,
		KEY_DOWN_LEFT = 10,
		KEY_DOWN_ENTER = 9,
		KEY_DOWN_RIGHT = 8,
		KEY_DOWN_TOP = 7,
		KEY_UP_ESC = 6,
		KEY_UP_BOTTOM = 5,
		KEY_UP_LEFT = 4,
		KEY_UP_ENTER = 3,
		KEY_UP_RIGHT = 2,
		KEY_UP_TOP = 1
	}


	public enum LCDFRONT
	{
		TYPE_LCD_PANNEL = 3,
		TYPE_LCD_CONTROL = 2,
		TYPE_LED = 1,
		TYPE_LCD = 0
	}


	/// <summary>
	/// Sixteen LEDs in three blocks of 16, with value = block × 16 + LED number; OFF is block 0,
	/// ON1 is block 1 and ON2 is block 2, so LED_ON2_05 = 2 × 16 + 5 = 37.
	/// </summary>
	internal enum LEDCONTROL
	{
		LED_ON2_16 = 48,
		LED_ON2_15 = 47,
		LED_ON2_14 = 46,
		LED_ON2_13 = 45,
		LED_ON2_12 = 44,
		LED_ON2_11 = 43,
		LED_ON2_10 = 42,
		LED_ON2_09 = 41,
		LED_ON2_08 = 40,
		LED_ON2_07 = 39,
		LED_ON2_06 = 38,
		LED_ON2_05 = 37,
		LED_ON2_04 = 36,
		LED_ON2_03 = 35,
		LED_ON2_02 = 34,
		LED_ON2_01 = 33,
		LED_ON1_16 = 32,
		LED_ON1_15 = 31,
		LED_ON1_14 = 30,
		LED_ON1_13 = 29,
		LED_ON1_12 = 28,
		LED_ON1_11 = 27,
		LED_ON1_10 = 26,
		LED_ON1_09 = 25,
		LED_ON1_08 = 24,
		LED_ON1_07 = 23,
		LED_ON1_06 = 22,
		LED_ON1_05 = 21,
		LED_ON1_04 = 20,
		LED_ON1_03 = 19,
		LED_ON1_02 = 18,
		LED_ON1_01 = 17,
		LED_OFF_16 = 16,
		LED_OFF_15 = 15,
		LED_OFF_14 = 14,
		LED_OFF_13 = 13,
		LED_OFF_12 = 12,
		LED_OFF_11 = 11,
		LED_OFF_10 = 10,
		LED_OFF_09 = 9,
		LED_OFF_08 = 8,
		LED_OFF_07 = 7,
		LED_OFF_06 = 6,
		LED_OFF_05 = 5,
		LED_OFF_04 = 4,
		LED_OFF_03 = 3,
		LED_OFF_02 = 2,
		LED_OFF_01 = 1
	}
}
