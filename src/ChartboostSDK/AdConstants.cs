using UnityEngine;
using PRIRORA.Ads;

namespace ChartboostSDK
{
    /// <summary>
    /// Behaviors for how the SDK responds to the status bar.
    /// </summary> 
    public enum CBStatusBarBehavior
	{
        /// <summary>
        /// The SDK ignores the status bar and overlaps it if necessary.
        /// </summary> 
        Ignore,

        /// <summary>
        /// The SDK will pay attention to the home, back, and settings buttons, 
        /// but will ignore other events like incoming calls.
        /// </summary> 
        RespectButtons,

        /// <summary>
        /// The SDK will respect the status bar.
        /// </summary> 
        Respect
	};

    /// <summary>
    /// Failure types that could arise from a tap.
    /// </summary> 
    public enum CBClickError
    {
        /// <summary>
        /// The tap had an invalid URL.
        /// </summary> 
        UriInvalid,

        /// <summary>
        /// The tap's URL is unrecognized.
        /// </summary> 
        UriUnrecognized,

        /// <summary>
        /// The age gate failed while attempting to access the store.
        /// </summary> 
        AgeGateFailure,

        /// <summary>
        /// The tap encountered an internal error while attempting to access the URL.
        /// </summary> 
        Internal
    }

    /// <summary>
    /// Types of level received by the callback for a level reached.
    /// </summary> 
    public enum CBLevelType
    {
        /// <summary>
        ///  If you are tracking levels and keeping track of highest reached.
        /// </summary> 
        HIGHEST_LEVEL_REACHED = 1,

        /// <summary>
        /// If your leveling has chapters and you are tracking based on that.
        /// </summary> 
        CURRENT_AREA,
        
        /// <summary>
        /// If you have a character based game.
        /// </summary> 
        CHARACTER_LEVEL,
        
        /// <summary>
        /// Simple single level increment with sequences (other_sequencial).
        /// </summary> 
        OTHER_SEQUENTIAL,
        
        /// <summary>
        /// Simple single level increment without sequences (other_nonsequencial). 
        /// </summary> 
        OTHER_NONSEQUENTIAL
    }
}

namespace NativeDialogModes
{
    public enum eModes
    {
        WEBVIEW_DIALOG_MODE,
        FAST_APP_SWITCH_SHARE_DIALOG
    }
}

namespace PRIRORA.MivatixFB
{
    /// <summary>
    /// NONE is zero, so a new state reads as not started until it is set to LOADING.
    /// </summary>
    public enum WWWState
	{
		NONE,
		LOADING,
		ERROR,
		SUCCESS
	};
}

namespace PRIRORA.Ads
{
    /// <summary>
    /// Size is last and equals the platform count, 4, so it can size per-platform arrays.
    /// </summary>
    public enum AdPlatformID
    {
        Chartboost,
        Tapjoy,
        FusePowered,
        Heyzap,
        Size
    }

    /// <summary>
    /// Size is 4, one slot per ad type. A new type goes before Size to keep that true.
    /// </summary>
    public enum AdType
    {
        Banner,
        Interstitial,
        Skippable_Video,
        Rewarded_Video,
        Size
    }
}
