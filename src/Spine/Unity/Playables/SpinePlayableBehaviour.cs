/*
 * Declares the delegate type that handlers of Spine events take.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Spine.Unity.Playables {
	public delegate void SpineEventDelegate (Event e);

}
