/*
 * Holds serialized build settings and derives resource file names from them. A static table,
 * filled once in the static constructor, maps the build language to a strings dictionary name.
 * LanguagePath reduces the language to a folder tag, and GetLogoFileName combines that tag with
 * the collection flag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    [System.Serializable]
    public class GameControllerConfig
    {
        [SerializeField] public string GameTitle = "New_Yankee_9";
        [SerializeField] public bool IsCollection;
        [SerializeField] public Texture2D GameCursor;
        [SerializeField] public bool AllLanguage;
        [SerializeField] public BuildLang BuildLanguage;
        
        public List<string> LogosPath = new List<string>()
                                        {
                                            "logos/logo2.png",
                                            "logos/logo3.png",
                                        };
        
        public bool IsSteamApiEnabled;

        private static Dictionary<BuildLang, string> LangToDictionaryFileMap;
        /// <summary>
        /// Runs once before the type is first used, so the table is ready before any instance calls
        /// GetDictionaryName; it has entries for six languages.
        /// </summary>
        static GameControllerConfig ()
        {
            LangToDictionaryFileMap = new Dictionary<BuildLang, string>();
            LangToDictionaryFileMap.Add(BuildLang.ENG, "strings_en");
            LangToDictionaryFileMap.Add(BuildLang.RUS, "strings_ru");
            LangToDictionaryFileMap.Add(BuildLang.GER, "strings_de");
            LangToDictionaryFileMap.Add(BuildLang.KOR, "strings_kr");
            LangToDictionaryFileMap.Add(BuildLang.FRE, "strings_fr");
            LangToDictionaryFileMap.Add(BuildLang.NLD, "strings_nl");
        }

        public string GetDictionaryName()
        {
            // The dictionary indexer throws KeyNotFoundException if BuildLanguage has no entry in
            // the table.
            return LangToDictionaryFileMap[this.BuildLanguage];
        }
        
        public string GetLogoFileName()
        {
            // Example: with IsCollection true and GER the result is "logo_CE_GER.png". With
            // IsCollection false and KOR the result is "logo_ENG.png", because LanguagePath falls
            // back to ENG.
            var fileName = new System.Text.StringBuilder("logo");
            if (IsCollection)
            {
                fileName.Append("_CE");
            }

            fileName.Append('_').Append(LanguagePath()).Append(".png");
            return fileName.ToString();
        }
        
        public string LanguagePath()
        {
            switch (BuildLanguage)
            {
                case BuildLang.RUS:
                    return "RUS";
                case BuildLang.GER:
                    return "GER";
                // Every language other than RUS and GER maps to the ENG tag.
                default:
                    return "ENG";
            }
        }
    }
}
