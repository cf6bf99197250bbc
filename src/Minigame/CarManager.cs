/*
 * Drives the player car. StartTheCar is a coroutine that takes the car from Off through Starting
 * to Moving after a random delay. Update then moves it by speed eased down by braking, and Stop
 * brakes for brakeDuration before disabling the component and parking the speed. Each moving frame
 * syncs the camera and layers through Environment, reports distance and fuel to SceneController,
 * spins the wheels and scales exhaust and animation to speed.
 */
using Minigame;
using Sky.Audio;
using System.Collections;
using UnityEngine;

namespace Minigame
{
	public class CarManager : MonoBehaviour
	{
		/// <summary>
		/// The glass slides in local y between downY, fully open, and upY, closed.
		/// </summary>
		[System.Serializable]
		public class WindowData
		{
			public Transform transform;
			public float upY;
			public float downY;

			private float y;
			public float Y { get { return y; } set { y = value; } }

			public WindowState GetState()
			{
				// Distance below upY under 0.05 counts as Closed and under 0.3 as CrackedOpen;
				// e.g. 0.2 below gives CrackedOpen.
				float delta = upY - transform.localPosition.y;
				if(delta < 0.05f)
				{
					return WindowState.Closed;
				}
				else if (delta < 0.3f)
				{
					return WindowState.CrackedOpen;
				}
				else
				{
					return WindowState.Open;
				}
			}

			public void MoveUp(float amount)
			{
				// amount is a fraction of full travel; e.g. 0.1 with upY 1 and downY 0 raises the
				// glass by 0.1, clamped to the range.
				float len = upY - downY;
				float move = amount * len;
				Vector3 pos = transform.localPosition;
				pos.y = Mathf.Clamp(pos.y + move, downY, upY);
				transform.localPosition = pos;
			}

			public void MoveDown(float amount)
			{
				float len = upY - downY;
				float move = amount * len;
				Vector3 pos = transform.localPosition;
				pos.y = Mathf.Clamp(pos.y - move, downY, upY);
				transform.localPosition = pos;
			}

			/// <summary>
			/// Stricter than GetState: only within 0.01 of either end counts as Closed or Open.
			/// </summary>
			public CarManager.WindowState GetAbsoluteState()
			{
				float deltaUp = upY - transform.localPosition.y;
				if(deltaUp < 0.01f)
				{
					return WindowState.Closed;
				}

				float deltaDown = transform.localPosition.y - downY;
				if(deltaDown < 0.01f)
				{
					return WindowState.Open;
				}

				return WindowState.CrackedOpen;
			}
		}

		public enum CarState
		{
			Off,
			Starting,
			Moving
		}

		public enum WindowState
		{
			Open,
			Closed,
			CrackedOpen
		}

		public Transform myTransform;

		public WindowData backWindow;
		public WindowData forwardWindow;

		public Transform[] wheels;
		public Animator carAnimator;
		public ParticleSystem exhaust;
		public SpriteRenderer wheelSprite;
		public Transform bumperPos;
		public GameObject breakDownSmoke;

		private float speed;
		private float fuelUsage;

		private bool brake;

		private float brakeTime;
		private float brakeDuration = 0.5f;

		private float fuelUsageEfficency = 0.25f;

		private CarState state;

		private float wheelPremeter;

		//internal
		private bool isStopped;

		private float copyOfSpeed;

		#region get/set

		public float Speed
		{
			get
			{
				return speed;
			}

			set
			{
				// Stores a tenth of the value, so setting 50 moves the car 5 units per second
				// before braking.
				speed = value * 0.1f;
			}
		}

		public float FuelUsage
		{
			get
			{
				return fuelUsage;
			}

			set
			{
				// The efficiency is applied at assignment, so changing FuelUsageEfficency later
				// does not rescale the stored usage.
				fuelUsage = value * fuelUsageEfficency;
			}
		}

		public bool Brake
		{
			get
			{
				return brake;
			}

			set
			{
				brake = value;
				carAnimator.SetBool("brake", value);
			}
		}

		public CarState State
		{
			get
			{
				return state;
			}
		}

        public float FuelUsageEfficency
        {
            get
            {
                return fuelUsageEfficency;
            }

            set
            {
                fuelUsageEfficency = value;
            }
        }

        #endregion

        #region Start and Init

