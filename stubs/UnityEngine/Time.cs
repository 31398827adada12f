// Stand-in for the Unity engine: Time, the clock of the player loop; every frame is one fixed step
// that the host sets (Player.DeltaTime).
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The time at the beginning of this frame, in seconds since the start.</summary>
        public static float time { get; internal set; }

        public static float deltaTime
        {
            get { return Player.DeltaTime; }
        }

        /// <summary>Frames are of equal length, so the smoothed length is the length itself.</summary>
        public static float smoothDeltaTime
        {
            get { return Player.DeltaTime; }
        }
    }
}
