// Stand-in for UnityEngine (Unity engine API): Input with mouse, touches, location service and compass, fed by Simulate* calls.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        static readonly Queue<(Vector3 pos, bool pressed)> pending = new Queue<(Vector3, bool)>();
        static bool down, upEdge, downEdge;
        static float wantedScroll;

        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta { get; private set; }
        public static LocationService location { get; private set; } = new LocationService();
        public static Compass compass { get; private set; } = new Compass();

        /// <summary>Presses, moves or releases mouse button 0 (also one touch) at a screen point. Queued: each frame takes
        /// one call, so a press then a release make a tap over two frames.</summary>
        public static void SimulateMouse(Vector3 screenPos, bool pressed) => pending.Enqueue((screenPos, pressed));
        /// <summary>A wheel turn seen by mouseScrollDelta.y during the next frame.</summary>
        public static void SimulateScroll(float delta) => wantedScroll += delta;

        internal static void BeginFrame()
        {
            bool was = down;
            if (pending.Count > 0) (mousePosition, down) = pending.Dequeue();
            downEdge = down && !was;
            upEdge = !down && was;
            mouseScrollDelta = new Vector2(0, wantedScroll);
            wantedScroll = 0;
            location.Tick();
        }

        internal static void Reset()
        {
            pending.Clear();
            down = upEdge = downEdge = false;
            mousePosition = Vector3.zero;
            mouseScrollDelta = Vector2.zero;
            wantedScroll = 0;
            location = new LocationService();
            compass = new Compass();
        }

        public static bool GetMouseButtonDown(int button) => button == 0 && downEdge;
        public static bool GetMouseButtonUp(int button) => button == 0 && upEdge;
        public static bool GetMouseButton(int button) => button == 0 && down;

        public static int touchCount => down || upEdge ? 1 : 0;
        public static Touch[] touches => touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) };
        public static Touch GetTouch(int index)
        {
            if (index >= touchCount) throw new System.ArgumentException("Index out of bounds.");
            return new Touch { position = mousePosition };
        }
    }

    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public struct LocationInfo
    {
        public float latitude { get; internal set; }
        public float longitude { get; internal set; }
        public float horizontalAccuracy { get; internal set; }
        public double timestamp { get; internal set; }
    }

    public class LocationService
    {
        bool enabledByUser = true, failPending, hasFix;
        LocationInfo fix;
        public bool isEnabledByUser => enabledByUser;
        public LocationServiceStatus status { get; private set; }
        public LocationInfo lastData => status == LocationServiceStatus.Running ? fix : default;

        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters = 10f)
        {
            if (!enabledByUser) { status = LocationServiceStatus.Failed; return; }
            status = LocationServiceStatus.Initializing;
        }
        public void Stop() => status = LocationServiceStatus.Stopped;

        /// <summary>Whether the user allows location (a Start when not allowed fails).</summary>
        public void SimulateEnabled(bool on) => enabledByUser = on;
        /// <summary>A position fix stamped with Time.time; an Initializing service becomes Running on the next frame.</summary>
        public void SimulateFix(double lat, double lon, float accuracy)
        {
            fix = new LocationInfo { latitude = (float)lat, longitude = (float)lon, horizontalAccuracy = accuracy, timestamp = Time.time };
            hasFix = true;
        }
        /// <summary>The service fails on the next frame (e.g. a timeout on the device).</summary>
        public void SimulateFail() => failPending = true;

        internal void Tick()
        {
            if (failPending && status != LocationServiceStatus.Stopped) { status = LocationServiceStatus.Failed; failPending = false; }
            else if (status == LocationServiceStatus.Initializing && hasFix) status = LocationServiceStatus.Running;
        }
    }

    public class Compass
    {
        float heading;
        public bool enabled { get; set; }
        public float trueHeading => enabled ? heading : 0f;
        /// <summary>The device heading in degrees (0..360) reported while the compass is enabled.</summary>
        public void SimulateHeading(float degrees) => heading = Mathf.Repeat(degrees, 360f);
    }
}
