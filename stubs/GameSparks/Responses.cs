// Stand-in for the GameSparks SDK's responses, read from the stand-in server's answer.
using GameSparks.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameSparks.Api.Responses
{
    public class GSTypedResponse
    {
        public bool HasErrors => Errors != null;
        public GSData Errors { get; private set; }

        /// <summary>The answer's "scriptData" ({} when it has none).</summary>
        public GSData ScriptData { get; private set; }

        internal virtual void Read(JObject answer)
        {
            if (answer["error"] != null) Errors = new GSData(answer["error"].ToString(Formatting.None));
            ScriptData = new GSData((answer["scriptData"] ?? new JObject()).ToString(Formatting.None));
        }
    }

    public class AuthenticationResponse : GSTypedResponse
    {
        public string UserId { get; private set; }
        public bool NewPlayer { get; private set; }

        internal override void Read(JObject answer)
        {
            base.Read(answer);
            UserId = (string)answer["userId"];
            NewPlayer = (bool?)answer["newPlayer"] ?? false;
        }
    }

    public class AccountDetailsResponse : GSTypedResponse
    {
        public string UserId { get; private set; }
        public string DisplayName { get; private set; }

        internal override void Read(JObject answer)
        {
            base.Read(answer);
            UserId = (string)answer["userId"];
            DisplayName = (string)answer["displayName"];
        }
    }

    public class LogEventResponse : GSTypedResponse
    {
    }
}
