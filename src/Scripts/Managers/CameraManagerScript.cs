/*
 * Keeps one camera manager in Instance, takes the object's Animator, and tracks whether a cutscene
 * holds the camera.
 */
using UnityEngine;
using Wisdom.Default;

namespace Wisdom.Core
{
    public class CameraManagerScript : DefaultReferences
    {
        public static CameraManagerScript Instance;

        public Animator camera_animator;
        public bool inCutscene = false;

        protected void Awake()
        {
            // The first one to wake becomes Instance; a later one destroys its own object.
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
            camera_animator = GetComponent<Animator>();
        }

        public void ExitCameraFocus()
        {
            inCutscene = false;
        }
    }
}
