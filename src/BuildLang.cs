/*
 * Enumerates six build language codes, ENG through NLD.
 */
namespace game
{
    public enum BuildLang
    {
        ENG,
        RUS,
        GER,
        FRE,
        KOR,
        NLD
    }
}
