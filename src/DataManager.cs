/*
 * Keeps the game's saved state in two in-memory records and reads and writes them to one binary
 * file. One record holds scalar values: sound flags, currencies, equipped coffees and theme, the
 * daily streak and a timestamp. The other holds fixed-size arrays: per-character photos, counters,
 * names and states, plus text fields, item and coffee counts, cafe areas and a sale log.
 * _Initialize sets the singleton, fills both records with defaults, then loads the file over them;
 * accessors before that find null arrays. Saving writes the array record through SaveTool and then
 * the scalar record as raw marshaled bytes, and loading reads them back in that same order. Most
 * accessors check indices against the fixed limits; a bad index is ignored, or a default such as
 * 0, -1, null or false is returned.
 */
using UnityEngine;
using System.IO;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using PRIRORA.Security;

public class DataManager : Manager
{
    /// <summary>
    /// Assigned only in _Initialize, so Instance returns null until the manager has been
    /// initialized.
    /// </summary>
    private static DataManager s_instance = null;

    // Data item indices for getting/saving data through Get and Save functions
    public enum DataID
    {
        /// <summary>
        /// Get and Save switch on these values; each entry from BGM_On to CafeName has a case in
        /// both.
        /// </summary>
        BGM_On, SFX_On, Coins, Gems, HasDoneTutorial, HasUpgradedCafe,
        /// <summary>
        /// Neither Get nor Save has a case for ClothingCount, so Get returns false and Save does
        /// nothing.
        /// </summary>
        ClothingCount, 
        TwitUserID, TwitScreenName, TwitToken, TwitTokenSecret,
        PlayerName, CafeName,

        /// <summary>
        /// Size has no case in Get or Save either; it only counts the entries above it.
        /// </summary>
        Size,
    };

    public static DataManager Instance
    {
        get { return s_instance; }
    }

    /// <summary>
    /// Sizes every per-character array; _IsValidManIndex accepts 0 to 19.
    /// </summary>
    public const int MAN_NUMBER         = 20;
    public const int MAX_LOG_COUNT      = 50;
    public const int COFFEE_NUMBER      = 5;
    /// <summary>
    /// Items 0 to 45 pass _IsValidItemIndex; itemCounts has five more slots past this, 46 to 50,
    /// which hold theme ownership.
    /// </summary>
    public const int ITEM_NUMBER        = 46;

    /// <summary>
    /// 16384 bytes; every photo slot is allocated and written to the file at this full size,
    /// whatever the photo's real length.
    /// </summary>
    const int MAX_SPRITE_SIZE     = 1024 * 16; // This is the max size of each image i.e. 16KB
    /// <summary>
    /// 20 slots for each of 20 characters gives 400 buffers of 16384 bytes, 6,553,600 bytes in
    /// memory and in the file.
    /// </summary>
    const int MAX_PHOTOS_PER_MAN  = 20;
	/// <summary>
	/// Joined to a platform folder by _FilePath.
	/// </summary>
	const string FILE_NAME        = "com.solrario.noticemesenpai.SaveData.bin";
    const int SAVEDATA_VERSION    = 1;

    /// <summary>
    /// Set at the end of _Initialize whether or not the load succeeded.
    /// </summary>
    bool m_hasInitialized = false;

    // Instances of the data to be saved to the device
    Data s_data = new Data();
    /// <summary>
    /// A struct whose members are array references; they stay null until Init runs, so any array
    /// accessor used before _Initialize throws NullReferenceException.
    /// </summary>
    ArrayData s_arrayData = new ArrayData();


    //Interacts with the data manager when it sets up for the first time
    protected override void _Initialize(params object[] param)
    {
        //Sets up the instance for the singleton
        s_instance = this;

        // Initialize data
        s_data = new Data();
        // Fresh records replace the field initializers, so every call to _Initialize starts from
        // defaults.
        s_arrayData = new ArrayData();

        // Init must run before the load: ArrayData.Read writes into elements such as
        // actualSizes[manIndex], which need the outer arrays to exist. If the load fails, these
        // defaults are what remain.
        s_data.Init();
        s_arrayData.Init();

        // Try to load the data
        _LoadData(ref s_data, ref s_arrayData);

        //Sets the manager to be initialized
        m_hasInitialized = true;
    }

    protected override bool _HasInitialized()
    {
        return m_hasInitialized;
    }

    /// <summary>
    /// Once the tutorial is done, every call writes the file. Before that, only the two tutorial
    /// states below write anything; in any other state the call returns without saving.
    /// </summary>
    public void SaveToDevice()
    {
        if (!s_data.hasDoneTutorial)
        {
            if(GameParam.CurrentTutorialState == GameParam.TutorialState.SUSPEND_GAME_TEXT || GameParam.CurrentTutorialState == GameParam.TutorialState.DONE)
            {
                // _PadString turns this into five newlines followed by seven spaces. Get trims
                // only trailing spaces, so it returns the five newlines, not an empty string.
                Save(DataID.PlayerName, "\n\n\n\n\n");
                _SaveData(_FilePath);
            }
            return;
        }

        _SaveData(_FilePath);
    }

    #region streamline
    /// <summary>
    /// Increases the coins by amt
    /// </summary>
    /// <param name="val">value to increment by</param>
    public void IncreaseCoins(int val)
    {
        // No upper bound is checked; the amount is added to the SecureInt total as given.
        s_data.coins += val;
    }

    /// <summary>
    /// Increases the gems by amt
    /// </summary>
    /// <param name="val">value to increment by</param>
    public void IncreaseGems(int val)
    {
        s_data.gems += val;
    }

    /// <summary>
    /// Decrease coins by amt
    /// Only decreases if there is enough coins left
    /// </summary>
    /// <param name="val">value to decrement by</param>
    public void DecreaseCoins(int val)
    {
        // With too few coins the call returns and the caller isn't told; coins 100 and val 150
        // leave the total at 100.
        if (s_data.coins < val)
        {
            return;
        }

        s_data.coins -= val;
    }

    /// <summary>
    /// Decrease gems by amt
    /// Only decreases if there is enough gems left
    /// </summary>
    /// <param name="val">value to decrement by</param>
    public void DecreaseGems(int val)
    {
        // Same rule as DecreaseCoins; gems 5 and val 8 leave the total at 5.
        if (s_data.gems < val)
        {
            return;
        }

        s_data.gems -= val;
    }

    public bool IsTimeNegative()
    {
        // True when the device clock now reads earlier than the stored timestamp.
        return GetTimeDifference().TotalSeconds < 0;
    }

    public TimeSpan GetTimeDifference()
    {
        // Uses local time on both sides; recorded 10:00 and now 09:30 on the same day gives minus
        // 30 minutes.
        return System.DateTime.Now.Subtract(GetRecordedTime());
    }

    public System.DateTime GetRecordedTime()
    {
        // Rebuilt from the six stored fields each time; the DateTime constructor throws
        // ArgumentOutOfRangeException if any stored field is out of range.
        System.DateTime dateTime
            = new System.DateTime( (int)s_data.year
                                 , (int)s_data.month
                                 , (int)s_data.day
                                 , (int)s_data.hour
                                 , (int)s_data.minute
                                 , (int)s_data.second);
        return dateTime;
    }

