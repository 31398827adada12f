// Stand-in for the Unity engine: Camera, a perspective camera at its transform looking along its
// forward; nothing is rendered.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (Behaviour behaviour in Player.behaviours)
                {
                    if (behaviour is Camera camera && !camera.destroyed && camera.isActiveAndEnabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>The vertical field of view, in degrees.</summary>
        public float fieldOfView { get; set; } = 60;

        /// <summary>The ray from the camera through a screen point, with the screen's aspect.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float halfHeight = Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            float x = (position.x / Screen.width * 2 - 1) * halfWidth;
            float y = (position.y / Screen.height * 2 - 1) * halfHeight;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }
    }
}
