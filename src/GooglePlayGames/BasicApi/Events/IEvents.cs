/*
 * Declares the Play Games events client, which increments an event by a step count and fetches one
 * or all events through callbacks carrying a ResponseStatus; EventVisibility values start at 1.
 */
using System;
using System.Collections.Generic;
using ResponseStatus = GooglePlayGames.BasicApi.ResponseStatus;

namespace GooglePlayGames.BasicApi.Events
{
    public enum EventVisibility
    {
        Hidden = 1,
        Revealed = 2,
    }

    public interface IEventsClient
    {
        void IncrementEvent(string eventId, uint stepsToIncrement);

        void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);

        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);
    }
}
