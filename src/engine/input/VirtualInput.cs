using System.Collections.Generic;
using UnityEngine;

namespace engine.input
{
    /// <summary>
    /// Names of the virtual axes.
    /// </summary>
    public static class VirtualInputAxes
    {
        public const string HORIZONTAL = "Horizontal";
        public const string VERTICAL = "Vertical";
        public const string CAMERA_ROTATE_X = "CameraRotateX";
        public const string CAMERA_ZOOM = "CameraZoom";
    }

    /// <summary>
    /// An input value fed by the UI (touch area, joystick) and read by the map processes.
    /// </summary>
    public sealed class VirtualInputAxis
    {
        public readonly string Name;

        public VirtualInputAxis(string name)
        {
            Name = name;
        }

        public float AxisValue { get; private set; }
        public Vector3 Position { get; private set; }
        public Vector3 DeltaPosition { get; private set; }

        /// <summary>
        /// Sets the value, scaled by scale (1 keeps it as it is).
        /// </summary>
        public void Update(float value, float scale)
        {
            AxisValue = value * scale;
        }

        public void UpdatePosition(Vector3 position, Vector3 deltaPosition)
        {
            Position = position;
            DeltaPosition = deltaPosition;
        }
    }

    public static class VirtualInputController
    {
        private static readonly Dictionary<string, VirtualInputAxis> _axes = new Dictionary<string, VirtualInputAxis>();

        /// <summary>
        /// Registers the axis, or returns the one already registered under its name, so feeders and
        /// readers share one axis.
        /// </summary>
        public static VirtualInputAxis RegisterVirtualAxis(VirtualInputAxis axis)
        {
            VirtualInputAxis known;
            if (_axes.TryGetValue(axis.Name, out known))
            {
                return known;
            }
            _axes[axis.Name] = axis;
            return axis;
        }
    }
}
