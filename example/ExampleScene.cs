/*
 * Builds a village scene in code: a game manager, a tagged player, background and subtitle, a menu
 * with a hidden pause panel and four choice buttons, a camera, cinematic bars, and an Elder whose
 * DialogueTrigger holds all the example dialogue data. The constructor begins with Engine.Reset,
 * so each new scene starts from an empty world. The components it adds get Awake and Start only
 * during the next Engine.Frame, which Run drives in fixed steps. Private fields that the manager
 * scripts would get from the inspector are filled by Serialize before that first frame.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Wisdom.Characters;
using Wisdom.Controllers;
using Wisdom.Core;
using Wisdom.Types;
using static Wisdom.Core.GameManagerScript;
using static Wisdom.Types.Dialogue.sentence;

namespace Wisdom.Example
{
    // Does the engine's part: builds the scene that the editor would load, and runs its frames
    public class ExampleScene
    {
        /// <summary>
        /// Each frame adds this much time, scaled by Time.timeScale, so Run(1f) runs 50 frames and
        /// Run(FrameLength) runs exactly one.
        /// </summary>
        public const float FrameLength = 0.02f;

        public readonly TextMeshProUGUI Subtitle;
        public readonly GameObject Pause_Menu;
        public readonly GameObject DialogueChoice_Menu;
        public readonly GameObject Container;
        public readonly DialogueTrigger Character;

        public ExampleScene()
        {
            // Clears objects, pressed keys, pending components and coroutines, and restores the
            // start values of static fields seen on earlier components, such as the Instance
            // fields, so a second scene does not keep the first one's managers.
            Engine.Reset();
            // The scene-change test later expects Village as the previous scene.
            SceneManager.LoadScene("Village");

            GameObject managers = new GameObject("Game Manager");
            managers.AddComponent<GameManagerScript>();
            managers.AddComponent<GameProgressManagerScript>();

            GameObject player = Tagged("Player", "Player");
            // PlayerController.Awake fetches the CharacterController2D added after it. This works
            // because Awake only runs on the next frame, once every component here is in place.
            player.AddComponent<PlayerController>();
            player.AddComponent<CharacterController2D>();
            player.AddComponent<Rigidbody2D>();
            Tagged("Background", "Background");

            GameObject subtitle = Tagged("Subtitle", "Subtitle");
            Subtitle = subtitle.AddComponent<TextMeshProUGUI>();
            subtitle.AddComponent<SubtitleManagerScript>().TextBackground = Child(subtitle, "Text Background").AddComponent<Image>();

            GameObject menu = new GameObject("Menu");
            Pause_Menu = Child(menu, "Pause Menu");
            // Starts hidden; the escape test expects it to show on the first escape and hide on
            // the second.
            Pause_Menu.SetActive(false);
            DialogueChoice_Menu = Child(menu, "Dialogue Choices");
            // Four buttons, matching the choice numbers 1 to 4 that the console loop accepts.
            for (int i = 0; i < 4; i++)
            {
                GameObject button = Child(DialogueChoice_Menu, "Choice " + i);
                // Each button starts at x = 3, one unit above the last; the choice test expects
                // the first button at negative x once choices open with the player flipped.
                button.transform.localPosition = new Vector3(3, i, 0);
                button.AddComponent<Button>();
                // The label must be the button's first child, since Program and the tests read it
                // through GetChild(0).
                Child(button, "Label").AddComponent<TextMeshProUGUI>();
            }
            // Each property name must equal a non-public field declared on MenuManagerScript
            // itself; otherwise GetField gives null and Serialize throws.
            Serialize(menu.AddComponent<MenuManagerScript>(), new { Pause_Menu, Option_Menu = Child(menu, "Option Menu"), DialogueChoice_Menu });

            GameObject camera = new GameObject("Main Camera");
            camera.AddComponent<MainCameraScript>();
            camera.AddComponent<CameraManagerScript>();
            camera.AddComponent<Animator>();

            GameObject bars = new GameObject("Cinematic Bars");
            Container = Child(bars, "Container");
            Container.AddComponent<Animator>();
            Serialize(bars.AddComponent<CinematicBarsManagerScript>(), new { Container });

            GameObject elder = new GameObject("Elder");
            // At x = 2, so that with the player moved to x = -1 the distance test expects 3.
            elder.transform.position = new Vector3(2, 0, 0);
            Character = Child(elder, "Dialogue Trigger").AddComponent<DialogueTrigger>();
            // The greeting's last sentence opens the help choice set, and the thanks dialogue ends
            // by jumping to the farewell respond.
            Character.dialogues = new[]
            {
                new Dialogue { id = "greeting", dialogues = new[] { Line("Hello, traveller.", elder), Line("Will you help me?", elder, ColorOption.yellow), Line("...", elder, ColorOption.white, ForwardType.choice, "help") } },
                new Dialogue { id = "thanks", dialogues = new[] { Line("Thank you!", elder, ColorOption.blue), Line("...", elder, ColorOption.white, ForwardType.jump, "farewell") } },
            };
            // Yes goes on with the thanks dialogue; No has an empty pointer, which the choice test
            // expects to end the dialogue.
            Character.dialogueChoices = new[]
            {
                new DialogueChoices { id = "help", callDelay = 0.5f, clickDelay = 0.2f, choices = new[]
                {
                    new DialogueChoices.choice { displayedText = "Yes", choiceColor = ColorOption.grey, pointer = "thanks" },
                    new DialogueChoices.choice { displayedText = "No", choiceColor = ColorOption.magenta, pointer = "" },
                } },
            };
            // Because of ForwardType.end, the respond test expects the dialogue to end and the
            // text to clear after this 2-second delay.
            Character.responds = new[] { new Respond { id = "farewell", text = "Farewell.", delay = 2f, pointer = "", forward = ForwardType.end } };
        }

        /// <summary>
        /// Every sentence made here lasts 2 seconds; colour, forward type and pointer default to
        /// white, normal and empty.
        /// </summary>
        public static Dialogue.sentence Line(string text, GameObject speaker, ColorOption color = ColorOption.white, ForwardType forward = ForwardType.normal, string pointer = "")
        {
            return new Dialogue.sentence { text = text, Speaker = speaker, delay = 2f, textColor = color, forwardType = forward, pointer = pointer };
        }

        // Runs frames for that many seconds
        public static void Run(float seconds)
        {
            // The frame count is rounded, so Run(0.5f) gives 25 frames. Frames still run while
            // Time.timeScale is 0; they just add no game time.
            for (int i = 0; i < System.Math.Round(seconds / FrameLength); i++)
            {
                Engine.Frame(FrameLength);
            }
        }

        static GameObject Tagged(string name, string tag)
        {
            return new GameObject(name) { tag = tag };
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            // The parent setter also appends the child to the parent's list, so GetChild indexes
            // children in the order they were made.
            child.transform.parent = parent.transform;
            return child;
        }

        // What the editor does with the fields that the inspector sets
        static void Serialize(Component component, object fields)
        {
            // Values go straight into the fields, skipping any setter. Private fields declared on
            // a base class are not found.
            foreach (PropertyInfo field in fields.GetType().GetProperties())
            {
                component.GetType().GetField(field.Name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, field.GetValue(fields));
            }
        }
    }
}
