/*
 * Sets up a new example scene per test, runs it one frame, then keeps the game manager, its
 * subtitle component and the character's parent object; the start test checks that the manager's
 * and menu's references match the scene's objects and that set subtitle text appears.
 */
using UnityEngine;
using Wisdom.Core;
using Wisdom.Example;
using Xunit;

// The engine stand-in is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Wisdom.Tests
{
    // Each test starts on a new example scene after its first frame
    public abstract class SceneTest
    {
        protected readonly ExampleScene scene = new ExampleScene();
        protected readonly GameManagerScript game;
        protected readonly SubtitleManagerScript subtitle;
        protected readonly GameObject elder;

        protected SceneTest()
        {
            // Instance and _subtitle are read only after this frame has run.
            ExampleScene.Run(ExampleScene.FrameLength);
            game = GameManagerScript.Instance;
            subtitle = game._subtitle;
            elder = scene.Character.transform.parent.gameObject;
        }
    }

    public class StartTests : SceneTest
    {
        [Fact]
        public void TheSceneJoinsItsManagersAndShowsTheSubtitleText()
        {
            Assert.Same(GameObject.FindGameObjectWithTag("Player"), game.Player);
            Assert.Same(GameObject.Find("Subtitle"), game.subtitle);
            Assert.Same(GameObject.Find("Background"), game.Background);
            // Covers only the first four children of the choice menu.
            for (int i = 0; i < 4; i++)
            {
                Assert.Same(scene.DialogueChoice_Menu.transform.GetChild(i).GetComponent<UnityEngine.UI.Button>(), MenuManagerScript.Instance.buttons[i]);
            }

            game.subtitle_text = "Chapter One";
            // Runs two frames before checking the shown text and its background.
            ExampleScene.Run(2 * ExampleScene.FrameLength);
            Assert.Equal("Chapter One", scene.Subtitle.text);
            Assert.True(subtitle.TextBackground.enabled);
        }
    }
}
