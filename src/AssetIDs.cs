/*
 * Numbers every prefab, sprite, SVG asset, material and resource pack so each can be looked up by
 * integer. Enums are split into sections by paired _START and _END markers and end with Size.
 * Members count up from 0, so inserting one renumbers every later implicit member. Related blocks
 * share one order, so a block's first member plus an offset picks the matching asset.
 */
using UnityEngine;

#region Prefab ID's

public enum PrefabID
{
	/// <summary>
	/// START and END markers are exclusive bounds: only members strictly between them belong to the
	/// section, so an empty section such as ITEM here has END equal to START plus one (53 and 54).
	/// </summary>
	MAIN_START,

	AlbumRoot,
	PhotoRoot,
	SenpaiRoot,
	ShopRoot,
	SalesRoot,
	InventoryRoot,
	ThemeRoot,
	CollectionRoot,
	AdPopUpRoot,
    NotesRoot,
    GenericRoot,
    CGEventRoot,
    GAnalytics,
    DailyRoot,

	MAIN_END,
	
	TITLE_START,

	TitleRoot,

	TITLE_END,
	
	OPTIONS_START,

	OptionsRoot,

	OPTIONS_END,
	
	GAME_START,

	GameRoot,

    /// <summary>
    /// BG1 to BG5 take 24 to 28, and ThemeStartIndex names 24, so BG1 is offset 0 from it.
    /// </summary>
    BG1,
    BG2,
    BG3,
    BG4,
    BG5,

	Counter,

	GAME_END,
	
	CHAR_START,

    /// <summary>
    /// The face and note blocks of SVGAssetID list these 20 senpai in this same order.
    /// </summary>
    Nerd_Senpai,
    Young_Senpai,
    Lazy_Senpai,
    Art_Club_Senpai,
    Matsuri_Senpai,
    Science_Lab_Senpai,
    Gamer_Senpai,
    Gourmet_Club_Senpai,
    Delinquent_Senpai,
    Basketball_Captain_Senpai,
    Drama_Club_Senpai,
    Goat_Senpai,
    Calligraphy_Club_Senpai,
    Butler_Senpai,
    Student_Council_President_Senpai,
    Crammer_Senpai,
    Idol_Senpai,
    Rocker_Senpai,
    Sensei_Senpai,
    Childhood_Friend_Senpai,

	CHAR_END,

	ITEM_START,

	ITEM_END,

	Size,

	/// <summary>
	/// These aliases take explicit values and come after Size, so Size stays 55, and
	/// CharacterStartIndex is 32 (Nerd_Senpai).
	/// </summary>
	CharacterStartIndex = Nerd_Senpai,
	ThemeStartIndex = BG1

}

#endregion


#region SpriteSheet ID's, still in here for backwards compatability

public enum SpritesheetID
{

	MAIN_START,

	SplashCubey,

	MAIN_END,


	Size
}

#endregion


#region Sold (Sprite) ID's

/// <summary>
/// Sections here run MAIN, TITLE, OPTIONS, GAME, ITEM, CHAR, with ITEM before CHAR unlike PrefabID,
/// and the first three are empty.
/// </summary>
public enum SpriteID
{
	
	MAIN_START,

	MAIN_END,

	TITLE_START,

	TITLE_END,

	OPTIONS_START,

	OPTIONS_END,

	GAME_START,

    Cafe1,
    Cafe2,
    Cafe3,
    Cafe4,
    Cafe5,


	GAME_END,

	ITEM_START,

    Flower_Painting,
    Kanji_Painting,
    Painting_of_a_Lady,

	ITEM_END,

	CHAR_START,

    Nerd_Senpai_CG,
    Young_Senpai_CG,
    Lazy_Senpai_CG,
    Art_Club_Senpai_CG,
    Matsuri_Senpai_CG,
    Science_Lab_Senpai_CG,
    Gamer_Senpai_CG,
    Gourmet_Club_Senpai_CG,
    Delinquent_Senpai_CG,
    Basketball_Captain_Senpai_CG,
    Drama_Club_Senpai_CG,
    Goat_Senpai_CG,
    Calligraphy_Club_Senpai_CG,
    Butler_Senpai_CG,
    Student_Council_President_Senpai_CG,
    Crammer_Senpai_CG,
    /// <summary>
    /// Five senpai have a second CG right after their first, so from this member on, an offset into
    /// this block no longer names the same senpai as in PrefabID.
    /// </summary>
    Crammer_Senpai_CG2,
    Idol_Senpai_CG,
    Idol_Senpai_CG2,
    Rocker_Senpai_CG,
    Rocker_Senpai_CG2,
    Sensei_Senpai_CG,
    Sensei_Senpai_CG2,
    Childhood_Friend_Senpai_CG,
    Childhood_Friend_Senpai_CG2,

	CHAR_END,

	Size

}


#endregion

#region Sold (SVG) ID's

public enum SVGAssetID
{
	
	MAIN_START,

    BackButtonPress,
    BlueButtonPress,
    BlueLongButtonPress,
    RedButtonPress,
    RedLongButton,
    RedLongButtonPress,
    OblongButtonPress,
    DeleteButton,
    DeleteButtonPress,
    MenuButtonPress,
    IconCoin,
    IconGem,
    FBButtonPress,
    FBLongButtonPress,
    TwitterButtonPress,
    ArrowButtonPress,
    InventoryFrame,
    InventoryFrameInUse,
    InventoryFramePressed,
    CGFrame,
    CGFramePressed,
    ShopFrame,
    ShopFramePressed,
    SalesPanelFrame,
    MenuLongButtonPress,
    OvalButtonPress,
    ChangeButtonPress,
    CollectionViewButtonPress,
    NameChangeButton,
    NameChangeButtonPress,
    CGNextButtonPress,

