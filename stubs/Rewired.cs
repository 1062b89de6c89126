// Stand-in for Rewired, the game's input library: the host sets the gamepad's right stick.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        public ControllerHelper controllers = new();

        public class ControllerHelper
        {
            public IList<Joystick> Joysticks = new List<Joystick> { new() };
        }
    }

    public class Controller
    {
        public class Axis2D
        {
            public Vector2 value;
        }
    }

    public class Joystick : Controller
    {
        // Left stick, right stick.
        public IList<Axis2D> Axes2D = new List<Axis2D> { new(), new() };

        public int axis2DCount => Axes2D.Count;
    }
}
