/*
 * Time-based product producer: each registered product grows by its count once every period,
 * measured in MINUTES (fuel and energy every 10, pChip every 720 = 12 hours, tickets every 60-180;
 * the callers show the time left as hours, minutes and seconds). The clock is real UTC time plus
 * an offset, so time passed while the game was closed is caught up from the product's last date.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OpenFramework;

namespace Sky.TBPP
{
    public class TBProductProducer
    {
        private class Product
        {
            public string name;
            public TimeSpan period;
            public int count;
            public DateTime last;
            public bool producing;
        }

        public event Action<string, int, DateTime> OnProduce;
        public event Action<string, TimeSpan> OnProduceTimer;

        public DateTime CurrentRealTime { get { return DateTime.UtcNow + offset; } }

        private List<Product> products = new List<Product>();
        private TimeSpan offset;
        private bool paused;
        private GameContext context;
        private Coroutine routine;

        public void RegisterProduct(string name, int period, int count, DateTime last, bool producing)
        {
            products.Add(new Product { name = name, period = TimeSpan.FromMinutes(period), count = count, last = last, producing = producing });
        }

        public void StartProducer(GameContext context, float tick, TimeSpan offset)
        {
            if (routine != null)
            {
                this.context.StopCoroutine(routine);
            }
            this.context = context;
            this.offset = offset;
            routine = context.StartCoroutine(Produce(tick));
        }

        public void SetPauseProducer(bool pause)
        {
            paused = pause;
        }

        public void StopProducingProduct(string name)
        {
            Product p = Find(name);
            if (p != null)
            {
                p.producing = false;
            }
        }

        public void StartProducingProduct(string name, bool restart)
        {
            Product p = Find(name);
            if (p != null)
            {
                p.producing = true;
                if (restart)
                {
                    p.last = CurrentRealTime;
                }
            }
        }

        private Product Find(string name)
        {
            return products.Find(p => p.name == name);
        }

        private IEnumerator Produce(float tick)
        {
            while (true)
            {
                if (!paused)
                {
                    for (int i = 0; i < products.Count; i++)
                    {
                        Product p = products[i];
                        // One product per period passed, dated when it fell due; a listener may
                        // stop the product (at its cap) in between.
                        while (p.producing && CurrentRealTime - p.last >= p.period)
                        {
                            p.last += p.period;
                            if (OnProduce != null)
                            {
                                OnProduce(p.name, p.count, p.last);
                            }
                        }
                        if (p.producing && OnProduceTimer != null)
                        {
                            OnProduceTimer(p.name, p.last + p.period - CurrentRealTime);
                        }
                    }
                }
                yield return new WaitForSecondsRealtime(tick);
            }
        }
    }
}
