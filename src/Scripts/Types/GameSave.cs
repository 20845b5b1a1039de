/*
 * Saved progress in four levels, from chapter down to step.
 */
using System;

namespace Wisdom.Types
{
    [Serializable]
    public class GameSave
    {
        public int Chapter;
        public int Part;
        public int Sub_Part;
        public int Step;
    }
}
