// Base of the shell's tests: key presses, and waiting for a scene load to finish.
using Example;
using UnityEngine;

namespace Game.Tests
{
    public abstract class ShellTest : GameTest
    {
        /// <summary>Presses and lets go of an input button (e.g. "Cancel", the Escape key).</summary>
        protected static void Press(string button)
        {
            Input.SetButton(button, true);
            GameStart.Step(0.1f);
            Input.SetButton(button, false);
            GameStart.Step(0.1f);
        }

        protected static void PressKey(KeyCode key)
        {
            Input.SetKey(key, true);
            GameStart.Step(0.1f);
            Input.SetKey(key, false);
            GameStart.Step(0.1f);
        }

        /// <summary>Runs the loop until the kitchen scene (new game, load, lesson) has been shown.</summary>
        protected static void WaitForKitchen(System.Action load)
        {
            bool shown = false;
            System.Action onShown = () => shown = true;
            GameManager.Me.OnLoadSceneComplete += onShown;
            load();
            GameStart.StepUntil(() => shown, 30f, "the kitchen to show");
            GameManager.Me.OnLoadSceneComplete -= onShown;
            GameStart.Step(0.1f);
        }

        /// <summary>A career game from the main menu, the tutorial skipped, the first day's clock running.</summary>
        protected static void StartCareer()
        {
            GameStart.NewGame();
            GameStart.SkipTutorial();
            GameStart.StepUntil(() => TimeManager.Me.timeRunning, 30f, "the day to start");
        }
    }
}
