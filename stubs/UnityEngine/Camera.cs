// Stand-in for UnityEngine (Unity engine API): Camera, holding the view settings the game sets.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.LiveObjects(typeof(Camera), false))
                    if (((Camera)o).enabled && ((Camera)o).tag == "MainCamera") return (Camera)o;
                return null;
            }
        }
    }
}