    public void SetTimeStamp()
    {
        // When the clock has gone back, the old timestamp is kept, so later differences are still
        // measured from the later moment.
        if (IsTimeNegative())
        {
            Debug.LogWarning("Your clock has reversed since your last play session. The game will not update until: " + GetRecordedTime().ToString());
        }
        else
        {
            // Now is read once so all six fields come from the same instant; separate reads could
            // straddle a minute or day boundary.
            System.DateTime date = System.DateTime.Now;
            s_data.year     = (SecureInt)date.Year;
            s_data.month    = (SecureInt)date.Month;
            s_data.day      = (SecureInt)date.Day;
            s_data.hour     = (SecureInt)date.Hour;
			s_data.minute   = (SecureInt)date.Minute;
			s_data.second   = (SecureInt)date.Second;
        }
    }
    #endregion

    #region DataAccess
    public void SetEquippedTheme(int themeIndex)
    {
        // Five themes, 0 to 4, one for each of the five itemCounts slots past ITEM_NUMBER.
        if(themeIndex < 0 || themeIndex >4)
        {
            return;
        }

        s_data.themeEquip = (SecureInt)themeIndex;
    }

    public int GetEquippedTheme()
    {
        return (int)s_data.themeEquip;
    }

    public void SaveCoffeeVolume(int coffeeIndex, float volume)
    {
        // Only coffee slots 0 and 1 exist; other indices are ignored.
        if(coffeeIndex == 0)
        {
            s_data.coffeeAmount = volume;
        }
        else if(coffeeIndex == 1)
        {
            s_data.coffeeAmount2 = volume;
        }
    }
    
    public float GetCoffeeVolume(int coffeeIndex)
    {
        if(coffeeIndex == 0)
        {
            return s_data.coffeeAmount;
        }
        if(coffeeIndex == 1)
        {
            return s_data.coffeeAmount2;
        }
        // Any index other than 0 or 1 reads as volume 0.
        return 0;
    }

    public void BuyTheme(int themeIndex)
    {
        if (themeIndex < 0 || themeIndex > 4)
        {
            return;
        }

        // Theme 2 sets itemCounts[48] to 1; a count above zero marks the theme as bought.
        s_arrayData.itemCounts[ITEM_NUMBER + themeIndex] = 1;
    }

    public bool IsThemeBought(int themeIndex)
    {
        if (themeIndex < 0 || themeIndex > 4)
        {
            return false;
        }

        // Theme 0 maps to itemCounts[46], which Init sets to 1, so it reads as bought from the
        // start.
        return s_arrayData.itemCounts[ITEM_NUMBER + themeIndex] > 0;
    }
    
    #region ITEMS AVAILABLE TO THE PLAYER
    public void IncrementItemUseCount(int charIndex, int itemIndex)
    {
        if (!_IsValidManIndex(charIndex) || !_IsValidItemIndex(itemIndex))
            return;

        // Counts how often each item was used with each character, per character and per item
        // index.
        s_arrayData.itemUseCounts[charIndex][itemIndex]++;
    }
    
    public int[] GetItemUseCount (int charIndex)
    {
        if (!_IsValidManIndex(charIndex) )
            return null;

        // Returns the stored array itself, not a copy, so a caller's changes alter the saved data.
        // An invalid index gives null.
        return s_arrayData.itemUseCounts[charIndex];
    }

    /// <summary>
    /// Only the character index is checked; any value, including a negative one, is stored.
    /// </summary>
    public void SetVisitCount(int charIndex, int newValue)
    {
        if (!_IsValidManIndex(charIndex))
            return;
        else
            s_arrayData.visitCounts[charIndex] = newValue;
    }

    public int GetVisitCount(int charIndex)
    {
        if (!_IsValidManIndex(charIndex))
            return 0;
        else
            return s_arrayData.visitCounts[charIndex];
    }

    #region AREA LOGGING

    /// <summary>
    /// Writes exactly MAX_LOG_COUNT entries. The first areaList.Count entries are copied and the
    /// rest are marked empty, so entries past the fiftieth are dropped.
    /// </summary>
    public void SaveAreaLog(List<Area> areaList)
    {
        if (areaList == null)
            return;

        for(int i = 0; i < MAX_LOG_COUNT; i++)
        {
            if(areaList.Count > i)
            {
                s_arrayData.logChars[i] = areaList[i].CharacterIndexInArea;
                // With no item, -1 is stored, which loads back as no item.
                s_arrayData.logItems[i] = areaList[i].ItemInArea != null ? areaList[i].ItemInArea.ItemIndex : -1;

                // Coins and gems share one number: coins are stored negated and gems positive. 30
                // coins stores -30, and 12 gems with no coins stores 12. When coins are nonzero,
                // gems are not stored.
                if (areaList[i].CoinsInArea != 0)
                {
                    s_arrayData.logPayment[i] = -areaList[i].CoinsInArea;
                }
                else
                {
					s_arrayData.logPayment[i] = areaList[i].GemsInArea;
                }
            }
            else
            {
                // logChars set to -1 marks an empty entry, and LoadAreaLog stops at the first one.
                s_arrayData.logChars[i] = -1;
                s_arrayData.logItems[i] = -1;
                s_arrayData.logPayment[i] = 0;
            }
        }
    }

    /// <summary>
    /// Rebuilds the log in order until the first empty entry, so a list saved with 7 areas loads
    /// back as 7.
    /// </summary>
    public List<Area> LoadAreaLog()
    {
        List<Area> areaList = new List<Area>();

        for(int i = 0; i < MAX_LOG_COUNT; i++)
        {
            if(s_arrayData.logChars[i] != -1)
            {
                Area newArea = new Area();

                newArea.CharacterIndexInArea = s_arrayData.logChars[i];

                // Without a GameManager, every loaded entry has no item.
                if(GameManager.Instance != null)
                {
                    // -1 is a sale with no item. A list shorter than the saved index throws.
                    if(s_arrayData.logItems[i] != -1)
                        newArea.ItemInArea = GameManager.Instance.GetCafe.ItemList[s_arrayData.logItems[i]];
                }

                // -30 loads as 30 coins and 12 as 12 gems. A stored 0 takes the coin branch and
                // loads as 0 coins.
                if (s_arrayData.logPayment[i] > 0)
                {
                    newArea.GemsInArea = s_arrayData.logPayment[i];
                }
                else
                {
                    newArea.CoinsInArea = -s_arrayData.logPayment[i];
                }

                areaList.Add(newArea);
            }
            else
            {
                break;
            }
        }

        return areaList;
    }

    #endregion

    /// <summary>
    /// The enum is stored as its int value.
    /// </summary>
    public void SetCharacterState(int charIndex, Character.State state)
    {
        if (!_IsValidManIndex(charIndex))
            return;

        s_arrayData.charStates[charIndex] = (int)state;
    }

