// Stand-in for the Unity engine: Canvas, the root of a UI; a root canvas spans the screen.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        /// <summary>Screen pixels per UI unit.</summary>
        public float scaleFactor { get; set; } = 1;
    }
}