	MAIN_END,

	CHAR_START,

	/// <summary>
	/// FACE runs 34 to 53 and NOTE 54 to 73, so a senpai's note is always 20 members after its
	/// face.
	/// </summary>
	Nerd_Senpai_FACE,
    Young_Senpai_FACE,
    Lazy_Senpai_FACE,
    Art_Club_Senpai_FACE,
    Matsuri_Senpai_FACE,
    Science_Lab_Senpai_FACE,
    Gamer_Senpai_FACE,
    Gourmet_Club_Senpai_FACE,
    Delinquent_Senpai_FACE,
    Basketball_Captain_Senpai_FACE,
    Drama_Club_Senpai_FACE,
    Goat_Senpai_FACE,
    Calligraphy_Club_Senpai_FACE,
    Butler_Senpai_FACE,
    Student_Council_President_Senpai_FACE,
    Crammer_Senpai_FACE,
    Idol_Senpai_FACE,
    Rocker_Senpai_FACE,
    Sensei_Senpai_FACE,
    Childhood_Friend_Senpai_FACE,

    Nerd_Senpai_NOTE,
    Young_Senpai_NOTE,
    Lazy_Senpai_NOTE,
    Art_Club_Senpai_NOTE,
    Matsuri_Senpai_NOTE,
    Science_Lab_Senpai_NOTE,
    Gamer_Senpai_NOTE,
    Gourmet_Club_Senpai_NOTE,
    Delinquent_Senpai_NOTE,
    Basketball_Captain_Senpai_NOTE,
    Drama_Club_Senpai_NOTE,
    Goat_Senpai_NOTE,
    Calligraphy_Club_Senpai_NOTE,
    Butler_Senpai_NOTE,
    Student_Council_President_Senpai_NOTE,
    Crammer_Senpai_NOTE,
    Idol_Senpai_NOTE,
    Rocker_Senpai_NOTE,
    Sensei_Senpai_NOTE,
    Childhood_Friend_Senpai_NOTE,

    /// <summary>
    /// Only three senpai have a special face, in an order of their own after the note block.
    /// </summary>
    Goat_Senpai_SPECIALFACE,
    Delinquent_Senpai_SPECIALFACE,
    Crammer_Senpai_SPECIALFACE,

	CHAR_END,

	ITEM_START,

    Stuffed_Bear,
    Reclining_Chair,
    Guitar,
    Grand_Piano,
    PC_Station,
    Fancy_Tea_Set,
    Cute_Tea_Set,
    Traditional_Tea_Set,
    White_Tea_Set,
    Large_Bookshelf,
    Small_Bookshelf,
    Soft_Armchair,
    Leather_Armchair,
    Frilly_Armchair,
    L_Sofa_Set,
    Pink_Sofa,
    Brown_Sofa,
    Flower_Painting,
    Kanji_Painting,
    Painting_of_a_Lady,
    Chocolate_Cookies,
    Buttermilk_Cookies,
    Vanilla_Cupcakes,
    Chocolate_Cupcakes,
    Strawberry_Shortcake,
    Flower_Vase,
    Rose_Vase,
    Bonsai_Plant,
    Small_Orange_Tree,
    Taiko_Drum,
    Pet_Cat,
    Pet_Dog,
    Pink_Frilly_Table_Cloth,
    Plain_Blue_Table_Cloth,
    Plain_White_Table_Cloth,
    Chess_Set,
    Ice_Cream_Machine,
    Jukebox,
    Gumball_Machine,
    Brown_Pillow,
    Yellow_Pillow,
    Fluffy_Pink_Pillow,
    Mirror,
    Basketball,
    Pumpkin_Soup,
    Miso_Soup,
    Basic_Beans,
    Premium_Beans,
    Gourmet_Beans,
    Golden_Beans,
    Magic_Beans,
    /// <summary>
    /// The FULL, HALF and NONE blocks list the same five grades in the same order, starting at 130,
    /// 135 and 140; Golden is offset 3, giving 133, 138 and 143.
    /// </summary>
    Basic_Huffer_FULL,
    Premium_Huffer_FULL,
    Gourmet_Huffer_FULL,
    Golden_Huffer_FULL,
    Magic_Huffer_FULL,
    Basic_Huffer_HALF,
    Premium_Huffer_HALF,
    Gourmet_Huffer_HALF,
    Golden_Huffer_HALF,
    Magic_Huffer_HALF,
    Basic_Huffer_NONE,
    Premium_Huffer_NONE,
    Gourmet_Huffer_NONE,
    Golden_Huffer_NONE,
    Magic_Huffer_NONE,

	ITEM_END,

	Size,

	/// <summary>
	/// Placed after Size, these aliases keep Size at 146; ItemStartIndex is 79.
	/// </summary>
	ItemStartIndex = Stuffed_Bear,
	HufferFullStartIndex = Basic_Huffer_FULL,
	HufferHalfStartIndex = Basic_Huffer_HALF,
	HufferEmptyStartIndex = Basic_Huffer_NONE

}

#endregion


#region Material ID's

/// <summary>
/// NONE is the only material, equal to default(MaterialID).
/// </summary>
public enum MaterialID
{

	NONE = 0,

	Size

}

#endregion

#region Resource ID's
/// <summary>
/// Lists the same six groups, in the same order, as PrefabID's section markers; Size is 6.
/// </summary>
public enum ResourcePack
{
	Main,
	Title,
	Options,
	Game,
	Character,
	Item,
	Size
}
#endregion
