/*
 * Holds the player's freeze flag and, once Awake runs, the CharacterController2D on the same
 * object.
 */
using UnityEngine;

namespace Wisdom.Characters
{
    public class PlayerController : MonoBehaviour
    {
        public bool freezeMovement = false;
        public CharacterController2D _PlayerCC;

        void Awake()
        {
            _PlayerCC = GetComponent<CharacterController2D>();
        }
    }
}
