using MrAsghar2.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MrAsghar2.GamePlay
{
    public class ShotgunManager : MonoBehaviour
    {
        public UnityAction OnRechargeRefresh;
        public int bullets { get; private set; }

        public GameObject shootEffect;
        public Animator shootEffectAnim;

        // Time player must wait to recharge each bullet
        public float rechargeBulletTime = 15;

        private float refreshRate = 0.1f;
        private float elapsedTime = 0;

        private void Start()
        {
            bullets = 3;
            StartCoroutine("cRechargeBullet");
        }

        // This Coroutine Update Timer Recharge Bullets
        private IEnumerator cRechargeBullet()
        {
            while (true)
            {
                // Check Bullet Recharge Condition
                if (bullets < 3)
                {
                    // Check For Recharge Time isEnd And Add Bullet
                    if (elapsedTime >= rechargeBulletTime)
                    {
                        bullets++;
                        elapsedTime = 0;
                    }
                    else
                    {
                        elapsedTime += refreshRate;
                    }

                    // Refresh UI
                    if (OnRechargeRefresh != null) OnRechargeRefresh();
                }

                yield return new WaitForSeconds(refreshRate);
            }
        }

        // This Method Try Consume Bullet From Ammo , Return False Output If Bullet Count is 0
        public bool TryConsumeBullet()
        {
            if (bullets > 0)
            {
                bullets--;

                // Refresh UI
                if (OnRechargeRefresh != null) OnRechargeRefresh();

                return true;
            }

            return false;
        }

        // This Method Show Effect Of Shoot
        public void ShowShootEffect()
        {
            shootEffect.SetActive(true);
            shootEffectAnim.SetTrigger("Shoot");

            Invoke("DeactiveShootEffect", 0.5f);
        }

        private void DeactiveShootEffect()
        {
            shootEffect.SetActive(false);
        }


        // This Method Return Recharge Bullet Progress ( 0f To 1f )
        public float GetRechargeBulletProgress()
        {
            return elapsedTime / rechargeBulletTime;
        }
    }
}
