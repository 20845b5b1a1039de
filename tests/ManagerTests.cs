/*
 * Checks the game and progress managers in the example scene: escape pausing, scene changes with
 * and without a transition, interaction and move events, 2D distance and direction, progress
 * stepping, saving and loading, and the cinematic bars. Tests read state straight from the
 * managers' Instance and public fields after running set amounts of game time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Wisdom.Core;
using Wisdom.Example;
using Wisdom.Types;
using Xunit;
using static Wisdom.Default.DefaultReferences;

namespace Wisdom.Tests
{
    public class ManagerTests : SceneTest
    {
        GameProgressManagerScript progress => GameProgressManagerScript.Instance;

        (int, int, int, int) Progress() => (progress.gameSave.Chapter, progress.gameSave.Part, progress.gameSave.Sub_Part, progress.gameSave.Step);

        [Fact]
        public void EscapePausesUntilEscapeAgain()
        {
            subtitle.RunDialogue(scene.Character.findDialogue("greeting"), scene.Character);
            ExampleScene.Run(0.5f);
            // The key is seen on the next frame, half a second into the greeting's first 2-second
            // line.
            Engine.PressKey("escape");
            // With Time.timeScale at 0, frames still run but add no game time, so three seconds
            // later the first line still shows.
            ExampleScene.Run(3f);
            Assert.Equal((true, true, 0f, "Hello, traveller."), (scene.Pause_Menu.activeSelf, game._Player.freezeMovement, Time.timeScale, scene.Subtitle.text));

            Engine.PressKey("escape");
            // Game time resumes at 0.5, so two more seconds reach 2.5, which is the second line.
            ExampleScene.Run(2f);
            Assert.Equal((false, false, 1f, "Will you help me?"), (scene.Pause_Menu.activeSelf, game._Player.freezeMovement, Time.timeScale, scene.Subtitle.text));
        }

        [Fact]
        public void ChangeSceneLoadsAtOnceOrThroughATransition()
        {
            List<string> calls = new List<string>();
            game.OnChangeScene += (transition, enter, exit, wait) => calls.Add($"change {transition} {enter} {exit} {wait}");
            game.OnChangingScene += () => calls.Add("changing");
            game.OnCheckPlayerEntries += (last, current) => calls.Add($"entries {last} {current}");
            game.OnFinishedChangingScene += () => calls.Add("finished");

            // Without a transition the scene changes at once, with no frame run. Its record shows
            // what a name-only call raises: no transition, 0.25, 0.25 and 1.5.
            game.ChangeScene("Forest");
            Assert.Equal("Forest", SceneManager.GetActiveScene().name);
            game.RaiseEvent_SilentChangeScene();

            // With a transition, the state turns Loading and the player freezes at once; the scene
            // loads within 0.6 seconds, yet Loading lasts until about 1.6.
            game.ChangeScene("Cave", true, 0.5f, 0.25f, 1f);
            Assert.Equal(GameState.Loading, GameManagerScript.gameState);
            Assert.True(game._Player.freezeMovement);
            ExampleScene.Run(0.6f);
            Assert.Equal("Cave", SceneManager.GetActiveScene().name);
            Assert.Equal(GameState.Loading, GameManagerScript.gameState);

            ExampleScene.Run(1f);
            // The entries record reads Village to Cave, not Forest to Cave: the instant changes
            // left prevScene and currentScene as they were.
            Assert.Equal(new[] { "change False 0.25 0.25 1.5", "change False 0 0 0", "change True 0.5 0.25 1", "changing", "entries Village Cave", "finished" }, calls);
            Assert.Equal(("Village", "Cave"), (game.prevScene, game.currentScene));
            // After the change, the manager's subtitle is the object now found by the name
            // Subtitle.
            Assert.Same(GameObject.Find("Subtitle"), game.subtitle);
            Assert.Equal(GameState.Live, GameManagerScript.gameState);
        }

        [Fact]
        public void AnInteractionRaisesItsEvent()
        {
            (GameObject, string) interaction = default;
            game.OnInteraction += (obj, args) => interaction = (obj, args);
            game.RaiseEvent_ItemInteraction(elder, "talk");
            Assert.Equal((elder, "talk"), interaction);
        }

        [Fact]
        public void MovePlayerPutsThePlayerThere()
        {
            Vector3 moved = default;
            game.OnMovePlayer += pos => moved = pos;
            game.movePlayer(new Vector3(4, 1, 0));
            Assert.Equal(new Vector3(4, 1, 0), game.Player.transform.position);
            Assert.Equal(new Vector3(4, 1, 0), moved);
        }

        [Fact]
        public void DistanceIsAlongXWithoutSignAndDirectionIsMinusOneUnlessRight()
        {
            Vector3 zero = default;
            game.movePlayer(new Vector3(-1, 5, 0));
            // Player at x = -1 and Elder at x = 2 give |2 - (-1)| = 3. Y is ignored, and the
            // GameObject, Transform and Vector3 overloads agree.
            Assert.Equal(3f, game.FindDistance2D(game.Player, elder));
            Assert.Equal(3f, game.FindDistance2D(elder.transform, game.Player.transform));
            Assert.Equal(3f, game.FindDistance2D(new Vector3(2, 0, 0), new Vector3(-1, 9, 0)));

            // Gives 1 only when the first argument lies strictly right of the second; left of it
            // or at the same x gives -1.
            Assert.Equal((1, -1, -1), (game.getDirection2D(elder, game.Player), game.getDirection2D(game.Player, elder), game.getDirection2D(elder, elder)));
            Assert.Equal((1, -1, -1), (game.getDirection2D(elder.transform, game.Player.transform), game.getDirection2D(game.Player.transform, elder.transform), game.getDirection2D(elder.transform, elder.transform)));
            Assert.Equal((1, -1, -1), (game.getDirection2D(new Vector3(1, 0, 0), zero), game.getDirection2D(zero, new Vector3(1, 0, 0)), game.getDirection2D(zero, zero)));
        }

        [Fact]
        public void ProgressStepsOneLevelAndResetsTheLowerOnes()
        {
            int updates = 0;
            progress.OnUpdateGameSave += () => updates++;
            progress.SetProgress(1, 2, 3, 4);
            // A named argument changes only that level, so (1, 2, 3, 4) becomes (1, 5, 3, 4).
            progress.SetProgress(_part: 5);
            Assert.Equal((1, 5, 3, 4), Progress());
            progress.NextStep();
            Assert.Equal((1, 5, 3, 5), Progress());
            // Stepping a level adds one there and zeroes every lower level.
            progress.NextSub_Part();
            Assert.Equal((1, 5, 4, 0), Progress());
            progress.SetProgress(_step: 7);
            progress.NextPart();
            Assert.Equal((1, 6, 0, 0), Progress());
            // -1 keeps a level: chapter stays 1, so NextChapter gives 2 and zeroes the rest.
            progress.SetProgress(-1, -1, 2, 2);
            progress.NextChapter();
            Assert.Equal((2, 0, 0, 0), Progress());
            // Four SetProgress calls and four Next calls, each raising OnUpdateGameSave once.
            Assert.Equal(8, updates);
        }

        [Fact]
        public void SaveWritesTheFileAndLoadReadsItBackOrLogsThatItIsMissing()
        {
            string path = Application.persistentDataPath + "/GameData.ws";
            // Deleted first, so the load below takes the missing-file path.
            File.Delete(path);
            TextWriter log = Console.Error;
            StringWriter errors = new StringWriter();
            // Debug writes to standard error, so capturing it exposes the missing-file message.
            Console.SetError(errors);
            progress.SetProgress(1, 1, 1, 1);
            GameProgressManagerScript.LoadGame();
            Console.SetError(log);
            Assert.Contains("Save file not found", errors.ToString());
            Assert.Equal((1, 1, 1, 1), Progress());

            GameSave saved = null, loaded = null;
            progress.OnGameSave += i => saved = i;
            progress.OnGameLoad += i => loaded = i;
            GameProgressManagerScript.SaveGame(new GameSave { Chapter = 3, Part = 2, Sub_Part = 1, Step = 9 });
            // The event gets the very object that progress.gameSave now holds.
            Assert.Same(progress.gameSave, saved);
            Assert.Contains("\"Chapter\":3", File.ReadAllText(path));

            GameProgressManagerScript.LoadGame();
            Assert.Equal((3, 2, 1, 9), Progress());
            Assert.Same(progress.gameSave, loaded);
        }

        [Fact]
        public void TheCinematicBarsShowAndHideAfterHalfASecond()
        {
            CinematicBarsManagerScript bars = CinematicBarsManagerScript.Instance;
            scene.Container.SetActive(false);
            bars.showBars();
            Assert.True(scene.Container.activeSelf);

            // StartCoroutine runs the coroutine up to its first yield at once, so the HideBars
            // trigger is already set.
            bars.StartCoroutine(bars.hideBars());
            Assert.True(scene.Container.GetComponent<Animator>().parameters["HideBars"]);
            ExampleScene.Run(0.4f);
            // At 0.4 seconds the bars still show; by 0.6, just past half a second, the container
            // is deactivated.
            Assert.True(scene.Container.activeSelf);
            ExampleScene.Run(0.2f);
            Assert.False(scene.Container.activeSelf);
        }
    }
}