    /// <summary>
    /// Returns the raw int for the caller to cast back to Character.State; an invalid index gives
    /// 0.
    /// </summary>
    public int GetCharacterState(int charIndex)
    {
        if (!_IsValidManIndex(charIndex))
            return 0;

        return s_arrayData.charStates[charIndex];
    }

    /// <summary>
    /// Only the character index is checked; any interval count is stored.
    /// </summary>
    public void SetCharacterInterval(int charIndex, int intervalCount)
    {
        if (!_IsValidManIndex(charIndex))
            return;

        s_arrayData.charIntervals[charIndex] = intervalCount;
    }

    public int GetCharacterIntervals(int charIndex)
    {
        if (!_IsValidManIndex(charIndex))
            return 0;

        return s_arrayData.charIntervals[charIndex];
    }

    /// <summary>
    /// Slot 1 stays null when the cafe has only one coffee or coffeeEquip2 is -1. Both slots stay
    /// null when no GameManager exists.
    /// </summary>
    public Coffee[] GetEquippedCoffees()
    {
        Coffee[] equippedCoffee = new Coffee[2];

        if (GameManager.Instance != null)
        {
            // The first stored index is used as given, with no range check against CoffeeList.
            equippedCoffee[0] = GameManager.Instance.GetCafe.CoffeeList[(int)s_data.coffeeEquip];

            if (GameManager.Instance.GetCafe.CoffeeList.Count > 1 && s_data.coffeeEquip2 != -1)
            {
                equippedCoffee[1] = GameManager.Instance.GetCafe.CoffeeList[(int)s_data.coffeeEquip2];
            }
        }

        return equippedCoffee;
    }

    /// <summary>
    /// equipped must not be null. A null second coffee stores -1, which clears the second slot.
    /// </summary>
    public void SaveEquippedCoffeeIndex(Coffee equipped, Coffee equippedTwo = null)
    {
        if (equippedTwo != null)
            SaveEquippedCoffeeIndex(equipped.CoffeeIndex, equippedTwo.CoffeeIndex);
        else
            SaveEquippedCoffeeIndex(equipped.CoffeeIndex);
    }

    /// <summary>
    /// The default of -1 means calling with one index also clears any second coffee.
    /// </summary>
    public void SaveEquippedCoffeeIndex(int equipped, int equippedTwo = -1)
    {
        s_data.coffeeEquip = (SecureInt)equipped;
        s_data.coffeeEquip2 = (SecureInt)equippedTwo;
    }

    /// <summary>
    /// The array must have exactly Cafe.AREA_COUNT entries, or nothing is saved. Only areas holding
    /// an item update their character slot; an empty area keeps the character index it already had.
    /// </summary>
    public void SaveArea(Area[] area)
    {
        if (area.Length != Cafe.AREA_COUNT)
            return;

        for (int i = 0; i < area.Length; i++)
        {
            if (area[i].ItemInArea != null)
            {
                s_arrayData.areaItems[i] = area[i].ItemInArea.ItemIndex;
                s_arrayData.areaChars[i] = area[i].CharacterIndexInArea;
            }
            else
                s_arrayData.areaItems[i] = -1;
        }
    }

    /// <summary>
    /// Items are looked up in the cafe's ItemList by stored index. The character index is copied
    /// even for areas with no item.
    /// </summary>
    public Area[] GetArea()
    {
        Area[] area = new Area[Cafe.AREA_COUNT];

        for (int i = 0; i < area.Length; i++)
        {
            area[i] = new Area();

            if (s_arrayData.areaItems[i] != -1)
            {
                area[i].ItemInArea = GameManager.Instance.GetCafe.ItemList[s_arrayData.areaItems[i]];
            }
            else
            {
                area[i].ItemInArea = null;
            }

            area[i].CharacterIndexInArea = s_arrayData.areaChars[i];
        }

        return area;
    }

    /// <summary>
    /// Covers items 0 to 45 only; the theme slots past ITEM_NUMBER are set through BuyTheme.
    /// </summary>
    public void SetItemCount(int itemIndex, int newCount)
    {
        if (!_IsValidItemIndex(itemIndex))
            return;

        s_arrayData.itemCounts[itemIndex] = newCount;
    }

    public int GetItemCount(int itemIndex)
    {
        if (!_IsValidItemIndex(itemIndex))
            return 0;

        return s_arrayData.itemCounts[itemIndex];
    }

    /// <summary>
    /// Covers coffee indices 0 to 4; any count is accepted.
    /// </summary>
    public void SetCoffeeCount(int coffeeIndex, int newCount)
    {
        if (!_IsValidCoffeeIndex(coffeeIndex))
            return;

        s_arrayData.coffeeCounts[coffeeIndex] = newCount;
    }

    public int GetCoffeeCount(int coffeeIndex)
    {
        if (!_IsValidCoffeeIndex(coffeeIndex))
            return 0;

        return s_arrayData.coffeeCounts[coffeeIndex];
    }
    #endregion
    #endregion

    #region CHARACTERS
    /// <summary>
    /// Accepts name indices 0 to 3; anything else leaves the stored index unchanged.
    /// </summary>
    public void SaveNameIndex(int manIndex, int nameIndex)
    {
        if(!_IsValidManIndex(manIndex) || nameIndex < 0 || nameIndex > 3)
        {
            return;
        }

        s_arrayData.nameIndex[manIndex] = nameIndex;
    }

    /// <summary>
    /// An invalid character index logs a warning and reads as name index 0.
    /// </summary>
    public int GetNameIndex(int manIndex)
    {
        if (!_IsValidManIndex(manIndex))
        {
            Debug.LogWarning("Illegal index");
            return 0;
        }

        return s_arrayData.nameIndex[manIndex];
    }
    #endregion

    #region PHOTOS
    /// <summary>
    /// Clears any favorite that points at this slot, then sets the slot's size to 0. The bytes stay
    /// in the buffer, but a size of 0 makes every reader treat the slot as empty. This can leave a
    /// gap, which ArrangePhotos removes.
    /// </summary>
    public void DeletePhoto(int manIndex, int slotIndex)
    {
        if (   !_IsValidManIndex(manIndex)
            || !_IsValidSlotIndex(slotIndex))
            return;

        int[] favIndices = GetFavPhotoIndices(manIndex);

        // Both favorites are rewritten together through SetFavPhotos, so an untouched favorite is
        // passed back unchanged.
        int[] newIndices = new int[] { favIndices[0], favIndices[1] };

        if (favIndices[0] == slotIndex)
            newIndices[0] = -1;
        else
            newIndices[0] = favIndices[0];
        
        if (favIndices[1] == slotIndex)
            newIndices[1] = -1;
        else
            newIndices[1] = favIndices[1];

        SetFavPhotos(manIndex, newIndices[0], newIndices[1]);

        // Delete this photo's data
        s_arrayData.actualSizes[manIndex][slotIndex] = 0;
    }

