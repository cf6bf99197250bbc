/*
 * One GameContext is shared by every instance through a static field.
 */
using OpenFramework;
using UnityEngine;

public class MyMonoService : MonoBehaviour
{
    public static GameContext context;
}
