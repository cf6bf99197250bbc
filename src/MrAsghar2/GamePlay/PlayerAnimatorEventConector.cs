/*
 * Forwards parameterless calls made on this object to the PlayerController singleton, so
 * PlayerController.Awake must already have set its instance. Most methods relay a single call; the
 * shoot-effect relay also spends a bullet, and the two sound relays play fixed entries of the
 * WeaponSwing group.
 */
using UnityEngine;

namespace MrAsghar2.GamePlay
{
	public class PlayerAnimatorEventConector : MonoBehaviour
	{
		public void SetUnHiding()
		{
			PlayerController.instance.SetUnHiding();
		}

		public void SetHiding()
		{
			PlayerController.instance.SetHiding();
		}

		public void HurtEnemy()
		{
			PlayerController.instance.HurtEnemy();
		}

		public void StartToRun()
		{
			PlayerController.instance.StartToRun();
		}

		public void WeaponSwingSound()
		{
			PlayerController.instance.WeaponSwingSound();
		}

		public void ShootToEnemy()
		{
			PlayerController.instance.ShootToEnemy();
		}

		public void ChangeWeaponTextureToNormal()
		{
			PlayerController.instance.ChangeWeaponTextureToNormal();
		}

		public void CheckToFindNextTarget()
		{
			PlayerController.instance.CheckToFindNextTarget();
		}

		public void ShowShootEffect()
		{
			PlayerController.instance.shotgunManager.ShowShootEffect();
			// The effect and the bullet use happen together, so each shown shot attempts to
			// consume one bullet.
			PlayerController.instance.shotgunManager.TryConsumeBullet();
		}

		public void PlayShootSound()
		{
			Sky.Audio.AudioContext2D.Instance.PlaySFX("WeaponSwing", 12, true);
		}

		public void PlayReloadSound()
		{
			Sky.Audio.AudioContext2D.Instance.PlaySFX("WeaponSwing", 13, true);
		}
	}
}
