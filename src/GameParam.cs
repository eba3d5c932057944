/*
 * Holds game-wide constants and shared state: the tutorial step enum, the coin and gem limits, the
 * heart and text colours, a lookup from heart level to colour, global flags and the scene texts.
 * There is no instance data, since every member is static or const, so all code reads and writes
 * the same values. Only GetHeartColor has logic. The rest are fields that other code reads and
 * sets, so the meaning of each flag depends on how that code uses it.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIRORA.Security;

/// <summary>
/// Has no instance members, so all access goes through the type name, for example
/// GameParam.CurrentTutorialState.
/// </summary>
public class GameParam {

    /// <summary>
    /// Tutorial steps in order. WELCOME is fixed at 0 and each later value counts up by one, so
    /// WAIT_GO_TO_SHOP is 1 and NONE, the last value, is 16. Numeric comparisons therefore place
    /// NONE after DONE: NONE &gt; DONE is true.
    /// </summary>
    public enum TutorialState { WELCOME = 0, WAIT_GO_TO_SHOP,
    /// <summary>
    /// This line holds values 2 to 5, from SHOP_TEXT through WAIT_GO_TO_INVENTORY.
    /// </summary>
    SHOP_TEXT, WAIT_SWIPE_TO_TEA, BUY_TEXT, WAIT_GO_TO_INVENTORY,
    /// <summary>
    /// Inserting or reordering a value here renumbers every later step. WAIT_SWIPE_TO_TEA2 is 7 and
    /// WAIT_EQUIP_TEA2 is 10, so any integer value of a later state that is stored or compared
    /// would then name a different step.
    /// </summary>
    INVENTORY_TEXT, WAIT_SWIPE_TO_TEA2, EQUIP_TEXT, WAIT_EQUIP_TEA, WAIT_EQUIP_TEA2,
    /// <summary>
    /// EQUIP_COFFEE_TEXT is 11 and SUSPEND_GAME_TEXT is 14.
    /// </summary>
    EQUIP_COFFEE_TEXT, WAIT_SWIPE_TO_COFFEE, WAIT_EQUIP_COFFEE, SUSPEND_GAME_TEXT,
    /// <summary>
    /// DONE is 15 and NONE is 16. NONE is the starting value of CurrentTutorialState below.
    /// </summary>
    DONE, NONE};

    /// <summary>
    /// Public static and not readonly, so any code may change it at run time. Unlike a const, every
    /// read sees the current value.
    /// </summary>
    public static int MAX_COINS = 9999;
    /// <summary>
    /// A plain static int like MAX_COINS, so a value assigned here is shared by all readers.
    /// </summary>
    public static int MAX_GEMS = 99999;

    /// <summary>
    /// The placeholder player name that the tutorial saves until the player picks a name.
    /// </summary>
    public const string PLAYER_NAME_FOR_DEV = "\n\n\n\n\n";

    /// <summary>
    /// The six heart colours are private and can be reached only through GetHeartColor. Each uses
    /// the three-argument Unity Color constructor, so alpha is 1 (fully opaque), and every
    /// component given lies between 0 and 1. This one is returned only for levels outside 0 to 4.
    /// </summary>
    private static readonly Color HEART_LEVEL_ZERO = new Color(0.23529412f, 0.15686275f, 0.13725491f);
    /// <summary>
    /// Returned for level 0, not level 1, because GetHeartColor shifts every name by one.
    /// </summary>
    private static readonly Color HEART_LEVEL_ONE = new Color(0.20784314f, 0.4f, 0.3647059f);
    /// <summary>
    /// Returned for level 1.
    /// </summary>
    private static readonly Color HEART_LEVEL_TWO = new Color(0.34509805f, 0.6784314f, 0.6156863f);
    /// <summary>
    /// Returned for level 2.
    /// </summary>
    private static readonly Color HEART_LEVEL_THREE = new Color(0.5137255f, 0.6784314f, 0.28627452f);
    /// <summary>
    /// Returned for level 3.
    /// </summary>
    private static readonly Color HEART_LEVEL_FOUR = new Color(0.68235296f, 0.40784314f, 0.58431375f);
    /// <summary>
    /// Returned for level 4, the highest level the switch lists.
    /// </summary>
    private static readonly Color HEART_LEVEL_FIVE = new Color(0.99607843f, 0.34117648f, 0.24705882f);

    /// <summary>
    /// Public text colours, readonly so the fields cannot be reassigned. Color is a struct, so a
    /// caller gets a copy and cannot change the stored colour through it.
    /// </summary>
    public static readonly Color TEXT_COLOR = new Color(0.19607843f, 0.10980392f, 0.2f);
    /// <summary>
    /// Same rules as TEXT_COLOR.
    /// </summary>
    public static readonly Color TEXT_COLOR2 = new Color(0.7254902f, 0.33333334f, 0.39607844f);
    /// <summary>
    /// Same rules as TEXT_COLOR. All three components are close to 1, so this is the lightest of
    /// the three text colours.
    /// </summary>
    public static readonly Color TEXT_COLOR3 = new Color(0.99215686f, 0.9607843f, 0.8392157f);

    /// <summary>
    /// Maps a heart level to the constant named one step higher: 0 gives HEART_LEVEL_ONE and 4
    /// gives HEART_LEVEL_FIVE. Any other level, whether negative or 5 and above, falls through the
    /// switch to HEART_LEVEL_ZERO. For example, level 2 returns HEART_LEVEL_THREE, about (0.514,
    /// 0.678, 0.286), while level 5 returns HEART_LEVEL_ZERO, about (0.235, 0.157, 0.137).
    /// </summary>
    public static Color GetHeartColor(int level) {
        // Each case returns directly, so no break is needed and only one case can run for a given
        // level.
        switch (level) {
            case 0:
                return HEART_LEVEL_ONE;
            case 1:
                return HEART_LEVEL_TWO;
            case 2:
                return HEART_LEVEL_THREE;
            case 3:
                return HEART_LEVEL_FOUR;
            case 4:
                return HEART_LEVEL_FIVE;
        }
        // Reached for every level the switch does not list, so a level above 4 gets the same
        // colour as a negative one.
        return HEART_LEVEL_ZERO;
    }

    /// <summary>
    /// Shared flags with no change notification, so a reader sees a new value only the next time it
    /// reads the field. Of these bools, only HasWatchedVideo and WillReset start true.
    /// </summary>
    public static bool WillShowName = false;
    /// <summary>
    /// Starts false.
    /// </summary>
    public static bool IsNewDay = false;
    /// <summary>
    /// Starts true, unlike most flags here.
    /// </summary>
    public static bool HasWatchedVideo = true;
    /// <summary>
    /// Also starts true.
    /// </summary>
    public static bool WillReset = true;
    /// <summary>
    /// Starts false.
    /// </summary>
    public static bool WillCloseMenu = false;
    /// <summary>
    /// Starts false.
    /// </summary>
    public static bool IsFromCollections = false;
    /// <summary>
    /// Starts false, so any read before other code sets it returns false.
    /// </summary>
    public static bool IsInternetAvailable = false;
    /// <summary>
    /// Starts false. It is a separate field from IsInternetAvailable, and nothing here ties their
    /// values together.
    /// </summary>
    public static bool IsCheckingInternet = false;
    /// <summary>
    /// Starts at NONE (16), the last enum value, not at WELCOME (0).
    /// </summary>
    public static TutorialState CurrentTutorialState = TutorialState.NONE;

    /// <summary>
    /// Starts null rather than empty, so a reader must check for null before iterating. The list
    /// holds Character objects shared with whatever code fills it.
    /// </summary>
    public static List<Character> s_newCGList = null;
    /// <summary>
    /// Starts true.
    /// </summary>
    public static bool s_isCoffeeEquip = true;
    /// <summary>
    /// Stored as a SecureInt and set from the int -1 through an implicit conversion. -1 is not a
    /// valid zero-based index, so a reader should check it before using it to index.
    /// </summary>
    public static SecureInt s_equipItemIndex = -1;

    /// <summary>
    /// A jagged array of 25 scenes, each an array of lines of different length; the first has 14
    /// lines and the second has 10. Many lines start with @: or _: followed by quoted speech, and
    /// the rest are narration. Every scene contains an empty string part way through, at index 3 in
    /// the first scene and index 6 in the second, so code that reads lines by index must allow an
    /// empty entry. readonly fixes only the outer reference, so any code can still replace a scene
    /// or a line inside one.
    /// </summary>
    public static readonly string[][] s_cgTexts = new string[][] {
        new string[] {
            "Someone left you a beautiful handwritten letter. The letter contains a love poem and request to meet you on the school rooftop.",
            "You're wondering who this eloquent individual really is. Is he really going to do what you think he'll do?",
            "It's almost the designated time so you temporarily close up shop and head to the rooftop. You open door to the rooftop.",
            "",
            "Standing against the rooftop railing, you see @.",
            "@: \"_. I've been waiting for you.\"",
            "He's blushing, looking down at his feet.",
            "_: \"You wanted to see me senpai?\"",
            "@: \"I-I need to tell you something.\"",
            "He takes a deep breath and looks into your eyes. The usually shy and gentle @ has a very assertive and determined expression on his face.",
            "@: \"Ever since I met you, my world started to change. I used to keep to myself a lot, spending time alone in the library.\"",
            "@: \"I really thought that living in my head was better than talking to other people. But you changed all of that.\"",
            "@: \"You asked how I was everyday and slowly I opened up my world to you. I realized that spending time with you was more interesting than any story I could read.\"",
            "@: \"I like you, _. Won't you let me write my own story with you?\"" },
        new string[] {
            "@ approaches you with a pouty look on his face. He hands you his stuffed bunny.",
            "@: \"This is yours. I don't want it anymore.\"",
            "_: \"What's wrong? Why are you upset? Although you look so cute when you're all pouty!\"",
            "@: \"That's the problem! I'm always just 'cute' to everybody.\"",
            "He whines \"Everyone never takes me seriously. I can be mature and manly too!\"",
            "_: \"Why would you want to be that? you're fine the way you are.\"",
            "",
            "@ grabs both of your hands and looks at you with puppy-dog eyes.",
            "@: \"Because if I'm just cute to you, you'll never consider me as man. They said you wouldn't take my feelings seriously if I keep acting the way I do.\"",
            "@: \"Am I really just fine the way I am? Can you really see more than just some troublesome kid?\"" },
        new string[] {
            "@ is lying down on the couch again. He's tossing and turning. Usually it just takes seconds for him to fall asleep. You approach him and ask.",
            "_: \"What's the matter @?\"",
            "He sits up and you sit beside him.",
            "@: \"I can't sleep. I'm kind of uncomfortable and I need something cushion my head.\"",
            "",
            "Suddenly, he lies down with his head on your lap.",
            "@: \"There, that's perfect.\"",
            "@: \"You know, I couldn't stop wondering about why I keep coming back to this cafe. I walk here from my dorm everyday to get coffee.\"",
            "@: \"I usually find routines like that quite troublesome. I can just save myself the effort and make instant coffee in my room.\"",
            "@: \"Then I slowly figured it out. I come here to see you. I would do anything to see you everyday.\"",
            "@: \"As long as it's for you, any amount of work feels effortless.\"" },
        new string[] {
            "@ comes into the cafe with a canvas in tow.",
            "_: \"Welcome Touya-senpai!\"",
            "The canvas is wrapped in a sheet. He comes up to the counter and holds it towards you.",
            "_: \"Is that your newest creation?\"",
            "@: \"It is! It is my ultimate masterpiece. I have felt so inspired these past few weeks. I've wanted to show it to you.\"",
            "",
            "He pulls the sheet off.",
            "_: \"Wait, is that...\"",
            "@: \"Yes. It's you. Before I met you, I was having trouble finding motivation to paint.\"",
            "@: \"But when I saw you, something inside me changed. Suddenly, I started feeling all sorts of emotions. I realized I was falling for you.\"",
            "@: \"I needed to express all these emotions that I started feeling. I found my inspiration to paint again. It's all because of you.\"",
            "@: \"Will you be my muse?\"" },
        new string[] {
            "You hear loud drumming coming from outside. No doubt it's @ again. You wonder for what festival this is for.",
            "Nothing seems to be scheduled in the school calendar.",
            "@: \"_! Come on out.\"",
            "You hear him say from outside. You wonder what this could be. You open the cafe door.",
            "",
            "@ is on a taiko drum, surrounded by people waving banners with hearts on them.",
            "@: \"I will show you, with this drum performance, the strength of my feelings for you.\"",
            "He takes a deep breath.",
            "@: \"HYAAAAA!\"",
            "He keeps a drumming a loud and steady rhythm.",
            "@: \"This beat represents the beat of my heart when I'm with you, strong and steady.\"",
            "@: \"Seeing you fills me with so much energy and passion for life. Everyday feels like a festival when I'm with you.\"" },
        new string[] {
            "@ sits at his usual table. Although for some reason, he didn't bring his books or research papers. He's just sitting there in his lab suit looking at you calmly.",
            "_: \"Reiji-senpai. Here is your tea.\"",
            "@: \"_. Will you help me test a certain theory?\"",
            "_: \"Huh? An experiment? Okay\"",
            "@: \"Can you sit beside me please?\"",
            "You sit down and @ faces you.",
            "",
            "Suddenly he puts his arms around you and pulls you into a hug.",
            "_: \"Eh?!?\"",
            "@: \"Just as I suspected, my heart started beats faster when I'm near you. My theory is correct. I do indeed have feelings for you.\"",
            "_: \"What?\"",
            "@: \"I thought at first I was catching some sort of sickness, my pulse was racing and I was feeling flustered all the time. Then I realized these symptoms only occurred when I was around you or when I was thinking about you.\"",
            "He hugs you tighter.",
            "@: \"I like you, _.\"" },
        new string[] {
            "@ is sitting by himself again. Except today, instead of a game console he's holding a phone in his hand.",
            "_: \"@, you're not playing game today?\"",
            "@: \"I am. I'm playing an otome game, a dating simulation.\"",
            "@: \"You wanna help me play?\"",
            "You pull up a chair and sit right next to him.",
            "_: \"I didn't know you were into that kind of thing.\"",
            "@: \"I'm not. But I need to earn EXP\"",
            "_: \"EXP? For what?\"",
            "",
            "@: \"Experience points for the real thing.\"",
            "He puts one of his arms around you and keeps playing the game.",
            "@: \"I like you, _. But I didn't know how to make you fall for me so I tried to build a strategy through these games. Turns out it's not that easy but I'll try my best.\"",
            "He looks at you and smiles.",
            "@: \"Love is the hardest game of all. And I must win your heart.\"" },
        new string[] {
            "A delicious aroma wafts through the air. You look up and see @ coming towards you with a soup pot.",
            "@: \"_\"",
            "_: \"Yes?\"",
            "@: \"I want you to try my latest creation!\"",
            "",
            "@: \"I made this new recipe with you in mind. Everyday, I'd come here to eat freshly baked pastries that you made.\"",
            "@: \"Staying here with you made me feel right at home. I wanted to make my cooking to express the way you made me feel.\"",
            "He holds a spoon full of soup up to your mouth.",
            "@: \"Here, won't you try to understand my feelings for you?\"" },
        new string[] {
            "_: \"Welcome!\"",
            "You welcome the next customer walks in. It's @. But he's cut his hair really really short.",
            "_: \"@! What happened to your magnificent pompadour?\"",
            "",
            "@: \"I had to cut it.. People around me said it made me look like a gangster.\"",
            "@: \"The way I looked and acted seemed to attract trouble. And I couldn't have that anymore, if I wanted to get closer to you.\"",
            "@: \"I want to get to know you better. I want to be the man that you could depend on. Someone who wouldn't bring you any closer to danger.\"",
            "@: \"If I had to change the way I looked to be that man, so be it. I'd do anything for you, _.\"" },
        new string[] {
            "\"_!\" Someone behind you shouted as they burst through the doors of the cafe.",
            "It's @ out of breath, still in his varsity jacket.",
            "@: \"We won the championship! We did it!\"",
            "He holds up a gold trophy above his head.",
            "@: \"That's amazing!!! I knew you guys could do it! Congratulations!\"",
            "He sets the trophy on one of the tables and comes closer to you.",
            "",
            "@: \"It's all thanks to you!\"",
            "He scoops you up in his arms and carries you like a bride.",
            "@: \"You're my lucky charm! Ever since I met you, I've been winning games left and right\"",
            "_: \"What do you mean? You've been doing that on your own!\"",
            "@: \"But it's you that inspires me and motivates me to do my best! You've always believed the team and I could win.\"",
            "@: \"I'm pretty sure if you're by my side, I can achieve anything!\"" },
        new string[] {
            "@ entered the cafe. He is wearing his full prince costume again. He holds in his arms a large boquet of roses.",
            "\"_!\" He calls out.",
            "_: \"@!\"",
            "He hands you the bouquet of flowers.",
            "@: \"These are for you, my princess!\"",
            "",
            "He takes your hand and kisses it.",
            "@: \"You were always helping me practice my lines. I realized that every time we rehearsed a scene together, I completely forgot that it was only a scene and forgot that I was just acting.",
            "@: \"I slowly began to mean what I said. And I wished the princess' words were your own. I wished you were my princess in real life. So, what do you say? Will you let me be your prince?\"" },
        new string[] {
            "Everyone seems to have gone home and you're alone with @. As usual, he's not saying anything, except for the occasional bleat.",
            "But when you turn to look at him, he is staring at you intently.",
            "_: \"Uhm. Is something the matter?\"",
            "@: \"_\"",
            "_: \"EH? YOU CAN TALK?\"",
            "@: \"Yeah... Did you really think I was a goat?\"",
            "",
            "@ takes off the goat head. Underneath the mask is a handsome brown haired boy with soft features.",
            "@: \"Thanks for letting me hang around here all the time. Even with the goat head on, you still talk to me and greet me.\"",
            "@: \"You don't avoid me like other people. Thank you for that. My name is Akira.\"",
            "@: \"If it's okay with you, I'd like to hang out with you and talk properly, with the mask off that is.\"" },
        new string[] {
            "You see a rolled-up scroll placed on the cafe counter. You open it up and lay it on the table.",
            "On the scroll was an arrangement of pressed flowers combined with a perfectly painted kanji letter.",
            "@: \"Do you like it?\"",
            "You look up to see @ approaching.",
            "_: \"It's really beautiful! Is this for me?\"",
            "@: \"Yes. It is.\"",
            "_: \"This is...\"",
            "@: \"That is the kanji for love.\"",
            "",
            "He rolls up the scroll and puts it in your palm.",
            "_: \"It took me a long time to realize it, but I have feelings for you. Everyday, I practiced calligraphy to encapsulate the simple, elegant beauty of words.\"",
            "_: \"And everyday coming to this cafe, I slowly realized that there was such a beauty before my eyes, far more beautiful than anything I could create. _, will you accept this letter of love?\"" },
        new string[] {
            "@ often helps out at the cafe. Today he stayed behind to clean the tables while you do coffee inventory in the store room.",
            "You finish the task and step out to see @ waiting for you.",
            "@: \"This way, my lady.\"",
            "_: \"@? What is it?\"",
            "_: \"I've prepared something for you.\"",
            "He takes your hand and leads you to the dining area. On one of the tables, there was a gorgeous assortment of cakes and tea.",
            "He pulls a chair out and motions for you to sit.",
            "@: \"You always seem to be serving and assisting everyone else. I want you to experience being on the other side for once.\"",
            "",
            "@ goes down on on knee and takes your hand.",
            "@: \"_, you of all people exude all the qualities of what a modern day lady should be. You are smart, hard-working and kind.\"",
            "@: \"As a butler, I want you to be the lady I serve. There is no one more ideal in my mind.\"",
            "@: \"Will you let me stay by your side forever?\"" },
        new string[] {
            "You're making a delivery to the student council office. You open the office door to see the president on his laptop, surrounded by stacks of documents.",
            "_: \"President\"",
            "@: \"Ah! _.\"",
            "He flashes you a warm smile and stops typing.",
            "@: \"Thank you for delivering my coffee.\"",
            "You set his coffee on his desk. @ hasn't been to the 3rd year cafe recently. You decide to leave since he seems really busy.",
            "_: \"Thank you for your order! I'll be going now!\"",
            "As you turn back and open the door, he comes up from behind and pushes it closed.",
            "",
            "@: \"Wait.\"",
            "You face him and lean back onto the door. The usually calm, composed president looks quite flustered.",
            "@: \"Don't leave yet. I wanted to see you. I haven't had a chance to since I've been so busy.\"",
            "@: \"I've been going to crazy this entire time not being able to talk to the person I like.\"",
            "_: \"What? You like me?\"",
            "@: \"Yes I do. I like you, _. So will you stay with me a bit longer?\"" },
        new string[] {
            "The teacher's assistant fell asleep at the computer again. It seems he's still typing his college thesis. You put some rejuvenating tea on the desk.",
            "His hand reaches out and grabs your apron.",
            "@: \"No..thesis papers.. don't fly away.\"",
            "He's talking in his sleep. Suddenly, he tugs down hard on your apron and you get pulled along with it. You tumble into him.",
            "*THUD* You both fell to the floor.",
            "",
            "You open your eyes and see @'s face just inches from yours.",
            "@: \"What? Huh? Waah! I'm sorry!\"",
            "_: \"Uhm, Senpai. You accidentally grabbed me in your sleep.\"",
            "@: \"Oh my gosh. I'm so sorry. Are you okay?\"",
            "_: \"I think so. I crashed into you first so the fall wasn't as bad.\"",
            "@: \"Sorry! I really didn't mean to do that.\"",
            "_: \"It's okay. But, uhm, senpai. Can I get up now?\"" },
        new string[] {
            "A handsome boy with slicked back hair enters the cafe. He seems familiar and you try to remember where you've seen him before.",
            "_: \"@?\"",
            "@: \"_! Yo! It's been a while.\"",
            "_: \"You look a bit... different today.\"",
            "@: \"Oh yeah, this is what I normally look like when I've had a good night's sleep. I recently just finished my thesis so I've had some time to recover.\"",
            "_: \"That's good to hear! Congratulations!\"",
            "",
            "He steps towards you and reaches for your hand.",
            "@: \"_. I'd like to thank you for always making me feel welcome in this cafe.\"",
            "@: \"Whenever I felt tired, seeing at you working hard for and looking after the well being of the guests gave me the strength to go on.\"",
            "@: \"Even though I've finished my thesis, I still want to come by the cafe and visit you.\"",
            "@: \"Will you let me continue to do so?\"" },
        new string[] {
            "You're in the storeroom putting away some tableware. It's closing time already. Suddenly, you hear someone burst through the front door.",
            "As you pull open the storeroom door to see who it is, the person pushes their way into the storeroom closet. It's the senpai who people say is a famous idol.",
            "_: \"Sorry you're not allow-\"",
            "",
            "He covers your mouth with one hand and puts his fingers to his lips.",
            "@: \"Shhh. I'm hiding from my fans. Somehow they got past school security.\"",
            "The storeroom is pretty cramped. You take care not to move as you might knock into each other.",
            "Outside you hear people run past the cafe, high-pitched voices squealing.",
            "\"Suzuki! We just want your autograph!\"",
            "When the voices fade away, he removes his hand and sighs.",
            "@: \"Sorry about that. I didn't know what else to do! Thanks for letting me hide here!\"",
            "@: \"I'm Suzuki. But I'm sure you already knew that\"" },
        new string[] {
            "@ asked to meet you at the park near the school. When you get to the park, it Is seemingly empty.",
            "You walk around and see him waiting on one of the benches.",
            "@: \"_!\"",
            "He gets up excitedly to greet you.",
            "_: \"Uhm, @. Why aren't there any people around?\"",
            "@: \"I reserved the entire park for the afternoon.\"",
            "_: \"Eh? Why?\"",
            "",
            "He reaches out to you and holds your hand.",
            "@: \"I want to have a normal date with the person I like. Shall we take a stroll?\"",
            "_: \"A date??\"",
            "@: \"Yes. This is a date. I like you. You try to understand me and you're not blinded by fame. Thank you for treating me like a normal person.\"",
            "@: \"I know that of all people you see me who I really am. But that's not the only reason I like you. You're kind, helpful, and hardworking.\"",
            "@: \"You're a really interesting person. I would like find out even more things about you.\"",
            "@: \"Would you want to go out with me again?\"" },
        new string[] {
            "You are wiping down the tables when you hear someone playing the guitar. It's the silver-haired guy again.",
            "Some students say that he's the lead singer of a famous band. You can hear him softly singing to the guitar. His voice is deep and soothing.",
            "He notices you staring and stops playing.",
            "",
            "@: \"What is it?\"",
            "_: \"Ah! Sorry, I didn't mean to disturb you!\"",
            "@: *Sigh* \"Ugh. I thought this cafe was safe from fangirls since it's inside the school. I'm so tired of this.\"",
            "_: \"Eh? I don't even know your name!\"",
            "@: \"Oh, You've never heard of my band?\"",
            "_: \"No. I haven't heard you sing until today. Your voice is beautiful. I couldn't help but listen.\"",
            "@: \"Oh, thank you. It's nice to see someone appreciate my music instead of my looks.\"",
            "@: \"I'm Yamato. You can sit down and listen to me play more.\"" },
        new string[] {
            "You enter the stadium for @'s concert. He gave you a ticket and you've always wanted to see him perform with his band.",
            "The entire place is packed. Hundreds of fans are screaming the band's name. You didn't know @ was this famous.",
            "An usher guides you through the aisles and finally instructs you to your seat. It was in a special VIP section, first row, right in middle.",
            "You sit down and the crowd roars to life. The curtain opens and in the middle of the stage right across you is @.",
            "@: \"Good evening everyone!\"",
            "@: \"We're BLACK STARZ! Thank you for coming to our show!\"",
            "",
            "Suddenly, his gaze falls on you.",
            "@: \"But before we start, I'd like to invite someone special to me onstage\"",
            "He extends his hand towards you.",
            "@: \"_ would you join me? I wrote this next song for you\"" },
        new string[] {
            "Barely anyone visited the cafe today. Everyone's studying for exams.",
            "You brought your books and notes. You're trying to solve last week's math problems. Concentrating so hard on studying you don't even notice someone come in.",
            "\"You're doing it wrong.\" A voice says from behind you.",
            "You turn to see one of the teachers looking over your shoulder.",
            "@: \"You should be using a different technique for that problem. Here let me show you.\"",
            "",
            "He leans over your shoulder and takes your pencil. His face is inches from yours. He's pretty young-looking for a teacher.",
            "@: \"You just use this factor over here and you're done. Do you understand?\"",
            "_: \"Ah! Yes, I did. Thank you very much!\"",
            "@: \"I am @. I wish my troublesome homeroom students studied as hard as you. If you want, I can come by when I'm free and tutor you.\"" },
        new string[] {
            "Your exam scores for all subjects were almost all perfect. This all because of @'s tutoring. You look for him and find him alone in the teacher's lounge, checking papers.",
            "_: \"@!",
            "He looks up and smiles widely.",
            "@: \"Ah! _.\"",
            "_: \"I scored so well in almost all my exams! It's all because of your tutoring sensei! Thank you for being so patient with me.\"",
            "@: \"It was no trouble at all!\"",
            "_: \"You don't have to worry about teaching me anymore now that exams are over!\"",
            "He shifts his gaze and looks down at the papers with a troubled expression on his face.",
            "_: \"Ah, you seem to busy. I'll go now. Thanks again!\"",
            "",
            "As you're leaving, you suddenly feel @'s arms wrap around you.",
            "@: \"Wait. I know our tutoring sessions are over, but I don't want to stop spending time with you. You've put me in a really difficult situation as a teacher.\"",
            "@: \"You've become so much more than just a student to me. But I will wait until you graduate. But I promise then, I'll approach you properly.\"" },
        new string[] {
           "It's that boy who always sits on the table with your old stuffed bear. He pets its head and gazes at it longingly.",
           "You bring his coffee over. He looks up.",
           "@: \"Thank you.\"",
           "Suddenly, his eyes widen and he reaches out and grabs your arm.",
           "@: \"Wait! I know you!\"",
           "_: \"Eh?\"",
           "",
           "@: \"It's me @! I was your neighbor but I moved away after my grade school graduation!\"",
           "_: \"@? Ah! Take-niichan! It's nice to see you again!\"",
           "@: \"It's been such a long time. Thank you for keeping this bear I gave you.\"",
           "@: \"It's great to know that I can visit you anytime at this cafe! Please take care of me!\"" },
        new string[] {
            "@ sits quietly in the corner. His face looks like he's deeply concerned about something. He keeps glancing over to you. You come up to him to serve his coffee.",
            "_: \"Take-niichan? Are you okay? Is something the matter?\"",
            "@: \"_, will you sit with me for a while? I need to talk to you about something\"",
            "",
            "@: \"I'm sorry if I've been acting weird these past few couple of days. I've been thinking about things lately and I realized something.\"",
            "_: \"Yes?\"",
            "@: \"I'd like you to stop calling me Take-niichan. You see, I've never really seen you as a little sister.\"",
            "_: \"What? What do you mean?\"",
            "@: \"I've always liked you, _, even since we were kids.\"",
            "@: \"I hope we can be more than what we were before.\"",
            "He leans in and closes his eyes."}
    };

}
