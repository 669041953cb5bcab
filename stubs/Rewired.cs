// Stand-in for Rewired, an input plug-in that is not served: only the player list, the any-button
// test and the ControllerType enum. The host presses a button in place of a device.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick,
        Custom
    }

    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();
    }

    public class PlayerHelper
    {
        public IList<Player> AllPlayers { get; } = new List<Player>();
    }

    public class Player
    {
        int buttonDownFrame = -1;

        /// <summary>
        /// Host side: a button goes down, seen in the next frame that runs.
        /// </summary>
        public void PressButton()
        {
            buttonDownFrame = Time.frameCount + 1;
        }

        public bool GetAnyButtonDown()
        {
            return buttonDownFrame == Time.frameCount;
        }
    }
}
