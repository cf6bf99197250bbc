/*
 * Keeps five timed black-market tickets stocked: a free-coin ticket, three free-product tickets
 * and a change-products ticket. The constructor reads each stored count and last production time,
 * caps the capped tickets at their maximum and registers them with a TBProductProducer. The
 * producer then raises OnProduce when a ticket is made and OnProducerTimer with the time left.
 * OnProduce saves the new count and time and stops a ticket at its maximum; it touches the market
 * screen only after a BlackMarketManager is registered and reports Inited. OnConsumeIntProperty
 * restarts a stopped ticket when one is consumed from a full stock.
 */
using System;

using UnityEngine;

using Sky.TBPP;

namespace MrAsghar2.BlackMarket {
    public class BlackMarketTicketsAgent {

        /// <summary>
        /// Set later by RegisterMarketManager and may stay null; every UI step checks it for null
        /// and Inited first, so production and saving go on without a screen.
        /// </summary>
        BlackMarketManager marketManager;

        MrAsgharContext asgharContext;

        SaveLoadService saveLoadService;
        PlayerPropertyService propertyService;

        TBProductProducer tbProducer;

        BlackMarketSettings settings;

        /// <summary>
        /// The handlers are attached before any product is registered or the producer started, so
        /// no event from the producer can be missed.
        /// </summary>
        public BlackMarketTicketsAgent (MrAsgharContext context) {
            tbProducer = new TBProductProducer();
            tbProducer.OnProduce += OnProduce;
            tbProducer.OnProduceTimer += OnProducerTimer;

            settings = new BlackMarketSettings();

            asgharContext = context;

            saveLoadService = asgharContext.saveLoadService;
            propertyService = asgharContext.playerPropertyService;
            // Lets OnConsumeIntProperty restart production for a ticket that was stopped at its
            // maximum.
            propertyService.AddItConsumeListener(OnConsumeIntProperty);

            var lastTicketTime = DateTime.UtcNow;
            var canProduce = false;
            var ticketCount = 0;

            // A stored count above the maximum is lowered to the maximum, but canProduce uses the
            // count read first; e.g. with max 3 and 5 stored, the value becomes 3 and canProduce
            // is false, the same as a full stock.
            ticketCount = propertyService.GetItValue("freeCoinTicket", 0);
            if (ticketCount > settings.freeCoinMaxTicket) {
                propertyService.SetItValue("freeCoinTicket", settings.freeCoinMaxTicket);
            }

            canProduce = ticketCount < settings.freeCoinMaxTicket;

            // When no time is stored for this ticket, the current UTC time is saved under its key
            // so that a time exists for later loads.
            if (!saveLoadService.LoadDateTime("freeCoinTicket", out lastTicketTime)) {
                saveLoadService.SaveDateTime("freeCoinTicket", DateTime.UtcNow);
            }
            // Each product is registered under its property name with its interval from
            // BlackMarketSettings, its last stored production time and whether it may produce now.
            tbProducer.RegisterProduct("freeCoinTicket", settings.freeCoinTicketProduceTime, 1, lastTicketTime, canProduce);

            // The change-products ticket has no configured maximum: it produces only while none is
            // held, that is while its stored value is below 1.
            canProduce = propertyService.GetItValue("changeProductsTicket", 0) < 1;

            if (!saveLoadService.LoadDateTime("changeProductsTicket", out lastTicketTime)) {
                saveLoadService.SaveDateTime("changeProductsTicket", DateTime.UtcNow);
            }

            tbProducer.RegisterProduct("changeProductsTicket", settings.changeProductsTicketTime, 1, lastTicketTime, canProduce);


            ticketCount = propertyService.GetItValue("freeProductTicketOne", 0);
            if (ticketCount > settings.freeProductMaxTicket_One) {
                propertyService.SetItValue("freeProductTicketOne", settings.freeProductMaxTicket_One);
            }

            canProduce = ticketCount < settings.freeProductMaxTicket_One;

            if (!saveLoadService.LoadDateTime("freeProductTicketOne", out lastTicketTime)) {
                saveLoadService.SaveDateTime("freeProductTicketOne", DateTime.UtcNow);
            }

            tbProducer.RegisterProduct("freeProductTicketOne", settings.freeProductTicketTime_One, 1, lastTicketTime, canProduce);


            ticketCount = propertyService.GetItValue("freeProductTicketTwo", 0);
            if (ticketCount > settings.freeProductMaxTicket_Two) {
                propertyService.SetItValue("freeProductTicketTwo", settings.freeProductMaxTicket_Two);
            }

            canProduce = ticketCount < settings.freeProductMaxTicket_Two;

            if (!saveLoadService.LoadDateTime("freeProductTicketTwo", out lastTicketTime)) {
                saveLoadService.SaveDateTime("freeProductTicketTwo", DateTime.UtcNow);
            }

            tbProducer.RegisterProduct("freeProductTicketTwo", settings.freeProductTicketTime_Two, 1, lastTicketTime, canProduce);

            ticketCount = propertyService.GetItValue("freeProductTicketThree", 0);
            if (ticketCount > settings.freeProductMaxTicket_Three) {
                propertyService.SetItValue("freeProductTicketThree", settings.freeProductMaxTicket_Three);
            }

            canProduce = ticketCount < settings.freeProductMaxTicket_Three;

            if (!saveLoadService.LoadDateTime("freeProductTicketThree", out lastTicketTime)) {
                saveLoadService.SaveDateTime("freeProductTicketThree", DateTime.UtcNow);
            }

            tbProducer.RegisterProduct("freeProductTicketThree", settings.freeProductTicketTime_Three, 1, lastTicketTime, canProduce);

            // Started only after all five products are registered.
            tbProducer.StartProducer(context, 1f, new TimeSpan(0, 0, 0));
        }