    /// <summary>
    /// Realigns the photo collection to remove all empty spaces
    /// Used when photos are deleted to maintain their size/data descriptors
    /// </summary>
    public void ArrangePhotos(int manIndex)
    {
        if (!_IsValidManIndex(manIndex))
            return;

        // Every non-empty photo is copied out first because the rewrite below writes into lower
        // slots of the same buffers, which would overwrite photos not yet read. With sizes [500,
        // 0, 700, 0, ...] and favorite slot 2, rawData holds the 500 and 700 byte photos and the
        // favorite becomes 1.
        List<byte[]> rawData = new List<byte[]>();
        // -1 means no favorite, which stays the result if no kept slot was a favorite.
        int[] newFavorites = new int[] { -1, -1 };

        for (int i = 0; i < MAX_PHOTOS_PER_MAN; i++)
        {
            // A size of 0 gives an empty array, so empty slots are skipped.
            byte[] data = new byte[s_arrayData.actualSizes[manIndex][i]];

            // If no data, exclude this photo
            if (data.Length == 0)
                continue;

            // If has data, copy that over
            for (int j = 0; j < data.Length; j++)
            {
                data[j] = s_arrayData.photoData[manIndex][i][j];
            }

            // If this is a favorite, track it
            if (   s_arrayData.favPhotoIndex[(manIndex * 2) + 0] == i
                || s_arrayData.favPhotoIndex[(manIndex * 2) + 1] == i)
            {
                // Favorites are filled in slot order, so stored favorites {5, 2} come out with
                // slot 2's new index first.
                if (newFavorites[0] == -1)
                {
                    // rawData.Count before the Add is the index this photo will have after
                    // compaction.
                    newFavorites[0] = rawData.Count;
                }
                else if (newFavorites[1] == -1)
                {
                    newFavorites[1] = rawData.Count;
                }
            }

            rawData.Add(data);
        }


        // RESULT: Indices of favorites are guaranteed to be in order, use the list as is
        s_arrayData.favPhotoIndex[(manIndex * 2) + 0] = newFavorites[0];
        // Any favorite that pointed at an empty slot is dropped, because only kept photos are
        // matched.
        s_arrayData.favPhotoIndex[(manIndex * 2) + 1] = newFavorites[1];

        // Fill the photo data in, and write trailing zeroes as the actual sizes
        for (int i = 0; i < MAX_PHOTOS_PER_MAN; i++)
        {
            if (i < rawData.Count)
            {
                s_arrayData.actualSizes[manIndex][i] = rawData[i].Length;
                // The byte overload copies the data back and records its length in actualSizes.
                SavePhoto(manIndex, i, rawData[i]);
            }
            else
            {
                // Trailing slots get size 0, so GetNextAvailableSlotIndex returns the first slot
                // after the packed photos.
                s_arrayData.actualSizes[manIndex][i] = 0;
            }
        }
    }

    /// <summary>
    /// Returns true if there is data written in the slot.
    /// Data is only written in if there was an existing photo.
    /// </summary>
    public bool IsSlotIndexTaken(int manIndex, int slotIndex)
    {
        if (   !_IsValidManIndex(manIndex)
            || !_IsValidSlotIndex(slotIndex))
            return true; // Return true if index is invalid, no writing in invalid slots

        // Check data here
        return s_arrayData.actualSizes[manIndex][slotIndex] != 0;
    }

    /// <summary>
    /// The two favorites are handled separately: -1 clears one, a valid slot sets it, and any other
    /// value leaves that favorite as it was.
    /// </summary>
    public void SetFavPhotos(int manIndex, int slotIndex1, int slotIndex2)
    {
        if (!_IsValidManIndex(manIndex))
            return;

        // Save provided indices into fav photo index data; -1 clears a favorite
        if (slotIndex1 == -1 || _IsValidSlotIndex(slotIndex1))
            s_arrayData.favPhotoIndex[manIndex * 2] = slotIndex1;

        if (slotIndex2 == -1 || _IsValidSlotIndex(slotIndex2))
            s_arrayData.favPhotoIndex[manIndex * 2 + 1] = slotIndex2;
    }

    /// <summary>
    /// Returns a new two-element copy; an invalid character gives {-1, -1}.
    /// </summary>
    public int[] GetFavPhotoIndices(int manIndex)
    {
        int[] indices = new int[] { -1, -1 };
        if (!_IsValidManIndex(manIndex))
            return indices;

        indices[0] = s_arrayData.favPhotoIndex[manIndex * 2];
        indices[1] = s_arrayData.favPhotoIndex[manIndex * 2 + 1];

        return indices;
    }

    /// <summary>
    /// Counts slots with a nonzero size, so gaps left by DeletePhoto don't count. An invalid
    /// character reads as full, 20.
    /// </summary>
    public int GetSlotsTaken(int manIndex)
    {
        if (!_IsValidManIndex(manIndex))
            return MAX_PHOTOS_PER_MAN;

        int count = MAX_PHOTOS_PER_MAN;

        for (int i = 0; i < MAX_PHOTOS_PER_MAN; i++)
        {
            if (s_arrayData.actualSizes[manIndex][i] == 0)
                count--;
        }

        return count;
    }

    /// <summary>
    /// Returns the lowest slot with size 0. After a DeletePhoto without ArrangePhotos, this can be
    /// a slot between taken ones.
    /// </summary>
    public int GetNextAvailableSlotIndex(int manIndex)
    {
        if (!_IsValidManIndex(manIndex))
            return -1; // -1 means not valid/not available

        for (int i = 0; i < MAX_PHOTOS_PER_MAN; i++)
        {
            if (s_arrayData.actualSizes[manIndex][i] == 0)
                return i;
        }

        // Means not found, i.e. no slots available
        return -1;
    }

    /// <summary>
    /// Returns a new array holding only the first actualSizes bytes of the slot; an empty slot or
    /// an invalid index gives null.
    /// </summary>
    public byte[] GetPhoto(int manIndex, int slotIndex)
    {
        if (   !_IsValidManIndex(manIndex)
            || !_IsValidSlotIndex(slotIndex))
            return null;

        byte[] rawData = new byte[s_arrayData.actualSizes[manIndex][slotIndex]];
        if (rawData.Length == 0)
            return null;

        for (int i = 0; i < rawData.Length; i++)
        {
            rawData[i] = s_arrayData.photoData[manIndex][slotIndex][i];
        }

        return rawData;
    }

    /// <summary>
    /// Encodes at quality 100, then 99 and so on, stopping at the first result under 16384 bytes;
    /// that is at most 100 encodes.
    /// </summary>
    public bool SavePhoto(int manIndex, int slotIndex, Texture2D t)
    {
        if(t == null 
            || !_IsValidManIndex(manIndex) 
            || !_IsValidSlotIndex(slotIndex))
            return false;

        byte[] raw = null;
        // Encode the texture
        // Try out different qualities until the size fits the maximum file size
        for (int i = 0; i < 100; i++)
        {
            raw = t.EncodeToJPG(100 - i);

            if (raw.Length < MAX_SPRITE_SIZE)
                break;
        }

        // Save; the byte overload refuses data above MAX_SPRITE_SIZE
        SavePhoto(manIndex, slotIndex, raw);

        // If even quality 1 produces more than 16384 bytes, the byte overload refuses it, the slot
        // keeps its old content and this returns false. Exactly 16384 bytes is stored and counts
        // as success.
        return raw.Length <= MAX_SPRITE_SIZE;
    }

