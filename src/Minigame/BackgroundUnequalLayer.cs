/*
 * Lays out background elements of different widths edge to edge, starting at the camera's left
 * edge. It then recycles whichever element has scrolled fully off the left by placing its street
 * surface right after the current last element.
 */
using UnityEngine;

namespace Minigame
{
	public class BackgroundUnequalLayer : BackgroundLayer
	{
		public BackgroundElement[] elements;

		private int lastItemIndex;
		private int index;

		void Start()
		{
			float last = 0;
			float val = 0;

			//setup positions
			for (int i = 0; i < elements.Length; i++)
			{
				if (i == 0)
				{
					val = Environment.Instance.cameraInfo.CameraBounds.xMin;
				}
				else
				{
					val = last;
				}

				// Subtracting streetSurface.xMin makes the surface, not the transform origin,
				// start at val.
				elements[i].myTransform.position = new Vector3(val - (elements[i].streetSurface.xMin), elements[i].myTransform.position.y, elements[i].myTransform.position.z);
				last = elements[i].LastX;
			}

			lastItemIndex = elements.Length - 1;
		}

		void Update()
		{
			//current
			if (elements[index].LastX + CAUTION_AMOUNT < Environment.Instance.cameraInfo.CameraBounds.xMin)
			{
				float lastX = elements[lastItemIndex].LastX;
				elements[index].myTransform.position = new Vector3(lastX - (elements[index].streetSurface.xMin), elements[index].myTransform.position.y, elements[index].myTransform.position.z);

				// The moved element becomes the new tail that the next recycled element attaches
				// to.
				lastItemIndex = index;
				index++;

				if (index >= elements.Length)
				{
					index = 0;
				}
			}
		}
	}
}
