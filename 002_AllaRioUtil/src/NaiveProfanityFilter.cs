using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;

namespace AllaRio.Util
{
    /// <summary>
    /// A naive profanity filter class which obscures profane language.
    /// </summary>
    public class NaiveProfanityFilter
    {
        /// <summary>
        /// Holds the words to hide, compared ignoring case; loaded once, on first use.
        /// </summary>
        private Dictionary<string, string> _wordList;
        private static NaiveProfanityFilter _current;

        /// <summary>
        /// Gets the current instance of the NaiveProfanityFilter.
        /// </summary>
        public static NaiveProfanityFilter Current
        {
            get
            {
                if (_current == null)
                    _current = new NaiveProfanityFilter();
                return _current;
            }
        }

        /// <summary>
        /// Gets or sets the system uri of a text file to locate a list of profanity.
        /// </summary>
        public System.Uri ProfanityList
        {
            get { return _profanityList; }
            set { if (value != _profanityList) { _profanityList = value; } }
        }

        /// <summary>
        /// Gets or sets whether the Sanitize method should actually filter or not.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { if (value != _isEnabled) { _isEnabled = value; } }
        }

        /// <summary>
        /// The lock keeps two threads from loading the list together. The file is a resource stream
        /// with one word per line, and duplicate lines collapse into one entry.
        /// </summary>
        private void LoadWordList()
        {
            lock (_lock)
            {
                if (_wordList != null)
                    return;

                // The list is kept only once it is read whole, so a failed read is tried again on
                // the next use.
                var wordList = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

                using (Stream stream = Application.GetResourceStream(ProfanityList).Stream)
                using (StreamReader reader = new StreamReader(stream))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        wordList[line] = line;
                    }
                }
                _wordList = wordList;
            }
        }

        /// <summary>
        /// This method filters the given input and will return a string containing
        /// input which has been cleaned of profanity.
        /// </summary>
        /// <param name="st">Input string</param>
        /// <returns>Filtered output.</returns>
        public string SanitizeEx(string st)
        {
            // When filtering is off, the input is returned as it is, and a null input is then
            // passed back unchanged.
            if (!IsEnabled)
                return st;

            LoadWordList();

            // Modification to make the algorithm functional for trailing characters.
            st = st + " ";

            StringBuilder outputBuilder = new StringBuilder(st.Length);
            StringBuilder tempBuilder = new StringBuilder();

            // Iterate over all characters in the input, build words and then check them in the WordList.
            int length = st.Length;
            for (int n = 0; n < length; n++)
            {
                var c = st[n];

                // Digits, symbols and punctuation also split words, so "bad1" is checked as "bad".
                // The last character always ends the word in progress.
                bool isCurrentCharacterDelimiter = char.IsWhiteSpace(c) || char.IsNumber(c) ||
                    System.Char.IsSymbol(c) || char.IsPunctuation(c) || n == (length - 1);

                if (isCurrentCharacterDelimiter)
                {
                    // Only save words longer than 0 characters.
                    if (tempBuilder.Length > 0)
                    {
                        string newWord = tempBuilder.ToString();
                        tempBuilder.Length = 0;

                        // Check the wordlist.
                        if (_wordList.ContainsKey(newWord))
                        {
                            // Keeps the first letter and fills the rest from the mask: a
                            // four-letter word becomes its first letter plus three mask
                            // characters. A word longer than the mask plus one throws
                            // ArgumentOutOfRangeException.
                            outputBuilder.Append(newWord[0]);
                            outputBuilder.Append("@#$%^@#$$%^@#$%^@#$%^@#$%^@#$%^@#$%^@#$$%^@#$%^@#$%^@#$%^@#$%^@#$%^@#$$%^@#$%^@#$%^@#$%^@#$%^".Substring(0, newWord.Length - 1));
                        }
                        else
                        {
                            outputBuilder.Append(newWord);
                        }
                    }

                    // The delimiter itself is always copied, so spacing and punctuation are kept.
                    outputBuilder.Append(c);
                }
                else
                {
                    tempBuilder.Append(c);
                }
            }

            // Leaves out the space added above.
            return outputBuilder.ToString(0, outputBuilder.Length - 1);
        }

        private System.Uri _profanityList = new System.Uri("/AllaRio.Util;component/profanity.txt", System.UriKind.Relative);

        private bool _isEnabled = true;

        private object _lock = new object();
    }
}
