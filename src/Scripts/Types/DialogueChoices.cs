using System;
using Wisdom.Core;

namespace Wisdom.Types
{
    [Serializable]
    public class DialogueChoices
    {
        public string id;
        public float callDelay;
        public float clickDelay;
        /// <summary>
        /// The example scene builds four choice buttons.
        /// </summary>
        public choice[] choices;

        [Serializable]
        public class choice
        {
            public string displayedText;
            public GameManagerScript.ColorOption choiceColor;
            // id of the Dialogue to go on with; empty ends the dialogue
            public string pointer;
        }
    }
}
