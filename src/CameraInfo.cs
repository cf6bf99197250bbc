/*
 * Caches the orthographic camera's size to give world-space view bounds, and drives a shake
 * through an animator bool. It also eases the camera's height to a target over one second, moving
 * background layer 4 along with it. Refresh must be called after size or aspect changes, because
 * the bounds use the cached values.
 */
using Minigame;
using UnityEngine;

public class CameraInfo : MonoBehaviour
{
	public Camera cam;
	public Transform cameraTransform;

	public Animator cameraAnimator;

	private float halfWidth;
	private float halfHeight;
	private float width;
	private float height;

	public float HalfWidth { get { return halfWidth; } }
	public float Width { get { return width; } }

	void Reset()
	{
		cam = GetComponent<Camera>();
		cameraTransform = transform;
	}

	#region Shaking
	public bool IsShaking
	{
		get
		{
			return isShaking;
		}
	}

	public void Shake(float duration = 0)
	{
		// A zero or negative duration leaves stopShakingTime at -1, so Update never ends the shake
		// and only StopShaking does.
		if(duration <= 0)
		{
			stopShakingTime = -1;
		}
		else
		{
			stopShakingTime = Time.time + duration;
		}

		isShaking = true;
		cameraAnimator.SetBool("shake", true);
	}

	public void StopShaking()
	{
		isShaking = false;
		cameraAnimator.SetBool("shake", false);
	}
	#endregion

	public Rect CameraBounds
	{
		get
		{
			 return new Rect(cameraTransform.position.x - halfWidth, cameraTransform.position.y - halfHeight, width, height);
		}
	}

	private bool isShaking;

	private bool isMoving;
	private float startY;
	private float endY;

	private float time;
	private float duration;

	private float stopShakingTime = -1;

	void Awake()
	{
		GenerateInfo();
	}

	private void GenerateInfo()
	{
		halfHeight = cam.orthographicSize;
		// Orthographic size is half the view height in world units; e.g. size 5 at aspect 16/9
		// gives a half-width of about 8.89.
		halfWidth = cam.aspect * halfHeight;

		width = halfWidth * 2;
		height = halfHeight * 2;
	}

	public void Refresh()
	{
		GenerateInfo();
	}

	void Update()
	{
		if(isShaking)
		{
			if(stopShakingTime > 0)
			{
				if(stopShakingTime <= Time.time)
				{
					StopShaking();
				}
			}
		}

		if (isMoving)
		{
			time += Time.deltaTime;

			float flow = GetEaseInOut(time / duration);

			if (flow >= 1)
			{
				Vector3 pos = cameraTransform.position;
				pos.y = endY;

				cameraTransform.position = pos;
				isMoving = false;
			}
			else
			{
				Vector3 pos = cameraTransform.position;
				pos.y = Mathf.Lerp(startY, endY, flow);

				cameraTransform.position = pos;

				Vector3 bgPos = Environment.Instance.layers[4].myTransform.localPosition;
				// A rise moves layer 4 from -10 to -5.8 and a descent the reverse, whatever the
				// actual start and end heights.
				if (endY > startY)
					bgPos.y = Mathf.Lerp(-10, -5.8f, flow);
				else
					bgPos.y = Mathf.Lerp(-5.8f, -10, flow);
				Environment.Instance.layers[4].myTransform.localPosition = bgPos;
			}
		}
	}

	private float GetEaseInOut(float flow)
	{
		// Cubic ease in-out: 0.25 gives 0.0625, 0.5 gives 0.5 and 0.75 gives 0.9375; inputs past 1
		// return more than 1, which Update treats as finished.
		return (flow) * 2 < 1 ? flow * flow * flow * 4 : ((flow - 1) * (flow - 1) * (flow - 1) * 8 + 1) / 2 + .5f;
	}

	public void MoveTo(float targetY)
	{
		startY = cameraTransform.position.y;
		endY = targetY;

		time = 0;
		duration = 1f;
		isMoving = true;
	}
}
