/*
 * Runs the pause menu and the dialogue choice menu. Start collects the choice buttons from the
 * children of DialogueChoice_Menu and hides them. When the subtitle system reaches a choice, it
 * runs load_DialogueChoicesMenu, which labels, colours and wires one button per choice, mirrors
 * the buttons towards the player and shows the menu after callDelay. A click runs
 * choice_activated, which hides the menu and jumps the subtitle manager to the choice's pointer,
 * or choice_end when the pointer is empty, which closes the dialogue. GameManagerScript's Pause
 * and Resume call ShowPauseMenu and HidePauseMenu.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Wisdom.Core;
using Wisdom.Default;
using Wisdom.Types;

namespace Wisdom.Core
{
    public class MenuManagerScript : DefaultReferences
    {
        
       
        public static MenuManagerScript Instance;

        [SerializeField] bool isPauseMenuUp;

        [SerializeField] GameObject Pause_Menu;
        [SerializeField] GameObject Option_Menu;
        [SerializeField] GameObject DialogueChoice_Menu;

        [SerializeField] GameObject subtitle;
        [SerializeField] SubtitleManagerScript _subtitle;

        /// <summary>
        /// Filled in Start from the first buttons.Length children of DialogueChoice_Menu. There
        /// must be at least that many children, each with a Button.
        /// </summary>
        [SerializeField] public Button[] buttons = new Button[4];
        [SerializeField] private int availableChoices = 4;
        /// <summary>
        /// Index of the next button to fill while loading choices. It is reset to 0 once all
        /// choices are placed.
        /// </summary>
        [SerializeField] int button_step = 0;

        public DialogueChoices dialogueChoices;

        // Events
        [SerializeField] public event Action<int> OnChoiceSelect;
        [SerializeField] public event Action OnTriggerChoiceCamera;

        protected void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
        }
        protected override void Start()
        {

            base.Start();
            
            // The menu is switched on here, and each button is then hidden individually.
            DialogueChoice_Menu.SetActive(true);
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i] = DialogueChoice_Menu.transform.GetChild(i).gameObject.GetComponent<Button>();
                buttons[i].gameObject.SetActive(false);
            }

            subtitle = GameObject.Find("Subtitle");
            _subtitle = subtitle.GetComponent<SubtitleManagerScript>();
        }

        public void ShowPauseMenu()
        {
            // The menu opens only when both the flag and the object say it is closed. Any mismatch
            // just logs.
            if (isPauseMenuUp == false && Pause_Menu.activeSelf == false)
            {
                isPauseMenuUp = true;
                Pause_Menu.SetActive(true);
            }
            else
            {
                Debug.Log("The Game is already paused");
            }
        }

        public void HidePauseMenu()
        {
            // Does nothing if the menu is not up.
            if (isPauseMenuUp == true && Pause_Menu.activeSelf == true)
            {
                isPauseMenuUp = false;
                Pause_Menu.SetActive(false);
            }
        }


        public IEnumerator load_DialogueChoicesMenu(DialogueChoices dialogueChoices)
        {
            // 'enabled' everything
            this.dialogueChoices = dialogueChoices;
            // One button per choice, in list order, so a choice list may hold at most
            // buttons.Length entries.
            foreach (DialogueChoices.choice i in dialogueChoices.choices)
            {
                buttons[button_step].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = i.displayedText;
                SetTextColorTo(buttons[button_step].transform.GetChild(0).GetComponent<TextMeshProUGUI>(), i.choiceColor.ToString());
                buttons[button_step].gameObject.SetActive(true);
                // The loop counter is copied because button_step keeps changing. The click handler
                // must keep the index this button had when it was wired.
                int choice_id = button_step;
                // Old listeners from an earlier choice menu are removed so one click starts only
                // this choice.
                buttons[button_step].onClick.RemoveAllListeners();
                // A non-empty pointer continues the dialogue at that entry. An empty pointer ends
                // the dialogue.
                buttons[button_step].onClick.AddListener(() => StartCoroutine(i.pointer.Length > 0 ? choice_activated(i.pointer, choice_id) : choice_end()));
                button_step++;
            }
            button_step = 0;
            OnTriggerChoiceCamera?.Invoke();

            // The check uses the first button's world x and the player's facing. When they
            // disagree, every button's anchored x is negated, for example (120, 40) becomes (-120,
            // 40), moving all choices to the other side.
            if ((_MainScript._Player._PlayerCC.isFilped == true && buttons[0].transform.position.x > 0) || (_MainScript._Player._PlayerCC.isFilped == false && buttons[0].transform.position.x < 0))
            {
                foreach (Button i in buttons)
                {
                    RectTransform i_rect = i.GetComponent<RectTransform>();
                    i_rect.anchoredPosition = new Vector2(i_rect.anchoredPosition.x * -1, i_rect.anchoredPosition.y);
                    print(i_rect.anchoredPosition);
                }
            }

            // wait for time to finish displaying what it need to display
            yield return new WaitForSeconds(dialogueChoices.callDelay);

            // then Call the DialogueMenu itself
            DialogueChoice_Menu.SetActive(true); 
        }

        /// <summary>
        /// The click delay is scaled time, so it stalls while the game is paused.
        /// </summary>
        public IEnumerator choice_activated(string pointer, int choice_id)
        {
            yield return new WaitForSeconds(dialogueChoices.clickDelay);
            foreach (Button i in buttons)
            {
                i.gameObject.SetActive(false);
            }
            DialogueChoice_Menu.SetActive(false);
            // Listeners get the index of the clicked button. The subtitle manager then continues
            // from the choice's pointer with no extra delay.
            OnChoiceSelect?.Invoke(choice_id);
            StartCoroutine(_subtitle.delayedJump(pointer));
            OnTriggerChoiceCamera?.Invoke();
        }


        public IEnumerator choice_end()
        {
            yield return new WaitForSeconds(dialogueChoices.clickDelay);
            foreach (Button i in buttons)
            {
                i.gameObject.SetActive(false);
            }
            // On this path the camera leaves the choice view through its animator directly instead
            // of through OnTriggerChoiceCamera.
            CameraManagerScript.Instance.camera_animator.SetBool("inChoice", false);
            DialogueChoice_Menu.SetActive(false);
            _subtitle.EndDialogue();
            
        }

        /// <summary>
        /// The match ignores case, and "purple" is treated as magenta. For example, "Purple" gives
        /// magenta, while an empty or unlisted name such as "green" gives white.
        /// </summary>
        private void SetTextColorTo(TextMeshProUGUI textMesh, string color = "")
        {
            switch (color.ToLower())
            {
                case "grey":
                    textMesh.color = Color.grey;
                    break;
                        
                case "black":
                    textMesh.color = Color.black;
                    break;

                case "magenta":
                case "purple":
                    textMesh.color = Color.magenta;
                    break;

                case "yellow":
                    textMesh.color = Color.yellow;
                    break;

                case "red":
                    textMesh.color = Color.red;
                    break;

                case "blue":
                    textMesh.color = Color.blue;
                    break;

                default:
                    textMesh.color = Color.white;
                    break;
            }
        }
    }
}
