using UnityEngine;


namespace Prime31.ZestKit
{
	/// <summary>
	/// any object that is tweenable must implement this interface for the 
	/// type of tween its ITweenable expects
	/// </summary>
	public interface ITweenTarget<T> where T : struct
	{
		/// <summary>
		/// Sets the target's tweened value
		/// </summary>
		/// <param name="value">Value.</param>
		void setTweenedValue( T value );


		/// <summary>
		/// Gets the target's tweened value
		/// </summary>
		/// <returns>The tweened value.</returns>
		T getTweenedValue();


		/// <summary>
		/// each target must also provide the object that is being tweened. This will be the MonoBehaviour or UnityEngine.Object if
		/// this target is for a TweenChain or TweenFlow or the target object if it is for a Tween.
		/// </summary>
		/// <returns>The target object.</returns>
		object getTargetObject();
	}
}
