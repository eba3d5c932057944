/*
 * Holds the game's fixed content as static tables: character rows, nickname rows, shop items,
 * coffee beans, per-character item preference flags, a list of character positions and a map from
 * character position to a special face asset. Most tables are arrays of '|'-delimited strings, and
 * nothing here parses them. The character, nickname and preference tables each have twenty rows in
 * the same order, grouped in blocks of three, three, three, six and five. Every public property
 * returns the shared static array rather than a copy, so edits made through one GameDatabase
 * instance are seen through every other.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIRORA.Resource;

/// <summary>
/// Has no constructor logic, so the tables are ready before any instance exists. Because they are
/// static, all instances read the same data.
/// </summary>
public class GameDatabase
{
    /// <summary>
    /// Each row splits on '|' into ten fields: an ID, a name, a description, a height, a text field
    /// and five numbers. The text field starts with the group digit 0 to 4, followed by a
    /// parenthesized list whose separators vary, for example "1,2,3" or "4. 2,1". The seventh to
    /// ninth fields are constant within a group, for example 1200, 30, 2 in groups 0 to 2 and 2300,
    /// 5, 3 in group 4. The last field falls by 10 per row, from 240 down to 50. No description
    /// contains '|', which keeps every row at ten fields.
    /// </summary>
    private static string[] m_characterData = new string[]
    {
        "Nerd Senpai|Izumi|Izumi-senpai can often be seen in the library, reading a book. He likes spending time alone in quiet places.|5'8 ft|0 (1,2,3)|35|1200|30|2|240",
        "Young Senpai|Yuu|Despite his appearance, Yuu-senpai is actually a high-school senior. His love for cute things makes him look even younger.|5'4 ft|0 (1,2,3)|38|1200|30|2|230",
        "Lazy Senpai|Ren|Ren-senpai often skips class to take a nap or listen to music. It is a wonder how he hasn't maxed out his absences.|5'10 ft|0 (1,2,3)|14|1200|30|2|220",

        "Art Club Senpai|Touya|Touya-senpai may forget a lot of things, but he never forgets his sketchpad. He does everything for the sake of art.|5'11 ft|1 (2, 3, 0)|19|1200|30|2|210",
        "School Festival Senpai|Hajime|Hajime-senpai loves organizing and leading festivals. He is very energetic and loves playing taiko drums.|6'2 ft|1 (2, 3, 0)|29|1200|30|2|200",
        "Science Lab Senpai|Reiji|Reiji-senpai loves scientific experiments. He is the cause of the occasional fires in the school laboratory.|5'10 ft|1 (2, 3, 0)|30|1200|30|2|190",

        "Gamer Senpai|Shun|Shun-senpai is rarely seen without a game console in hand. Even if he spend all his time with games, he gets good grades.|5'9 ft|2 (3, 1,0)|20|1200|30|2|180",
        "Gourmet club Senpai|Souma|Souma-senpai is an expert chef. He loves trying out new recipes and new types of food.|6'0 ft|2 (3, 1,0)|36|1200|30|2|170",
        "Delinquent Senpai|Wakatoshi|Wakatoshi-senpai doesn't care much for school or rules. But he generally doesn't go out of his way to make trouble.|5'11 ft|2 (3, 1,0)|37|1200|30|2|160",

        "Basketball Captain Senpai|Makoto|Makoto-senpai became captain not only because of his athletic ability, but also because of his kindness towards his team mates.|6'3 ft|3 (4. 2,1)|43|1600|15|2|150",
        "Drama Club Senpai|Tokiya|Tokiya-senpai's acting skills are so good, you'll feel like you're in the presence of a real prince.|6'0 ft|3 (4. 2,1)|44|1600|15|2|140",
        "Goat Senpai|Baa/ Akira|Baa, the mysterious school mascot, has never really been seen without his mask. Some say he's a real goat|5'11 ft|3 (4. 2,1)|27|1600|15|2|130",
        "Calligraphy Club Senpai|Soujirou|Soujirou-senpai practices calligraphy everyday. His works are often exhibited in art galleries across the country.|6'1 ft|3 (4. 2)|7|1600|15|2|120",
        "Butler Senpai|Souh|Souh-senpai tried out being a butler during a school festival and enjoyed it. Now he does this regularly for extra cash.|6'1 ft|3 (4. 2)|5|1600|15|2|110",
        "Student Council President|Touru|Touru-kaichou is always busy with student council business. He spends his free time relaxing and drinking coffee.|5'11 ft|3 (4. 2)|9|1600|15|2|100",

        "Crammer Senpai|Hideki|Hideki-senpai is a teacher's assistant in the school. He's always trying to finish his college thesis.Only appears when you're connected to the internet.|6'2 ft|4 (3, 2)|4|2300|5|3|90",
        "Idol Senpai|Suzuki|Suzuki-senpai is a famous pop icon. This is the only school whose security can prevent him from being ambushed by fans|5'10 ft|4 (3, 2)|3|2300|5|3|80",
        "Rocker Senpai|Yamato|Yamato-senpai's skill at guitar can only be rivaled by his singing prowess. He expresses himself through song writing.|6'0 ft|4 (3, 2)|2|2300|5|3|70",
        "Sensei|Kyouya|Kyouya-sensei is a no non-sense teacher. He believes that being strict is his way of showing he cares for his students.|6'1 ft|4 (3, 2)|1|2300|5|3|60",
        "Childhood-Friend Senpai|Takeru|Takeru-senpai is your friend from childhood. Being a few years older, he has always been protective of you.|5'11 ft|4 (3, 2)|0|2300|5|3|50"
    };

    /// <summary>
    /// Returns the static array itself, so assigning an element through it changes the data for
    /// every caller and instance.
    /// </summary>
    public string[] CharacterData
    {
        get { return m_characterData; }
    }

    //ID, Array of Nicknames//
    private static string[] m_characterNicknames = new string[]
    {
        "Nerd Senpai|Izumi-senpai|Izu-chan|Zumi|Izumi",
        "Young Senpai|Yuu-senpai|Yuu-tan|Yuu-kun|Yuu",
        "Lazy Senpai|Ren-senpai|Ren-chan|Renren|Ren-pyon",

        "Art Club Senpai|Touya-senpai|Touya-chan|Touya-pyon|Touya",
        "School Festival Senpai|Hajime-senpai|Hajime-san|Hajime-tan|Hajime",
        "Science Lab Senpai|Reiji-senpai|Reiji-chan|Reiji-pyon|Reiji",

        "Gamer Senpai|Shun-senpai|Shun-chan|Shun-pyon|Shun-shun",
        "Gourmet club Senpai|Souma-senpai|Souma-kun|Souucchi|Chef Master",
        "Delinquent Senpai|Wakatoshi-kun|Wakatoshi-sama|Wakatoshi-tan|Wakatoshi",

        "Basketball Captain Senpai|Makoto|Captain|Mako-chan|Mako-pyon",
        "Drama Club Senpai|Tokiya-senpai|Tokiya-kun|Tokiya-pyon|Tokiya",
        "Goat Senpai|Baa|Baa-senpai|Goat-kun|Mascot-chan",
        "Calligraphy Club Senpai|Soujirou-senpai|Soujirou-tan|Soujirou-kun|Soujirou",
        "Butler Senpai|Souh-senpai|Souh-sama|Souh-kun|Souh-chan",
        "Student Council President|Touru-senpai|Touru-sama|President|Touru-pyon",

        "Crammer Senpai|Hideki-senpai|Hide|Hide-pyon|Hideki",
        "Idol Senpai|Suzuki-senpai|Suzuki-sama|Suzuki-pyon|Suzuki",
        "Rocker Senpai|Yamato-senpai|Yamato-kun|Yamato-pyon|Yamato",
        "Sensei|Kyouya-senpai|Kyouya-san|Kyouya-kun|Kyouya",
        "Childhood-Friend Senpai|Takeru-senpai|Take-nii|Take-chan|Take-pyon"
    };

    /// <summary>
    /// Each row has five fields. The first is the ID text of the matching m_characterData row, in
    /// the same order and spelling, including the lowercase 'club' in the Gourmet row. The other
    /// four are nicknames. Like CharacterData, this returns the shared array.
    /// </summary>
    public string[] CharacterNickNamesData
    {
        get { return m_characterNicknames; }
    }

    //Id, itemsizeDivider, price, currency, ownedLevels (0)
    private static string[] m_itemData = new string[]
    {
        "Stuffed Bear|1|25|gem|0",
        "Reclining Chair|1|38|gem|0",
        "Guitar|1|20|gem|0",
        "Grand Piano|2|25|gem|0",
        "PC Station|1|36|gem|0",
        "Fancy Tea Set|1|18|gem|1",
        "Cute Tea Set|1|480|coin|1",
        "Traditional Tea Set|1|18|gem|1",
        "White Tea Set|1|420|coin|1",
        "Large Bookshelf|2|22|gem|0",
        "Small Bookshelf|1|700|coin|0",
        "Soft Armchair|1|700|coin|0",
        "Leather Armchair|1|700|coin|0",
        "Frilly Armchair|1|790|coin|0",
        "L Sofa Set|2|13|gem|0",
        "Pink Sofa|2|1050|coin|0",
        "Brown Sofa|2|1050|coin|0",
        "Flower Painting|1|650|coin|0",
        "Kanji Painting|1|650|coin|0",
        "Painting of a Lady|1|8|gem|0",
        "Chocolate Cookies|1|305|coin|1",
        "Buttermilk Cookies|1|160|coin|1",
        "Vanilla Cupcakes|1|160|coin|1",
        "Chocolate Cupcakes|1|220|coin|1",
        "Strawberry Shortcake|1|160|coin|1",
        "Flower Vase|1|88|coin|1",
        "Rose Vase|1|88|coin|1",
        "Bonsai Plant|1|12|gem|1",
        "Small Orange Tree|1|1310|coin|0",
        "Taiko Drum|1|1575|coin|0",
        "Pet Cat|1|2180|coin|0",
        "Pet Dog|1|2180|coin|0",
        "Pink Frilly Table Cloth|1|105|coin|1",
        "Plain Blue Table Cloth|1|105|coin|1",
        "Plain White Table Cloth|1|88|coin|1",
        "Chess Set|1|1750|coin|1",
        "Ice Cream Machine|1|1950|coin|0",
        "Jukebox|1|1950|coin|0",
        "Gumball Machine|1|1575|coin|0",
        "Brown Pillow|1|260|coin|1",
        "Yellow Pillow|1|260|coin|1",
        "Fluffy Pink Pillow|1|260|coin|1",
        "Mirror|1|19|gem|0",
        "Basketball|1|8|gem|0",
        "Pumpkin Soup|1|175|coin|1",
        "Miso Soup|1|175|coin|1"
    };

    /// <summary>
    /// Forty-six rows of five fields. The currency field is either 'gem' or 'coin', and gem prices
    /// are much smaller numbers, for example Guitar at 20 gem against Small Bookshelf at 700 coin.
    /// The last field is 0 or 1 on every row.
    /// </summary>
    public string[] ItemData
    {
        get { return m_itemData; }
    }

    //Name, max, price, currency
    private static string[] m_coffeeData = new string[]
    {
        "Basic Beans|500|100|coin",
        "Premium Beans|500|150|coin",
        "Gourmet Beans|300|200|coin",
        "Golden Beans|200|10|gem",
        "Magic Beans|200|20|gem"
    };

    /// <summary>
    /// Five rows: the first three are priced in coin and the last two in gem.
    /// </summary>
    public string[] CoffeeData
    {
        get { return m_coffeeData; }
    }

    /// <summary>
    /// Ten distinct ascending values from 0 to 19, which stay inside the twenty rows of the
    /// character, nickname and preference tables if used as positions there.
    /// </summary>
    private static int[] m_characterIndexIncluded = new int[]
    {
        0, 2, 6, 7, 9, 11, 13, 14, 15, 19
    };

    /// <summary>
    /// Returns the shared array, so sorting or editing it affects every user.
    /// </summary>
    public int[] CharacterIndexIncluded
    {
        get { return m_characterIndexIncluded; }
    }

    /// <summary>
    /// Builds the label from the number alone with no range check: 3 gives "Spot 3" and -1 gives
    /// "Spot -1".
    /// </summary>
    public static string GetAreaName(int i)
    {
        return "Spot " + i;
    }

    /// <summary>
    /// Twenty rows in the same order as m_characterData, and every field is either "1" or empty.
    /// With string.Split's default options, consecutive and trailing '|' yield empty strings rather
    /// than being dropped, so field positions are kept. Each of the last five rows sets exactly one
    /// flag.
    /// </summary>
    private static string[] m_itemPreferenceData = new string[]
    {
        "1|1|1|1|1||1||1|1|1|1||||1|1||||||||||||||||1||1|1||||1|||1|||1",
        "1|1|1|1||1|1|||||||1|1|1|||||1||1||1||||||1|1|1||||1||1|||1||||",
        "1|1|1||1|||||||1|1||1||||1|1||||1|1|||||1||||||||||1|1|1|||1|",

        "1|||1|1||1||||||||1|||1|1|1|||1|||1||1|||||||1|||1|1|||1|1|||",
        "||1|1||||1|||||1|||1|1|||||1|||||1|1|1|1||1|||||||||||1|1||",
        "|1||1|1||||1|1|1|||||||1||||1|||||||1||1|||||1|||||1||||1|1",

        "1|1|1||1|1||1|||||1|1|||1||||1|||1||||||||1||1|||1|||||||||",
        "|1|1|1|||||||||||1||||||1|1|1|1|1||||||||||||1||||||||1|1",
        "1||||1||||1||||||||1|||1||||1||1|||1|||||1||||1||||||1||1",

        "||1|||||1|||||||||||||||||||||||1||||||||1|||||1||",
        "1||1|||||||||||1|||||||||||1||||||||||||||||||1|||",
        "1||||1|||||||||||||||||||||1|1|1|1|||||||||||||||||",

        "|1||1||||1|||||||||||1|||||||||||||||||||||||||||",
        "|||1||1||||1|||||1|||||||||||||||||||||||||||||||",
        "|1|||1|||1||1||||||||||||||||||||||||||||||||||||",

        "||||1|||||||||||||||||||||||||||||||||||||||||",
        "|||1||||||||||||||||||||||||||||||||||||||||||",
        "||1|||||||||||||||||||||||||||||||||||||||||||",

        "|1||||||||||||||||||||||||||||||||||||||||||||",
        "1|||||||||||||||||||||||||||||||||||||||||||||"
    };

    /// <summary>
    /// Returns the shared array of preference rows.
    /// </summary>
    public string[] ItemPreferenceData
    {
        get { return m_itemPreferenceData; }
    }

    /// <summary>
    /// Keys 8, 11 and 15 are the row positions of Delinquent Senpai, Goat Senpai and Crammer Senpai
    /// in m_characterData. Delinquent and Crammer map to their SPECIALFACE asset, while Goat maps
    /// to its ordinary FACE asset.
    /// </summary>
    public static Dictionary<int, SVGAssetID> SPECIALFACES = new Dictionary<int, SVGAssetID>
    {
        {8, SVGAssetID.Delinquent_Senpai_SPECIALFACE},
        {11, SVGAssetID.Goat_Senpai_FACE},
        {15, SVGAssetID.Crammer_Senpai_SPECIALFACE}
    };
}
