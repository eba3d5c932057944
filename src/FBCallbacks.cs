/*
 * Names the outcome and the kind of Facebook request a callback reports.
 */
using UnityEngine;

public enum FBCallbackState
{
    FAIL,
    SUCCESS,
    ERROR,
}

public enum FBCallbackType
{
    LOGIN,
    LOGOUT,
    FRIEND_SCORE,
    POST_SCORE,
    PUBLISH_POST,
    SEND_INVITE,
    INVITABLE_FRIENDS,
    READ_ALL_REQUESTS,
    DELETE_REQUEST,
    SEND_GIFT,
}