        /// <summary>
        /// Can be called at any point after construction; until then production only changes stored
        /// values.
        /// </summary>
        public void RegisterMarketManager (BlackMarketManager manager) {
            marketManager = manager;
        }

        /// <summary>
        /// For each produced ticket, adds count to its property, saves the production time and the
        /// new value under the ticket's name, then reacts by name; an unknown name only gets this
        /// generic save.
        /// </summary>
        private void OnProduce (string pName, int count, DateTime time) {
            propertyService.AddItValue(pName, count);
            saveLoadService.SaveDateTime(pName, time);

            saveLoadService.SaveProperty(pName, propertyService.GetItValue(pName, 0));

            // The capped tickets share one pattern: at or above the maximum, production stops and
            // the countdown label is cleared with an empty string; in every case the market is
            // told a ticket is available and the matching video button is shown if a video is
            // available too.
            if (pName == "freeCoinTicket") {
                if (propertyService.GetItValue(pName, 0) >= settings.freeCoinMaxTicket) {
                    tbProducer.StopProducingProduct(pName);

                    if (marketManager != null && marketManager.Inited) {
                        marketManager.marketUI.RefreshFreeCoinTimer(string.Empty);
                    }

                }

                if (marketManager != null && marketManager.Inited) {
                    marketManager.freeCoinTicketAvailable = true;
                    if (marketManager.freeCoinVideoAvailable) {
                        marketManager.marketUI.SetActiveFreeCoinVideoBtn(true);
                    }
                }
            }
            else if (pName == "freeProductTicketOne") {
                if (propertyService.GetItValue(pName, 0) >= settings.freeProductMaxTicket_One) {
                    tbProducer.StopProducingProduct(pName);

                    if (marketManager != null && marketManager.Inited) {
                        marketManager.marketUI.RefreshProductTimerOne(string.Empty);
                    }
                }

                if (marketManager != null && marketManager.Inited) {
                    marketManager.productVideoTicketAvailableOne = true;
                    if (marketManager.productVideoAvailableOne) {
                        marketManager.marketUI.SetActiveVideoProductOne(true);
                    }
                }
            }
            else if (pName == "freeProductTicketTwo") {
                if (propertyService.GetItValue(pName, 0) >= settings.freeProductMaxTicket_Two) {
                    tbProducer.StopProducingProduct(pName);

                    if (marketManager != null && marketManager.Inited) {
                        marketManager.marketUI.RefreshProductTimerTwo(string.Empty);
                    }
                }

                if (marketManager != null && marketManager.Inited) {
                    marketManager.productVideoTicketAvailableTwo = true;
                    if (marketManager.productVideoAvailableTwo) {
                        marketManager.marketUI.SetActiveVideoProductTwo(true);
                    }
                }
            }
            else if (pName == "freeProductTicketThree") {
                if (propertyService.GetItValue(pName, 0) >= settings.freeProductMaxTicket_Three) {
                    tbProducer.StopProducingProduct(pName);

                    if (marketManager != null && marketManager.Inited) {
                        marketManager.marketUI.RefreshProductTimerThree(string.Empty);
                    }
                }

                if (marketManager != null && marketManager.Inited) {
                    marketManager.productVideoTicketAvailableThree = true;
                    if (marketManager.productVideoAvailableThree) {
                        marketManager.marketUI.SetActiveVideoProductThree(true);
                    }
                }
            }
            else if(pName == "changeProductsTicket") {
                // With an inited market the new ticket is used at once: the market is refreshed,
                // "blackMarketChecked" is saved false and the notification shown if the panel is
                // hidden, then the ticket is consumed and the remaining count saved.
                if (marketManager != null && marketManager.Inited) {
                    marketManager.RefreshMarket();

                    if (!marketManager.marketUI.panelObject.activeSelf) {
                        saveLoadService.SaveProperty("blackMarketChecked", false);
                        marketManager.marketUI.ActiveNotifObject(true);
                    }

                    propertyService.TryConsumeItValue("changeProductsTicket", 1);
                    saveLoadService.SaveProperty("changeProductsTicket", propertyService.GetItValue("changeProductsTicket", 0));
                }
                else {
                    // Without a ready market the ticket is kept, set to the produced count rather
                    // than added on top of the add above, so the held value never exceeds one
                    // production's count.
                    propertyService.SetItValue(pName, count);
                    saveLoadService.SaveProperty(pName, count);
                }
            }
        }

