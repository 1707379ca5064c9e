/*
 * Holds one dictionary phrase, its spoken form and an active flag.
 */
using System.Collections.Generic;

namespace ChatterBotDA
{
    public class Dictionary
    {
        public string text;
        public string spokenText;
        public bool active;
    }

}
