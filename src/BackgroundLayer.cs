/*
 * Base for parallax layers: Move translates the layer by the given motion times one minus
 * moveAmount, and a zero moveAmount leaves the layer still.
 */
using UnityEngine;

public class BackgroundLayer : MonoBehaviour
{
	public const float CAUTION_AMOUNT = 2;

	public Transform myTransform;
	public float moveAmount;

	public bool moveIndependently;
	public float simulationMoveSpeed;

	public void Move(Vector3 move)
	{
		if (moveAmount != 0)
			myTransform.Translate(move * (1f - moveAmount));
	}
}
