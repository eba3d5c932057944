/*
 * Holds reminder messages in two arrays paired by index: TITLE[i] goes with TEXT[i]. Both must
 * keep the same length, five each here.
 */
using UnityEngine;

public class NotificationText
{
    public static readonly string[] TITLE =
    {
        "Check on your cafe!",
        "Don't forget the beans!",
        "Your senpai want to see you!",
        "How about a change of scenery?",
        "You've been away for a while."
    };

    public static readonly string[] TEXT =
    {
        "Some senpai might have visited the cafe to see you!",
        "Make sure the coffee beans are always in stock!",
        "Check on your cafe to see who has gone by!",
        "Redecorate your cafe to attract different senpai!",
        "Open up your cafe and get to know some of your senpai!"
    };
}
