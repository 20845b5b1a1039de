/*
 * Draws subtitles and runs branching dialogue on a TextMeshPro text. Every frame, Update copies
 * display_text to the screen. When no dialogue is running and text is waiting, it calls
 * TextManager, which either starts the DialogueManager coroutine for the current sentence or shows
 * GameManagerScript's subtitle_text. RunDialogue loads a Dialogue's lines into the texts queue and
 * the Speakers list, or runs a single Respond. NextDialogue then acts on each line's forward type:
 * it shows the next sentence, opens MenuManagerScript's choice menu, jumps to another entry by
 * pointer, or ends. EndDialogue resets this shared state and releases the player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Diagnostics;
using UnityEngine.UI;
using Wisdom.Controllers;
using Wisdom.Default;
using Wisdom.Types;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace Wisdom.Core
{
    public class SubtitleManagerScript : DefaultReferences
    {        
        // Show Text
        [TextArea(3, 10)] public string display_text;
        TextMeshProUGUI textMesh;
        [SerializeField] private DialogueTrigger dialogueHolder;
        [SerializeField] private GameObject dialogueOwner;
        [SerializeField] private Dialogue activeDialogue;
        /// <summary>
        /// Index of the next line in activeDialogue. It is advanced only by normal lines, so after
        /// a line is dequeued it points one past that line.
        /// </summary>
        [SerializeField] private int dialogueStepCounter = 0;
        [SerializeField] private string sentence;
        [SerializeField] public string settings;

        [SerializeField] public float delay;
        [SerializeField] public string SubtitleColor;
        [SerializeField] public string emotion_tone;
        [SerializeField] public string pointer;

        [SerializeField] public Image TextBackground;
        [SerializeField] private Vector2 TextBackgroundOriginalPosition;
        private GameObject Speaker;
        
        /// <summary>
        /// Static, so one flag covers every subtitle object. It stops Update from starting a second
        /// DialogueManager while a line is running, and only EndDialogue clears it.
        /// </summary>
        [SerializeField] public static bool inDialogue = false;
        /// <summary>
        /// True only after a normal line. Choices and jumps clear it, so DialogueManager stops the
        /// automatic chain and waits for a click or a jump.
        /// </summary>
        [SerializeField] public static bool automaticNextDialogue = false;

        [SerializeField] private string[] raw_sentence = new string[5];
        /// <summary>
        /// Parallel to activeDialogue.dialogues: entry n is the speaker of line n.
        /// </summary>
        private List<GameObject> Speakers = new List<GameObject>();
        private Queue<string> texts = new Queue<string>();
        private List<string> sentences;

        // Events
        public event Action<GameObject> OnFindSpeaker;
        public event Action<GameObject> OnDialogueEnd;
        public delegate void DialogueData(GameObject Parent_GameObject, string Dialogue_Entry);
        public event DialogueData OnDialogueTrigger;

        [SerializeField] private RectTransform rectTransform;

        protected override void Start()
        {
            texts = new Queue<string>();
            base.Start();
            textMesh = gameObject.GetComponent<TextMeshProUGUI>();
            if (texts == null) { Debug.Log("sentences are fucking null!"); }
            rectTransform = GetComponent<RectTransform>();
        }


        void Update()
        {
            textMesh.SetText(display_text);

            // if Queue() has something, 
            if (_MainScript.subtitle_text.Length > 0 || texts.Count > 0 || sentence.Length > 0)
            {
                if (inDialogue == false)
                {
                    TextManager();
                }
            }

            if (display_text.Length > 0)
            {
                TextBackground.enabled = true;

                // Input.Split detect a '\n'(Line Break) 
                sentences = new List<string>(sentence.Split('\n'));
                // Counts the line breaks in the current sentence, not in display_text. For
                // example, "Hi\nThere" splits into two parts and keeps the text at y 0, while a
                // single line sits at y -1.
                if (sentences.Count >= 2)
                {
                    rectTransform.localPosition = new Vector2(0, 0);

                } else
                {
                    rectTransform.localPosition = new Vector2(0, -1);  
                }

            } else
            {
                TextBackground.enabled = false;
            }
        }

        #region Text Manager
        private void TextManager()
        {
            // A dialogue line takes priority. Otherwise the plain subtitle from GameManagerScript
            // is shown as it is.
            if (texts.Count > 0 || sentence.Length > 0)
            {
                inDialogue = true;
                StartCoroutine(DialogueManager(settings, sentence));
            }
            else
            {
                display_text = _MainScript.subtitle_text;
            }
        }

        IEnumerator DialogueManager(string custom, string text, string emotion = "normal")
        {
            SetSubtitleColorTo(SubtitleColor);

            Debug.Log("The dialogue system gonna wait : " + delay + " Seconds");

            // The text is blanked for one frame while the background is resized to the new
            // sentence, then the sentence is shown.
            display_text = "";
            ManageTextBackground();
            yield return null;
            
            // Display text
            display_text = sentence;

            // NextDialogue has already advanced the counter, so subtracting one gives the line now
            // shown. For example, after the first dequeue the counter is 1 and Speakers[0] is
            // used.
            OnFindSpeaker?.Invoke(Speakers[dialogueStepCounter - 1]);

            // Toggle the delay
            yield return new WaitForSeconds(delay);

            Debug.Log("Done waiting. Has waited for : " + delay);
            // An empty queue after the wait means the last line has been shown, so the dialogue
            // closes.
            if (texts.Count == 0)
            {
                EndDialogue();
            }
            else
            {   
                // Prepares the next line. TextManager is called directly because inDialogue is
                // still true, so Update would not start it.
                NextDialogue();
                if (automaticNextDialogue == true)
                { 
                    // Move next dialogue for next line
                    TextManager();
                }
            }
        }

        private void ManageTextBackground()
        {
            // The background takes 60% of the sentence's preferred size, and the text rect takes
            // 90% of that. For example, (400, 50) gives a background of (240, 30) and a text rect
            // of (216, 27).
            TextBackground.rectTransform.sizeDelta = textMesh.GetPreferredValues(sentence) * 0.6f;
            rectTransform.sizeDelta = TextBackground.rectTransform.sizeDelta * 0.9f;
        }

        #region Dialogue Handling
    
    
        /// <summary>
        /// The branch is chosen by the generic type argument. The value is cast through object
        /// because an unconstrained T cannot be cast straight to Dialogue or Respond.
        /// </summary>
        public void RunDialogue<T>(T unknown_dialogue, DialogueTrigger dialogueHolder = null)
        {
            if (typeof(T) == typeof(Dialogue)) 
            {
                // Without a new holder, the previously stored holder is used, so one must have
                // been supplied at least once.
                if (dialogueHolder != null)
                {
                    this.dialogueHolder = dialogueHolder;
                    dialogueOwner = dialogueHolder.transform.parent.gameObject;
                } 

                Dialogue forwarded_dialogue = (Dialogue)(object)unknown_dialogue;
                print("DialogueEventTrigger : " + this.dialogueHolder.transform.parent.name + " / " + forwarded_dialogue.id);
                OnDialogueTrigger?.Invoke(this.dialogueHolder.transform.parent.gameObject, forwarded_dialogue.id);
                
                print(forwarded_dialogue.dialogues[0].text);

                _MainScript.freezePlayerMovement = true;
                // Keeps vertical velocity and zeroes horizontal, so the player stops walking but
                // can still fall.
                _MainScript.Player.GetComponent<Rigidbody2D>().velocity = new Vector2(0, _MainScript.Player.GetComponent<Rigidbody2D>().velocity.y);

                // Clear Queue()
                texts.Clear();
                
                // Queue it
                foreach (Dialogue.sentence i in forwarded_dialogue.dialogues)
                {
                    // Any line other than an end line must have text. One empty text aborts
                    // through EndDialogue before the speakers or active dialogue are replaced.
                    if (i.forwardType != Dialogue.sentence.ForwardType.end && i.text == "")
                    {
                        print("Error has been occured");
                        EndDialogue();
                        return;
                    }
                    // End lines are queued too, which keeps the queue in step with the dialogue
                    // lines.
                    texts.Enqueue(i.text);
                }

                // Save the speakers on a list
                Speakers.Clear();
                foreach (Dialogue.sentence i in forwarded_dialogue.dialogues)
                {
                    Speakers.Add(i.Speaker);
                }
                

                activeDialogue = forwarded_dialogue;
                dialogueStepCounter = 0;
                
                // First time initiating Dialogue
                print(texts.Count);
                if (texts.Count == 0)
                {
                    EndDialogue();
                }
                else
                {
                    // Only prepares the first line. Update sees the prepared sentence while
                    // inDialogue is false and starts the display through TextManager.
                    NextDialogue();
                }
            } 

            else if (typeof(T) == typeof(Respond))
            {
                // The Respond branch keeps the previous dialogueOwner, which EndDialogue later
                // reports.
                if (dialogueHolder != null)
                {
                    this.dialogueHolder = dialogueHolder;
                } 
                

                Respond forwarded_respond = (Respond)(object)unknown_dialogue;
                print("DialogueEventTrigger : " + this.dialogueHolder.transform.parent.name + " / " + forwarded_respond.id);
                OnDialogueTrigger?.Invoke(this.dialogueHolder.transform.parent.gameObject, forwarded_respond.id);

                StartCoroutine(runRespond(forwarded_respond));
               
            }
            
            else
            {
                // An unsupported type changes no state.
                print("Invalid generic type in RunDialogue. Program has exited!");
                return;
            }
        }

        private void NextDialogue()
        {
            // The forward type is matched by its enum name as text.
            switch (activeDialogue.dialogues[dialogueStepCounter].forwardType.ToString())
            {
                case "normal":
                    automaticNextDialogue = true;
                    delay = activeDialogue.dialogues[dialogueStepCounter].delay;
                    SubtitleColor = activeDialogue.dialogues[dialogueStepCounter].textColor.ToString();
                    SetSubtitleColorTo(SubtitleColor);

                    sentence = texts.Dequeue();

                    emotion_tone = activeDialogue.dialogues[dialogueStepCounter].SpeakingEmotion.ToString();
                    dialogueStepCounter++;
                    break;

                case "choice":
                    // The choice menu replaces the line, so the queued text and the current
                    // sentence are cleared. The step counter stays on the choice line.
                    ClearDialogue();
                    automaticNextDialogue = false;
                    delay = activeDialogue.dialogues[dialogueStepCounter].delay;
                    pointer = activeDialogue.dialogues[dialogueStepCounter].pointer;
                    // The choices are looked up on the holder by the line's pointer, and the menu
                    // shows them after its own callDelay.
                    StartCoroutine(MenuManagerScript.Instance.load_DialogueChoicesMenu(dialogueHolder.findDialogueChoices(pointer)));
                    break;
                    
                case "jump":
                    automaticNextDialogue = false;
                    delay = activeDialogue.dialogues[dialogueStepCounter].delay;
                    pointer = activeDialogue.dialogues[dialogueStepCounter].pointer;
                    ClearDialogue();
                    // The jump waits for this line's delay and then runs whatever entry the
                    // pointer names.
                    StartCoroutine(delayedJump(pointer, delay)); 
                    break;
                    
                case "end":
                    EndDialogue();
                    break;
                    
                case "":
                    EndDialogue();
                    break;

                default:
                    // An unknown type only logs. The dialogue stays open with inDialogue still
                    // set.
                    print("Invalid Dialogue Type : " + activeDialogue.dialogues[dialogueStepCounter]);
                    break;

            }
            
        }

        IEnumerator runRespond(Respond forwarded_respond)
        {
            print("respond2");
            pointer = forwarded_respond.pointer;
            delay = forwarded_respond.delay;
            SubtitleColor = forwarded_respond.textColor.ToString();
            SetSubtitleColorTo(SubtitleColor);

            sentence = forwarded_respond.text;

            emotion_tone = forwarded_respond.SpeakingEmotion.ToString();
            // Shows the reply at once, bypassing Update's inDialogue check.
            TextManager();

            yield return new WaitForSeconds(delay);
            // An empty pointer also takes this branch. If neither a dialogue nor a reply matches
            // the pointer, nothing further happens here.
            if (forwarded_respond.forward.ToString() == "normal" || pointer.Length == 0)
            {   
                if (dialogueHolder.findDialogue(pointer) != null)
                {
                    RunDialogue(dialogueHolder.findDialogue(pointer), dialogueHolder);
                }

                else if (dialogueHolder.findRespond(pointer) != null)
                {
                    RunDialogue(dialogueHolder.findRespond(pointer), dialogueHolder);
                }
            }
            else
            {
                EndDialogue();
            }
        }


        public IEnumerator delayedJump(string pointer, float delay = 0)
        {
            yield return new WaitForSeconds(delay);
            
            // A Dialogue with the pointer's id is preferred over a Respond with the same id.
            if (dialogueHolder.findDialogue(pointer) != null)
            {
                RunDialogue(dialogueHolder.findDialogue(pointer), dialogueHolder);
            }
            else if (dialogueHolder.findRespond(pointer) != null)
            {
                RunDialogue(dialogueHolder.findRespond(pointer), dialogueHolder);
            }
            // Starts showing the newly prepared line straight away, since inDialogue may still be
            // true from the choice or jump.
            TextManager();
        }

        /// <summary>
        /// Empties only the text. The step counter, speakers and flags are kept for the line that
        /// triggered it.
        /// </summary>
        private void ClearDialogue()
        {
            texts.Clear();
            display_text = "";
            sentence = "";
        }

        public void EndDialogue()
        {
            dialogueStepCounter = 0;
            texts.Clear();

            // The camera is asked to leave its focus only when a cutscene is active.
            if (CameraManagerScript.Instance.inCutscene == true)
            {
                CameraManagerScript.Instance.ExitCameraFocus();
            }
            // Listeners get the owner from the last Dialogue that supplied a holder. A
            // Respond-only run reports that earlier owner.
            OnDialogueEnd?.Invoke(dialogueOwner);

            Debug.Log("Dialogue Finished");
            sentence = "";
            settings = "";
            emotion_tone = "";
            SubtitleColor = "";
            raw_sentence = new string[3] { "", "", ""};
            display_text = "";
            
            _MainScript.freezePlayerMovement = false;
            inDialogue = false;
            automaticNextDialogue = false;

            // The text mesh is cleared directly as well, so the screen is blank even before Update
            // next copies display_text.
            textMesh.text = "";
            textMesh.color = Color.white;
            Speakers.Clear();


        }
        #endregion

        #endregion
        #region  Tone & Emotion

        private void SetSubtitleColorTo(string color)
        {
            // The match ignores case, and "purple" is treated as magenta. This list has no grey or
            // black, so those names, empty strings and unknown names all give white.
            switch (color.ToLowerInvariant())
            {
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

        #endregion
    }
}
