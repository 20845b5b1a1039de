/*
 * Camera script that runs the shared DefaultReferences start-up and records itself in its own
 * instance field, destroying its GameObject if that field was already set.
 */
using UnityEngine;
using Wisdom.Characters;
using Wisdom.Default;

namespace Wisdom.Core
{
    public class MainCameraScript : DefaultReferences
    {
        // This is for to silently fix bugs
        MainCameraScript instance;

        protected override void Start()
        {
            base.Start();
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
