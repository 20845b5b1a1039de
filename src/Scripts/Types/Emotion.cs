/*
 * Emotions a sentence or respond can carry; only normal is defined.
 */
namespace Wisdom.Types
{
    public enum Emotion
    {
        normal
    }
}
