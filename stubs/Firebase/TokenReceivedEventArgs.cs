/*
 * Stand-in for Firebase Messaging's token event args: the push registration token handed to listeners.
 */
using System;

namespace Firebase.Messaging
{
    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; private set; }

        public TokenReceivedEventArgs(string token)
        {
            Token = token;
        }
    }
}
