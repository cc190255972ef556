// Stand-in for the COSML mod loader: a small working replacement that finds no mods installed, not the real library.
using System;
using System.Collections.Generic;

namespace COSML
{
    public static class I18n
    {
        public static string CurrentLang;

        public static readonly Dictionary<string, Dictionary<string, string>> Translations = new Dictionary<string, Dictionary<string, string>>();

        public static string TryFormat(string lang, string key, object[] args)
        {
            string text = Translations[lang][key];
            try
            {
                return args == null ? text : string.Format(text, args);
            }
            catch (FormatException)
            {
                return text;
            }
        }
    }
}
