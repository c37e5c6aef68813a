// Stand-in for Firebase Cloud Messaging: each new subscriber gets a freshly made registration token and
// the "messages" of the project file that FIREBASE_SERVER names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Firebase.Messaging
{
    public class FirebaseNotification
    {
        public string Title;
        public string Body;
    }

    public class FirebaseMessage
    {
        public string From;
        public FirebaseNotification Notification;
        public IDictionary<string, string> Data;
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message;
    }

    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token;
    }

    public static class FirebaseMessaging
    {
        // Nothing arrives later, so no subscriber is kept.
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            add
            {
                foreach (FirebaseMessage message in Messages())
                {
                    value(null, new MessageReceivedEventArgs { Message = message });
                }
            }
            remove { }
        }

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            // Each subscriber here gets a new random token at once, with a null sender. The real
            // SDK raises this event when the device's registration token arrives or is refreshed,
            // so every subscriber gets the same token.
            add { value(null, new TokenReceivedEventArgs { Token = Guid.NewGuid().ToString("N") }); }
            remove { }
        }

        static IEnumerable<FirebaseMessage> Messages()
        {
            JsonElement? server = FirebaseApp.Server();
            JsonElement messages = default;
            if (server == null || !server.Value.TryGetProperty("messages", out messages))
            {
                yield break;
            }
            foreach (JsonElement message in messages.EnumerateArray())
            {
                yield return new FirebaseMessage
                {
                    From = Field(message, "from"),
                    Notification = new FirebaseNotification { Title = Field(message, "title"), Body = Field(message, "body") },
                    Data = message.TryGetProperty("data", out JsonElement data) ? data.EnumerateObject().ToDictionary(p => p.Name, p => p.Value.ToString()) : new Dictionary<string, string>()
                };
            }
        }

        static string Field(JsonElement message, string name)
        {
            return message.TryGetProperty(name, out JsonElement value) ? value.ToString() : "";
        }
    }
}
