namespace NiwLib.Units
{
    /// <summary>
    /// <para>응용프로그램 실행시 옵션</para>
    /// </summary>
    public enum EXECUTE_OPTION_TYPE
    {
        NONE,
        OPTION_WAIT = 0x00000001,	//프로세스가 종료될 때 까지 기다림
        OPTION_HIDDEN = 0x00000002,	//프로세스를 실행하지만 화면에 표시하지 않음
    }
}
