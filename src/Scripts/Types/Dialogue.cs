/*
 * Serializable dialogue: an id and ordered sentences, each carrying text, speaker, delay, colour,
 * emotion and how the dialogue goes on.
 */
using System;
using UnityEngine;
using Wisdom.Core;

namespace Wisdom.Types
{
    [Serializable]
    public class Dialogue
    {
        public string id;
        public sentence[] dialogues;

        [Serializable]
        public class sentence
        {
            [TextArea(3, 10)] public string text;
            public GameObject Speaker;
            public float delay;
            public GameManagerScript.ColorOption textColor;
            public Emotion SpeakingEmotion;
            public ForwardType forwardType;
            // id of the Dialogue, Respond or DialogueChoices to go on with
            public string pointer;

            /// <summary>
            /// normal moves to the next sentence, choice and jump go on with pointer, and end stops
            /// the dialogue.
            /// </summary>
            public enum ForwardType
            {
                normal,
                choice,
                jump,
                end
            }
        }
    }
}
