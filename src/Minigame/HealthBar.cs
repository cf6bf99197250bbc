/*
 * Scales a health bar to the current share of full health, and a shadow bar follows after
 * shadowDelay, lerping over shadowCatchUpDuration. Init must run first, because both bars divide
 * by the full amount it sets.
 */
using System;

namespace Minigame
{
	using UnityEngine;

	public class HealthBar : MonoBehaviour
	{
		public Transform healthBar;
		public Transform healthBarShadow;

		public event Action OnHealthEmpty;

		public float shadowCatchUpDuration;
		public float shadowDelay;

		private float fullHealthAmount;
		private float shadowValue;

		private float currentAmount;
		public float CurrentHealth
		{
			get
			{
				return currentAmount;
			}
			set
			{
				// This check runs before clamping, so every set at or below zero raises
				// OnHealthEmpty again, even when health is already zero.
				if(value <= 0)
				{
					if(OnHealthEmpty != null)
					{
						OnHealthEmpty();
					}
				}

				currentAmount = Mathf.Clamp(value, 0, fullHealthAmount);

				var scale = healthBar.localScale;
				scale.x = currentAmount / fullHealthAmount;
				healthBar.localScale = scale;

				// play the shadow catch up
				startValue = shadowValue;
				targetValue = currentAmount;
				// Negative time makes Update wait shadowDelay seconds; each new set restarts the
				// catch-up from the shadow's current value.
				time = -shadowDelay;
				isAnimating = true;
			}
		}

		public void Init(float currentHealth, float fullHealthAmount)
		{
			this.fullHealthAmount = fullHealthAmount;

			// shadowValue is assigned before the setter runs, so the catch-up starts at the new
			// value and SetShadow shows it at once. The setter raises OnHealthEmpty for an empty start.
			CurrentHealth = shadowValue = currentHealth;

			SetShadow(shadowValue);
		}

		bool isAnimating;

		float startValue;
		float targetValue;
		float time;

		void Update()
		{
			// In debug builds, pressing A removes 25 health.
			if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.A))
			{
				CurrentHealth -= 25;
			}

			if (isAnimating)
			{
				time += Time.deltaTime;

				if(time > 0)
				{
					float flow = time / shadowCatchUpDuration;

					float result = 0;

					// Once flow passes 1, the shadow snaps to the target and the animation stops.
					if(flow > 1)
					{
						result = targetValue;
						isAnimating = false;
					}
					else
					{
						result = Mathf.Lerp(startValue, targetValue, flow);
					}

					SetShadow(result);
					shadowValue = result;
				}
			}
		}

		private void SetShadow(float value)
		{
			var scale = healthBarShadow.localScale;
			scale.x = value / fullHealthAmount;
			healthBarShadow.localScale = scale;
		}
	}
}
