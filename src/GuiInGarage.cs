/*
 * Drives the garage menu scene, taking the player from car selection through game mode and, for
 * online play, matchmaking, until a track scene loads asynchronously. Start wires every NGUI
 * button to a handler, applies the stored settings and hooks the ad and Google Play listeners,
 * which OnDestroy releases again. Navigation between the main panels uses m_currentPanel plus a
 * stack of earlier panels: ShowGuiPanel pushes onto it when moving forward and ReturnAction pops
 * it. Modal overlays such as messages, options, quit and cloud dialogs sit on top and are closed
 * first by Back or Escape. Purchases and upgrades go through a two-step confirmation whose pending
 * choice lives in m_EcAction and m_PendingUpgrade, and cash, cars and settings are read from and
 * written to PlayerProfile.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using ChartboostSDK;
using System.Collections;
using System.Collections.Generic;

public class GuiInGarage : MonoBehaviour
{
    /// <summary>
    /// Placement id passed to both Advertisement.IsReady and Advertisement.Show, so the reward
    /// icon's availability check and the actual playback refer to the same placement.
    /// </summary>
    public const string kRewardedVideoPlacement = "rewardedVideoZone";

    #region LOADING
    public GameObject m_LoadingPanel;
    #endregion

    #region PLAY_MODE
    public UISprite m_NextButton;
    public UILabel m_NextButtonLabel;

    /// <summary>
    /// These two are shown only while a track scene loads; Update moves the cursor and widens the
    /// bar from the load progress.
    /// </summary>
    public UISprite m_LoadingProgressCursor;
    public UISprite m_LoadingProgressBar;

    public UILabel m_PlayModeCashLabel;

    public UISprite m_RewardAdButton;
    public UISprite m_RewardAdIcon;

    public UISprite m_BackButton;
    public UILabel m_BackButtonLabel;

    public UISprite m_OptionsButton;
    public UISprite m_SavedGamesButton;
    public UISprite m_AchievementsButton;
    public UISprite m_LeaderboardsButton;
    public GameObject m_MenuButtonsPanel;

    public UILabel m_TitleLabel;

    public UISprite m_CarSelectionNextButton;
    public UISprite m_CarSelectionPrevButton;

    /// <summary>
    /// Covers the upgrade controls while the current car is not owned; UpdateCashLabel toggles it,
    /// and ShowBuyAlert hides it while the buy question is open.
    /// </summary>
    public UISprite m_PlayModeUpgradePanelLock;
    public UISprite m_BuyCarButton;
    public UILabel m_BuyCarCostLabel;

    /// <summary>
    /// Each stat uses the same four widgets: the Bar width shows the car's current value, the
    /// Cursor marks its maximum, Up opens the upgrade confirmation, and Cost shows the next upgrade
    /// price. UpdateCashLabel sets all of them.
    /// </summary>
    public UISprite m_PlayModeSpeedUpgradeBar;
    public UISprite m_PlayModeSpeedUpgradeCursor;
    public UISprite m_PlayModeSpeedUpgradeUp;
    public UILabel m_PlayModeSpeedUpgradeCost;

    public UISprite m_PlayModeHandlingUpgradeBar;
    public UISprite m_PlayModeHandlingUpgradeCursor;
    public UISprite m_PlayModeHandlingUpgradeUp;
    public UILabel m_PlayModeHandlingUpgradeCost;

    public UISprite m_PlayModeBrakingUpgradeBar;
    public UISprite m_PlayModeBrakingUpgradeCursor;
    public UISprite m_PlayModeBrakingUpgradeUp;
    public UILabel m_PlayModeBrakingUpgradeCost;

    public UISprite m_PlayModeNitroUpgradeBar;
    public UISprite m_PlayModeNitroUpgradeCursor;
    public UISprite m_PlayModeNitroUpgradeUp;
    public UILabel m_PlayModeNitroUpgradeCost;

    public GameObject m_PlayModePanel;
    #endregion

    #region ELEMENT_CONFIRMATION
    /// <summary>
    /// One shared yes/no dialog serves both upgrades and car purchases; m_EcAction decides what Yes
    /// does.
    /// </summary>
    public GameObject m_ElementConfirmationCaptionPanel;
    public UILabel m_ElementConfirmationTitle;
    public UILabel m_ElementConfirmationMessage;
    public GameObject m_ElementConfirmationYesButton;
    public GameObject m_ElementConfirmationNoButton;
    #endregion

    #region MESSAGE
    /// <summary>
    /// A single message dialog is reused by every Show...Message method, so a newer message
    /// replaces the text of one still open.
    /// </summary>
    public GameObject m_MessagePanel;
    public UILabel m_MessageTitle;
    public UILabel m_MessageText;
    public GameObject m_MessageOkButton;
    #endregion

    #region QUIT
    public GameObject m_QuitPanel;
    public GameObject m_QuitYesButton;
    public GameObject m_QuitNoButton;
    public GameObject m_QuitRateButton;
    #endregion

    #region FREE_COIN
    /// <summary>
    /// Two alternative offers. Start activates at most one of the two buttons, and each button
    /// opens its own confirmation panel.
    /// </summary>
    public GameObject m_FreeCoinPanel;
    public GameObject m_FreeCoinYesButton;
    public GameObject m_FreeCoinNoButton;

    public GameObject m_InstallGamePanel;
    public GameObject m_InstallGameYesButton;
    public GameObject m_InstallGameNoButton;
    #endregion

    #region OPTIONS
    public GameObject m_OptionsPanel;
    public UISprite m_MusicButton;
    public UILabel m_MusicOnOffLabel;
    public UISprite m_MasterVolumeButton;
    public UILabel m_MasterVolumeLabel;
    public UISprite m_AutoManualButton;
    public UILabel m_AutoManualLabel;
    public UISprite m_OptionsCloseButton;
    #endregion

    #region SAVED_GAMES
    public GameObject m_SavedGamesPanel;
    public UISprite m_SaveToCloudButton;
    public UISprite m_LoadFromCloudButton;
    public UISprite m_SavedGamesCloseButton;
    public UILabel m_LocalCashLabel;
    public UILabel m_LocalCarsLabel;
    public UILabel m_CloudCashLabel;
    public UILabel m_CloudCarsLabel;

    /// <summary>
    /// Confirmation shown before a cloud save or load; m_CloudAction records which one Yes carries
    /// out.
    /// </summary>
    public GameObject m_CloudConfirmationPanel;
    public UISprite m_CloudConfirmationYesButton;
    public UISprite m_CloudConfirmationNoButton;
    public UILabel m_CloudConfirmationMessage;
    #endregion

    #region GAME_MODE
    public GameObject m_GameModePanel;
    public UISprite m_GameModeArcadeButton;
    public UISprite m_GameModeMultiplayerButton;
    #endregion

    #region TRACK_SELECTION
    /// <summary>
    /// The chosen track is read back in PressedNext from which button is coloured green, so the
    /// button colour itself is the selection state.
    /// </summary>
    public GameObject m_TrackSelectionPanel;
    public UISprite m_TrackSelectionEasyButton;
    public UISprite m_TrackSelectionMediumButton;
    #endregion

    #region DIFFICULTY
    /// <summary>
    /// The difficulty buttons only change their own colours; this class stores no difficulty value.
    /// </summary>
    public GameObject m_DifficultyPanel;
    public UISprite m_DifficultyEasyButton;
    public UISprite m_DifficultyMediumButton;
    public UISprite m_DifficultyHardButton;
    #endregion

    #region MULTIPLAYER
    public GameObject m_MultiplayerPanel;
    public UISprite m_QuickMatchButton;
    public UISprite m_InviteFriendButton;
    #endregion

    #region WAITING_ONLINE_OPPONENT
    /// <summary>
    /// Wait holds a spinner that Update rotates. Failed is shown by OnRoomConnected when
    /// matchmaking reports failure while this panel is current.
    /// </summary>
    public GameObject m_WaitingOnlineOpponentPanel;
    public UILabel m_WaitingOnlineOpponentText;
    public GameObject m_WaitingOnlineOpponentFailed;
    public GameObject m_WaitingOnlineOpponentWait;
    #endregion

    public UISprite m_SignInOutButton;
    public GameObject m_FreeCoinButton;
    public GameObject m_InstallGameButton;
    public AudioClip m_ButtonPressAudio;
    public GameObject m_LicensePlateButton;
    public UILabel m_PlayerNameLabel;

    /// <summary>
    /// Fetched by FindFreecoin. The response is read as up to two semicolon-separated numbers:
    /// first the Chartboost share, then the free-coin chance.
    /// </summary>
    public string m_FreecoinUrl;

    /// <summary>
    /// Set by LoadTrack. Once it is non-null, Update draws the load progress and stops handling
    /// Escape and F1.
    /// </summary>
    AsyncOperation m_AsyncOperation;

    /// <summary>
    /// Built once in Start with HandleShowResult as its callback, then reused for every rewarded
    /// Unity Ads playback.
    /// </summary>
    ShowOptions m_ShowOptions;

    /// <summary>
    /// The pending confirmation. m_EcAction says what Yes will do, and m_PendingUpgrade names the
    /// upgrade for UpgradeUpgrade. CloseElementConfirmation resets the two to Cancel and null.
    /// </summary>
    private enEcAction m_EcAction;
    private string m_PendingUpgrade;

    /// <summary>
    /// Real time of the last interstitial shown from PressedNext. It starts at 0, so the first
    /// 9-second gap is measured from app start.
    /// </summary>
    float m_LastInterstitialTime;

    /// <summary>
    /// Chosen by the Save or Load button before the cloud confirmation opens, and read by
    /// OnButtonReleasedCloudYes.
    /// </summary>
    enCloudAction m_CloudAction;

    /// <summary>
    /// Keyboard opened to edit the player name. Update polls it and sets it back to null once it
    /// reports done.
    /// </summary>
    TouchScreenKeyboard m_currentKeyboard;

    /// <summary>
    /// The current main panel, which defaults to PlayMode (0) before Start shows anything.
    /// </summary>
    enGuiSelection m_currentPanel;
    /// <summary>
    /// Panels to return to. ShowGuiPanel pushes the panel being left when addToLast is true, and
    /// ReturnAction pops it. Example: going PlayMode to GameMode to Multiplayer leaves [PlayMode,
    /// GameMode] on the stack, and each Back pops one.
    /// </summary>
    Stack<enGuiSelection> m_GuiSelections;

    /// <summary>
    /// Set by the Quick Match and Invite Friend buttons, defaulting to QuickMatch (0); PressedNext
    /// reads it when leaving the Multiplayer panel.
    /// </summary>
    enMultiplayerMode m_MultiplayerMode;

    /// <summary>
    /// Static, so a value fetched by FindFreecoin survives scene reloads within the process; it
    /// stays 0 until a fetch sets it.
    /// </summary>
    static float m_currentFreecoinLimit;

    /// <summary>
    /// Lets Update run its one-time setup on the first frame only.
    /// </summary>
    bool m_bFirstUpdate = true;

    /// <summary>
    /// Tints for affordable and unaffordable buy or upgrade buttons. Both use alpha 192 of 255,
    /// about 75% opaque.
    /// </summary>
    Color m_buyableColor = new Color32(157, 255, 0, 192);
    Color m_NotBuyableColor = new Color32(255, 0, 0, 192);

    /// <summary>
    /// Scene name passed to SceneManager.LoadSceneAsync. PressedNext or OnRoomConnected overwrite
    /// it before each load.
    /// </summary>
    string m_CurrentRoad = "t1";

    /// <summary>
    /// Probability, from 0 to 1, that an interstitial attempt tries Chartboost before AdmobHandler.
    /// It is static, defaults to 0.1 and may be replaced by FindFreecoin.
    /// </summary>
    static float m_currentFreecoinPercentage = 0.1f;

    /// <summary>
    /// Runs once when the garage scene starts. It hooks the handlers, applies the stored volume,
    /// shows car selection with Arcade as default mode, signs in, shows an ad or fetches settings,
    /// starts the polling coroutines and decides whether a free-coin or install offer appears.
    /// </summary>
    void Start ()
    {
        // The stack has to exist before any handler can call ShowGuiPanel with addToLast set to
        // true.
        m_GuiSelections = new Stack<enGuiSelection>();

        // GuiEventForwarder passes a bool to each handler. Every handler registered here acts only
        // when that bool is true.
        m_NextButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedNext);
        m_RewardAdButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedRewardAd);
        m_CarSelectionNextButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedNextCar);
        m_CarSelectionPrevButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedPrevCar);
        m_BackButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedBack);
        m_OptionsButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedOptions);
        m_SavedGamesButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedSavedGames);
        m_AchievementsButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedAchievements);
        m_LeaderboardsButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedLeaderboards);
        m_PlayModeSpeedUpgradeUp.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonUpSpeedUp);
        m_PlayModeHandlingUpgradeUp.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonUpHandlingUp);
        m_PlayModeBrakingUpgradeUp.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonUpBrakingUp);
        m_PlayModeNitroUpgradeUp.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonUpNitroUp);
        m_BuyCarButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedPurchaseCar);
        m_ElementConfirmationYesButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedEcYes);
        m_ElementConfirmationNoButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedEcNo);
        m_MessageOkButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedMessageOk);
        m_QuitNoButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonClickedQuitNo);
        m_QuitYesButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonClickedQuitYes);
        m_QuitRateButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonClickedQuitRate);
        m_FreeCoinButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedFreeCoin);
        m_FreeCoinYesButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedFreeCoinYes);
        m_FreeCoinNoButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedFreeCoinNo);
        m_InstallGameButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedInstallGame);
        m_InstallGameYesButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedInstallGameYes);
        m_InstallGameNoButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedInstallGameNo);
        m_MusicButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedMusic);
        m_MasterVolumeButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedMute);
        m_AutoManualButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedGameMode);
        m_OptionsCloseButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedOptionsClose);
        m_SaveToCloudButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedSaveToCloud);
        m_LoadFromCloudButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedLoadFromCloud);
        m_SavedGamesCloseButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedSavedGamesClose);
        m_CloudConfirmationYesButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedCloudYes);
        m_CloudConfirmationNoButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedCloudNo);
        m_GameModeArcadeButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedArcadeMode);
        m_GameModeMultiplayerButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedMultiplayerMode);
        m_TrackSelectionEasyButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedTrackEasy);
        m_TrackSelectionMediumButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedTrackMedium);
        m_DifficultyEasyButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedEasy);
        m_DifficultyMediumButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedMedium);
        m_DifficultyHardButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedHard);
        m_QuickMatchButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedQuickMatch);
        m_InviteFriendButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedInviteFriend);
        m_SignInOutButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedSignInOut);
        m_LicensePlateButton.GetComponent<GuiEventForwarder>().AddReleasedHandler(OnButtonReleasedLicensePlate);

        AdmobHandler.AWakeUp();

        // Master volume is stored as a float but used as on/off. Above 0.5 means full volume;
        // anything else silences the AudioListener.
        if (PlayerProfile.GetMasterVolume() > 0.5f)
        {
            AudioListener.volume = 1f;
        }
        else
        {
            AudioListener.volume = 0f;
        }

        // addToLast is false, so the starting panel leaves the back stack empty.
        ShowGuiPanel(enGuiSelection.PlayMode, false);

        GameManager.SetGameMode(GameManager.enGameMode.Arcade);

        // All Google Play setup is skipped when no manager instance exists.
        if (GooglePlayManager.Instance != null)
        {
            // OnDestroy removes these same four listeners, so the two lists must stay paired.
            GooglePlayManager.Instance.AddRoomConnectedListener(OnRoomConnected);
            GooglePlayManager.Instance.AddCloudLoadedListener(OnCloudLoaded);
            GooglePlayManager.Instance.AddCloudSavedListener(OnCloudSaved);
            GooglePlayManager.Instance.AddCloudFailedListener(OnCloudFailed);
            // On the first launch an interactive Connect is tried, and music defaults on for
            // screens taller than 1000 pixels and off otherwise. Later launches use SilentSignIn
            // instead.
            if (PlayerProfile.IsFirstLaunch())
            {
                GooglePlayManager.Instance.Connect();
                PlayerProfile.SetFirstLaunch(false);
                if (Screen.height > 1000)
                {
                    PlayerProfile.SetMusicOn(true);
                }
                else
                {
                    PlayerProfile.SetMusicOn(false);
                }
                PlayerProfile.Save();
            }
            else
            {
                GooglePlayManager.Instance.SilentSignIn();
            }
        }

        UpdateMasterVolumeLabel();
        UpdateMusicOnOffLabel();
        UpdateGameModeLabel();

        m_PlayerNameLabel.text = PlayerProfile.GetPlayerName();

        // In upgrade mode the free-coin settings are fetched and no ad is shown. Otherwise an
        // interstitial is shown: with chance m_currentFreecoinPercentage Chartboost is tried
        // first, falling back to AdmobHandler if nothing is cached. Example: at 0.1, about one
        // start in ten tries Chartboost.
        if (GarageManager.IsUpgradeMode())
        {
            StartCoroutine(FindFreecoin());
        }
        else
        {
            float rnd = UnityEngine.Random.Range(0f, 1f);
            if (rnd < m_currentFreecoinPercentage)
            {
                bool chartboostInterstitialShown = RequestChartboostInterstitialVideo();
                if (chartboostInterstitialShown == false)
                {
                    AdmobHandler.Show();
                }
            }
            else
            {
                AdmobHandler.Show();
            }
        }

        // Caches the HomeScreen interstitial used by RequestChartboostInterstitialVideo and a
        // rewarded video for later. The reward button itself plays through Unity Ads or AdColony.
        Chartboost.cacheInterstitial(CBLocation.HomeScreen);
        Chartboost.cacheRewardedVideo(CBLocation.GameOver);
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);

        m_ShowOptions = new ShowOptions();
        m_ShowOptions.resultCallback = HandleShowResult;

        // AdColony rewards arrive through this static event. OnDestroy unsubscribes so the event
        // no longer calls a destroyed garage.
        AdColonyHandler.V4VCResult += HandleVirtualCurrencyReward;

        // Hidden until DelayedCheckRewardAd finds an ad ready.
        m_RewardAdIcon.gameObject.SetActive(false);

        StartCoroutine(DelayedCheckRewardAd());
        StartCoroutine(DelayedCheckGooglePlaySignIn());

        // The offer check runs only while the eligibility flag is unset and not in upgrade mode.
        // FindFreecoin cannot have finished yet, so the limit is what an earlier fetch in this
        // process stored, or 0. With a limit above 0, a player holding at least 5000 cash sees the
        // free-coin button with that chance (0.3 gives 30%). With 0, the install button appears
        // instead, also only from 5000 cash.
        if ((false == PlayerProfile.GetCoinEligibilityChecked()) && (false == GarageManager.IsUpgradeMode()))
        {
            if (m_currentFreecoinLimit > 0f)
            {
                float num = UnityEngine.Random.Range(0f, 1f);
                if (num < m_currentFreecoinLimit && PlayerProfile.GetCash() >= 5000)
                {
                    m_FreeCoinButton.SetActive(true);
                }
            }
            else if (PlayerProfile.GetCash() >= 5000)
            {
                m_InstallGameButton.SetActive(true);
            }
        }

        // Cleared after both checks above have read it, so a later Start sees false unless the
        // flag is set again.
        GarageManager.SetUpgradeMode(false);
    }

    /// <summary>
    /// Undoes the subscriptions made in Start, so callbacks stop reaching this object after the
    /// scene unloads.
    /// </summary>
    private void OnDestroy()
    {
        if (GooglePlayManager.Instance != null)
        {
            GooglePlayManager.Instance.RemoveRoomConnectedListener(OnRoomConnected);
            GooglePlayManager.Instance.RemoveCloudLoadedListener(OnCloudLoaded);
            GooglePlayManager.Instance.RemoveCloudSavedListener(OnCloudSaved);
            GooglePlayManager.Instance.RemoveCloudFailedListener(OnCloudFailed);
        }

        AdColonyHandler.V4VCResult -= HandleVirtualCurrencyReward;
    }

    /// <summary>
    /// Downloads m_FreecoinUrl and parses it as "percentage;limit" using the invariant culture.
    /// Example: "0.2;0.05" sets the Chartboost share to 0.2 and the free-coin chance to 0.05. An
    /// empty response or a field that fails to parse leaves that static value unchanged. Empty
    /// entries are dropped, so ";0.05" is read as a single first field.
    /// </summary>
    IEnumerator FindFreecoin()
    {
        WWW w = new WWW(m_FreecoinUrl);
        yield return w;

        if (w.isDone)
        {
            string htmlResult = w.text;

            if (false == string.IsNullOrEmpty(htmlResult))
            {
                htmlResult = htmlResult.Trim();
                string[] settings = htmlResult.Split(new string[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries);
                if (settings.Length > 0)
                {
                    float percentage = 0f;

                    if (float.TryParse(settings[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out percentage))
                    {
                        m_currentFreecoinPercentage = percentage;
                    }

                    if (settings.Length > 1)
                    {
                        percentage = 0f;

                        if (float.TryParse(settings[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out percentage))
                        {
                            m_currentFreecoinLimit = percentage;
                        }
                    }
                }
            }
        }
        // Disposed after parsing, whichever branch was taken.
        w.Dispose();
    }

    /// <summary>
    /// Polls every 0.3 seconds for the scene's lifetime. The icon shows when either network has a
    /// rewarded ad ready, the same test OnButtonReleasedRewardAd uses.
    /// </summary>
    IEnumerator DelayedCheckRewardAd()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.3f);
            m_RewardAdIcon.gameObject.SetActive(Advertisement.IsReady(kRewardedVideoPlacement) || AdColonyHandler.isAdAvailable());
        }
    }

    /// <summary>
    /// Polls every 0.5 seconds, so the sign-in sprite follows authentication changes made anywhere,
    /// including SilentSignIn in Start and the sign-in button.
    /// </summary>
    IEnumerator DelayedCheckGooglePlaySignIn()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);

            if (GooglePlayManager.Instance != null)
            {
                if (GooglePlayManager.Instance.IsAuthenticated())
                {
                    m_SignInOutButton.spriteName = "SignOut";
                }
                else
                {
                    m_SignInOutButton.spriteName = "SignIn";
                }
            }
        }
    }

    #region CLOUD_CALLBACKS
    /// <summary>
    /// Listener for a completed cloud load. It replaces the checking message with the saved-games
    /// panel, which compares cloud and local cash and car counts.
    /// </summary>
    void OnCloudLoaded()
    {
        m_MessagePanel.SetActive(false);
        m_SavedGamesPanel.SetActive(true);
        m_CloudCashLabel.text = CloudData.Cash.ToString();
        m_CloudCarsLabel.text = CloudData.CarCount.ToString();
        m_LocalCashLabel.text = PlayerProfile.GetCash().ToString();
        m_LocalCarsLabel.text = PlayerProfile.GetPurchasedCar().Count.ToString();
    }

    /// <summary>
    /// After a save completes, the panel closes and a success message appears.
    /// </summary>
    void OnCloudSaved()
    {
        m_SavedGamesPanel.SetActive(false);
        ShowCloudSavedMessage();
    }

    /// <summary>
    /// On failure both the checking message and the saved-games panel close, and no message is
    /// shown.
    /// </summary>
    void OnCloudFailed()
    {
        m_SavedGamesPanel.SetActive(false);
        m_MessagePanel.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Returns true only when a HomeScreen interstitial was cached and has been shown; callers fall
    /// back to AdmobHandler on false.
    /// </summary>
    private bool RequestChartboostInterstitialVideo()
    {
        if (Chartboost.hasInterstitial(CBLocation.HomeScreen))
        {
            Chartboost.showInterstitial(CBLocation.HomeScreen);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Unity Ads callback. Only a finished view pays, a fixed 400 cash; skipped or failed views
    /// give nothing.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            RewardAd(400);
        }
    }

    /// <summary>
    /// AdColony pays the amount it reports, and only on success.
    /// </summary>
    void HandleVirtualCurrencyReward(bool success, string name, int amount)
    {
        if (success)
        {
            RewardAd(amount);
        }
    }

    /// <summary>
    /// Adds the reward to cash, refreshes the labels so buyable tints follow the new total, tells
    /// the player, then saves.
    /// </summary>
    void RewardAd(int amount)
    {
        PlayerProfile.SetCash(PlayerProfile.GetCash() + amount);

        UpdateCashLabel();

        ShowRewardMessage(amount);
        PlayerProfile.Save();
    }

    /// <summary>
    /// Plays as a one-shot at the world origin; it is silent when no clip is assigned. It is called
    /// only after a successful upgrade or purchase.
    /// </summary>
    void PlayButtonSound()
    {
        if (null != m_ButtonPressAudio)
        {
            AudioSource.PlayClipAtPoint(m_ButtonPressAudio, Vector3.zero);
        }
    }

    /// <summary>
    /// Matchmaking result. Success sets road1 and Multiplayer mode and calls LoadTrack. A failure
    /// changes the UI only while the waiting panel is current, so a failure arriving after Cancel
    /// has no visible effect.
    /// </summary>
    void OnRoomConnected(bool state)
    {
        if (state == true)
        {
            m_CurrentRoad = "road1";
            m_WaitingOnlineOpponentWait.SetActive(false);
            GameManager.SetGameMode(GameManager.enGameMode.Multiplayer);
            LoadTrack();
        }
        else if (m_currentPanel == enGuiSelection.WaitingOnlineOpponent)
        {
            m_WaitingOnlineOpponentFailed.SetActive(true);
            m_WaitingOnlineOpponentWait.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the shared confirmation for an upgrade and keeps the upgrade name for
    /// OnButtonReleasedEcYes.
    /// </summary>
    void ShowUpgradeAlert(string upgradeName)
    {
        m_ElementConfirmationCaptionPanel.SetActive(true);
        m_ElementConfirmationTitle.text = "Upgrade";
        m_ElementConfirmationMessage.text = "Do you want to upgrade?";
        m_PendingUpgrade = upgradeName;
        m_EcAction = enEcAction.UpgradeUpgrade;
    }

    /// <summary>
    /// Hides the upgrade lock so the confirmation is visible. UpdateCashLabel runs when the dialog
    /// closes and shows the lock again if the car is still not owned.
    /// </summary>
    void ShowBuyAlert()
    {
        m_PlayModeUpgradePanelLock.gameObject.SetActive(false);
        m_ElementConfirmationCaptionPanel.SetActive(true);
        m_ElementConfirmationTitle.text = "Buy";
        m_ElementConfirmationMessage.text = "Do you want to buy this car?";
        m_EcAction = enEcAction.UpgradeBuy;
    }

    void ShowQuit()
    {
        m_QuitPanel.SetActive(true);
    }

    /// <summary>
    /// Resets the pending action so a later Yes cannot replay it, then refreshes the labels.
    /// </summary>
    void CloseElementConfirmation()
    {
        m_ElementConfirmationCaptionPanel.SetActive(false);

        m_PendingUpgrade = null;
        m_EcAction = enEcAction.Cancel;

        UpdateCashLabel();
    }

    #region QUIT
    void OnButtonClickedQuitNo(bool state)
    {
        if (state == true)
        {
            m_QuitPanel.SetActive(false);
        }
    }

    void OnButtonClickedQuitYes(bool state)
    {
        if (state == true)
        {
            Application.Quit();
        }
    }

    void OnButtonClickedQuitRate(bool state)
    {
        if (state == true)
        {
            m_QuitPanel.SetActive(false);
            Application.OpenURL("market://details?id=com.example.ridinggame");
        }
    }
    #endregion

    #region GAME_MODE_SELECTION
    /// <summary>
    /// The mode is stored in GameManager at once; the two button colours only mirror it.
    /// </summary>
    void OnButtonReleasedArcadeMode(bool state)
    {
        if (state == true)
        {
            GameManager.SetGameMode(GameManager.enGameMode.Arcade);
            m_GameModeArcadeButton.color = Color.green;
            m_GameModeArcadeButton.spriteName = "FlatBold";

            m_GameModeMultiplayerButton.color = Color.white;
            m_GameModeMultiplayerButton.spriteName = "Flat";
        }
    }

    void OnButtonReleasedMultiplayerMode(bool state)
    {
        if (state == true)
        {
            GameManager.SetGameMode(GameManager.enGameMode.Multiplayer);
            m_GameModeArcadeButton.color = Color.white;
            m_GameModeArcadeButton.spriteName = "Flat";

            m_GameModeMultiplayerButton.color = Color.green;
            m_GameModeMultiplayerButton.spriteName = "FlatBold";
        }
    }
    #endregion

    #region TRACK_SELECTION
    /// <summary>
    /// No value is stored here. PressedNext later reads which button is green to choose the road.
    /// </summary>
    void OnButtonReleasedTrackEasy(bool state)
    {
        if (state == true)
        {
            m_TrackSelectionEasyButton.color = Color.green;
            m_TrackSelectionEasyButton.spriteName = "FlatBold";
            m_TrackSelectionMediumButton.color = Color.white;
            m_TrackSelectionMediumButton.spriteName = "Flat";
        }
    }

    void OnButtonReleasedTrackMedium(bool state)
    {
        if (state == true)
        {
            m_TrackSelectionEasyButton.color = Color.white;
            m_TrackSelectionEasyButton.spriteName = "Flat";
            m_TrackSelectionMediumButton.color = Color.green;
            m_TrackSelectionMediumButton.spriteName = "FlatBold";
        }
    }
    #endregion

    #region DIFFICULTY
    /// <summary>
    /// Changes button colours only; the three difficulty handlers store nothing else.
    /// </summary>
    void OnButtonReleasedEasy(bool state)
    {
        if (state == true)
        {
            m_DifficultyEasyButton.color = Color.green;
            m_DifficultyEasyButton.spriteName = "FlatBold";
            m_DifficultyMediumButton.color = Color.white;
            m_DifficultyMediumButton.spriteName = "Flat";
            m_DifficultyHardButton.color = Color.white;
            m_DifficultyHardButton.spriteName = "Flat";
        }
    }

    void OnButtonReleasedMedium(bool state)
    {
        if (state == true)
        {
            m_DifficultyEasyButton.color = Color.white;
            m_DifficultyEasyButton.spriteName = "Flat";
            m_DifficultyMediumButton.color = Color.green;
            m_DifficultyMediumButton.spriteName = "FlatBold";
            m_DifficultyHardButton.color = Color.white;
            m_DifficultyHardButton.spriteName = "Flat";
        }
    }

    void OnButtonReleasedHard(bool state)
    {
        if (state == true)
        {
            m_DifficultyEasyButton.color = Color.white;
            m_DifficultyEasyButton.spriteName = "Flat";
            m_DifficultyMediumButton.color = Color.white;
            m_DifficultyMediumButton.spriteName = "Flat";
            m_DifficultyHardButton.color = Color.green;
            m_DifficultyHardButton.spriteName = "FlatBold";
        }
    }
    #endregion

    #region MULTIPLAYER
    /// <summary>
    /// The chosen mode decides in PressedNext whether friends are invited or a quick match starts.
    /// </summary>
    void OnButtonReleasedQuickMatch(bool state)
    {
        if (state == true)
        {
            m_MultiplayerMode = enMultiplayerMode.QuickMatch;
            m_QuickMatchButton.color = Color.green;
            m_QuickMatchButton.spriteName = "FlatBold";
            m_InviteFriendButton.color = Color.white;
            m_InviteFriendButton.spriteName = "Flat";
        }
    }

    void OnButtonReleasedInviteFriend(bool state)
    {
        if (state == true)
        {
            m_MultiplayerMode = enMultiplayerMode.InviteFriend;
            m_QuickMatchButton.color = Color.white;
            m_QuickMatchButton.spriteName = "Flat";
            m_InviteFriendButton.color = Color.green;
            m_InviteFriendButton.spriteName = "FlatBold";
        }
    }
    #endregion

    /// <summary>
    /// Toggles sign-in. DelayedCheckGooglePlaySignIn updates the sprite afterwards.
    /// </summary>
    void OnButtonReleasedSignInOut(bool state)
    {
        if (state == true && GooglePlayManager.Instance != null)
        {
            if (GooglePlayManager.Instance.IsAuthenticated())
            {
                GooglePlayManager.Instance.Disconnect();
            }
            else
            {
                GooglePlayManager.Instance.Connect();
            }
        }
    }

    /// <summary>
    /// Editing the name needs at least 5 online wins. The typed result is collected by Update, not
    /// here.
    /// </summary>
    void OnButtonReleasedLicensePlate(bool state)
    {
        if (state == true)
        {
            if (PlayerProfile.GetOnlineWins() >= 5)
            {
                m_currentKeyboard = TouchScreenKeyboard.Open(PlayerProfile.GetPlayerName());
            }
            else
            {
                ShowLicensePlateMessage();
            }
        }
    }

    /// <summary>
    /// Activates the panels and buttons for nextId and hides the others, optionally pushing the
    /// panel being left onto m_GuiSelections. Forward moves pass true and going back passes false,
    /// so Back retraces the path taken.
    /// </summary>
    void ShowGuiPanel(enGuiSelection nextId, bool addToLast)
    {
        if (addToLast)
        {
            m_GuiSelections.Push(m_currentPanel);
        }

        // Reset first, so only WaitingOnlineOpponent ends up with CANCEL and a grey reward icon;
        // every other panel gets BACK and black.
        m_BackButtonLabel.text = "BACK";
        m_RewardAdIcon.color = Color.black;

        switch (nextId)
        {
            // Only car selection shows the menu buttons and car arrows and hides Back.
            case enGuiSelection.PlayMode:
                m_PlayModePanel.SetActive(true);
                m_MenuButtonsPanel.SetActive(true);
                m_BackButton.gameObject.SetActive(false);
                m_NextButton.gameObject.SetActive(true);
                m_CarSelectionNextButton.gameObject.SetActive(true);
                m_CarSelectionPrevButton.gameObject.SetActive(true);
                m_GameModePanel.SetActive(false);
                m_TrackSelectionPanel.SetActive(false);
                m_DifficultyPanel.SetActive(false);
                m_MultiplayerPanel.SetActive(false);
                m_WaitingOnlineOpponentPanel.SetActive(false);
                m_TitleLabel.text = "CAR SELECTION";
                break;
            case enGuiSelection.GameMode:
                m_PlayModePanel.SetActive(false);
                m_MenuButtonsPanel.SetActive(false);
                m_BackButton.gameObject.SetActive(true);
                m_NextButton.gameObject.SetActive(true);
                m_CarSelectionNextButton.gameObject.SetActive(false);
                m_CarSelectionPrevButton.gameObject.SetActive(false);
                m_GameModePanel.SetActive(true);
                m_TrackSelectionPanel.SetActive(false);
                m_DifficultyPanel.SetActive(false);
                m_MultiplayerPanel.SetActive(false);
                m_WaitingOnlineOpponentPanel.SetActive(false);
                m_TitleLabel.text = "GAME MODE SELECTION";
                break;
            case enGuiSelection.TrackSelection:
                m_PlayModePanel.SetActive(false);
                m_MenuButtonsPanel.SetActive(false);
                m_BackButton.gameObject.SetActive(true);
                m_NextButton.gameObject.SetActive(true);
                m_CarSelectionNextButton.gameObject.SetActive(false);
                m_CarSelectionPrevButton.gameObject.SetActive(false);
                m_GameModePanel.SetActive(false);
                m_TrackSelectionPanel.SetActive(true);
                m_DifficultyPanel.SetActive(false);
                m_MultiplayerPanel.SetActive(false);
                m_WaitingOnlineOpponentPanel.SetActive(false);
                m_TitleLabel.text = "TRACK SELECTION";
                break;
            case enGuiSelection.Multiplayer:
                m_PlayModePanel.SetActive(false);
                m_MenuButtonsPanel.SetActive(false);
                m_BackButton.gameObject.SetActive(true);
                m_NextButton.gameObject.SetActive(true);
                m_CarSelectionNextButton.gameObject.SetActive(false);
                m_CarSelectionPrevButton.gameObject.SetActive(false);
                m_GameModePanel.SetActive(false);
                m_TrackSelectionPanel.SetActive(false);
                m_DifficultyPanel.SetActive(false);
                m_MultiplayerPanel.SetActive(true);
                m_WaitingOnlineOpponentPanel.SetActive(false);
                m_TitleLabel.text = "MULTIPLAYER";
                break;
            // Next is hidden here because the match result, not the player, moves the flow on.
            case enGuiSelection.WaitingOnlineOpponent:
                m_PlayModePanel.SetActive(false);
                m_MenuButtonsPanel.SetActive(false);
                m_BackButton.gameObject.SetActive(true);
                m_NextButton.gameObject.SetActive(false);
                m_CarSelectionNextButton.gameObject.SetActive(false);
                m_CarSelectionPrevButton.gameObject.SetActive(false);
                m_GameModePanel.SetActive(false);
                m_TrackSelectionPanel.SetActive(false);
                m_DifficultyPanel.SetActive(false);
                m_MultiplayerPanel.SetActive(false);
                m_WaitingOnlineOpponentPanel.SetActive(true);
                m_TitleLabel.text = "MULTIPLAYER";
                m_BackButtonLabel.text = "CANCEL";
                m_WaitingOnlineOpponentFailed.SetActive(false);
                m_WaitingOnlineOpponentWait.SetActive(true);
                m_RewardAdIcon.color = new Color32(128, 128, 128, 255);
                break;
        }

        // Set last, so the push above stored the previous panel.
        m_currentPanel = nextId;
    }

    /// <summary>
    /// Carries out the pending confirmation. UpgradeManager.BuyLevel handles the upgrade payment,
    /// and the sound and save happen only when it reports success. A purchase checks cash again
    /// because cash can change while the dialog is open. It then subtracts the car's m_NCost and
    /// adds the name only if absent, so the owned list holds no duplicates.
    /// </summary>
    void OnButtonReleasedEcYes(bool state)
    {
        if (state == false)
            return;

        switch (m_EcAction)
        {
            case enEcAction.UpgradeUpgrade:
                if (false == string.IsNullOrEmpty(m_PendingUpgrade))
                {
                    bool ret = UpgradeManager.Instance.BuyLevel(m_PendingUpgrade, GarageManager.Instance.GetCurrentCar());
                    if (ret == true)
                    {
                        PlayButtonSound();
                        PlayerProfile.Save();
                    }
                    UpdateCashLabel();
                }
                break;
            case enEcAction.UpgradeBuy:
                if (PlayerProfile.GetCash() >= GarageManager.Instance.GetCurrentCar().m_NCost)
                {
                    PlayerProfile.SetCash(PlayerProfile.GetCash() - GarageManager.Instance.GetCurrentCar().m_NCost);
                    PlayButtonSound();
                    if (!PlayerProfile.GetPurchasedCar().Contains(GarageManager.Instance.GetCurrentCar().name))
                        PlayerProfile.GetPurchasedCar().Add(GarageManager.Instance.GetCurrentCar().name);

                    PlayerProfile.Save();
                }
                UpdateCashLabel();
                break;
        }

        // Runs in every case, even when nothing was bought.
        CloseElementConfirmation();
    }

    void OnButtonReleasedEcNo(bool state)
    {
        if (state == false)
            return;

        CloseElementConfirmation();
    }

    void OnButtonReleasedMessageOk(bool state)
    {
        if (state == true)
        {
            m_MessagePanel.SetActive(false);
        }
    }

    #region FREE_COIN
    void OnButtonReleasedFreeCoin(bool state)
    {
        if (state == true)
        {
            m_FreeCoinPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Opens the store page and grants 3000 cash at once. The saved eligibility flag makes Start
    /// stop offering either button.
    /// </summary>
    void OnButtonReleasedFreeCoinYes(bool state)
    {
        if (state == true)
        {
            Application.OpenURL("market://details?id=com.example.racinggame");
            m_FreeCoinPanel.SetActive(false);

            PlayerProfile.SetCash(PlayerProfile.GetCash() + 3000);
            PlayerProfile.SetCoinEligibilityChecked(true);
            PlayerProfile.Save();

            m_FreeCoinButton.SetActive(false);
            UpdateCashLabel();
        }
    }

    void OnButtonReleasedFreeCoinNo(bool state)
    {
        if (state == true)
        {
            m_FreeCoinPanel.SetActive(false);
        }
    }

    void OnButtonReleasedInstallGame(bool state)
    {
        if (state == true)
        {
            m_InstallGamePanel.SetActive(true);
        }
    }

    /// <summary>
    /// Follows the free-coin path but grants no cash.
    /// </summary>
    void OnButtonReleasedInstallGameYes(bool state)
    {
        if (state == true)
        {
            Application.OpenURL("market://details?id=com.example.racinggame");
            m_InstallGamePanel.SetActive(false);

            PlayerProfile.SetCoinEligibilityChecked(true);
            PlayerProfile.Save();

            m_InstallGameButton.SetActive(false);
            UpdateCashLabel();
        }
    }

    void OnButtonReleasedInstallGameNo(bool state)
    {
        if (state == true)
        {
            m_InstallGamePanel.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// Ignored while waiting for an opponent. Unity Ads is preferred, and AdColony plays only when
    /// Unity Ads has nothing ready. Rewards come back through HandleShowResult or
    /// HandleVirtualCurrencyReward.
    /// </summary>
    void OnButtonReleasedRewardAd(bool state)
    {
        if (state == true && m_currentPanel != enGuiSelection.WaitingOnlineOpponent)
        {
            if (Advertisement.IsReady(kRewardedVideoPlacement) || AdColonyHandler.isAdAvailable())
            {
                if (Advertisement.IsReady(kRewardedVideoPlacement))
                {
                    Advertisement.Show(kRewardedVideoPlacement, m_ShowOptions);
                }
                else if (AdColonyHandler.isAdAvailable())
                {
                    AdColonyHandler.ShowRewardedVideo();
                }
            }
        }
    }

    void OnButtonReleasedNext(bool state)
    {
        if (state == true)
        {
            PressedNext();
        }
    }

    /// <summary>
    /// Loads a track only for an owned car. It saves the car as selected, hides the sign-in button
    /// and starts the async load whose progress Update draws. For an unowned or missing car nothing
    /// happens, including when OnRoomConnected calls it.
    /// </summary>
    void LoadTrack()
    {
        if (null != GarageManager.Instance.GetCurrentCar() && PlayerProfile.GetPurchasedCar().Contains(GarageManager.Instance.GetCurrentCar().name))
        {
            PlayerProfile.SetSelectedCar(GarageManager.Instance.GetCurrentCar().name);
            PlayerProfile.Save();

            m_SignInOutButton.gameObject.SetActive(false);

            m_AsyncOperation = SceneManager.LoadSceneAsync(m_CurrentRoad);

            m_LoadingProgressCursor.gameObject.SetActive(true);
            m_LoadingProgressBar.gameObject.SetActive(true);
            // Starts the cursor at the left screen edge, half the NGUI screen width left of
            // centre.
            m_LoadingProgressCursor.transform.localPosition = new Vector3(-NGUITools.screenSize.x / 2f, m_LoadingProgressCursor.transform.localPosition.y, m_LoadingProgressCursor.transform.localPosition.z);
            m_LoadingPanel.SetActive(true);
        }
    }

    /// <summary>
    /// UpdateCashLabel has to follow every car change so the bars, costs and lock match the new
    /// car.
    /// </summary>
    void OnButtonReleasedNextCar(bool state)
    {
        if (state == true)
        {
            GarageManager.Instance.NextCar();
            UpdateCashLabel();
        }
    }

    void OnButtonReleasedPrevCar(bool state)
    {
        if (state == true)
        {
            GarageManager.Instance.PrevCar();
            UpdateCashLabel();
        }
    }

    #region UPGRADES
    /// <summary>
    /// Opens the upgrade confirmation only when this car has a Speed upgrade name and the player
    /// can pay its cost; otherwise the press does nothing. The handling, braking and nitro handlers
    /// below take the same steps for their own stat.
    /// </summary>
    void OnButtonUpSpeedUp(bool state)
    {
        if (state == true && null != GarageManager.Instance.GetCurrentCar())
        {
            string upgradeName = null;
            if (UpgradeManager.Instance.GetName(GarageManager.Instance.GetCurrentCar().name, UpgradeManager.EnUpgradeType.Speed, ref upgradeName))
            {
                int iUpgradeCost = UpgradeManager.Instance.GetCost(upgradeName);
                if (PlayerProfile.GetCash() >= iUpgradeCost)
                {
                    ShowUpgradeAlert(upgradeName);
                }
            }
        }
    }

    void OnButtonUpHandlingUp(bool state)
    {
        if (state == true && null != GarageManager.Instance.GetCurrentCar())
        {
            string upgradeName = null;
            if (UpgradeManager.Instance.GetName(GarageManager.Instance.GetCurrentCar().name, UpgradeManager.EnUpgradeType.Handling, ref upgradeName))
            {
                int iUpgradeCost = UpgradeManager.Instance.GetCost(upgradeName);
                if (PlayerProfile.GetCash() >= iUpgradeCost)
                {
                    ShowUpgradeAlert(upgradeName);
                }
            }
        }
    }

    void OnButtonUpBrakingUp(bool state)
    {
        if (state == true && null != GarageManager.Instance.GetCurrentCar())
        {
            string upgradeName = null;
            if (UpgradeManager.Instance.GetName(GarageManager.Instance.GetCurrentCar().name, UpgradeManager.EnUpgradeType.Braking, ref upgradeName))
            {
                int iUpgradeCost = UpgradeManager.Instance.GetCost(upgradeName);
                if (PlayerProfile.GetCash() >= iUpgradeCost)
                {
                    ShowUpgradeAlert(upgradeName);
                }
            }
        }
    }

    void OnButtonUpNitroUp(bool state)
    {
        if (state == true && null != GarageManager.Instance.GetCurrentCar())
        {
            string upgradeName = null;
            if (UpgradeManager.Instance.GetName(GarageManager.Instance.GetCurrentCar().name, UpgradeManager.EnUpgradeType.Nitro, ref upgradeName))
            {
                int iUpgradeCost = UpgradeManager.Instance.GetCost(upgradeName);
                if (PlayerProfile.GetCash() >= iUpgradeCost)
                {
                    ShowUpgradeAlert(upgradeName);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Asks for confirmation only when the car is affordable; OnButtonReleasedEcYes checks the cost
    /// again.
    /// </summary>
    void OnButtonReleasedPurchaseCar(bool state)
    {
        if (state == true && PlayerProfile.GetCash() >= GarageManager.Instance.GetCurrentCar().m_NCost)
        {
            ShowBuyAlert();
        }
    }

    void OnButtonReleasedBack(bool state)
    {
        if (state == true)
        {
            ReturnAction();
        }
    }

    void OnButtonReleasedOptions(bool state)
    {
        if (state == true)
        {
            m_OptionsPanel.SetActive(true);
        }
    }

    /// <summary>
    /// When signed in, shows a waiting message and starts a cloud load, which ends in OnCloudLoaded
    /// or OnCloudFailed. Otherwise the press only starts sign-in, and the player presses again
    /// afterwards.
    /// </summary>
    void OnButtonReleasedSavedGames(bool state)
    {
        if (state == true && GooglePlayManager.Instance != null)
        {
            if (GooglePlayManager.Instance.IsAuthenticated())
            {
                ShowCheckingCloudMessage();
                GooglePlayManager.Instance.LoadFromCloud();
            }
            else
            {
                GooglePlayManager.Instance.Connect();
            }
        }
    }

    #region OPTIONS
    /// <summary>
    /// true restores full volume and false mutes. Both store the level, and Start reads it again on
    /// the next launch.
    /// </summary>
    void OnMutePressed(bool state)
    {
        if (state)
        {
            PlayerProfile.SetMasterVolume(1f);
            AudioListener.volume = 1f;
        }
        else
        {
            PlayerProfile.SetMasterVolume(0f);
            AudioListener.volume = 0f;
        }
        UpdateMasterVolumeLabel();
    }

    void UpdateMusicOnOffLabel()
    {
        if (PlayerProfile.GetMusicOn())
        {
            m_MusicOnOffLabel.text = "On";
        }
        else
        {
            m_MusicOnOffLabel.text = "Off";
        }
    }

    void UpdateMasterVolumeLabel()
    {
        if (PlayerProfile.GetMasterVolume() > 0.5f)
        {
            m_MasterVolumeLabel.text = "On";
        }
        else
        {
            m_MasterVolumeLabel.text = "Off";
        }
    }

    /// <summary>
    /// Flips the stored flag and its label. The options close button later calls
    /// PlayerProfile.Save.
    /// </summary>
    void OnButtonReleased_MusicOnOff()
    {
        PlayerProfile.SetMusicOn(!PlayerProfile.GetMusicOn());
        UpdateMusicOnOffLabel();
    }

    void UpdateGameModeLabel()
    {
        if (PlayerProfile.GetGameModeAuto())
        {
            m_AutoManualLabel.text = "Auto";
        }
        else
        {
            m_AutoManualLabel.text = "Manual";
        }
    }

    void OnButtonReleasedMusic(bool state)
    {
        if (state == true)
        {
            OnButtonReleased_MusicOnOff();
        }
    }

    /// <summary>
    /// Toggles using the same 0.5 threshold as Start and UpdateMasterVolumeLabel.
    /// </summary>
    void OnButtonReleasedMute(bool state)
    {
        if (state == true)
        {
            if (PlayerProfile.GetMasterVolume() > 0.5f)
            {
                OnMutePressed(false);
            }
            else
            {
                OnMutePressed(true);
            }
        }
    }

    /// <summary>
    /// Flips between Auto and Manual; the options close button saves the change.
    /// </summary>
    void OnButtonReleasedGameMode(bool state)
    {
        if (state == true)
        {
            PlayerProfile.SetGameModeAuto(!PlayerProfile.GetGameModeAuto());
            UpdateGameModeLabel();
        }
    }

    /// <summary>
    /// Saves every option change made while the panel was open.
    /// </summary>
    void OnButtonReleasedOptionsClose(bool state)
    {
        if (state == true)
        {
            PlayerProfile.Save();
            m_OptionsPanel.gameObject.SetActive(false);
        }
    }
    #endregion

    #region SAVED_GAMES
    /// <summary>
    /// Opens the confirmation and hides the saved-games panel; the upload waits for Yes.
    /// </summary>
    void OnButtonReleasedSaveToCloud(bool state)
    {
        if (state == true)
        {
            m_CloudAction = enCloudAction.Save;
            m_CloudConfirmationMessage.text = "Cloud data will be overwritten. Continue?";
            m_CloudConfirmationPanel.SetActive(true);
            m_SavedGamesPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Same as save, except that a later Yes overwrites local data with the cloud copy.
    /// </summary>
    void OnButtonReleasedLoadFromCloud(bool state)
    {
        if (state == true)
        {
            m_CloudAction = enCloudAction.Load;
            m_CloudConfirmationMessage.text = "Local data will be overwritten. Continue?";
            m_CloudConfirmationPanel.SetActive(true);
            m_SavedGamesPanel.SetActive(false);
        }
    }

    void OnButtonReleasedSavedGamesClose(bool state)
    {
        if (state == true)
        {
            m_SavedGamesPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Save uploads through GooglePlayManager and reports back through OnCloudSaved. Load does not
    /// fetch again: CloudData.Apply uses the data fetched when the saved-games panel opened, then
    /// the labels refresh.
    /// </summary>
    void OnButtonReleasedCloudYes(bool state)
    {
        if (state == true)
        {
            m_CloudConfirmationPanel.SetActive(false);
            if (m_CloudAction == enCloudAction.Save)
            {
                if (GooglePlayManager.Instance != null)
                {
                    GooglePlayManager.Instance.SaveToCloud();
                }
            }
            else if (m_CloudAction == enCloudAction.Load)
            {
                CloudData.Apply();
                ShowCloudLoadedMessage();
                UpdateCashLabel();
            }
        }
    }

    void OnButtonReleasedCloudNo(bool state)
    {
        if (state == true)
        {
            m_CloudConfirmationPanel.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// When not signed in, the press starts Connect instead; the leaderboard button below follows
    /// the same rule.
    /// </summary>
    void OnButtonReleasedAchievements(bool state)
    {
        if (state == true && GooglePlayManager.Instance != null)
        {
            if (GooglePlayManager.Instance.IsAuthenticated())
            {
                GooglePlayManager.Instance.ShowAchievements();
            }
            else
            {
                GooglePlayManager.Instance.Connect();
            }
        }
    }

    void OnButtonReleasedLeaderboards(bool state)
    {
        if (state == true && GooglePlayManager.Instance != null)
        {
            if (GooglePlayManager.Instance.IsAuthenticated())
            {
                GooglePlayManager.Instance.ShowLeaderboards();
            }
            else
            {
                GooglePlayManager.Instance.Connect();
            }
        }
    }

    /// <summary>
    /// Switches the menu buttons and Back together, so exactly one of the two is visible.
    /// </summary>
    void SetMenuButtonsHidden(bool hidden)
    {
        m_MenuButtonsPanel.SetActive(!hidden);
        m_BackButton.gameObject.SetActive(hidden);
    }

    /// <summary>
    /// Each frame runs the one-time setup, colours the Next label, then either draws load progress
    /// or handles Escape and F1, and finally spins the wait icon and polls the name keyboard.
    /// </summary>
    void Update ()
    {
        // By the first Update, Start has run, so the cash label and upgrade widgets can be filled.
        // The progress widgets stay hidden until LoadTrack shows them.
        if (m_bFirstUpdate)
        {
            m_bFirstUpdate = false;

            m_LoadingProgressCursor.gameObject.SetActive(false);
            m_LoadingProgressBar.gameObject.SetActive(false);

            UpdateCashLabel();
        }

        UpdateBackgroundColorSelected();

        // Progress plus 0.05, scaled to a 1280-unit bar. Example: progress 0.45 gives 0.5, so the
        // bar is 640 wide and the cursor sits at -640 + 640 = 0, the centre.
        if (m_AsyncOperation != null)
        {
            float fBarWidth = 1280f;

            float fProgress = m_AsyncOperation.progress + 0.05f;

            m_LoadingProgressCursor.transform.localPosition = new Vector3(-fBarWidth / 2f + (fBarWidth * fProgress), m_LoadingProgressBar.transform.localPosition.y, m_LoadingProgressBar.transform.localPosition.z);
            m_LoadingProgressBar.width = (int)(fBarWidth * fProgress);
        }
        else if (Input.GetKeyDown(KeyCode.Escape))
        {
            ReturnAction();
        }
        else if (Input.GetKeyUp(KeyCode.F1))
        {
            // Saves a screenshot named by the local date and time, down to seconds.
            Application.CaptureScreenshot(System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".png");
        }

        // Rotates -120 degrees per second about z, one full turn every 3 seconds.
        if (m_WaitingOnlineOpponentWait.activeSelf)
        {
            m_WaitingOnlineOpponentWait.transform.Rotate(0f, 0f, -Time.deltaTime * 120f);
        }

        // The keyboard is polled because TouchScreenKeyboard gives no callback. The name is
        // trimmed and cut to 15 characters, a cancelled entry keeps the current name, and an empty
        // entry is stored as an empty string.
        if (m_currentKeyboard != null && m_currentKeyboard.done)
        {
            string text = m_currentKeyboard.wasCanceled ? PlayerProfile.GetPlayerName() : m_currentKeyboard.text;

            if (string.IsNullOrEmpty(text))
            {
                text = string.Empty;
            }
            else
            {
                text = text.Trim();

                if (text.Length > 15)
                {
                    text = text.Substring(0, 15);
                }
            }

            // After saving, the label and the current car both show the stored name.
            PlayerProfile.SetPlayerName(text);

            m_PlayerNameLabel.text = PlayerProfile.GetPlayerName();
            if (null != GarageManager.Instance.GetCurrentCar())
            {
                GarageManager.Instance.GetCurrentCar().SetPlayerName(PlayerProfile.GetPlayerName());
            }

            m_currentKeyboard = null;
        }
    }

    /// <summary>
    /// Back and Escape share this method. While a Chartboost view is up it does nothing. Otherwise
    /// one press closes only the first open overlay in the order checked below. With none open, car
    /// selection closes the confirmation or asks to quit, and any other panel returns to the popped
    /// panel, or to PlayMode if the stack is empty.
    /// </summary>
    void ReturnAction()
    {
        if (Chartboost.isAnyViewVisible())
            return;

        if (m_MessagePanel.activeSelf)
        {
            m_MessagePanel.SetActive(false);
            return;
        }
        if (m_OptionsPanel.activeSelf)
        {
            m_OptionsPanel.SetActive(false);
            return;
        }
        if (m_QuitPanel.activeSelf)
        {
            m_QuitPanel.SetActive(false);
            return;
        }
        if (m_SavedGamesPanel.activeSelf)
        {
            m_SavedGamesPanel.SetActive(false);
            return;
        }
        if (m_CloudConfirmationPanel.activeSelf)
        {
            m_CloudConfirmationPanel.SetActive(false);
            return;
        }
        if (m_FreeCoinPanel.activeSelf)
        {
            m_FreeCoinPanel.SetActive(false);
            return;
        }
        if (m_InstallGamePanel.activeSelf)
        {
            m_InstallGamePanel.SetActive(false);
            return;
        }

        // On car selection Back never changes panels; it only closes the confirmation or opens the
        // quit dialog.
        if (m_currentPanel == enGuiSelection.PlayMode)
        {
            if (m_FreeCoinPanel.activeSelf)
            {
                m_FreeCoinPanel.SetActive(false);
                return;
            }

            if (m_ElementConfirmationCaptionPanel.activeSelf)
            {
                CloseElementConfirmation();
            }
            else
            {
                ShowQuit();
            }
            return;
        }

        // Leaving the waiting panel also leaves the Google Play room.
        if (m_currentPanel == enGuiSelection.WaitingOnlineOpponent && GooglePlayManager.Instance != null)
        {
            GooglePlayManager.Instance.LeaveRoom();
        }

        enGuiSelection nextPanel = enGuiSelection.PlayMode;

        if (m_GuiSelections.Count > 0)
        {
            nextPanel = m_GuiSelections.Pop();
        }

        ShowGuiPanel(nextPanel, false);
    }

    /// <summary>
    /// Advances from the current panel, but may show an interstitial instead. Outside the
    /// Multiplayer panel and at least 9 real seconds after the last one, a press has a 10% chance
    /// to show an ad and do nothing else, so the player presses again. Example at the default 0.1:
    /// 0.1 x 0.1 = 1% of eligible presses try Chartboost, and 9% go to AdmobHandler.
    /// </summary>
    void PressedNext()
    {
        if (m_currentPanel != enGuiSelection.Multiplayer && Time.realtimeSinceStartup - m_LastInterstitialTime > 9f)
        {
            float rnd = UnityEngine.Random.Range(0f, 1f);
            if (rnd < 0.1f)
            {
                float rndChartboost = UnityEngine.Random.Range(0f, 1f);
                if (rndChartboost < m_currentFreecoinPercentage)
                {
                    bool chartboostInterstitialShown = RequestChartboostInterstitialVideo();
                    if (chartboostInterstitialShown == false)
                    {
                        AdmobHandler.Show();
                    }
                }
                else
                {
                    AdmobHandler.Show();
                }
                // Recorded in both branches, which restarts the 9-second gap.
                m_LastInterstitialTime = Time.realtimeSinceStartup;
                return;
            }
        }

        if (null != GarageManager.Instance.GetCurrentCar())
        {
            switch (m_currentPanel)
            {
                // An unowned car cannot move past car selection.
                case enGuiSelection.PlayMode:
                    if (PlayerProfile.GetPurchasedCar().Contains(GarageManager.Instance.GetCurrentCar().name))
                    {
                        ShowGuiPanel(enGuiSelection.GameMode, true);
                    }
                    break;
                // Multiplayer needs a signed-in Google Play player; Arcade loads road1 directly
                // without further panels.
                case enGuiSelection.GameMode:
                    if (GameManager.CurrGameMode() == GameManager.enGameMode.Multiplayer)
                    {
                        if (GooglePlayManager.Instance != null)
                        {
                            if (GooglePlayManager.Instance.IsAuthenticated())
                            {
                                ShowGuiPanel(enGuiSelection.Multiplayer, true);
                            }
                            else
                            {
                                ShowSignInRequiredMessage();
                            }
                        }
                        else
                        {
                            ShowSignInRequiredMessage();
                        }
                    }
                    else if (GameManager.CurrGameMode() == GameManager.enGameMode.Arcade)
                    {
                        m_CurrentRoad = "road1";
                        LoadTrack();
                    }
                    break;
                // The waiting panel is pushed first, so Cancel returns here. The same road1
                // variant is passed for invites and quick matches, and OnRoomConnected continues
                // once a room is ready.
                case enGuiSelection.Multiplayer:
                    ShowGuiPanel(enGuiSelection.WaitingOnlineOpponent, true);
                    uint variant = GameManager.GetTrackVariant("road1");
                    if (m_MultiplayerMode == enMultiplayerMode.InviteFriend)
                    {
                        m_WaitingOnlineOpponentText.text = "Waiting for your friend to accept...";
                        GooglePlayManager.InviteFriends(variant);
                    }
                    else
                    {
                        m_WaitingOnlineOpponentText.text = "Searching for an opponent...";
                        GooglePlayManager.StartQuickMatch(variant);
                    }
                    break;
                // The road follows the green button: Easy gives s, Medium gives t1, and neither
                // green gives road1.
                case enGuiSelection.TrackSelection:
                    if (m_TrackSelectionEasyButton.color == Color.green)
                    {
                        m_CurrentRoad = "s";
                    }
                    else if (m_TrackSelectionMediumButton.color == Color.green)
                    {
                        m_CurrentRoad = "t1";
                    }
                    else
                    {
                        m_CurrentRoad = "road1";
                    }
                    LoadTrack();
                    break;
            }
        }
    }

    #region MESSAGES
    /// <summary>
    /// All messages share one panel. Setting the title and text and then activating the panel
    /// replaces any message already showing.
    /// </summary>
    void ShowSignInRequiredMessage()
    {
        m_MessageTitle.text = "Warning";
        m_MessageText.text = "In order to play online race, you must login to games services.";
        m_MessagePanel.SetActive(true);
    }

    void ShowLicensePlateMessage()
    {
        m_MessageTitle.text = "License Plate";
        m_MessageText.text = "To modify license plate, you need to win 5 online races!";
        m_MessagePanel.SetActive(true);
    }

    void ShowRewardMessage(int amount)
    {
        m_MessageTitle.text = "Reward";
        m_MessageText.text = string.Format("You have won {0} cash!", amount);
        m_MessagePanel.SetActive(true);
    }

    void ShowCloudSavedMessage()
    {
        m_MessageTitle.text = "Save";
        m_MessageText.text = "Saved to cloud successfully!";
        m_MessagePanel.SetActive(true);
    }

    void ShowCloudLoadedMessage()
    {
        m_MessageTitle.text = "Load";
        m_MessageText.text = "Loaded from cloud successfully!";
        m_MessagePanel.SetActive(true);
    }

    void ShowCheckingCloudMessage()
    {
        m_MessageTitle.text = "Saved Games";
        m_MessageText.text = "Checking cloud, please wait...";
        m_MessagePanel.SetActive(true);
    }
    #endregion

    #region UPDATE_GUI_INGARAGE
    /// <summary>
    /// Greys the Next label while the current car is not owned, matching PressedNext's refusal to
    /// advance.
    /// </summary>
    void UpdateBackgroundColorSelected()
    {
        if (null != GarageManager.Instance.GetCurrentCar())
        {
            if (PlayerProfile.GetPurchasedCar().Contains(GarageManager.Instance.GetCurrentCar().name))
            {
                m_NextButtonLabel.color = Color.black;
            }
            else
            {
                m_NextButtonLabel.color = new Color32(128, 128, 128, 255);
            }
        }
    }

    /// <summary>
    /// Refreshes cash and, for the current car, either the four upgrade buttons with their costs
    /// and tints (owned) or the lock with the car price tinted by affordability (not owned). The
    /// stat bars are drawn in both cases.
    /// </summary>
    void UpdateCashLabel()
    {
        m_PlayModeCashLabel.text = PlayerProfile.GetCash().ToString();

        if ( null != GarageManager.Instance.GetCurrentCar() )
        {
            if ( PlayerProfile.GetPurchasedCar().Contains( GarageManager.Instance.GetCurrentCar().name ) )
            {
                OnLoadMenuStatsUpgrades( m_PlayModeSpeedUpgradeUp, m_PlayModeSpeedUpgradeCost, UpgradeManager.EnUpgradeType.Speed );
                OnLoadMenuStatsUpgrades( m_PlayModeHandlingUpgradeUp, m_PlayModeHandlingUpgradeCost, UpgradeManager.EnUpgradeType.Handling );
                OnLoadMenuStatsUpgrades( m_PlayModeBrakingUpgradeUp, m_PlayModeBrakingUpgradeCost, UpgradeManager.EnUpgradeType.Braking );
                OnLoadMenuStatsUpgrades( m_PlayModeNitroUpgradeUp, m_PlayModeNitroUpgradeCost, UpgradeManager.EnUpgradeType.Nitro );

                m_PlayModeUpgradePanelLock.gameObject.SetActive( false );
            }
            else
            {
                m_PlayModeSpeedUpgradeUp.gameObject.SetActive( false );
                m_PlayModeHandlingUpgradeUp.gameObject.SetActive( false );
                m_PlayModeBrakingUpgradeUp.gameObject.SetActive( false );
                m_PlayModeNitroUpgradeUp.gameObject.SetActive( false );

                m_PlayModeUpgradePanelLock.gameObject.SetActive( true );
                m_BuyCarCostLabel.text = GarageManager.Instance.GetCurrentCar().m_NCost.ToString();
                if ( PlayerProfile.GetCash() >= GarageManager.Instance.GetCurrentCar().m_NCost )
                {
                    m_BuyCarButton.color = m_buyableColor;
                }
                else
                {
                    m_BuyCarButton.color = m_NotBuyableColor;
                }
            }

            // Each bar is the parent sprite's width times the stat, and the cursor places the
            // maximum, with 0 at the parent's left edge. Example: width 200, m_FSpeed 0.4 and
            // m_FSpeedMax 0.75 give a bar 80 wide and a cursor at 150 - 100 = 50. Handling,
            // braking and nitro repeat the same formula.
            float fWidth = m_PlayModeSpeedUpgradeBar.transform.parent.GetComponent<UISprite>().width;
            m_PlayModeSpeedUpgradeBar.width = (int)(GarageManager.Instance.GetCurrentCar().m_FSpeed * fWidth);
            m_PlayModeSpeedUpgradeCursor.transform.localPosition = new Vector3(GarageManager.Instance.GetCurrentCar().m_FSpeedMax * fWidth - (fWidth / 2f), 0f, 0f);

            fWidth = m_PlayModeHandlingUpgradeBar.transform.parent.GetComponent<UISprite>().width;
            m_PlayModeHandlingUpgradeBar.width = (int)(GarageManager.Instance.GetCurrentCar().m_FHand * fWidth);
            m_PlayModeHandlingUpgradeCursor.transform.localPosition = new Vector3(GarageManager.Instance.GetCurrentCar().m_FHandMax * fWidth - (fWidth / 2f), 0f, 0f);

            fWidth = m_PlayModeBrakingUpgradeBar.transform.parent.GetComponent<UISprite>().width;
            m_PlayModeBrakingUpgradeBar.width = (int)(GarageManager.Instance.GetCurrentCar().m_FBrakes * fWidth);
            m_PlayModeBrakingUpgradeCursor.transform.localPosition = new Vector3(GarageManager.Instance.GetCurrentCar().m_FBrakesMax * fWidth - (fWidth / 2f), 0f, 0f);

            fWidth = m_PlayModeNitroUpgradeBar.transform.parent.GetComponent<UISprite>().width;
            m_PlayModeNitroUpgradeBar.width = (int)(GarageManager.Instance.GetCurrentCar().m_FNitro * fWidth);
            m_PlayModeNitroUpgradeCursor.transform.localPosition = new Vector3(GarageManager.Instance.GetCurrentCar().m_FNitroMax * fWidth - (fWidth / 2f), 0f, 0f);
        }
    }

    /// <summary>
    /// Shows one upgrade button with its next cost, tinted by affordability, when UpgradeManager
    /// names an upgrade for this car and stat. With no name the button is hidden.
    /// </summary>
    void OnLoadMenuStatsUpgrades( UISprite button, UILabel cost, UpgradeManager.EnUpgradeType type )
    {
        if ( null != GarageManager.Instance.GetCurrentCar() )
        {
            string upgradeName = null;
            if ( UpgradeManager.Instance.GetName( GarageManager.Instance.GetCurrentCar().name, type, ref upgradeName ) )
            {
                button.gameObject.SetActive( true );

                int iUpgradeCost = UpgradeManager.Instance.GetCost( upgradeName );
                cost.text = iUpgradeCost.ToString();

                if( PlayerProfile.GetCash() >= iUpgradeCost )
                {
                    button.color = m_buyableColor;
                }
                else
                {
                    button.color = m_NotBuyableColor;
                }
            }
            else
            {
                button.gameObject.SetActive( false );
            }
        }
    }
    #endregion

    /// <summary>
    /// Main panels tracked by m_currentPanel and stored on the back stack.
    /// </summary>
    public enum enGuiSelection
    {
        PlayMode = 0,
        GameMode = 1,
        TrackSelection = 2,
        Multiplayer = 3,
        WaitingOnlineOpponent = 4
    }

    /// <summary>
    /// Tells OnButtonReleasedCloudYes whether to upload or to apply the fetched cloud data.
    /// </summary>
    enum enCloudAction
    {
        Save = 0,
        Load = 1
    }

    /// <summary>
    /// Cancel is the idle value. Yes matches no case for it and only closes the dialog.
    /// </summary>
    enum enEcAction
    {
        Cancel = 0,
        UpgradeUpgrade = 1,
        UpgradeBuy = 2,
        PurchaseMore = 3
    }

    enum enMultiplayerMode
    {
        QuickMatch = 0,
        InviteFriend = 1
    }
}
