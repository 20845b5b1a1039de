/*
 * Console front end: builds the scene and starts the Elder's greeting. For each input line it
 * presses escape or clicks a visible choice, runs one second, then prints the subtitle, its
 * colour, the pause state and the shown choices.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Wisdom.Core;
using Wisdom.Example;

// Starts the example scene and the Elder's first dialogue; each typed line is the player's input, then a second passes.
ExampleScene scene = new ExampleScene();
// Runs one frame first, so every Awake and Start has run and the Instance fields are set before
// RunDialogue.
ExampleScene.Run(ExampleScene.FrameLength);
GameManagerScript.Instance._subtitle.RunDialogue(scene.Character.dialogues[0], scene.Character);
Console.WriteLine("Type escape to pause or resume, a number to click that choice; each line lasts a second.");

string input;
while ((input = Console.ReadLine()) != null)
{
    if (input.Trim() == "escape")
    {
        Engine.PressKey("escape");
    }
    else if (int.TryParse(input, out int choice) && choice > 0 && choice <= 4 && MenuManagerScript.Instance.buttons[choice - 1].gameObject.activeSelf)
    {
        MenuManagerScript.Instance.buttons[choice - 1].onClick.Invoke();
    }
    ExampleScene.Run(1f);

    // Choices are listed only while the choice menu is active, numbered by position among the
    // visible buttons.
    var shown = MenuManagerScript.Instance.buttons.Where(button => scene.DialogueChoice_Menu.activeSelf && button.gameObject.activeSelf);
    Console.WriteLine($"subtitle: \"{scene.Subtitle.text}\" {scene.Subtitle.color} | paused: {scene.Pause_Menu.activeSelf} | choices: "
        + string.Join("  ", shown.Select((button, i) => $"{i + 1}) {button.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text}")));
}