    /// <summary>
    /// Saves raw, EncodeToJPG()-format texture image data
    /// </summary>
    public void SavePhoto(int manIndex, int slotIndex, byte[] data)
    {
        // Exactly MAX_SPRITE_SIZE bytes is accepted; one byte more is rejected.
        if(data == null
            || data.Length > MAX_SPRITE_SIZE
            || !_IsValidManIndex(manIndex) 
            || !_IsValidSlotIndex(slotIndex))
            return;

        // Writes into the buffer Init allocated. Bytes past data.Length from an earlier photo stay
        // in place but are never read, because the stored size limits every read.
        for(int i = 0; i < data.Length; i++)
        {
            s_arrayData.photoData[manIndex][slotIndex][i] = data[i];
        }

        // Zero-length data stores size 0, which marks the slot empty.
        s_arrayData.actualSizes[manIndex][slotIndex] = data.Length;
    }
    #endregion

    #region Data Struct <--> ByteArray Conversion Functions
    // Convert Struct to Byte[]
    byte[] _ConvertStructToBytes(Data myStruct)
    {
        // Marshal.SizeOf gives the size of the struct's unmanaged layout, and the bytes copied are
        // that layout, not the field-by-field Write format.
        int rawsize = Marshal.SizeOf(myStruct);
        byte[] rawData = new byte[rawsize];
        // The unmanaged buffer is used only to copy the struct out and is freed before returning.
        IntPtr ptr = Marshal.AllocHGlobal(rawsize);
		Marshal.StructureToPtr(myStruct, ptr, false);
		Marshal.Copy(ptr, rawData, 0, rawsize);
		Marshal.FreeHGlobal(ptr);
        return rawData;
    }

    // Convert Byte[] to Struct
    Data _ConvertBytesToStructData(byte[] myBytes)
    {
        Data myStruct = new Data();
        // myBytes must hold at least this many bytes, or Marshal.Copy throws.
        int myStructSize = Marshal.SizeOf(typeof(Data));
        IntPtr intPtr = Marshal.AllocHGlobal(myStructSize);

        Marshal.Copy(myBytes, 0, intPtr, myStructSize);
        myStruct = (Data)Marshal.PtrToStructure(intPtr, myStruct.GetType());
        Marshal.FreeHGlobal(intPtr);

        return myStruct;
    }
    #endregion

    #region Getter and Setter Pair
    /// <summary>
    /// This is a function to get data from the data manager.  To use, you should call it like:
    /// DataManager.Instance.Get(<data_id>);
    ///  data_id is an enumeration
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public object Get(DataID id, params object[] param)
    {
        // Values come back boxed. Coins and gems are boxed SecureInt, so a caller must unbox them
        // as that type, not as int.
        switch (id)
        {
            case DataID.BGM_On:
                return s_data.bgmOn;
            case DataID.SFX_On:
                return s_data.sfxOn;
            case DataID.Coins:
                return s_data.coins;
            case DataID.Gems:
                return s_data.gems;
            case DataID.HasDoneTutorial:
                return s_data.hasDoneTutorial;
            case DataID.HasUpgradedCafe:
                return s_data.hasUpgradedCafe;
            case DataID.TwitUserID:
                {
                    // Init fills the text fields with digit runs containing "0123456789". A stored
                    // value that still contains that run reads as empty. Twitter fields have every
                    // space removed, including inner ones.
                    if (s_arrayData.userID.Contains("0123456789"))
                        return string.Empty;
                    else
                        return s_arrayData.userID.Replace(" ", string.Empty);
                }
            case DataID.TwitScreenName:
                {
                    if (s_arrayData.screenName.Contains("0123456789"))
                        return string.Empty;
                    else
                        return s_arrayData.screenName.Replace(" ", string.Empty);
                }
            case DataID.TwitToken:
                {
                    if (s_arrayData.token.Contains("0123456789"))
                        return string.Empty;
                    else
                        return s_arrayData.token.Replace(" ", string.Empty);
                }
            case DataID.TwitTokenSecret:
                {
                    if (s_arrayData.tokenSecret.Contains("0123456789"))
                        return string.Empty;
                    else
                        return s_arrayData.tokenSecret.Replace(" ", string.Empty);
                }
            case DataID.PlayerName:
                {
                    // Names lose only trailing padding, so spaces inside a name are kept.
                    if (s_arrayData.ownerName.Contains("0123456789"))
                        return string.Empty;
                    else
                        return s_arrayData.ownerName.TrimEnd(' ');
                }
            case DataID.CafeName:
                {
                    if (s_arrayData.cafeName.Contains("0123456789"))
                        return string.Empty;
                    else
                        return s_arrayData.cafeName.TrimEnd(' ');
                }
        }
        // Ids without a case, ClothingCount and Size, return boxed false.
        return false;
    }

    /// <summary>
    /// This is a function to set data in the data manager.  To use, you should call it like:
    /// DataManager.Instance.Save(<data_id>, <value_to_save>);
    ///  data_id is an enumeration
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public void Save(DataID id, object newVal, params object[] param)
    {
        // Each cast throws InvalidCastException if newVal holds a different type; Coins and Gems
        // need a boxed int.
        switch (id)
        {
            case DataID.BGM_On:
                s_data.bgmOn = (bool)newVal;
                break;
            case DataID.SFX_On:
                s_data.sfxOn = (bool)newVal;
                break;
            case DataID.Coins:
                // Unboxes to int first, then converts to SecureInt.
                s_data.coins = (SecureInt)(int)newVal;
                break;
            case DataID.Gems:
                s_data.gems = (SecureInt)(int)newVal;
                break;
            case DataID.HasDoneTutorial:
                s_data.hasDoneTutorial = (bool)newVal;
                break;
            case DataID.HasUpgradedCafe:
                s_data.hasUpgradedCafe = (bool)newVal;
                break;
            case DataID.TwitUserID:
                {
                    // A null value leaves the Twitter field unchanged. The ID is padded or cut to
                    // 10 characters and the other Twitter fields to 50.
                    if (newVal != null)
                        s_arrayData.userID = _PadString((string)newVal, 10);
                    break;
                }
            case DataID.TwitScreenName:
                {
                    if (newVal != null)
                        s_arrayData.screenName = _PadString((string)newVal, 50);
                    break;
                }
            case DataID.TwitToken:
                {
                    if (newVal != null)
                        s_arrayData.token = _PadString((string)newVal, 50);
                    break;
                }
            case DataID.TwitTokenSecret:
                {
                    if (newVal != null)
                        s_arrayData.tokenSecret = _PadString((string)newVal, 50);
                    break;
                }
            case DataID.PlayerName:
                {
                    // Padded or cut to 12 characters, so a 15-character name keeps its first 12.
                    s_arrayData.ownerName = _PadString((string)newVal, 12);
                    break;
                }
            case DataID.CafeName:
                {
                    s_arrayData.cafeName = _PadString((string)newVal, 12);
                    break;
                }
        }
    }

