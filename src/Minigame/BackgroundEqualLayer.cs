/*
 * Keeps a layer of evenly spaced items scrolling forever. Once the current item passes the
 * camera's left edge, it jumps one full loop width to the right, and the next item in array order
 * becomes current. The items are assumed to be ordered left to right.
 */
using UnityEngine;

namespace Minigame
{
	public class BackgroundEqualLayer : BackgroundLayer
	{

		public float extraDistance;
		public Transform[] items;

		private int index;
		private float width;

		void Awake()
		{
			index = 0;

			float min = float.MaxValue;
			float max = float.MinValue;

			for (int i = 0; i < items.Length; i++)
			{
				if (items[i].localPosition.x < min)
					min = items[i].localPosition.x;

				if (items[i].localPosition.x > max)
					max = items[i].localPosition.x;
			}

			width = (max - min);
			// The loop width is the span from first to last item, plus one spacing, plus
			// extraDistance; e.g. items at 0, 4 and 8 give 8 + 4 = 12 before the extra.
			float spacing = width / (items.Length - 1);

			width += spacing + extraDistance;
		}

		void Update()
		{
			if (moveIndependently)
			{
				Move(Vector3.right * simulationMoveSpeed);
			}

			if (items[index].position.x + CAUTION_AMOUNT < Environment.Instance.cameraInfo.CameraBounds.xMin)
			{
				items[index].localPosition += new Vector3(width, 0, 0);
				index++;

				if (index >= items.Length)
				{
					index = 0;
				}
			}
		}
	}
}
