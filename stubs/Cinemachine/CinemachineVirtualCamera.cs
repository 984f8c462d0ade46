// Stand-in for Cinemachine (an engine package, not rebuilt): a virtual camera with its lens size.
namespace Cinemachine
{
    public struct LensSettings
    {
        /// <summary>
        /// Only this field exists here; Cinemachine's LensSettings also holds field of view and
        /// clip planes.
        /// </summary>
        public float OrthographicSize;
    }

    public class CinemachineVirtualCamera : UnityEngine.MonoBehaviour
    {
        public LensSettings m_Lens;
    }
}
