/*
 * Defines the front-end menu screens: inbox, landing hub, level select, loading and fade overlay,
 * main menu, objectives, options and pause. Each class derives from GUIScreenBase and exposes a
 * static instance through DisabledSingleton. Navigation works the same way throughout: a button
 * handler calls SetEnabled(false) on its own screen and SetEnabled(true) on the next one. The
 * OnScreenEnabled overrides then refresh their contents, report an analytics screen name and, when
 * GUIPersistentScreen exists, pass it a header title. Confirmations go through
 * DialogManager.DoTwoButtonDialog, and the chosen button's MUICallback carries the follow-up
 * action.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists inbox messages as rows built from listElementPrefab, one row per message. Each row has an
/// accept button and a delete button, and both carry the message's list index as custom data.
/// </summary>
public class GUIInboxScreen : GUIScreenBase
{
    public MUIList theList;
    public Transform listElementPrefab;
    public Transform playGameScreen;
    private string text;
    public AudioClip levelUp;
    public MUIButton CloseInboxButton;
    /// <summary>
    /// Holds the row instances made by the most recent Remake. They are destroyed and replaced on
    /// every rebuild, so no row outlives the message list it was built from.
    /// </summary>
    public List<Transform> listElements = new List<Transform>();
    private List<InboxMessage> messages;
    /// <summary>
    /// When set, LateUpdate rebuilds the rows once at the end of the frame and then clears the
    /// flag.
    /// </summary>
    private bool needRemake;
    /// <summary>
    /// Follows DialogManager: it turns false on the frame a dialog becomes active and back to true
    /// once no dialog is active.
    /// </summary>
    private bool screen_active = true;
    private char[] separator = new char[1] { ' ' };

    public static GUIInboxScreen instance { get { return DisabledSingleton<GUIInboxScreen>.instance; } }

    /// <summary>
    /// Polls one frame at a time until MasterObject.initialized is set, so InboxManager is not
    /// queried before that point.
    /// </summary>
    private System.Collections.IEnumerator Start()
    {
        while (!MasterObject.initialized)
        {
            yield return 0;
        }
        this.messages = InboxManager.instance.GetMessages();
    }

    private void LateUpdate()
    {
        if (this.needRemake)
        {
            this.Remake();
            this.needRemake = false;
        }
        // Each branch runs only on a change of dialog state, so the flag is written once per
        // transition rather than every frame.
        if (((this.screen_active && DialogManager.instance.DialogActive()) && 1 != 0))
        {
            this.screen_active = false;
        }
        else
        {
            if (((!this.screen_active && (DialogManager.instance.DialogActive() == false)) && 1 != 0))
            {
                this.screen_active = true;
            }
        }
    }

    /// <summary>
    /// Rebuilds the whole list from InboxManager's current messages. The old rows are cleared from
    /// the MUIList first and their GameObjects destroyed, then one fresh row is built per message.
    /// Each row's button data holds its position in this.messages, so the callbacks index into the
    /// list as it stood at this rebuild.
    /// </summary>
    private void Remake()
    {
        this.messages = InboxManager.instance.GetMessages();
        GeneratedPlugin.DebugLog(((object)(("messages.Count: " + this.messages.Count))));
        this.theList.Clear();
        int i = 0;
        while ((i < this.listElements.Count))
        {
            UnityEngine.Object.Destroy(((UnityEngine.Object)(this.listElements[i].gameObject)));
            i++;
        }
        this.listElements.Clear();
        int itr = 0;
        while ((itr < this.messages.Count))
        {
            Transform listElement = (Transform)(UnityEngine.Object.Instantiate(((UnityEngine.Object)(this.listElementPrefab))));
            this.listElements.Add(listElement);
            // Replacement values for one row, keyed by the names passed to Util.DoReplacements for
            // this listElement.
            System.Collections.Generic.Dictionary<string, object> jsonElements = new System.Collections.Generic.Dictionary<string, object>();
            jsonElements["from"] = ((object)(("FROM: " + this.messages[itr].author)));
            jsonElements["heading"] = ((object)(this.messages[itr].message));
            UnityEngine.Debug.Log(((object)(("messages[i].message: " + this.messages[itr].message))));
            jsonElements["body"] = ((object)(this.messages[itr].element.GetBodyText()));
            // Unread messages show "new!" and read ones get an empty string, so the label
            // disappears once a message has been read.
            jsonElements["new"] = ((object)((((this.messages[itr].unread ? "new!" : string.Empty)))));
            jsonElements["custom_text"] = ((object)"Click here to accept!");
            // The loop counter is boxed as the button's custom data, and ClickedCallback and
            // DeleteCallback unbox it as an int. For example, the third message's buttons both
            // carry 2.
            jsonElements["button_custom"] = ((object)(new MUIButton.ButtonReplacementData(new MUICallback(this.ClickedCallback), ((object)(itr))
            )));
            jsonElements["button_delete"] = ((object)(new MUIButton.ButtonReplacementData(new MUICallback(this.DeleteCallback), ((object)(itr))
            )));
            Util.DoReplacements(listElement, jsonElements);
            // A sender icon replaces the prefab's icon only when the Facebook entries are loaded,
            // contain this message's fromId, and that entry has a non-null icon texture. Otherwise
            // the row keeps whatever the prefab shows.
            if ((((LoginFacebookFriends.facebookEntries != null && LoginFacebookFriends.facebookEntries.ContainsKey(this.messages[itr].fromId)) && 1 != 0) == false))
            {
                GeneratedPlugin.DebugLog(((object)(("did not find entry for :" + this.messages[itr].fromId))));
            }
            else
            {
                GeneratedPlugin.DebugLog(((object)(("found entry for :" + this.messages[itr].fromId))));
                FacebookEntry inboxMessageEntry = LoginFacebookFriends.facebookEntries[this.messages[itr].fromId];
                if (((inboxMessageEntry.icon != ((UnityEngine.Texture2D)null)) && 1 != 0))
                {
                    GeneratedPlugin.DebugLog(((object)(("found icon for :" + this.messages[itr].fromId))));
                    Util.DoReplacements(listElement, "icon", ((object)(inboxMessageEntry.icon)));
                }
            }
            this.theList.AddListElement(listElement.gameObject);
            itr++;
        }
        // After every rebuild, the unread badge on the persistent screen is brought in line with
        // InboxManager's count.
        GUIPersistentScreen.instance.SetMessageCount(InboxManager.instance.GetMessageCount());
    }

    /// <summary>
    /// Reads the row index from the clicked element's custom data and takes that message's
    /// InboxElement from the list held since the last Remake. It marks the message read through
    /// InboxManager and then hands the same index to the element's ClickCallback.
    /// </summary>
    public void ClickedCallback(MUIElement element)
    {
        int index = ((int)(element.customData));
        InboxElement messageElement = this.messages[index].element;
        GeneratedPlugin.DebugLog(((object)(("got click: " + index))));
        InboxManager.instance.ReadMessage(index);
        messageElement.ClickCallback(index);
    }

    /// <summary>
    /// Deletes by the index stored on the row. The visible rows change only when Remake runs again,
    /// either through messagesChanged while the screen is enabled or on the next enable.
    /// </summary>
    public void DeleteCallback(MUIElement element)
    {
        int index = ((int)(element.customData));
        InboxManager.instance.DeleteMessage(index);
    }

    /// <summary>
    /// On enable, the list is rebuilt immediately and only then is Remake subscribed to
    /// messagesChanged. On disable, Remake is unsubscribed so a hidden inbox no longer rebuilds.
    /// Each enable subscribes once and each disable removes once, so the pairs must stay balanced
    /// to avoid duplicate rebuilds.
    /// </summary>
    public override void OnScreenEnabled(bool on)
    {
        if (on)
        {
            Analytics.Screen("Inbox Screen");
            if (((GUIPersistentScreen.instance != ((GUIPersistentScreen)null)) && 1 != 0))
            {
                GUIPersistentScreen.instance.ChangeScreen("Inbox", this);
            }
            this.Remake();
            InboxManager.instance.messagesChanged += this.Remake;
        }
        else
        {
            InboxManager.instance.messagesChanged -= this.Remake;
        }
    }

    private void RemakeDoNothing()
    {
    }

    /// <summary>
    /// Hides the inbox and lets the persistent screen handle leaving it, instead of enabling a
    /// specific screen here.
    /// </summary>
    public override void OnBtnBackClicked(MUIElement elem)
    {
        this.SetEnabled(false);
        GUIPersistentScreen.instance.ExitInbox();
    }
}

/// <summary>
/// Top-level hub with five buttons. Each button hides this screen and enables one destination: main
/// menu, stats, objectives, options or the explore screen.
/// </summary>
public class GUILandingScreen : GUIScreenBase
{
    public MUIButton button_play;
    public MUIButton button_achievements;
    public MUIButton button_settings;
    public MUIButton button_stats;
    public MUIButton button_exploreapo;

    public static GUILandingScreen instance { get { return DisabledSingleton<GUILandingScreen>.instance; } }

    /// <summary>
    /// Wires the button callbacks once at Start. Settings and explore use inline lambdas because
    /// they only swap screens.
    /// </summary>
    protected void Start()
    {
        this.button_play.SetClickCallback(new MUICallback(this.OnBtnPlayClicked));
        this.button_stats.SetClickCallback(new MUICallback(this.OnBtnStatsClicked));
        this.button_achievements.SetClickCallback(new MUICallback(this.OnBtnAchievementsClicked));
        this.button_settings.SetClickCallback((MUICallback)((MUIElement elem) =>
                {
                    this.SetEnabled(false);
                    GUIOptionsScreen.instance.SetEnabled(true);
                }));
        this.button_exploreapo.SetClickCallback((MUICallback)((MUIElement elem) =>
                {
                    this.SetEnabled(false);
                    GUIExploreTellalixScreen.instance.SetEnabled(true);
                }));
    }

    private void OnBtnAchievementsClicked(MUIElement elem)
    {
        this.SetEnabled(false);
        GUIObjectivesScreen.instance.SetEnabled(true);
    }

    public override void OnScreenEnabled(bool on)
    {
        if (on)
        {
            Analytics.Screen("Landing");
            if (((GUIPersistentScreen.instance != ((GUIPersistentScreen)null)) && 1 != 0))
            {
                // The header title is a localized string looked up by its entry reference.
                GUIPersistentScreen.instance.ChangeScreen(Util.GetLocalizedString(((ManagedEntryRef)538608723)), this);
            }
        }
    }

    private void OnBtnPlayClicked(MUIElement elem)
    {
        this.SetEnabled(false);
        GUIMainMenuScreen.instance.SetEnabled(true);
    }

    /// <summary>
    /// Stats are recomputed through GameManager before the stats screen is enabled, so that screen
    /// opens with current values.
    /// </summary>
    private void OnBtnStatsClicked(MUIElement elem)
    {
        this.SetEnabled(false);
        GameManager.instance.UpdateStats();
        GUIStatsScreen.instance.SetEnabled(true);
    }
}

/// <summary>
/// Shows progression entries as pages of an MUIList. Turning to a page counts as choosing that
/// level, subject to unlock and bundle-download checks.
/// </summary>
public class GUILevelSelectScreen : GUIScreenBase
{
    public MUIList theList;
    /// <summary>
    /// The level and page that were active when the screen opened. SelectLastLevel returns to them
    /// when the player declines a download.
    /// </summary>
    private ProgressionEntry originalEntry;
    private List<ProgressionEntry> entries = new List<ProgressionEntry>();
    /// <summary>
    /// Stays -1 until an entry matching GameManager.activeLevel is found while the list is being
    /// loaded.
    /// </summary>
    private int originalIndex = -1;

    public static GUILevelSelectScreen instance { get { return DisabledSingleton<GUILevelSelectScreen>.instance; } }

    public override void OnScreenEnabled(bool on)
    {
        if (on)
        {
            // theList.customData is read as an array of ManagedEntryRef. Each id is resolved
            // through JsonManager's ProgressionEntry table, in array order, so entries[i] matches
            // page i. If customData is null, the entries from the previous enable are kept.
            if (((this.theList.customData != null) && 1 != 0))
            {
                this.entries.Clear();
                ManagedEntryRef[] serializedList = this.theList.customData as ManagedEntryRef[];
                int i = 0;
                while ((i < serializedList.Length))
                {
                    ProgressionEntry progressionEntry = (ProgressionEntry)(object)(JsonManager.ManagedEntriesDictionary[typeof(ProgressionEntry)][serializedList[i].id]);
                    this.entries.Add(progressionEntry);
                    // Compares by reference with the active level. The match records the original
                    // entry and index and moves the list to that page.
                    if ((((object)(progressionEntry) == (object)(GameManager.activeLevel)) && 1 != 0))
                    {
                        this.originalIndex = i;
                        this.originalEntry = progressionEntry;
                        this.theList.SetPage(i);
                    }
                    i++;
                }
            }
            // The page-change handler is attached only after the initial SetPage calls have run.
            this.theList.MUIListPageChanged += this.SelectionChanged;
            Analytics.Screen("Level Select");
            if (((GUIPersistentScreen.instance != ((GUIPersistentScreen)null)) && 1 != 0))
            {
                GUIPersistentScreen.instance.ChangeScreen(Util.GetLocalizedString(((ManagedEntryRef)816420579)), this);
            }
        }
        else
        {
            this.theList.MUIListPageChanged -= this.SelectionChanged;
        }
    }

    /// <summary>
    /// Handles a page turn, where index is the page number into entries. Nothing happens for the
    /// current level or for a locked one. If every bundle is downloaded, the level is selected at
    /// once. Otherwise the scene's file name is searched for among bundled SceneToBuildEntry paths.
    /// For example, scene "Peak" matches a bundled path ending in "Peak.unity". A matching scene
    /// triggers a download prompt, and any other scene is selected directly.
    /// </summary>
    private void SelectionChanged(int index)
    {
        ProgressionEntry entry = this.entries[index];
        if ((((object)GameManager.activeLevel != (object)entry) && ((ProgressionManager.instance.IsUnlocked(entry) && 1 != 0))))
        {
            if (((SimpleBundleManager.instance.HasDownloadedAllBundles()) && 1 != 0))
            {
                this.SelectLevel(entry);
            }
            else
            {
                bool entryInBundle = false;
                // If the table has no SceneToBuildEntry type, entryInBundle stays false and the
                // level is selected without a prompt.
                if ((((JsonManager.ManagedEntriesDictionary.ContainsKey(typeof(SceneToBuildEntry))) && 1 != 0)))
                {
                    var sceneEntries = JsonManager.ManagedEntriesDictionary[typeof(SceneToBuildEntry)];
                    foreach (var p in sceneEntries)
                    {
                        SceneToBuildEntry sceneToBuildEntry = (object)p.Value as SceneToBuildEntry;
                        if (sceneToBuildEntry.bundle)
                        {
                            string fileName = (entry.scene + ".unity");
                            if (((sceneToBuildEntry.path.EndsWith(fileName) && 1 != 0)))
                            {
                                entryInBundle = true;
                                break;
                            }
                        }
                    }
                }
                if (((entryInBundle && 1 != 0)))
                {
                    // The first callback goes to StartDownload. The second, SelectLastLevel, puts
                    // the page back on the level that was active when the screen opened.
                    DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(((ManagedEntryRef)17305907)), Util.GetLocalizedString(((ManagedEntryRef)162589453)), new MUICallback(this.StartDownload), Util.GetLocalizedString(((ManagedEntryRef)497877695)), new MUICallback(this.SelectLastLevel), Util.GetLocalizedString(((ManagedEntryRef)1655337133)));
                }
                else
                {
                    SelectLevel(entry);
                }
            }
        }
    }

    /// <summary>
    /// Restores the page and level recorded by OnScreenEnabled, which undoes the page turn that led
    /// to the download prompt.
    /// </summary>
    private void SelectLastLevel(MUIElement elem)
    {
        this.theList.SetPage(this.originalIndex);
        this.SelectLevel(this.originalEntry);
    }

    /// <summary>
    /// The new active level is saved immediately, so the choice persists even if the player never
    /// leaves the screen normally.
    /// </summary>
    private void SelectLevel(ProgressionEntry entry)
    {
        GameManager.activeLevel = entry;
        SaveDataInterface.Save();
    }

    private void StartDownload(MUIElement elem)
    {
        Debug.LogError(((object)("todo: LevelSelect: start the f\'n download and then go back to main menu!")));
    }

    public override void OnBtnBackClicked(MUIElement elem)
    {
        this.SetEnabled(false);
        GUIMainMenuScreen.instance.SetEnabled(true);
    }
}

/// <summary>
/// Full-screen fade overlay with an optional loading panel showing a character icon and a hint.
/// ActivateFade sets up a fade, Update steps it each frame, and IsDone tells callers when a timed
/// fade has finished.
/// </summary>
public class GUILoadingScreen : GUIScreenBase
{
    public MUIImage loadingIcon;
    public MUIImage fadeImage;
    public GameObject loadingScreen;
    public BitmapTextRenderer hintText;
    /// <summary>
    /// fadeTimer counts seconds since the last ActivateFade, fadeTime is the fade length, and
    /// fadingOn gives the direction. isActive stays true while Update is animating.
    /// </summary>
    private float fadeTimer;
    private float fadeTime;
    private bool fadingOn;
    private bool isActive;
    private string loadingTextDetails = string.Empty;
    private bool setText;

    /// <summary>
    /// Shared by all instances. hints holds every HintData entry, and hintsToDisplay is the pool
    /// that hints are drawn from without repeats. The pool is refilled from hints once it runs
    /// empty.
    /// </summary>
    private static List<HintEntry> hints = new List<HintEntry>();
    private static List<HintEntry> hintsToDisplay = new List<HintEntry>();
    /// <summary>
    /// Set even when HintData or its entries are missing, so loading the hints is attempted only
    /// once.
    /// </summary>
    private static bool areHintsInitialized = false;

    internal static GUILoadingScreen instance { get { return DisabledSingleton<GUILoadingScreen>.instance; } }
    public void SetLoadingIcon(AssetManagerRef imageRef)
    {
        this.loadingIcon.SetImageTexture(AssetManager.instance.GetAsset<MUITextureAsset>(imageRef));
    }

    /// <summary>
    /// True whenever no timed fade is running. That includes instant fades with time 0, which never
    /// set isActive.
    /// </summary>
    public bool IsDone()
    {
        return (((this.isActive == false) && 1 != 0));
    }

    public void ActivateWhiteFade(bool on, float time, bool isLoadingScreen)
    {
        this.ActivateFade(Color.white, on, time, isLoadingScreen);
    }

    public void ActivateBlackFade(bool on, float time, bool isLoadingScreen)
    {
        this.ActivateFade(Color.black, on, time, isLoadingScreen);
    }

    /// <summary>
    /// Starts a fade toward fully covered (on) or fully clear (off) over time seconds, restarting
    /// the timer each call. A new hint is picked only when fading on while the overlay is inactive.
    /// For example, with three hints the first three loading screens show each hint once, and then
    /// the pool refills to three.
    /// </summary>
    public void ActivateFade(Color color, bool on, float time, bool isLoadingScreen)
    {
        this.fadeTimer = 0;
        this.fadeTime = time;
        this.fadingOn = on;
        if ((((on && (base.gameObject.active == false)) && 1 != 0)))
        {
            if ((((GUILoadingScreen.areHintsInitialized == false) && 1 != 0)))
            {
                HintData hintData = (HintData)(JsonManager.GetJsonData(typeof(HintData)));
                if (((((hintData != null) && 1 != 0) && ((hintData.entries != null))) && 1 != 0))
                {
                    int itr = 0;
                    while ((itr < hintData.entries.Length))
                    {
                        GUILoadingScreen.hints.Add(hintData.entries[itr]);
                        itr++;
                    }
                    GUILoadingScreen.hintsToDisplay.Clear();
                    GUILoadingScreen.hintsToDisplay.AddRange(GUILoadingScreen.hints);
                }
                GUILoadingScreen.areHintsInitialized = true;
            }
            if ((((((this.hintText != ((BitmapTextRenderer)null)) && 1 != 0) && ((GUILoadingScreen.hintsToDisplay.Count > 0)))) && 1 != 0))
            {
                int hintToDisplay = UnityEngine.Random.Range(0, GUILoadingScreen.hintsToDisplay.Count);
                this.hintText.SetText((int)GUILoadingScreen.hintsToDisplay[hintToDisplay].hint);
                GUILoadingScreen.hintsToDisplay.RemoveAt(hintToDisplay);
                if (((GUILoadingScreen.hintsToDisplay.Count == 0) && 1 != 0))
                {
                    GUILoadingScreen.hintsToDisplay.AddRange(GUILoadingScreen.hints);
                }
            }
        }
        this.fadeImage.SetColor(color);
        if (((isLoadingScreen && 1 != 0)))
        {
            // Only loading screens get the active character's loading icon; plain fades leave the
            // panel as it is.
            Util.DoReplacements(this.loadingScreen.transform, "icon", ((object)(GameManager.activeCharacter.loadingIcon)));
        }
        // A zero duration switches instantly. Fading on enables the overlay, shows or hides the
        // loading panel, and sets full alpha. Fading off disables it if it is active. This path
        // also avoids dividing by zero in Update.
        if (((time == 0) && 1 != 0))
        {
            if ((((fadingOn && (base.gameObject.active == false)) && 1 != 0)))
            {
                this.SetEnabled(true);
                Util.SetActive(this.loadingScreen, isLoadingScreen);
                this.SetAlpha(1.0f);
            }
            else
            {
                if ((((fadingOn == false) && ((base.gameObject.active && 1 != 0))) && 1 != 0))
                {
                    this.SetEnabled(false);
                }
            }
        }
        else
        {
            // A timed fade enables the overlay if needed and starts from the opposite end, at
            // alpha 0 when fading on and 1 when fading off. It then hands the animation to Update
            // by setting isActive.
            if ((((base.gameObject.active == false) && 1 != 0)))
            {
                this.SetEnabled(true);
            }
            if (((this.fadingOn && 1 != 0)))
            {
                this.SetAlpha(0f);
            }
            else
            {
                if (((this.fadingOn == false) && 1 != 0))
                {
                    this.SetAlpha(1.0f);
                }
            }
            this.isActive = true;
        }
    }

    /// <summary>
    /// Turns elapsed time into alpha through a clamped ratio, inverted when fading off. For
    /// example, with fadeTime 0.5 and 0.25 s elapsed, fading on gives 0.5 and fading off also gives
    /// 1 - 0.5 = 0.5. A fade-on stops at 1 and leaves the overlay shown, while a fade-off stops at
    /// 0 and disables the screen.
    /// </summary>
    public virtual void Update()
    {
        if (((this.isActive == false) && 1 != 0))
        {
            return;
        }
        this.fadeTimer += Time.deltaTime;
        float ratio = Mathf.Clamp01(((this.fadeTimer / this.fadeTime)));
        if (((this.fadingOn == false) && 1 != 0))
        {
            ratio = (1.0f - ratio);
        }
        this.SetAlpha(ratio);
        if ((((this.fadingOn && ((ratio >= 1.0f))) && 1 != 0)))
        {
            this.isActive = false;
        }
        else
        {
            if ((((this.fadingOn == false) && ((ratio <= 0f))) && 1 != 0))
            {
                this.isActive = false;
                this.SetEnabled(false);
            }
        }
    }

    /// <summary>
    /// The overlay gets the alpha directly and the loading panel gets its square, so the panel lags
    /// the overlay. At 0.5 the panel is at 0.25.
    /// </summary>
    public void SetAlpha(float alpha)
    {
        this.fadeImage.SetAlpha(alpha);
        this.SetAlphaRecursively(this.loadingScreen.transform, (alpha * alpha));
    }

    /// <summary>
    /// Walks the transform and every descendant. It sets alpha on any MUIImage and changes only the
    /// alpha channel of any BitmapTextRenderer color, so text keeps its RGB.
    /// </summary>
    private void SetAlphaRecursively(Transform parent, float alpha)
    {
        MUIImage greyButton = parent.GetComponent<MUIImage>();
        if (((greyButton != ((MUIImage)null)) && 1 != 0))
        {
            greyButton.SetAlpha(alpha);
        }
        BitmapTextRenderer textRenderer = parent.GetComponent<BitmapTextRenderer>();
        if (((textRenderer != ((BitmapTextRenderer)null)) && 1 != 0))
        {
            Color c = textRenderer.color;
            c.a = alpha;
            textRenderer.color = c;
        }
        foreach (Transform child in parent)
        {
            this.SetAlphaRecursively(child, alpha);
        }
    }

    public float GetAlpha()
    {
        return this.fadeImage.GetAlpha();
    }

    /// <summary>
    /// The analytics screen event is sent only after GUIManager reports the screens initialized,
    /// and it uses the English name of the active level.
    /// </summary>
    public override void OnScreenEnabled(bool on)
    {
        if (((on && GUIManager.areScreensInitialized) && 1 != 0))
        {
            Analytics.Screen("Loading " + Util.GetEnglishString(GameManager.activeLevel.nameEntry));
        }
    }
}

/// <summary>
/// Shows the active level, character and equipment, and routes its buttons to sub-screens. The
/// equipment and tricks screens are chosen by the active character's EquipmentType.
/// </summary>
public class GUIMainMenuScreen : GUIScreenBase
{
    public Transform levelSelectElement;
    public BitmapTextRenderer characterName;
    public BitmapTextRenderer characterDetails;
    public BitmapTextRenderer equipmentName;
    public BitmapTextRenderer equipmentDetails;
    public MUIImage equipmentImage;
    public MUIImage characterImage;
    public MUIButton button_play;
    public MUIButton button_character;
    public MUIButton button_equipment;
    public MUIButton button_tricks;
    public MUIButton button_upgrades;
    public MUIButton button_boosts;
    /// <summary>
    /// The first enable only clears this flag. Later enables fetch messages when a Facebook entry
    /// exists.
    /// </summary>
    private bool firstTimeThrough = true;

    public static GUIMainMenuScreen instance { get { return DisabledSingleton<GUIMainMenuScreen>.instance; } }

    protected void Start()
    {
        this.button_play.SetClickCallback(new MUICallback(this.OnBtnPlayClicked));
        this.button_tricks.SetClickCallback(new MUICallback(this.OnBtnTricksClicked));
        this.button_upgrades.SetClickCallback(new MUICallback(this.OnBtnUpgradesClicked));
        this.button_boosts.SetClickCallback(new MUICallback(this.OnBtnBoostsClicked));
        this.button_character.SetClickCallback(new MUICallback(this.OnBtnCharacterClicked));
        this.button_equipment.SetClickCallback(new MUICallback(this.OnBtnEquipmentClicked));
    }

    public void OnDestroy()
    {
        this.equipmentImage = null;
        this.characterImage = null;
    }

    /// <summary>
    /// Refreshes the level element from the active level and replaces its button so that a click
    /// opens level select. The active level is attached as the button's custom data.
    /// </summary>
    public void UpdateLevelData()
    {
        GameManager.activeLevel.Refresh(this.levelSelectElement, false);
        Util.DoReplacements(this.levelSelectElement, "button", ((object)(new MUIButton.ButtonReplacementData(new MUICallback(this.SelectLevelClicked), GameManager.activeLevel)
                )));
    }

    public void SelectLevelClicked(MUIElement element)
    {
        this.SetEnabled(false);
        GUILevelSelectScreen.instance.SetEnabled(true);
    }

    public void UpdateCharacterData()
    {
        this.characterName.SetText(GameManager.activeCharacter.displayName);
        // Skis picks one localized description, and every other character type gets the other.
        this.characterDetails.SetText((((GameManager.activeCharacter.type == EquipmentType.Skis)) ? Util.GetLocalizedString(((ManagedEntryRef)32287608)) : Util.GetLocalizedString(((ManagedEntryRef)884887028))));
        this.characterImage.SetImageTexture(AssetManager.instance.GetAsset<MUITextureAsset>(GameManager.activeCharacter.icon));
    }

    public void OnBtnCharacterClicked(MUIElement element)
    {
        this.SetEnabled(false);
        GUICharacterSelectScreen.instance.SetEnabled(true);
    }

    /// <summary>
    /// The equipment image ends up as the active equipment's icon, or as iconAlt when
    /// useAltIconAsPrimary is set.
    /// </summary>
    public void UpdateEquipmentData()
    {
        this.equipmentName.SetText(GameManager.activeEquipment.displayName);
        this.equipmentDetails.SetText((((GameManager.activeEquipment.type == EquipmentType.Skis)) ? Util.GetLocalizedString(((ManagedEntryRef)112315530)) : Util.GetLocalizedString(((ManagedEntryRef)1396199586))));
        this.equipmentImage.SetImageTexture(AssetManager.instance.GetAsset<MUITextureAsset>(GameManager.activeCharacter.icon));
        var selectedIcon = GameManager.activeEquipment.icon;
        if (GameManager.activeEquipment.useAltIconAsPrimary)
        {
            selectedIcon = GameManager.activeEquipment.iconAlt;
        }
        this.equipmentImage.SetImageTexture(AssetManager.instance.GetAsset<MUITextureAsset>(selectedIcon));
    }

    /// <summary>
    /// The test here is for Snowboard, so any other type goes to the ski screen. The tricks button
    /// instead tests for Skis.
    /// </summary>
    public void OnBtnEquipmentClicked(MUIElement element)
    {
        this.SetEnabled(false);
        if ((GameManager.activeCharacter.type == EquipmentType.Snowboard))
        {
            GUIEquipmentSnowboardSelectScreen.instance.SetEnabled(true);
        }
        else
        {
            GUIEquipmentSkiSelectScreen.instance.SetEnabled(true);
        }
    }

    private void OnBtnTricksClicked(MUIElement elem)
    {
        this.SetEnabled(false);
        if ((GameManager.activeCharacter.type == EquipmentType.Skis))
        {
            GUISkiTrickSelectScreen.instance.SetEnabled(true);
        }
        else
        {
            GUISnowboardTrickSelectScreen.instance.SetEnabled(true);
        }
    }

    private void OnBtnUpgradesClicked(MUIElement elem)
    {
        this.SetEnabled(false);
        GUIUpgradesScreen.instance.SetEnabled(true);
    }

    // The boosts screen opens over the menu; its close only hides it.
    private void OnBtnBoostsClicked(MUIElement elem)
    {
        GUIBoostsScreen.instance.SetEnabled(true);
    }

    /// <summary>
    /// Hides the menu and lets GameManager start the run.
    /// </summary>
    private void OnBtnPlayClicked(MUIElement elem)
    {
        this.SetEnabled(false);
        GameManager.instance.StartGame();
    }

    public override void OnBtnBackClicked(MUIElement elem)
    {
        this.SetEnabled(false);
        GUILandingScreen.instance.SetEnabled(true);
    }

    /// <summary>
    /// Every enable refreshes all three panels so changes made on the sub-screens show up. Messages
    /// are fetched only on enables after the first and only when a Facebook entry exists.
    /// </summary>
    public override void OnScreenEnabled(bool on)
    {
        if (on)
        {
            this.UpdateLevelData();
            this.UpdateCharacterData();
            this.UpdateEquipmentData();
            if (((GUIPersistentScreen.instance != ((GUIPersistentScreen)null)) && 1 != 0))
            {
                GUIPersistentScreen.instance.ChangeScreen(Util.GetLocalizedString(((ManagedEntryRef)1865194527)), this);
            }
            if ((((((this.firstTimeThrough == false) && 1 != 0) && ((LoginFacebookMe.myFacebookEntry != null)))) && 1 != 0))
            {
                base.StartCoroutine(this.GrabLatestMessages());
            }
            else
            {
                this.firstTimeThrough = false;
            }
        }
        else
        {
            // The boosts screen opened over the menu goes with it.
            GUIBoostsScreen.instance.SetEnabled(false);
        }
    }

    /// <summary>
    /// Restarts the friends-message login and waits frame by frame for loginInitialized, then waits
    /// one more frame before updating the persistent screen's unread count from InboxManager.
    /// </summary>
    private System.Collections.IEnumerator GrabLatestMessages()
    {
        LoginParseFriendsMessages.instance.ResetLogin();
        LoginParseFriendsMessages.instance.RunLoginCoroutine();
        while ((LoginParseFriendsMessages.instance.loginInitialized == false))
        {
            yield return 0;
        }
        yield return 0;
        GUIPersistentScreen.instance.SetMessageCount(InboxManager.instance.GetMessageCount());
    }
}

/// <summary>
/// Achievements screen: it sets the header and analytics on enable, and its back button returns to
/// the landing hub.
/// </summary>
public class GUIObjectivesScreen : GUIScreenBase
{
    public static GUIObjectivesScreen instance { get { return DisabledSingleton<GUIObjectivesScreen>.instance; } }

    public override void OnScreenEnabled(bool on)
    {
        if (on)
        {
            Analytics.Screen("Achievements");
            if (((GUIPersistentScreen.instance != ((GUIPersistentScreen)null)) && 1 != 0))
            {
                GUIPersistentScreen.instance.ChangeScreen(Util.GetLocalizedString(((ManagedEntryRef)566110702)), this);
            }
        }
    }

    public override void OnBtnBackClicked(MUIElement elem)
    {
        this.SetEnabled(false);
        GUILandingScreen.instance.SetEnabled(true);
    }
}

/// <summary>
/// Settings screen with tutorial and high-end graphics toggles plus music and SFX sliders. Volume
/// changes are reported to analytics when the player leaves.
/// </summary>
public class GUIOptionsScreen : GUIScreenBase
{
    public MUIImage highEndGraphicsCheckMark;
    public MUIButton highEndGraphicsToggle;
    public MUIImage tutorialCheckMark;
    public MUIButton tutorialToggle;
    public SliderMusic sliderMusic;
    public SliderSFX sliderSFX;

    /// <summary>
    /// Slider values captured on enable. OnBtnBackClicked compares against them to report only
    /// volumes that changed.
    /// </summary>
    private float startingMusicVolume;
    private float startingSFXVolume;

    public static GUIOptionsScreen instance { get { return DisabledSingleton<GUIOptionsScreen>.instance; } }

    protected void Start()
    {
        this.tutorialToggle.SetClickCallback(new MUICallback(this.OnTglTutorialClicked));
        this.highEndGraphicsToggle.SetClickCallback(new MUICallback(this.OnTglHighEndGraphicsClicked));
    }

    public override void OnScreenEnabled(bool on)
    {
        if (on)
        {
            this.startingMusicVolume = this.sliderMusic.GetSliderValue();
            this.startingSFXVolume = this.sliderSFX.GetSliderValue();
            this.ToggleTutorial(TutorialManager.IsTutorialActive());
            if (((GUIPersistentScreen.instance != ((GUIPersistentScreen)null)) && 1 != 0))
            {
                GUIPersistentScreen.instance.ChangeScreen(Util.GetLocalizedString(((ManagedEntryRef)1634050296)), this);
            }
            Util.SetActive(this.highEndGraphicsToggle.gameObject, true);
            // The high-end toggle shows on exactly when SystemIdentifier does not report a low-end
            // graphics device.
            this.ToggleHighEndGraphics((SystemIdentifier.instance.IsLowEndGraphicsDevice() == false));
            Analytics.Screen("Options");
        }
        else
        {
            // Disabling resets only the toggle's display. TutorialManager's state is left
            // unchanged.
            this.ToggleTutorial(false);
        }
    }

    /// <summary>
    /// Moving from low-end to high-end quality needs confirmation first, and YesClicked does the
    /// switch. Moving from high-end to low-end toggles immediately. Either way the toggle is
    /// redrawn from SystemIdentifier afterwards, not from the clicked state.
    /// </summary>
    private void OnTglHighEndGraphicsClicked(MUIElement elem)
    {
        bool lowEndGraphics = SystemIdentifier.instance.IsLowEndGraphicsDevice();
        if (((lowEndGraphics && 1 != 0)))
        {
            DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(((ManagedEntryRef)2118693068)), Util.GetLocalizedString(((ManagedEntryRef)2032585057)), new MUICallback(this.YesClicked), Util.GetLocalizedString(((ManagedEntryRef)497877695)), (MUICallback)null, Util.GetLocalizedString(((ManagedEntryRef)1655337133)));
        }
        else
        {
            SystemIdentifier.ToggleQualityLevel();
            this.ToggleHighEndGraphics((SystemIdentifier.instance.IsLowEndGraphicsDevice() == false));
        }
    }

    private void YesClicked(MUIElement elem)
    {
        SystemIdentifier.ToggleQualityLevel();
        this.ToggleHighEndGraphics((SystemIdentifier.instance.IsLowEndGraphicsDevice() == false));
    }

    /// <summary>
    /// Keeps the toggle and its optional check mark in step. The check mark may be unassigned,
    /// which is why it is null-checked.
    /// </summary>
    private void ToggleHighEndGraphics(bool on)
    {
        highEndGraphicsToggle.SetOn(on);
        if (((highEndGraphicsCheckMark != ((MUIImage)null)) && 1 != 0))
        {
            Util.SetActive(this.highEndGraphicsCheckMark.gameObject, on);
        }
    }

    /// <summary>
    /// Reads the current tutorial state, then flips both TutorialManager and the on-screen toggle
    /// to the opposite value.
    /// </summary>
    private void OnTglTutorialClicked(MUIElement elem)
    {
        bool wantOn = TutorialManager.IsTutorialActive();
        TutorialManager.instance.Toggle(!wantOn);
        this.ToggleTutorial(!wantOn);
    }

    private void ToggleTutorial(bool on)
    {
        tutorialToggle.SetOn(on);
        if (((tutorialCheckMark != ((MUIImage)null)) && 1 != 0))
        {
            Util.SetActive(this.tutorialCheckMark.gameObject, on);
        }
    }

    /// <summary>
    /// Each changed volume is reported as a whole percentage. For example, a slider value of 0.734
    /// is sent as 73. The screen then hands back to the landing hub.
    /// </summary>
    public override void OnBtnBackClicked(MUIElement elem)
    {

        float curMusicValue = this.sliderMusic.GetSliderValue();
        float curSFXValue = this.sliderSFX.GetSliderValue();
        if (((curMusicValue != this.startingMusicVolume) && 1 != 0))
        {
            AnalyticsManager.SessionCounter("Music Volume", Mathf.RoundToInt((curMusicValue * 100)));
        }
        if (((curSFXValue != this.startingSFXVolume) && 1 != 0))
        {
            AnalyticsManager.SessionCounter("SFX Volume", Mathf.RoundToInt((curSFXValue * 100)));
        }
        this.SetEnabled(false);
        GUILandingScreen.instance.SetEnabled(true);
    }
}

/// <summary>
/// In-game pause overlay. It shows score, coins, multiplier and up to seven goal rows, and offers
/// resume, confirmed restart and confirmed quit to the main menu.
/// </summary>
public class GUIPauseScreen : GUIScreenBase
{
    public BitmapTextRenderer scoreText;
    public BitmapTextRenderer cashText;
    public BitmapTextRenderer multiplierText;
    public MUIList goalList;
    public MUIButton button_resume;
    public MUIButton button_retry;
    public MUIButton button_exit;
    /// <summary>
    /// Goal rows created once in Start and reused on every pause.
    /// </summary>
    private List<Transform> goals = new List<Transform>();

    public static GUIPauseScreen instance { get { return DisabledSingleton<GUIPauseScreen>.instance; } }

    protected void Start()
    {
        this.button_resume.SetClickCallback(new MUICallback(this.OnBtnResumeClicked));
        this.button_retry.SetClickCallback(new MUICallback(this.OnBtnRetry));
        this.button_exit.SetClickCallback(new MUICallback(this.OnBtnExit));
        int itr = 0;
        // Exactly seven rows are made. A level with more goals shows only the first seven, and
        // rows past the level's goal count are shown blank.
        while ((itr < 7))
        {
            Transform prefab = AssetManager.instance.GetAsset<Transform>("GoalEntry");
            Transform listElement = Pool.Instantiate(prefab, prefab.position, prefab.rotation);
            goals.Add(listElement);
            goalList.AddListElement(listElement.gameObject);
            itr++;
        }
    }

    /// <summary>
    /// UpdateNextGoal runs before the rows are filled so their progress text is current. A goal
    /// shows its check when it was already completed or was newly completed this run.
    /// </summary>
    public override void OnEnable()
    {
        GameManager.activeLevel.UpdateNextGoal();
        System.Collections.Generic.Dictionary<string, object> jsonElements = new System.Collections.Generic.Dictionary<string, object>();
        int i = 0;
        while ((i < this.goals.Count))
        {
            string heading = string.Empty;
            string description = string.Empty;
            bool showCheck = false;
            if (((i < GameManager.activeLevel.goalEntries.Count) && 1 != 0))
            {
                heading = Util.GetLocalizedString(GameManager.activeLevel.goalEntries[i].headingEntry);
                description = GameManager.activeLevel.goalEntries[i].GetProgressString();
                showCheck = ((GameManager.activeLevel.goalsCompleted[i] || ((GameManager.activeLevel.goalEntries[i].isNewlyCompleted == true))) && 1 != 0);
            }
            // One dictionary is reused for all rows and cleared each time, so no key from the
            // previous row carries over.
            jsonElements.Clear();
            jsonElements["heading"] = ((object)(heading));
            jsonElements["description"] = ((object)(description));
            jsonElements["completed_toggle"] = ((object)(showCheck));
            Util.DoReplacements(this.goals[i], jsonElements);
            i++;
        }
        // "N0" gives grouped digits with no decimals, for example 12345 becomes "12,345" in a
        // culture that uses commas. The multiplier uses one decimal plus "x", so 2.5 shows as
        // "2.5x".
        this.scoreText.SetText(GameManager.instance.score.ToString("N0"));
        this.cashText.SetText(GameManager.instance.coins.ToString("N0"));
        this.multiplierText.SetText((GameManager.instance.Multiplier.ToString("N1") + "x"));
        Analytics.Screen("Pause Menu");
        base.OnEnable();
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    private void OnBtnResumeClicked(MUIElement elem)
    {
        AnalyticsManager.LevelAndSessionEvent("Completion", "Pause, Resume");
        GameManager.instance.UnPauseGame();
    }

    /// <summary>
    /// Asks for confirmation. Only the confirm button has a callback, RetryConfirmedCallback, and
    /// the other button just closes the dialog.
    /// </summary>
    private void OnBtnRetry(MUIElement elem)
    {
        DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(((ManagedEntryRef)602655536)), Util.GetLocalizedString(((ManagedEntryRef)209713223)), new MUICallback(this.RetryConfirmedCallback), Util.GetLocalizedString(((ManagedEntryRef)209713223)), (MUICallback)null, Util.GetLocalizedString(((ManagedEntryRef)452491425)));
    }

/// <summary>
/// Resets the tutorial and logs the restart, then hides the HUD before GameManager restarts the
/// level.
/// </summary>
private void RetryConfirmedCallback(MUIElement elem)
    {
        TutorialManager.instance.Reset();
        AnalyticsManager.LevelAndSessionEvent("Completion", "Pause, Restart");
        GUIHudScreen.instance.SetEnabled(false);
        GameManager.instance.RestartGame();
    }

    private void OnBtnExit(MUIElement elem)
    {
        DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(((ManagedEntryRef)1561272208)), Util.GetLocalizedString(((ManagedEntryRef)372405233)), new MUICallback(this.QuitConfirmedCallback), Util.GetLocalizedString(((ManagedEntryRef)475153)), (MUICallback)null, Util.GetLocalizedString(((ManagedEntryRef)1063156142)));
    }

    /// <summary>
    /// Like a restart, but it also reports the level to analytics before returning to the main
    /// menu.
    /// </summary>
    private void QuitConfirmedCallback(MUIElement elem)
    {
        TutorialManager.instance.Reset();
        AnalyticsManager.LevelAndSessionEvent("Completion", "Pause, Main Menu");
        AnalyticsManager.ReportLevel();
        GUIHudScreen.instance.SetEnabled(false);
        GameManager.instance.GotoMainMenu();
    }

    private void Update()
    {
    }
}