        void Start()
		{
			breakDownSmoke.SetActive(false);
			// Wheel circumference, taking the sprite's width times its x scale as the diameter;
			// Update uses it to turn distance into rotation.
			wheelPremeter = wheelSprite.sprite.bounds.size.x * Mathf.PI * wheelSprite.transform.localScale.x;

			var emi = exhaust.emission;
			emi.rateOverTime = 0;
		}

		public IEnumerator StartTheCar()
		{
			// NOTE: start the engine
			AudioContext2D.Instance.PlaySFX("RareCar", 0, false);

			brakeTime = 0;
			enabled = true;
			isStopped = false;
			carAnimator.speed = 1f;

			Brake = false;

			// Restores the speed that _StopProcess saved before zeroing it.
			if (speed == 0)
			{
				speed = copyOfSpeed;
			}

			state = CarState.Starting;

			carAnimator.SetTrigger("start");
			float startTime = Random.Range(0.5f, 3f);

			yield return new WaitForSeconds(startTime);

			// The car starts fully braked with Brake off, so Update releases the brake and ramps
			// speed up from zero over one second.
			brakeTime = brakeDuration;
			state = CarState.Moving;
			carAnimator.SetTrigger("go");

			// NOTE: car is moving
			AudioContext2D.Instance.PlaySFX("RareCar", 1, false);

			yield return new WaitForSeconds(0.5f);

			// NOTE: play the car sound inf
			AudioContext2D.Instance.PlaySFX("LoopCar", 0, false);
		}
		#endregion

		public void Repair()
		{
			breakDownSmoke.SetActive(false);
		}

		public void WindowDown(float amount)
		{
			forwardWindow.MoveDown(amount);
		}

		public void WindowUp(float amount)
		{
			forwardWindow.MoveUp(amount);
		}

		float GetEase(float flow)
		{
			return flow * flow * flow;
		}

		void Update()
		{
			switch (state)
			{
				case CarState.Off:
					break;

				case CarState.Starting:
					break;

				case CarState.Moving:
					// Cubic ease of brake progress; e.g. half-braked, 0.25 of 0.5 s, gives 0.125,
					// leaving 87.5% of speed.
					float brakeMultiplyer = GetEase(Mathf.Clamp01(brakeTime / brakeDuration));

					if (brake)
					{
						brakeTime += Time.deltaTime;
						brakeTime = Mathf.Min(brakeTime, brakeDuration);
					}
					else
					{
						if (brakeTime > 0)
						{
							// Releasing runs at half rate: 0.5 s to brake fully, 1 s back to none.
							brakeTime -= Time.deltaTime / 2f;
							brakeTime = Mathf.Max(0, brakeTime);
						}
					}

					float currentSpeed = speed * (1f - brakeMultiplyer);

					carAnimator.speed = currentSpeed / 20f;

					var emi = exhaust.emission;
					emi.rateOverTime = currentSpeed / 10f;
					exhaust.startSpeed = Mathf.Max(5, currentSpeed / 10);

					Vector3 move = new Vector3(currentSpeed * Time.deltaTime, 0);
					myTransform.position += move;

					Environment.Instance.SyncCarPosition(myTransform.position, move);

					// Only forward motion before Stop is reported, so the braking after Stop
					// covers ground without being counted.
					if(!isStopped)
						if(move.x > 0)
							SceneController.Instance.CarCoveredDistance(move.x, fuelUsage);

					// One circumference of travel makes one full turn, negated so the wheels turn
					// clockwise moving right.
					float delta = move.x / wheelPremeter * -360;
					for(int i = 0; i < wheels.Length; i++)
					{
						wheels[i].Rotate(Vector3.forward, delta);
					}

					break;
			}
		}

		public bool IsStopped { get { return isStopped; } }

		public void Stop(bool breakDown = false)
		{
			// Sound stops on every call, even when the car is already stopped.
			AudioContext2D.Instance.StopSFX();

			if (isStopped)
				return;

			isStopped = true;

			StartCoroutine(_StopProcess(breakDown));
		}

		IEnumerator _StopProcess(bool breakDown)
		{
			Brake = true;
			AudioContext2D.Instance.PlaySFX("FreqCar", 0, false);
			yield return new WaitForSeconds(brakeDuration);

			// Disabling halts Update while state stays Moving; StartTheCar enables it again.
			enabled = false;
			carAnimator.SetTrigger("off");
			carAnimator.speed = 1;

			copyOfSpeed = speed;
			speed = 0;

			if (breakDown)
			{
				breakDownSmoke.SetActive(true);
			}
		}
	}
}