    /// <summary>
    /// Sets the days playing count to zero
    /// </summary>
    public void SetHasGotFirstReward()
    {
        // 0 is set here, which keeps it apart from -1, the reset value that _SetDaysPlaying and
        // ResetDaysPlaying use.
        s_data.daysPlaying = 0;
    }

    /// <summary>
    /// Sets DaysPlaying
    /// If today is not the same date as the last launch, and the last launch happened yesterday, adds DaysPlaying
    /// Sets negative to hold down the claim button
    /// Should only be called from the _LoadData function
    /// </summary>
    void _SetDaysPlaying()
    {
        // Only the day of the month is compared, so the same date in different months still counts
        // as a new day. The gap below counts calendar days.
        GameParam.IsNewDay = (SecureInt)System.DateTime.Now.Day - s_data.day != 0;
        // A last play on the 5th and a launch on the 8th give dayGap 3. That is neither 1 nor 0,
        // so the streak falls to -1.
        int dayGap = System.DateTime.Now.Date.Subtract(GetRecordedTime().Date).Days;

        // A gap of exactly one calendar day continues the streak, however few hours lie between
        // the two plays; a skipped calendar day breaks it.
        if (dayGap == 1 && GameParam.IsNewDay)
        {
            // This branch continues the streak and clears the watched-video flag for the new day.
            s_data.daysPlaying++;
            GameParam.HasWatchedVideo = false;
        }
        // Already negative, i.e. already resetted. Do not reset again
        else if (s_data.daysPlaying == -1)
        {
            // This check comes before the dayGap > 0 branch, so a streak already at -1 stays there
            // and IsNewDay is forced true, even on the same day.
            GameParam.IsNewDay = true;
            GameParam.HasWatchedVideo = false;
        }
        else if (dayGap > 0) // New day and not 1 day diff, the player must reset!
        {
            // Any gap of more than one calendar day breaks the streak.
            s_data.daysPlaying = -1;
        }
        else
        {
            // Reached for the same calendar day, or a negative gap from a reversed clock, while
            // the streak is not -1.
            GameParam.IsNewDay = false;
        }
    }

    public bool HasCompletedDailyRewards
    {
        // Stored in the scalar record, so it is saved and loaded with the rest of that record.
        get { return s_data.hasCompletedDailyRewards; }
        set { s_data.hasCompletedDailyRewards = value; }
    }

    /// <summary>
    /// -1 means the streak has been reset; otherwise this is the running count.
    /// </summary>
    public int GetDaysPlaying()
    {
        return s_data.daysPlaying;
    }

    public void ResetDaysPlaying()
    {
        // Uses the same -1 value that _SetDaysPlaying checks.
        s_data.daysPlaying = -1;
    }
    #endregion

    #region Helper Detailed Functions
    /// <summary>
    /// Gives fixed-width text: "Bob" with length 12 becomes "Bob" plus 9 spaces, and a 15-character
    /// input keeps its first 12 characters.
    /// </summary>
    string _PadString(string input, int targetLength)
    {
        if (input.Length > targetLength)
        {
            return input.Substring(0, targetLength);
        }
        else if (input.Length == targetLength)
        {
            return input;
        }
        else
        {
            // Each pass adds one space, so at most targetLength passes reach the length.
            for (int i = 0; i < targetLength; i++)
            {
                if (input.Length < targetLength)
                    input = input + " ";
                else
                    return input;
            }
        }

        return input;
    }

