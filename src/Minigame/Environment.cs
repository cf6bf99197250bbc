/*
 * Scene-wide singleton, set in Awake and cleared in OnDestroy, that holds the camera, parallax
 * layers, zombie pack and blood overlay. Start records the camera's offset from the current car.
 * SyncCarPosition then keeps that x offset each frame and moves every layer by the car's motion.
 */
using UnityEngine;

namespace Minigame
{
	public class Environment : MonoBehaviour
	{
		private static Environment _instance;
		public static Environment Instance
		{
			get
			{
				return _instance;
			}
		}

		public CameraInfo cameraInfo;
		public BackgroundLayer[] layers;
		public ZombiesPack zombiesPack;
		public Animator bloodyScreen;

		//NOTE: For tweaking the speed a little more - 1.00 = 100%, 1.05 = 105%, 0.95 = 95%
		public float speedMultiplyer;

		private Vector3 carOffset;
		private bool offsetIsSet;

		private bool isBloodyScreenOn;

		void Awake()
		{
			_instance = this;
		}

		void OnDestroy()
		{
			_instance = null;
		}

		void Start()
		{
			carOffset = cameraInfo.cameraTransform.position - SceneController.Instance.CurrentCar.myTransform.position;
			offsetIsSet = true;

			zombiesPack.Deactivate();
		}

		public Vector3 GetCarPositionRelativeToEnv()
		{
			// Until Start records the offset, a fixed fallback position is returned.
			if (!offsetIsSet)
				return new Vector3(0, -2.3f, 0);

			return cameraInfo.cameraTransform.position - carOffset;
		}

		public void MoveLayers(Vector3 moveAmount)
		{
			for (int i = 0; i < layers.Length; i++)
			{
				// Layers receive the car's motion divided by speedMultiplyer, so 2 halves it,
				// before each layer applies its own moveAmount.
				layers[i].Move(moveAmount * (1 / speedMultiplyer));
			}
		}

		public void SyncCarPosition(Vector3 carPosition, Vector3 moveAmount)
		{
			Vector3 cameraPos = cameraInfo.cameraTransform.position;
			cameraPos.x = carPosition.x + carOffset.x;
			cameraInfo.cameraTransform.position = cameraPos;

			MoveLayers(moveAmount);
		}

		public void PutZombiesPack(float x)
		{
			zombiesPack.Activate(x);
		}

		public void ShowBloodyScreen()
		{
			// Repeat calls are ignored during the 2 s the overlay shows, until FadeBloodyScreenOff
			// triggers "go".
			if(!isBloodyScreenOn)
			{
				isBloodyScreenOn = true;
				bloodyScreen.SetTrigger("come");
				Invoke("FadeBloodyScreenOff", 2);
			}
		}

		void FadeBloodyScreenOff()
		{
			isBloodyScreenOn = false;
			bloodyScreen.SetTrigger("go");
		}
	}
}
