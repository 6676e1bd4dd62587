// Stand-in for the GameSparks SDK's requests: each is answered at once, inside Send, by the stand-in server.
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    public abstract class GSTypedRequest<TResponse> where TResponse : GSTypedResponse, new()
    {
        protected readonly Dictionary<string, object> attributes = new Dictionary<string, object>();

        protected abstract string Key { get; }

        /// <summary>Calls back once, before returning, with the server's answer.</summary>
        public void Send(Action<TResponse> callback)
        {
            var response = new TResponse();
            response.Read(GSServer.Answer(Key, attributes));
            callback?.Invoke(response);
        }
    }

    public class DeviceAuthenticationRequest : GSTypedRequest<AuthenticationResponse>
    {
        protected override string Key => "DeviceAuthenticationRequest";

        public DeviceAuthenticationRequest SetDisplayName(string displayName)
        {
            attributes["displayName"] = displayName;
            return this;
        }
    }

    public class AccountDetailsRequest : GSTypedRequest<AccountDetailsResponse>
    {
        protected override string Key => "AccountDetailsRequest";
    }

    public class LogEventRequest : GSTypedRequest<LogEventResponse>
    {
        string eventKey = "";

        protected override string Key => eventKey;

        public LogEventRequest SetEventKey(string key)
        {
            eventKey = key;
            return this;
        }

        public LogEventRequest SetEventAttribute(string key, object value)
        {
            attributes[key] = value;
            return this;
        }
    }
}
