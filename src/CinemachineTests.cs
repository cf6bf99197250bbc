using UnityEngine;
using Cinemachine;

public class CinemachineTests : MonoBehaviour
{

    public CinemachineVirtualCamera virtualCamera;

    // Start is called before the first frame update
    void Start()
    {
        
    }

}
