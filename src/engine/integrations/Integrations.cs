/*
 * Connects the game to outside services through IntegrationsManager. The game passes an event
 * object to SendEvent, which hands it to each registered integration. An integration replies by
 * calling Answer, which calls the listeners added for that event's Type. Each event subclass keeps
 * one shared instance in Get, so its public fields such as BannerName or isWin belong to that
 * single object and keep their last value.
 */
using System;
using System.Collections.Generic;
using engine.events;

namespace engine.integrations
{
    public enum IntegrationEventType
    {
        SHOW_AD,
        SHOW_AD_COMPLETE,
        BANNER_SHOW,
        BANNER_CLICK,
        TRAINER_FIGHT,
        PERS_WALKED
    }

    /// <summary>
    /// Where a rewarded ad is shown; it decides the reward.
    /// </summary>
    public enum IntegrationEventAdPlace
    {
        ON_START_APP,
        MAP_POINT,
        SHOP,
        BANK,
        COMMON,
        CATCH_MON
    }

    /// <summary>
    /// A message between the game and an outside service (ads, analytics).
    /// </summary>
    public class IntegrationEvent
    {
        public readonly IntegrationEventType Type;

        public IntegrationEvent(IntegrationEventType type)
        {
            Type = type;
        }
    }

    public sealed class IntegrationEventShowAd : IntegrationEvent
    {
        /// <summary>
        /// One instance, made when the type is initialised; the private constructor stops any other
        /// being made.
        /// </summary>
        public static IntegrationEventShowAd Get { get; } = new IntegrationEventShowAd();

        private IntegrationEventShowAd() : base(IntegrationEventType.SHOW_AD) { }
    }

    public sealed class IntegrationBannerShowEvent : IntegrationEvent
    {
        public static IntegrationBannerShowEvent Get { get; } = new IntegrationBannerShowEvent();

        /// <summary>
        /// Public field on the shared instance, so its value stays until someone overwrites it.
        /// </summary>
        public string BannerName;

        private IntegrationBannerShowEvent() : base(IntegrationEventType.BANNER_SHOW) { }
    }

    public sealed class IntegrationBannerClickEvent : IntegrationEvent
    {
        public static IntegrationBannerClickEvent Get { get; } = new IntegrationBannerClickEvent();

        public string BannerName;

        private IntegrationBannerClickEvent() : base(IntegrationEventType.BANNER_CLICK) { }
    }

    public sealed class IntegrationTrainerFightEvent : IntegrationEvent
    {
        public static IntegrationTrainerFightEvent Get { get; } = new IntegrationTrainerFightEvent();

        public bool isWin;

        private IntegrationTrainerFightEvent() : base(IntegrationEventType.TRAINER_FIGHT) { }
    }

    /// <summary>
    /// Sent each time the player has walked a credited stretch.
    /// </summary>
    public sealed class IntegrationPersWalkedEvent : IntegrationEvent
    {
        public static IntegrationPersWalkedEvent Get { get; } = new IntegrationPersWalkedEvent();

        private IntegrationPersWalkedEvent() : base(IntegrationEventType.PERS_WALKED) { }
    }

    /// <summary>
    /// An outside service: it hears every event the game sends.
    /// </summary>
    public interface IIntegration
    {
        void OnEvent(IntegrationEvent integrationEvent);
    }

    /// <summary>
    /// Passes the game's events to the integrations, and the integrations' answers to the game's
    /// listeners of the answer's type.
    /// </summary>
    public sealed class IntegrationsManager
    {
        private static IntegrationsManager _instance;

        private readonly List<IIntegration> _integrations = new List<IIntegration>();
        /// <summary>
        /// Keyed by IntegrationEventType: Answer finds listeners by the event's Type value, not by
        /// its class.
        /// </summary>
        private readonly KeyedEvent<Action<IIntegration, IntegrationEvent>> _listeners = new KeyedEvent<Action<IIntegration, IntegrationEvent>>();

        public static IntegrationsManager Get
        {
            get { return _instance ?? (_instance = new IntegrationsManager()); }
        }

        private IntegrationsManager()
        {
            // The ad network integration is present from the first Get on. Add appends more, and
            // an integration added twice hears each event twice.
            Add(new AdNetworkIntegration());
        }

        public void Add(IIntegration integration)
        {
            _integrations.Add(integration);
        }

        public void AddListener(IntegrationEventType type, Action<IIntegration, IntegrationEvent> listener)
        {
            // A listener added twice for one type is called twice; RemoveListener removes one
            // occurrence at a time.
            _listeners.Subscribe(listener, type);
        }

        public void RemoveListener(IntegrationEventType type, Action<IIntegration, IntegrationEvent> listener)
        {
            _listeners.Unsubscribe(listener, type);
        }

        public void SendEvent(IntegrationEvent integrationEvent)
        {
            // Loops over a copy, so an integration may call Add while handling an event; one added
            // that way hears only later events.
            foreach (var integration in _integrations.ToArray())
            {
                integration.OnEvent(integrationEvent);
            }
        }

        /// <summary>
        /// An integration's answer to the game.
        /// </summary>
        public void Answer(IIntegration source, IntegrationEvent integrationEvent)
        {
            // Handlers returns a copy, so listeners may add or remove listeners during the call; a
            // type with no listeners gives an empty array and nothing runs.
            foreach (var listener in _listeners.Handlers(integrationEvent.Type))
            {
                listener(source, integrationEvent);
            }
        }
    }
}
