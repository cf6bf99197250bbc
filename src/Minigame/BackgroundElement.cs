/*
 * Reports the world x where a background piece's street surface ends, so layers can chain pieces
 * end to end.
 */
using UnityEngine;

namespace Minigame
{
	public class BackgroundElement : MonoBehaviour
	{
		public Transform myTransform;
		public Rect streetSurface;

		public float LastX
		{
			get
			{
				return myTransform.position.x + streetSurface.x + streetSurface.width;
			}
		}
	}
}
