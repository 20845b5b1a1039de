/*
 * Holds one speaker's dialogues, responds and choice sets, and looks each one up by id.
 */
using System;
using UnityEngine;
using Wisdom.Types;

namespace Wisdom.Controllers
{
    // Sits on a child of the speaking object and holds that object's dialogues
    public class DialogueTrigger : MonoBehaviour
    {
        public Dialogue[] dialogues;
        public Respond[] responds;
        public DialogueChoices[] dialogueChoices;

        public Dialogue findDialogue(string id)
        {
            // Array.Find gives the first match, so a duplicate id hides later entries; no match
            // gives null, and a null array throws.
            return Array.Find(dialogues, i => i.id == id);
        }

        public Respond findRespond(string id)
        {
            return Array.Find(responds, i => i.id == id);
        }

        public DialogueChoices findDialogueChoices(string id)
        {
            return Array.Find(dialogueChoices, i => i.id == id);
        }
    }
}
