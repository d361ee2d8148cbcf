/*
 * Loads key=value lines from a Resources text asset and looks up text by key, returning the key
 * itself when there is no match. Entries keep file order and duplicates, so the first line for a
 * key wins.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
    public class TextReplaceController
    {
        private readonly List<KeyValuePair<string, string>> _strings = new List<KeyValuePair<string, string>>();

        public TextReplaceController(string dictionaryName)
        {
            var file = Resources.Load(dictionaryName) as TextAsset;
            // When the asset is missing, the error is logged and the list stays empty, so every
            // lookup returns its key.
            if (file == null)
            {
                Debug.LogError($"Strings file not found: {dictionaryName}");
                return;
            }

            // Splits on \n only; a trailing \r is removed by Trim.
            foreach (var line in file.text.Split('\n'))
            {
                var separator = line.IndexOf('=');
                // A line needs at least one character before its first '=', and the value may
                // contain more '='. For example, "a=b=c" gives key a and value "b=c", and a
                // literal \n in the value becomes a newline.
                if (separator > 0)
                {
                    _strings.Add(new KeyValuePair<string, string>(line.Substring(0, separator).Trim(),
                        line.Substring(separator + 1).Trim().Replace("\\n", "\n")));
                }
            }
        }

        public string GetTextByKey(string key)
        {
            foreach (var pair in _strings.Where(pair => pair.Key == key))
            {
                return pair.Value;
            }

            return key;
        }

        public List<string> GetStringsContains(string key)
        {
            // Matches keys by substring and returns the values in file order.
            return _strings.Where(pair => pair.Key.Contains(key)).Select(pair => pair.Value).ToList();
        }
    }
}
