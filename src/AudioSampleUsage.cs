using OpenAudio;
using UnityEngine;

public class AudioSampleUsage : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
    }
}
