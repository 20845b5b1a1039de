/*
 * A standalone line found by id; like a sentence, its pointer and forward type decide what follows
 * its delay.
 */
using System;
using UnityEngine;
using Wisdom.Core;

namespace Wisdom.Types
{
    [Serializable]
    public class Respond
    {
        public string id;
        [TextArea(3, 10)] public string text;
        public float delay;
        public GameManagerScript.ColorOption textColor;
        public Emotion SpeakingEmotion;
        public string pointer;
        public Dialogue.sentence.ForwardType forward;
    }
}
