// Job 3, timed refills: fuel through GameService as the boot joins it (time is moved by saving an
// earlier date before the boot), a black-market ticket through its own producer, and the
// producer's rules: catch-up, pause, stop and restart.
using System;
using System.Collections.Generic;
using OpenFramework;
using Sky.TBPP;
using UnityEngine;
using Xunit;

namespace MrAsghar2.Tests
{
    /// <summary>
    /// Each test builds its own SaveLoadService or producer. The produced and untilNext collections
    /// are shared only within one test, because xUnit makes a new class instance for every test
    /// method.
    /// </summary>
    public class RefillTests : GameTest
    {
        [Fact]
        public void FuelGrowsEachPeriodUpToItsCapIsSavedAndRestartsWhenConsumedFromTheCap()
        {
            var save = new SaveLoadService();
            // The fuel's saved date is set 45 minutes back and saved before Boot, so the boot
            // counts those minutes as time that has passed since the last refill.
            DateTime last = DateTime.UtcNow.AddMinutes(-45);
            save.SaveProperty("FST", true);
            save.SaveProperty("fuel", 900f);
            save.SaveDateTime("fuel", last);

            PlayerPropertyService props = Boot().playerPropertyService;

            // 900 + 300 + 300 reaches the cap of 1500 at the second period; the third and fourth give nothing.
            DateTime saved;
            Assert.Equal(1500f, props.GetFatValue("fuel", 0f));
            Assert.Equal(1500f, save.LoadProperty("fuel", 0f));
            Assert.True(save.LoadDateTime("fuel", out saved));
            // The saved date moves by two 10-minute periods, to last + 20, and not by all four.
            // Periods that pass at the cap are dropped, so they are not stored up for later.
            Assert.Equal(last.AddMinutes(20), saved);

            // Consuming from the cap restarts the clock. The saved date becomes now, not last +
            // 20, so the next 300 comes a full period after this consume.
            Assert.True(props.TryConsumeFatValue("fuel", 100f));
            Assert.Equal(1400f, save.LoadProperty("fuel", 0f));
            Assert.True(save.LoadDateTime("fuel", out saved));
            Assert.InRange(DateTime.UtcNow - saved, TimeSpan.Zero, TimeSpan.FromSeconds(10));
        }

        [Fact]
        public void BlackMarketFreeCoinTicketRefillsToItsCapOfOne()
        {
            var save = new SaveLoadService();
            // Given 150 minutes, two whole 60-minute periods have passed. The first one fills the
            // ticket to its cap of one, and the second gives nothing.
            DateTime last = DateTime.UtcNow.AddMinutes(-150);
            save.SaveProperty("FST", true);
            save.SaveDateTime("freeCoinTicket", last);

            MrAsgharContext context = Boot();

            DateTime saved;
            Assert.Equal(1, context.playerPropertyService.GetItValue("freeCoinTicket"));
            Assert.Equal(1, save.LoadProperty("freeCoinTicket", 0));
            Assert.True(save.LoadDateTime("freeCoinTicket", out saved));
            // The date moves only for the period that added a ticket, so it is last + 60 and not
            // last + 120.
            Assert.Equal(last.AddMinutes(60), saved);
        }

        /// <summary>
        /// This is a bare GameContext that only hosts the producer. Its OnReady is never raised, so
        /// CS0067 (an event that is never used) is silenced around it.
        /// </summary>
        class Host : GameContext
        {
#pragma warning disable CS0067
            public override event OnReadyDelegate OnReady;
#pragma warning restore CS0067
            public override void SetupGameContext() { }
        }

        /// <summary>
        /// Each OnProduce call is recorded as "name count ticks", so a test can compare the exact
        /// time of each produced unit.
        /// </summary>
        readonly List<string> produced = new List<string>();
        /// <summary>
        /// This holds the latest time-to-next reported for each product. A later report for the
        /// same name overwrites the earlier one.
        /// </summary>
        readonly Dictionary<string, TimeSpan> untilNext = new Dictionary<string, TimeSpan>();

        TBProductProducer Producer()
        {
            var producer = new TBProductProducer();
            producer.OnProduce += (name, count, time) => produced.Add(name + " " + count + " " + time.Ticks);
            producer.OnProduceTimer += (name, next) => untilNext[name] = next;
            return producer;
        }

        static Host NewHost() { return new GameObject("Host").AddComponent<Host>(); }

        [Fact]
        public void PauseHoldsProductsAndTimersUntilResumedThenCatchesUp()
        {
            TBProductProducer producer = Producer();
            // Product "a" has a 10-minute period and one unit per period. It starts counting from
            // now and is producing from the start.
            producer.RegisterProduct("a", 10, 1, DateTime.UtcNow, true);
            producer.SetPauseProducer(true);

            // The 25-minute span counts as time already passed, so two 10-minute periods are due.
            // The test shows this by the two units made after resuming.
            producer.StartProducer(NewHost(), 1f, TimeSpan.FromMinutes(25));
            // While paused, 2.1 seconds of ticks give neither a product nor a timer report.
            StubHost.Run(2.1f);
            Assert.Empty(produced);
            Assert.Empty(untilNext);

            producer.SetPauseProducer(false);
            // One tick after resuming catches up on both due periods at once and reports the time
            // to the next one.
            StubHost.Run(1.1f);
            Assert.Equal(2, produced.Count);
            Assert.True(untilNext.ContainsKey("a"));
        }

        [Fact]
        public void StoppedProductsWaitAndARestartCountsTheNextPeriodFromNow()
        {
            TBProductProducer producer = Producer();
            DateTime old = DateTime.UtcNow.AddMinutes(-25);
            // Both products are registered as not producing, so StartProducer with a zero span has
            // nothing to report.
            producer.RegisterProduct("kept", 10, 1, old, false);
            producer.RegisterProduct("fresh", 10, 1, old, false);
            producer.StartProducer(NewHost(), 1f, TimeSpan.Zero);
            Assert.Empty(produced);
            Assert.Empty(untilNext);

            // With false, "kept" keeps its old start, so its 25 past minutes give units at old +
            // 10 and old + 20. With true, "fresh" counts from now, so it gives nothing and its
            // next unit is about 10 minutes away.
            producer.StartProducingProduct("kept", false);
            producer.StartProducingProduct("fresh", true);
            StubHost.Run(1.1f);
            Assert.Equal(new[] { "kept 1 " + old.AddMinutes(10).Ticks, "kept 1 " + old.AddMinutes(20).Ticks }, produced);
            Assert.InRange(untilNext["fresh"], TimeSpan.FromMinutes(9.9), TimeSpan.FromMinutes(10));

            // After StopProducingProduct, "fresh" is no longer reported, while "kept" goes on
            // reporting its timer.
            producer.StopProducingProduct("fresh");
            untilNext.Clear();
            StubHost.Run(1.1f);
            Assert.Equal(new[] { "kept" }, untilNext.Keys);
        }
    }
}