    /// <summary>
    /// Accepts photo slots 0 to 19.
    /// </summary>
    bool _IsValidSlotIndex(int index)
    {
        if (index < 0 || index >= MAX_PHOTOS_PER_MAN)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Accepts characters 0 to 19.
    /// </summary>
    bool _IsValidManIndex(int index)
    {
        if (index < 0 || index >= MAN_NUMBER)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Accepts items 0 to 45; the theme slots at 46 to 50 are outside this range.
    /// </summary>
    bool _IsValidItemIndex(int index)
    {
        if (index < 0 || index >= ITEM_NUMBER)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Accepts coffees 0 to 4.
    /// </summary>
    bool _IsValidCoffeeIndex(int index)
    {
        if (index < 0 || index >= COFFEE_NUMBER)
        {
            return false;
        }

        return true;
    }
    #endregion

    #region Save and Load Functions
    /// <summary>
    /// Uses persistentDataPath on Android and iOS, and Application.dataPath on every other
    /// platform.
    /// </summary>
    string _FilePath
    {
        get {
			if (Application.platform == RuntimePlatform.Android)
				return Application.persistentDataPath + "/" + FILE_NAME;
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
				return Application.persistentDataPath + "/" + FILE_NAME;
			else
				return Application.dataPath + "/" + FILE_NAME;
            }
    }

    /// <summary>
    /// FileMode.Create replaces any existing file. The array record is written first and the raw
    /// scalar bytes second; _LoadData reads them back in that order.
    /// </summary>
    bool _SaveData(string filePath)
    {
        if (!_ValidateDirectoryFolder(_FilePath, FILE_NAME))
            return false;

        // Save to a file
        try
        {
            using (FileStream file = File.Open(_FilePath, FileMode.Create))
            {
                using (BinaryWriter w = new BinaryWriter(file))
                {
                    // Save the array data
                    SaveTool.WriteStruct(w, ref s_arrayData);

                    // Convert the unarrayed data into byte[] and save it
                    SaveTool.Write(w, _ConvertStructToBytes(s_data));

                    // The explicit closes flush before the using blocks dispose the same objects.
                    w.Close();
                }
                file.Close();
            }
            return true;
        }
        // If error, show
        catch (System.Exception exceptErr)
        {
            // Any write failure is logged and reported as false instead of being thrown.
            Debug.LogException(exceptErr);
            return false;
        }
    }

    /// <summary>
    /// Writes the given bytes to the caller's path, creating the file or replacing its content;
    /// failures are logged and return false.
    /// </summary>
    public bool SaveDataToSDcard(string filePath, byte[] toWrite)
    {
        // Save to a file
        try
        {
            using (FileStream file = File.Open(filePath, FileMode.Create))
            {
                using (BinaryWriter w = new BinaryWriter(file))
                {
                    SaveTool.Write(w, toWrite);

                    w.Close();
                }
                file.Close();
            }
            return true;
        }
        // If error, show
        catch (System.Exception exceptErr)
        {
            Debug.LogException(exceptErr);
            return false;
        }
    }

    /// <summary>
    /// Reloads the file over the current in-memory records.
    /// </summary>
    public bool LoadData()
    {
        return _LoadData(ref s_data, ref s_arrayData);
    }

    /// <summary>
    /// On success both records hold the file's content and the daily streak is updated. On any
    /// failure the current records are saved instead and false is returned.
    /// </summary>
    bool _LoadData(ref Data unArrayed, ref ArrayData arrayed)
    {
        if(!_ValidateDirectoryFolder(_FilePath, FILE_NAME))
            return false;

        bool result = false;

        // Try to load the file
        try
        {
            using (FileStream file = File.Open(_FilePath, FileMode.Open))
            {
                using (BinaryReader r = new BinaryReader(file))
                {
                    // Load the array data
                    LoadTool.ReadStruct(r, ref arrayed);

                    // Load the unarrayed data, convert the byte[] into unarrayed data
                    byte[] unarrayedData = null;
                    // The expected length is the marshaled size of the current struct, the same
                    // size _SaveData wrote.
                    LoadTool.Read(r, out unarrayedData, _ConvertStructToBytes(unArrayed).Length);
                    unArrayed = _ConvertBytesToStructData(unarrayedData);

                    r.Close();
                }
                file.Close();
            }
            // The streak is updated only after a complete, successful read.
            _SetDaysPlaying();
            result = true;
        }
        // If error, reset and save
        catch (System.Exception exceptErr)
        {
            Debug.Log(exceptErr);
            Debug.Log("No data found. Creating new save file at " + _FilePath);

            // Any exception, such as a missing or short file, leads here. After _Initialize the
            // records hold Init defaults, so those are written, unless SaveToDevice skips the
            // write because the tutorial is unfinished.
            SaveToDevice();
            result = false;
        }

        return result;
    }
    #endregion

    #region File System Functions
    bool _ValidateDirectoryFolder(string fileDir, string fileName)
    {
        return true;
    }
    #endregion

    #region Not Exposed Data
    /// <summary>
    /// Saved as its raw marshaled memory, so the order and types of these fields define the file
    /// layout. Changing them changes how stored bytes map onto fields.
    /// </summary>
    private struct Data : ILoadTool, ISaveTool
    {
        public bool bgmOn;
        public bool sfxOn;
        public bool hasDoneTutorial;
        public bool hasUpgradedCafe;
        public bool hasCompletedDailyRewards;

        public SecureInt coins;
        public SecureInt gems;
        public SecureInt coffeeEquip;
        public SecureInt coffeeEquip2;
        public float coffeeAmount;
        public float coffeeAmount2;
        public SecureInt themeEquip;
        /// <summary>
        /// A plain int; -1 means the streak is reset.
        /// </summary>
        public int daysPlaying;

        /// <summary>
        /// The last recorded local time, split into six fields; GetRecordedTime rebuilds it.
        /// </summary>
        public SecureInt year;
        public SecureInt month;
        public SecureInt day;
        public SecureInt hour;
        public SecureInt minute;
        public SecureInt second;

        public void Init()
        {
            bgmOn = true;
            sfxOn = true;
            hasDoneTutorial = false;
            hasUpgradedCafe = false;
            hasCompletedDailyRewards = false;

            // A new game starts with 1500 coins and no gems.
            coins = (SecureInt)1500;
            gems = (SecureInt)0;
            coffeeEquip = (SecureInt)0;
            // -1 means no second coffee is equipped, and GetEquippedCoffees checks for it.
            coffeeEquip2 = (SecureInt)(-1);
            coffeeAmount = 0;
            coffeeAmount2 = 0;
            themeEquip = (SecureInt)0;
            // A new game starts with the streak in its reset state.
            daysPlaying = -1;
            
            // A new game records its creation time as the first timestamp.
            System.DateTime date = System.DateTime.Now;
            year = (SecureInt)date.Year;
            month = (SecureInt)date.Month;
            day = (SecureInt)date.Day;
            hour = (SecureInt)date.Hour;
            minute = (SecureInt)date.Minute;
            second = (SecureInt)date.Second;
        }

        /// <summary>
        /// Writes the fields one by one in the order they are declared; Read must follow exactly
        /// the same order and types.
        /// </summary>
        public void Write(BinaryWriter w)
        {
            SaveTool.Write(w, bgmOn);
            SaveTool.Write(w, sfxOn);
            SaveTool.Write(w, hasDoneTutorial);
            SaveTool.Write(w, hasUpgradedCafe);
            SaveTool.Write(w, hasCompletedDailyRewards);
            
            SaveTool.Write(w, (int)coins);
            SaveTool.Write(w, (int)gems);
            SaveTool.Write(w, (int)coffeeEquip);
            SaveTool.Write(w, (int)coffeeEquip2);
            SaveTool.Write(w, coffeeAmount);
            SaveTool.Write(w, coffeeAmount2);
            SaveTool.Write(w, (int)themeEquip);
            SaveTool.Write(w, daysPlaying);

            SaveTool.Write(w, year.Value);
            SaveTool.Write(w, month.Value);
            SaveTool.Write(w, day.Value);
            SaveTool.Write(w, hour.Value);
            SaveTool.Write(w, minute.Value);
            SaveTool.Write(w, second.Value);
        }

        /// <summary>
        /// Mirrors Write field by field; reordering either one alone shifts every later value.
        /// </summary>
        public void Read(BinaryReader r)
        {
            LoadTool.Read(r, out bgmOn);
            LoadTool.Read(r, out sfxOn);
            LoadTool.Read(r, out hasDoneTutorial);
            LoadTool.Read(r, out hasUpgradedCafe);
            LoadTool.Read(r, out hasCompletedDailyRewards);
            
            LoadTool.Read(r, out coins);
            LoadTool.Read(r, out gems);
            LoadTool.Read(r, out coffeeEquip);
            LoadTool.Read(r, out coffeeEquip2);
            LoadTool.Read(r, out coffeeAmount);
            LoadTool.Read(r, out coffeeAmount2);
            LoadTool.Read(r, out themeEquip);
            LoadTool.Read(r, out daysPlaying);

            LoadTool.Read(r, out year);
            LoadTool.Read(r, out month);
            LoadTool.Read(r, out day);
            LoadTool.Read(r, out hour);
            LoadTool.Read(r, out minute);
            LoadTool.Read(r, out second);
        }
    }
    /// <summary>
    /// Holds the fixed-size arrays and text fields; Write and Read move them field by field through
    /// SaveTool and LoadTool.
    /// </summary>
    private struct ArrayData : ILoadTool, ISaveTool
    {
        public byte[][][] photoData;
        public int[][] actualSizes;
        public int[][] itemUseCounts;
        public int[] favPhotoIndex;
        public int[] nameIndex;
        public string userID;
        public string screenName;
        public string token;
        public string tokenSecret;
        public string ownerName;
        public string cafeName;
        public int[] coffeeCounts;
        public int[] itemCounts;
        public int[] areaItems;
        public int[] areaChars;
        public int[] visitCounts;
        public int[] charStates;
        public int[] charIntervals;

        public int[] logItems;
        public int[] logChars;
        public int[] logPayment;

        public void Init()
        {
            // Initialize array sizes
            photoData    = new byte[MAN_NUMBER][][];
            // One array of 20 photo sizes per character; a size of 0 means the slot is empty.
            actualSizes  = new int[MAN_NUMBER][];
            itemUseCounts = new int[MAN_NUMBER][];
            // Two favorites per character, at manIndex * 2 and manIndex * 2 + 1; character 3 uses
            // indices 6 and 7.
            favPhotoIndex = new int[MAN_NUMBER * 2];
            nameIndex = new int[MAN_NUMBER];

            visitCounts = new int[MAN_NUMBER];
            charStates = new int[MAN_NUMBER];
            charIntervals = new int[MAN_NUMBER];

            // Left at 0; these are read only where logChars is not -1.
            logItems = new int[MAX_LOG_COUNT];
            logChars = new int[MAX_LOG_COUNT];
            // Every log entry starts empty, so a new game loads an empty log.
            for(int i = 0; i < logChars.Length; i++)
            {
                logChars[i] = -1;
            }
            logPayment = new int[MAX_LOG_COUNT];

            // Initialize array values
            // for each MAN_NUMBERs
            for (int manIndex = 0; manIndex < MAN_NUMBER; manIndex++)
            {
                // Create dimensional array for histories
                photoData[manIndex] = new byte[MAX_PHOTOS_PER_MAN][];
                // Create dimensional array for sizes of histories
                actualSizes[manIndex] = new int[MAX_PHOTOS_PER_MAN];
                // Create dimensional array for item use count data
                itemUseCounts[manIndex] = new int[ITEM_NUMBER];

                // For each of the dimensional array for history
                for (int photoIndex = 0; photoIndex < MAX_PHOTOS_PER_MAN; photoIndex++)
                {
                    // Create a byte array of max size for saving the photo
                    photoData[manIndex][photoIndex] = new byte[MAX_SPRITE_SIZE];
                }

                // Set favorite photo
                favPhotoIndex[(manIndex * 2) + 0] = -1;
                // Both favorites start as -1, meaning none.
                favPhotoIndex[(manIndex * 2) + 1] = -1;
            }

            // Digit runs at the padded lengths, 10, 50 and 12 characters; Get reads any value
            // containing "0123456789" as empty.
            userID = "0123456789";
            screenName = "01234567890123456789012345678901234567890123456789";
            token = "01234567890123456789012345678901234567890123456789";
            tokenSecret = "01234567890123456789012345678901234567890123456789";
            ownerName = "012345678912";
            cafeName = "012345678912";

            coffeeCounts = new int[COFFEE_NUMBER];
            itemCounts = new int[ITEM_NUMBER + 5]; // +5 is for the themes, including the default
            itemCounts[ITEM_NUMBER] = 1; // Default is always bought

            // -1 means the area holds no item; GetArea checks for it.
            areaItems = new int[Cafe.AREA_COUNT];
            for(int i = 0; i < areaItems.Length; i++)
            {
                areaItems[i] = -1;
            }

            // -1 means no character in the area.
            areaChars = new int[Cafe.AREA_COUNT];
            for(int i = 0; i < areaChars.Length; i++)
            {
                areaChars[i] = -1;
            }
        }

        //
        // For each man, writes in order: photo sizes, item use counts,
        // photo data, favorite photo indices, name index, state and interval.
        // The shared data follows after all men.
        //
        public void Write(BinaryWriter w)
        {
            // Write
            for (int manIndex = 0; manIndex < MAN_NUMBER; manIndex++)
            {
                SaveTool.Write(w, actualSizes[manIndex]);
                SaveTool.Write(w, itemUseCounts[manIndex]);

                // Write photoData per each
                // 16 KB maximum for each sprite
                for (int photoIndex = 0; photoIndex < MAX_PHOTOS_PER_MAN; photoIndex++)
                {
                    // The full 16384 bytes are written for each slot, so each character's photos
                    // take 327,680 bytes in the file whatever their real sizes.
                    SaveTool.Write(w, photoData[manIndex][photoIndex], 0, MAX_SPRITE_SIZE);
                }


                SaveTool.Write(w, favPhotoIndex[(manIndex * 2) + 0]);
                SaveTool.Write(w, favPhotoIndex[(manIndex * 2) + 1]);

                SaveTool.Write(w, nameIndex[manIndex]);

                SaveTool.Write(w, charStates[manIndex]);
                SaveTool.Write(w, charIntervals[manIndex]);
            }

            // The shared fields follow once all 20 characters are written.
            SaveTool.Write(w, userID);
            SaveTool.Write(w, screenName);
            SaveTool.Write(w, token);
            SaveTool.Write(w, tokenSecret);
            SaveTool.Write(w, ownerName);
            SaveTool.Write(w, cafeName);

            SaveTool.Write(w, coffeeCounts);
            SaveTool.Write(w, itemCounts);
            SaveTool.Write(w, areaItems);
            SaveTool.Write(w, areaChars);
            SaveTool.Write(w, visitCounts);

            SaveTool.Write(w, logItems);
            SaveTool.Write(w, logChars);
            SaveTool.Write(w, logPayment);
        }

        /// <summary>
        /// Must match Write exactly in order and types; LoadTool reads the same sequence back.
        /// </summary>
        public void Read(BinaryReader r)
        {
            // Read
            for (int manIndex = 0; manIndex < MAN_NUMBER; manIndex++)
            {
                // Reads into arrays that Init allocated; _Initialize runs Init before the first
                // load, so these elements exist.
                LoadTool.Read(r, ref actualSizes[manIndex]);
                LoadTool.Read(r, ref itemUseCounts[manIndex]);

                for (int photoIndex = 0; photoIndex < MAX_PHOTOS_PER_MAN; photoIndex++)
                {
                    // Reads exactly MAX_SPRITE_SIZE bytes per slot, matching the fixed width
                    // written by Write.
                    LoadTool.Read(r, out photoData[manIndex][photoIndex], MAX_SPRITE_SIZE);
                }

                LoadTool.Read(r, out favPhotoIndex[(manIndex * 2) + 0]);
                LoadTool.Read(r, out favPhotoIndex[(manIndex * 2) + 1]);

                LoadTool.Read(r, out nameIndex[manIndex]);

                LoadTool.Read(r, out charStates[manIndex]);
                LoadTool.Read(r, out charIntervals[manIndex]);
            }

            // Text fields come back with their padding; Get strips it.
            LoadTool.Read(r, out userID);
            LoadTool.Read(r, out screenName);
            LoadTool.Read(r, out token);
            LoadTool.Read(r, out tokenSecret);
            LoadTool.Read(r, out ownerName);
            LoadTool.Read(r, out cafeName);

            LoadTool.Read(r, ref coffeeCounts);
            LoadTool.Read(r, ref itemCounts);
            LoadTool.Read(r, ref areaItems);
            LoadTool.Read(r, ref areaChars);
            LoadTool.Read(r, ref visitCounts);

            // The log is read last, in the same order Write used.
            LoadTool.Read(r, ref logItems);
            LoadTool.Read(r, ref logChars);
            LoadTool.Read(r, ref logPayment);
        }
    }
    #endregion
}
