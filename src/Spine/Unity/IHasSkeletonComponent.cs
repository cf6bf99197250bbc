/*
 * Lets an object expose the skeleton component it belongs to.
 */
namespace Spine.Unity {
	public interface IHasSkeletonComponent {
		ISkeletonComponent SkeletonComponent { get; }
	}
}
