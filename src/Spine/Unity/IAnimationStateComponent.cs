/*
 * Exposes the animation state that drives a component's skeleton.
 */
namespace Spine.Unity {
	public interface IAnimationStateComponent {
		AnimationState AnimationState { get; }
	}
}
