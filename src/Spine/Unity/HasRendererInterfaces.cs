/*
 * Let a component expose its skeleton renderer or its skeleton data asset.
 */
namespace Spine.Unity {
	public interface IHasSkeletonRenderer {
		SkeletonRenderer SkeletonRenderer { get; }
	}

	public interface IHasSkeletonDataAsset {
		SkeletonDataAsset SkeletonDataAsset { get; }
	}
}
