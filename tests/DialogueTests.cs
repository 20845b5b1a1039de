/*
 * Plays short dialogues through the subtitle manager in the example scene. After set amounts of
 * game time it checks the shown text and colour, the trigger and end events, player freezing and
 * the choice menu. The constructor logs each OnDialogueTrigger as owner name and id and counts
 * OnDialogueEnd, so a test can compare whole sequences. Sentences from Line last 2 seconds, so a
 * check at 0.5 seconds sees the first line, one at 2.5 the second, and one at 4.5 what follows.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Wisdom.Core;
using Wisdom.Example;
using Wisdom.Types;
using Xunit;
using static Wisdom.Core.GameManagerScript;
using static Wisdom.Types.Dialogue.sentence;

namespace Wisdom.Tests
{
    public class DialogueTests : SceneTest
    {
        readonly List<string> triggered = new List<string>();
        int ended;

        public DialogueTests()
        {
            subtitle.OnDialogueTrigger += (owner, id) => triggered.Add(owner.name + "/" + id);
            subtitle.OnDialogueEnd += owner => ended++;
        }

        /// <summary>
        /// Starts a dialogue with id test owned by the Elder's trigger; no frames run until
        /// ExampleScene.Run.
        /// </summary>
        void Run(params Dialogue.sentence[] lines)
        {
            subtitle.RunDialogue(new Dialogue { id = "test", dialogues = lines }, scene.Character);
        }

        Dialogue.sentence Line(string text, ColorOption color = ColorOption.white, ForwardType forward = ForwardType.normal, string pointer = "")
        {
            return ExampleScene.Line(text, elder, color, forward, pointer);
        }

        [Fact]
        public void LinesShowInTurnWhileThePlayerIsFrozenThenTheDialogueEnds()
        {
            // The test expects the subtitle to fall back to this text once the dialogue ends.
            game.subtitle_text = "Village";
            // Frozen movement should zero the horizontal speed and keep the vertical one, so (3,
            // 1) becomes (0, 1).
            game.Player.GetComponent<Rigidbody2D>().velocity = new Vector2(3, 1);
            Run(Line("One"), Line("Two", ColorOption.magenta));

            ExampleScene.Run(0.5f);
            Assert.Equal(new[] { "Elder/test" }, triggered);
            Assert.True(game.freezePlayerMovement);
            Assert.Equal(new Vector2(0, 1), game.Player.GetComponent<Rigidbody2D>().velocity);
            Assert.Equal(("One", Color.white), (scene.Subtitle.text, scene.Subtitle.color));
            Assert.True(subtitle.TextBackground.enabled);

            ExampleScene.Run(2f);
            Assert.Equal(("Two", Color.magenta), (scene.Subtitle.text, scene.Subtitle.color));

            ExampleScene.Run(2f);
            Assert.Equal(1, ended);
            Assert.False(game.freezePlayerMovement);
            Assert.Equal("Village", scene.Subtitle.text);
        }

        [Fact]
        public void AnEndSentenceEndsTheDialogueAndTheNextOneShows()
        {
            // By 2.5 seconds, half a second into the end sentence, the dialogue has ended and the
            // text is empty, so the third line never shows.
            Run(Line("Stop here."), Line("", forward: ForwardType.end), Line("Never shown."));
            ExampleScene.Run(2.5f);
            Assert.Equal(1, ended);
            Assert.Equal("", scene.Subtitle.text);

            // Although no owner is passed, this is logged as Elder/second, so the owner from the
            // earlier call carries over.
            subtitle.RunDialogue(new Dialogue { id = "second", dialogues = new[] { Line("Second.") } });
            ExampleScene.Run(0.5f);
            Assert.Equal("Second.", scene.Subtitle.text);
            Assert.Equal(new[] { "Elder/test", "Elder/second" }, triggered);
        }

        [Fact]
        public void AJumpClearsTheTextThenGoesOnWithItsPointerAfterItsDelay()
        {
            GameObject speaker = null;
            subtitle.OnFindSpeaker += i => speaker = i;
            // The player speaks first and the Elder second; the jump's pointer names the Elder's
            // thanks dialogue.
            Run(ExampleScene.Line("Wait.", game.Player), Line("...", forward: ForwardType.jump, pointer: "thanks"));
            // At 2.5 seconds the jump sentence has cleared the text but not yet gone on; that
            // happens after its own 2 seconds.
            ExampleScene.Run(2.5f);
            Assert.Equal("", scene.Subtitle.text);
            Assert.Equal(new[] { "Elder/test" }, triggered);

            ExampleScene.Run(2f);
            Assert.Equal(new[] { "Elder/test", "Elder/thanks" }, triggered);
            Assert.Equal("Thank you!", scene.Subtitle.text);
            // The last speaker found is the Elder, from the thanks line.
            Assert.Same(elder, speaker);
        }

        [Fact]
        public void ARespondShowsThenEndsOrHandsOnToItsPointer()
        {
            subtitle.RunDialogue(scene.Character.findRespond("farewell"), scene.Character);
            ExampleScene.Run(0.5f);
            Assert.Equal("Farewell.", scene.Subtitle.text);
            ExampleScene.Run(2f);
            Assert.True(ended > 0);
            Assert.Equal("", scene.Subtitle.text);

            // A normal respond with a pointer hands on after its 1-second delay, so by 1.5 seconds
            // thanks has been triggered.
            subtitle.RunDialogue(new Respond { id = "well", text = "Well.", delay = 1f, pointer = "thanks", forward = ForwardType.normal });
            ExampleScene.Run(0.5f);
            Assert.Equal("Well.", scene.Subtitle.text);
            ExampleScene.Run(1f);
            Assert.Equal(new[] { "Elder/farewell", "Elder/well", "Elder/thanks" }, triggered);
        }

        TextMeshProUGUI[] OpenChoices()
        {
            // Flipped so the choice test can expect the first button to have moved from x = 3 to
            // negative x.
            game._Player._PlayerCC.isFilped = true;
            subtitle.RunDialogue(scene.Character.findDialogue("greeting"), scene.Character);
            ExampleScene.Run(5f);
            // Returns the labels of the visible buttons only, read from each button's first child.
            return MenuManagerScript.Instance.buttons.Where(i => i.gameObject.activeSelf).Select(i => i.transform.GetChild(0).GetComponent<TextMeshProUGUI>()).ToArray();
        }

        [Fact]
        public void AClickedChoiceHidesTheMenuAndGoesOnWithItsPointer()
        {
            int selected = -1;
            MenuManagerScript.Instance.OnChoiceSelect += i => selected = i;
            TextMeshProUGUI[] labels = OpenChoices();
            Assert.Equal(new[] { ("Yes", Color.grey), ("No", Color.magenta) }, labels.Select(i => (i.text, i.color)));
            Assert.True(scene.DialogueChoice_Menu.activeSelf);
            Assert.True(MenuManagerScript.Instance.buttons[0].transform.position.x < 0);

            MenuManagerScript.Instance.buttons[0].onClick.Invoke();
            ExampleScene.Run(0.5f);
            Assert.Equal(0, selected);
            Assert.False(scene.DialogueChoice_Menu.activeSelf);
            Assert.False(MenuManagerScript.Instance.buttons[0].gameObject.activeSelf);
            Assert.Equal("Thank you!", scene.Subtitle.text);
        }

        [Fact]
        public void AChoiceWithNoPointerEndsTheDialogue()
        {
            OpenChoices();
            // No has an empty pointer, so the dialogue ends instead of going on.
            MenuManagerScript.Instance.buttons[1].onClick.Invoke();
            ExampleScene.Run(0.5f);
            // The indexer throws if inChoice was never set, so passing means the flag was set and
            // is now false.
            Assert.False(CameraManagerScript.Instance.camera_animator.parameters["inChoice"]);
            Assert.False(scene.DialogueChoice_Menu.activeSelf);
            Assert.Equal(1, ended);
            Assert.False(game.freezePlayerMovement);
            Assert.DoesNotContain(MenuManagerScript.Instance.buttons, i => i.gameObject.activeSelf);
        }

        [Fact]
        public void ASentenceWithNoTextEndsTheDialogueAndShowsNothing()
        {
            // By 0.5 seconds, well inside Fine.'s 2-second delay, the dialogue has ended and the
            // text is empty.
            Run(Line("Fine."), Line(""));
            ExampleScene.Run(0.5f);
            Assert.Equal(1, ended);
            Assert.False(game.freezePlayerMovement);
            Assert.Equal("", scene.Subtitle.text);
        }
    }
}
