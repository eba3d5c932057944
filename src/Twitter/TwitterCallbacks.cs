/*
 * Declares Twitter request kinds and their success or failure state, plus callback signatures that
 * pass a success flag with a token response or a message.
 */
using Facebook.MiniJSON;
using UnityEngine;
using PRIRORA.MivatixFB;
namespace Twitter
{
    public enum TwitterCallbackType
    {
        SHOW_AUTH_POPUP,
        LOGIN_USING_PIN,
        TWEET,
        UPLOAD_MEDIA,
        NONE
    };

    public enum TwitterCallbackState
    {
        SUCCESS,
        FAILED
    };

    public delegate void RequestTokenCallback(bool success,RequestTokenResponse response);

    public delegate void AccessTokenCallback(bool success,AccessTokenResponse response);

    public delegate void PostTweetCallback(bool success,string message);
}