        /// <summary>
        /// Only updates the screen, and only with an inited market. Capped tickets refresh their
        /// label only while below the maximum, so a label cleared in OnProduce stays empty. Each
        /// part is padded to two digits; e.g. 1 h 2 min 5 s gives "05 : 02 : 01".
        /// </summary>
        private void OnProducerTimer (string pName, TimeSpan nextProduceTime) {
            if (marketManager != null && marketManager.Inited) {
                if (pName == "freeCoinTicket") {
                    if (asgharContext.playerPropertyService.GetItValue(pName, 0) < settings.freeCoinMaxTicket) {
                        marketManager.marketUI.RefreshFreeCoinTimer(nextProduceTime.Seconds.ToString("d2") + " : " + nextProduceTime.Minutes.ToString("d2") + " : " + nextProduceTime.Hours.ToString("d2"));
                    }
                }
                else if (pName == "freeProductTicketOne") {
                    if (asgharContext.playerPropertyService.GetItValue(pName, 0) < settings.freeProductMaxTicket_One) {
                        marketManager.marketUI.RefreshProductTimerOne(nextProduceTime.Seconds.ToString("d2") + " : " + nextProduceTime.Minutes.ToString("d2") + " : " + nextProduceTime.Hours.ToString("d2"));
                    }
                }
                else if (pName == "freeProductTicketTwo") {
                    if (asgharContext.playerPropertyService.GetItValue(pName, 0) < settings.freeProductMaxTicket_Two) {
                        marketManager.marketUI.RefreshProductTimerTwo(nextProduceTime.Seconds.ToString("d2") + " : " + nextProduceTime.Minutes.ToString("d2") + " : " + nextProduceTime.Hours.ToString("d2"));
                    }
                }
                else if (pName == "freeProductTicketThree") {
                    if (asgharContext.playerPropertyService.GetItValue(pName, 0) < settings.freeProductMaxTicket_Three) {
                        marketManager.marketUI.RefreshProductTimerThree(nextProduceTime.Seconds.ToString("d2") + " : " + nextProduceTime.Minutes.ToString("d2") + " : " + nextProduceTime.Hours.ToString("d2"));
                    }
                }
                else if (pName == "changeProductsTicket") {
                    // The change-products label is refreshed on every tick with no count check.
                    marketManager.marketUI.RefreshNextProductTimer(
                        nextProduceTime.Seconds.ToString("d2") + " : " + 
                        nextProduceTime.Minutes.ToString("d2") + " : " + 
                        nextProduceTime.Hours.ToString("d2")
                    );
                }
            }
        }

        /// <summary>
        /// Production of a capped ticket stops once it reaches the maximum, so it is restarted only
        /// when a consumption starts from exactly the maximum; e.g. with max 3, going from 3 to 2
        /// restarts it, while 2 to 1 changes nothing because production never stopped. The restart
        /// time is saved as the ticket's last production time.
        /// </summary>
        public void OnConsumeIntProperty (string propName, int before, int after) {
            if ((propName == "freeCoinTicket" && before == settings.freeCoinMaxTicket)
                || (propName == "freeProductTicketOne" && before == settings.freeProductMaxTicket_One)
                || (propName == "freeProductTicketTwo" && before == settings.freeProductMaxTicket_Two)
                || (propName == "freeProductTicketThree" && before == settings.freeProductMaxTicket_Three)) {

                tbProducer.StartProducingProduct(propName, true);
                asgharContext.saveLoadService.SaveDateTime(propName, tbProducer.CurrentRealTime);
            }
        }
    }
}
