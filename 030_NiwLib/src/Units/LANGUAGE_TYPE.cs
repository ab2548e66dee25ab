/*
 * Language codes numbered in order from NONE at zero; KOR is 1 and BRA is 15.
 */
namespace NiwLib.Units
{
    public enum LANGUAGE_TYPE
    {
        NONE,
        KOR,
        ENG,
        CHA,
        CZ,
        DAN,
        FR,
        GET,
        ITA,
        JAP,
        NL,
        POL,
        RUS,
        SPA,
        TUR,
        BRA
    }
}
