/*
 * Base class that caches GameManagerScript.Instance in Start, leaving the field unset before then;
 * it also declares the Live and Loading states.
 */
using UnityEngine;
using Wisdom.Core;

namespace Wisdom.Default
{
    public class DefaultReferences : MonoBehaviour
    {
        public enum GameState
        {
            Live,
            Loading
        }

        protected GameManagerScript _MainScript;

        protected virtual void Start()
        {
            _MainScript = GameManagerScript.Instance;
        }
    }
}
