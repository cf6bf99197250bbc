// Stands in for Cinemachine's virtual camera component: only the type, which CinemachineTests names.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
    }
}
