using System.Collections;


namespace Prime31.ZestKit
{
	/// <summary>
	/// this interface provides some basic mechanisms to control an ITweenable
	/// </summary>
	public interface ITweenControl : ITweenable
	{
		/// <summary>
		/// returns the object passed to the TweenContext. This is stored internall in case an
		/// ITweenable finishes and needs to cycle itself but have no deallocation mechanism.
		/// </summary>
		/// <value>The context.</value>
		System.Object context { get; }


		/// <summary>
		/// jumps the tween to the given elapsedTime. Useful to "scrub" tweens but careful: it will
		/// call update looping one frame if necessary to calc the new element position!
		/// </summary>
		/// <param name="elapsedTime">Elapsed time.</param>
		void jumpToElapsedTime( float elapsedTime );


		/// <summary>
		/// coroutine that waits for an ITweenable to complete before returning
		/// </summary>
		/// <returns>The for completion.</returns>
		IEnumerator waitForCompletion();


		/// <summary>
		/// gets the object being tweened. This will be the MonoBehaviour or UnityEngine.Object if this ITweenControl is
		/// for a TweenChain or TweenFlow or the target object if it is for a Tween.
		/// </summary>
		/// <value>The target object.</value>
		object getTargetObject();
	}
}
