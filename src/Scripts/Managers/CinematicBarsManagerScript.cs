/*
 * Shows and hides the cinematic bars by switching their Container object on and off. showBars
 * activates it at once. hideBars is a coroutine that fires the "HideBars" animator trigger, waits
 * half a second of scaled time for the animation, then deactivates it. The Animator is read from
 * the Container in Start, so hideBars needs Start to have run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wisdom.Default;

namespace Wisdom.Core
{
    public class CinematicBarsManagerScript : DefaultReferences
    {
        [SerializeField] public static CinematicBarsManagerScript Instance;
        [SerializeField] Animator animator;
        [SerializeField] GameObject Container;
        [SerializeField] GameObject topbar;
        [SerializeField] GameObject bottombar;

        protected void Awake()
        {
            // The shared DefaultReferences start-up runs here in Awake because this class's Start
            // override only fetches the animator and does not call the base.
            base.Start();
            // Both branches assign, so whichever instance wakes last becomes Instance.
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Instance = this;
            }
        }

        protected override void Start()
        {
            animator = Container.GetComponent<Animator>();
        }
        public void showBars()
        {
            Container.SetActive(true);
        }

        /// <summary>
        /// Must be run with StartCoroutine. Calling it directly only builds the iterator and
        /// neither triggers the animation nor hides the bars.
        /// </summary>
        public IEnumerator hideBars()
        {
            animator.SetTrigger("HideBars");
            yield return new WaitForSeconds(0.5f);
            Container.SetActive(false);
        }
    }
}
