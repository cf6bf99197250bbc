// Stands in for the Spine runtime: only the types that src/Spine names, with no members.
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
    }

    public class AnimationState
    {
    }

    public class AtlasPage
    {
    }

    public class Event
    {
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
    }

    public class SkeletonRenderer : MonoBehaviour
    {
    }

    public class MeshGenerator
    {
    }
}
