// Stand-in for the GameSparks SDK's requests: each is answered by the stand-in server, at once or, as a slow server
// would, after its answer's delay.
using System;
using System.Collections;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameSparks.Api.Requests
{
    public abstract class GSTypedRequest<TResponse> where TResponse : GSTypedResponse, new()
    {
        protected readonly Dictionary<string, object> attributes = new Dictionary<string, object>();

        protected abstract string Key { get; }

        /// <summary>Calls back once with the server's answer: before returning, or after the answer's "delay" in seconds.</summary>
        public void Send(Action<TResponse> callback)
        {
            var response = new TResponse();
            // The answer comes from the local answers file through GSServer, not over the network
            // as in the GameSparks SDK, and the request is also recorded in GSServer.Sent.
            JObject answer = GSServer.Answer(Key, attributes);
            response.Read(answer);
            float delay = answer.Value<float?>("delay") ?? 0;
            if (delay > 0) Scheduler.Begin(new Coroutine(null, AnswerLater(delay, () => callback?.Invoke(response))));
            else callback?.Invoke(response);
        }

        static IEnumerator AnswerLater(float delay, Action answer)
        {
            yield return new WaitForSeconds(delay);
            answer();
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
