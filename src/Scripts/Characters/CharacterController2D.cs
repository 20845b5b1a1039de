using UnityEngine;

namespace Wisdom.Characters
{
    /// <summary>
    /// Holds only the facing flag, reached through PlayerController._PlayerCC.
    /// </summary>
    public class CharacterController2D : MonoBehaviour
    {
        // True while the character faces the other way
        public bool isFilped = false;
    }
}
