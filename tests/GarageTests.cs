/*
 * Drives the garage scene the way a player would, then checks what the screen shows, what
 * PlayerProfile saved, how many interstitials ran and the Google Play sign-in state. Each test
 * gets a fresh engine and data folder from GameTest, so steps within a test build on each other
 * while tests stay independent. The helpers find UI objects by GameObject name and read
 * GuiInGarage's fields by reflection. Reload makes later asserts check the saved values rather
 * than the in-memory ones, and Relaunch starts a new session on the same folder. Press runs
 * through the input line runner; Touch only sends the press messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using Xunit;

/// <summary>
/// The garage screen's jobs, driven by touches and keys in the start's garage scene.
/// </summary>
public class GarageTests : GameTest
{
    /// <summary>
    /// Color32 channels run 0 to 255 and convert to Color's 0 to 1, so an alpha of 192 compares as
    /// about 0.75.
    /// </summary>
    static readonly Color Buyable = new Color32(157, 255, 0, 192);
    static readonly Color NotBuyable = new Color32(255, 0, 0, 192);
    /// <summary>
    /// This order fixes the order of the four values Bars returns and the expected arrays below.
    /// </summary>
    static readonly string[] Stats = { "Speed", "Handling", "Braking", "Nitro" };

    static void Press(string name)
    {
        // Goes through the same "press NAME" line the start reads, unlike Touch below.
        Input("press " + name);
    }

    /// <summary>
    /// A touch without running a frame, to see the screen before the Google Play stand-in answers.
    /// </summary>
    static void Touch(string name)
    {
        GameObject button = GameObject.Find(name);
        // GameObject.Find returns only active objects, so this throws if the button is hidden; the
        // press and release pair is what a tap sends.
        button.SendMessage("OnPress", true);
        button.SendMessage("OnPress", false);
    }

    static UISprite Sprite(string name)
    {
        // Throws on a hidden object or one without a UISprite, so call it only on sprites the test
        // expects to be shown.
        return GameObject.Find(name).GetComponent<UISprite>();
    }

    static GooglePlayManager Play
    {
        get { return GooglePlayManager.Instance; }
    }

    static string[] Labels(GuiInGarage gui, params string[] names)
    {
        // The names are GuiInGarage field names, not GameObject names; a renamed field fails only
        // when the test runs.
        return names.Select(name => Field<UILabel>(gui, name).text).ToArray();
    }

    static int[] Bars(string part)
    {
        // With "Bar", each stat bar's width; with anything else, each cursor's local x. Rounding
        // lets a position such as 59.6 compare exactly with 60.
        return Stats.Select(stat => (int)Math.Round(part == "Bar" ? Sprite("m_PlayMode" + stat + "UpgradeBar").width
            : Sprite("m_PlayMode" + stat + "UpgradeCursor").transform.localPosition.x)).ToArray();
    }

    /// <summary>
    /// Reads PlayerPrefs back from the data folder, dropping what was not saved.
    /// </summary>
    void Reload()
    {
        // Pointing at the same folder again drops values that were only held in memory, so an
        // assert after this proves the value was written.
        Application.persistentDataPath = dataPath;
    }

    /// <summary>
    /// A new session on the same data folder.
    /// </summary>
    GuiInGarage Relaunch()
    {
        // Checks the first session's exceptions before Reset, the same order Dispose uses when it
        // copies them before resetting.
        Assert.Empty(Engine.exceptions);
        Engine.Reset(dataPath);
        // Scenes are registered again after Reset, as the GameTest constructor does.
        Scenes.Register();
        return OpenGarage();
    }

    [Fact]
    public void OpeningShowsTheProfileSignsInAndRollsOneInterstitial()
    {
        // At 1080 pixels high, first-launch music reads "On"; the options test opens at 720 and
        // reads "Off".
        Screen.height = 1080;
        int ads = Interstitials();
        GuiInGarage gui = OpenGarage();
        Assert.Equal(ads + 1, Interstitials());
        Assert.True(Play.IsAuthenticated());
        string[] labels = { "m_PlayModeCashLabel", "m_PlayerNameLabel", "m_MusicOnOffLabel", "m_MasterVolumeLabel", "m_AutoManualLabel" };
        // A first launch starts with 6000 cash, an empty name, sound on and the automatic gearbox.
        Assert.Equal(new[] { "6000", "", "On", "On", "Auto" }, Labels(gui, labels));

        // A later launch leaves music as it was and signs in only after a signed-in session.
        Play.Disconnect();
        PlayerProfile.SetCash(1234);
        PlayerProfile.SetPlayerName("Ann");
        PlayerProfile.SetMasterVolume(0f);
        PlayerProfile.SetGameModeAuto(false);
        gui = Relaunch();
        Assert.False(Play.IsAuthenticated());
        // Music keeps its first-launch value, while the saved master volume of 0 reaches both the
        // label and AudioListener.volume.
        Assert.Equal(new[] { "1234", "Ann", "On", "Off", "Manual" }, Labels(gui, labels));
        Assert.Equal(0f, AudioListener.volume);
        Play.Connect();
        Relaunch();
        Assert.True(Play.IsAuthenticated());
    }

    [Fact]
    public void BrowsingShowsUpgradesForAnOwnedCarAndTheLockAndPriceForAnother()
    {
        OpenGarage();
        Assert.Equal("500", Text("m_PlayModeSpeedUpgradeCost"));
        Assert.All(Stats, stat => Assert.Equal(Buyable, Sprite("m_PlayMode" + stat + "UpgradeUp").color));
        // The default car's bar widths in Stats order; the cursors below show the base level
        // inside each bar.
        Assert.Equal(new[] { 100, 80, 100, 60 }, Bars("Bar"));
        Assert.Equal(new[] { 60, 40, 80, 20 }, Bars("Cursor"));
        Assert.False(Shown("m_PlayModeUpgradePanelLock"));
        // The Next label is black for an owned car and grey for one that is not owned.
        Assert.Equal(Color.black, GameObject.Find("m_NextButtonLabel").GetComponent<UILabel>().color);

        Press("m_CarSelectionNextButton");
        Assert.True(Shown("m_PlayModeUpgradePanelLock"));
        Assert.DoesNotContain(Stats, stat => Shown("m_PlayMode" + stat + "UpgradeUp"));
        Assert.Equal("3000", Text("m_BuyCarCostLabel"));
        Assert.Equal(Buyable, Sprite("m_BuyCarButton").color);
        Assert.Equal(new[] { 120, 100, 80, 80 }, Bars("Bar"));
        Assert.Equal((Color)new Color32(128, 128, 128, 255), GameObject.Find("m_NextButtonLabel").GetComponent<UILabel>().color);

        Press("m_CarSelectionNextButton");
        Assert.Equal("9000", Text("m_BuyCarCostLabel"));
        Assert.Equal(NotBuyable, Sprite("m_BuyCarButton").color);
        // The third Next lands on an owned car again, and 400 cash is below its 500 speed upgrade,
        // so the arrow turns red.
        PlayerProfile.SetCash(400);
        Press("m_CarSelectionNextButton");
        Assert.Equal(NotBuyable, Sprite("m_PlayModeSpeedUpgradeUp").color);
    }

    /// <summary>
    /// Buy and its price show for a car not owned only; the garage opens on the selected car.
    /// </summary>
    [Fact]
    public void BuyingACarChargesItsPriceAndKeepsItButNotWithTooLittleCash()
    {
        OpenGarage();
        Assert.False(Shown("m_BuyCarButton"));
        Press("m_CarSelectionNextButton");
        Press("m_BuyCarButton");
        Press("m_ElementConfirmationYesButton");
        Assert.False(Shown("m_ElementConfirmationCaptionPanel"));
        // 6000 minus GT's 3000 leaves 3000.
        Assert.Equal("3000", Text("m_PlayModeCashLabel"));
        Assert.True(Shown("m_PlayModeSpeedUpgradeUp"));
        Reload();
        Assert.Equal(3000, PlayerProfile.GetCash());
        Assert.Contains("GT", PlayerProfile.GetPurchasedCar());
        // Selecting GT before reopening checks that the garage opens on the selected car.
        PlayerProfile.SetSelectedCar("GT");
        OpenGarage();
        Assert.Equal("GT", GarageManager.Instance.GetCurrentCar().name);
        Assert.False(Shown("m_BuyCarButton") || Shown("m_BuyCarCostLabel"));

        // RS costs 9000: the press opens nothing, and cash that drops while the dialog is open
        // buys nothing.
        Press("m_CarSelectionNextButton");
        // RS costs 9000 against 3000 cash, so no confirmation opens.
        Press("m_BuyCarButton");
        Assert.False(Shown("m_ElementConfirmationCaptionPanel"));
        PlayerProfile.SetCash(9000);
        Press("m_BuyCarButton");
        // Cash falls below the price after the dialog opened; Yes must check again and charge
        // nothing.
        PlayerProfile.SetCash(100);
        Press("m_ElementConfirmationYesButton");
        Assert.Equal(100, PlayerProfile.GetCash());
        Assert.DoesNotContain("RS", PlayerProfile.GetPurchasedCar());
    }

    [Fact]
    public void UpgradingChargesTheLevelSavesItAndLengthensTheBarUpToTheLast()
    {
        OpenGarage();
        Press("m_PlayModeSpeedUpgradeUp");
        Press("m_ElementConfirmationYesButton");
        // The first speed level costs 500: 6000 − 500 = 5500. The bar grows from 100 to 120 and
        // the next level costs 1000.
        Assert.Equal("5500", Text("m_PlayModeCashLabel"));
        Assert.Equal(120, Sprite("m_PlayModeSpeedUpgradeBar").width);
        Assert.Equal("1000", Text("m_PlayModeSpeedUpgradeCost"));
        Reload();
        Assert.Equal(1, PlayerProfile.GetUpgradeLevel(CarRepository.DefaultCar + "_Speed"));
        for (int i = 0; i < 2; i++)
        {
            Press("m_PlayModeSpeedUpgradeUp");
            Press("m_ElementConfirmationYesButton");
        }
        // Two more levels cost 1000 and 2000: 5500 − 3000 = 2500. After the last level the arrow
        // is hidden.
        Assert.Equal("2500", Text("m_PlayModeCashLabel"));
        Assert.False(Shown("m_PlayModeSpeedUpgradeUp"));

        // A new garage shows the saved levels; too little cash opens nothing.
        PlayerProfile.SetCash(499);
        OpenGarage();
        // Three saved levels at 20 each: 100 + 60 = 160.
        Assert.Equal(160, Sprite("m_PlayModeSpeedUpgradeBar").width);
        Assert.False(Shown("m_PlayModeSpeedUpgradeUp"));
        // 499 is one short of a 500 first level, so the press opens no confirmation.
        Press("m_PlayModeHandlingUpgradeUp");
        Assert.False(Shown("m_ElementConfirmationCaptionPanel"));
        Assert.Equal(499, PlayerProfile.GetCash());
    }

    [Fact]
    public void OptionsToggleMusicVolumeAndGearboxAndCloseSavesThem()
    {
        GuiInGarage gui = OpenGarage();
        string[] labels = { "m_MusicOnOffLabel", "m_MasterVolumeLabel", "m_AutoManualLabel" };
        // First launch on a screen 720 pixels high: music off.
        Assert.Equal(new[] { "Off", "On", "Auto" }, Labels(gui, labels));
        // Music goes on, master volume goes off, on and off again, and the gearbox switches to
        // manual.
        Press("m_OptionsButton");
        Press("m_MusicButton");
        Press("m_MasterVolumeButton");
        Assert.Equal(0f, AudioListener.volume);
        Press("m_MasterVolumeButton");
        Assert.Equal(1f, AudioListener.volume);
        Press("m_MasterVolumeButton");
        Press("m_AutoManualButton");
        Assert.Equal(new[] { "On", "Off", "Manual" }, Labels(gui, labels));
        Press("m_OptionsCloseButton");
        Assert.False(Shown("m_OptionsPanel"));

        Reload();
        // Resetting the volume to 1 means the 0 seen after reopening comes from the saved setting.
        AudioListener.volume = 1f;
        gui = OpenGarage();
        Assert.Equal(new[] { "On", "Off", "Manual" }, Labels(gui, labels));
        Assert.Equal(0f, AudioListener.volume);
        // The saved manual gearbox carries into a race's VehicleControl.
        Assert.False(StartRace().GetComponent<VehicleControl>().isAutomatic());
    }

    [Fact]
    public void SavedGamesPeekAtTheCloudThenLoadOrSaveIt()
    {
        OpenGarage();
        Play.Disconnect();
        Press("m_SavedGamesButton");
        // Pressing while signed out signs in first.
        Assert.True(Play.IsAuthenticated());
        Assert.False(Shown("m_MessagePanel"));

        // No cloud save yet: an empty one, which a first save fills.
        string cloud = Path.Combine(dataPath, "gpg_cloud");
        string[] counts = { "m_LocalCashLabel", "m_LocalCarsLabel", "m_CloudCashLabel", "m_CloudCarsLabel" };
        // Touch runs no frame, so the waiting message is still up; the next frame brings the
        // answer.
        Touch("m_SavedGamesButton");
        Assert.Equal("Checking cloud, please wait...", Text("m_MessageText"));
        Engine.RunFrames(1);
        Assert.False(Shown("m_MessagePanel"));
        // Local: 6000 cash and 1 car. No cloud save yet counts as 0 and 0.
        Assert.Equal(new[] { "6000", "1", "0", "0" }, counts.Select(Text));
        Press("m_SaveToCloudButton");
        Press("m_CloudConfirmationYesButton");
        Assert.Equal(new[] { "6000", CarRepository.DefaultCar }, File.ReadAllLines(cloud));
        Press("m_MessageOkButton");

        // An unreadable one: the check fails and closes.
        File.WriteAllText(cloud, "x");
        Press("m_SavedGamesButton");
        Assert.False(Shown("m_MessagePanel"));
        Assert.False(Shown("m_SavedGamesPanel"));

        File.WriteAllLines(cloud, new[] { "12000", CarRepository.DefaultCar + ";GT;RS" });
        Press("m_SavedGamesButton");
        Assert.False(Shown("m_MessagePanel"));
        // Three names split on ';' count as 3 cloud cars.
        Assert.Equal(new[] { "6000", "1", "12000", "3" }, counts.Select(Text));
        Press("m_LoadFromCloudButton");
        Press("m_CloudConfirmationYesButton");
        Assert.Equal("12000", Text("m_PlayModeCashLabel"));
        Reload();
        Assert.Equal(12000, PlayerProfile.GetCash());
        Assert.Equal(new[] { CarRepository.DefaultCar, "GT", "RS" }, PlayerProfile.GetPurchasedCar());

        Press("m_SavedGamesButton");
        Press("m_SaveToCloudButton");
        Press("m_CloudConfirmationYesButton");
        Assert.Equal("Saved to cloud successfully!", Text("m_MessageText"));
    }

    [Fact]
    public void SignInOutSpriteAchievementsAndLeaderboardsFollowTheSignIn()
    {
        OpenGarage();
        // The wait lets the sign-in sprite catch up with the sign-in state.
        Input("wait 0.5");
        Assert.Equal("SignOut", Sprite("m_SignInOutButton").spriteName);
        Press("m_SignInOutButton");
        Input("wait 0.5");
        Assert.False(Play.IsAuthenticated());
        Assert.Equal("SignIn", Sprite("m_SignInOutButton").spriteName);

        // A press while signed out only signs in; the second press opens the view, so each count
        // ends at 1.
        Press("m_AchievementsButton");
        Assert.True(Play.IsAuthenticated());
        Press("m_AchievementsButton");
        Press("m_SignInOutButton");
        Press("m_LeaderboardsButton");
        Assert.True(Play.IsAuthenticated());
        Press("m_LeaderboardsButton");
        Assert.Equal(1, Play.achievementsShown);
        Assert.Equal(1, Play.leaderboardsShown);
    }

    [Fact]
    public void ArcadeLoadsRoad1WithTheProgressBarForAnOwnedCarOnly()
    {
        PlayerProfile.SetPurchasedCar(new List<string> { CarRepository.DefaultCar, "GT" });
        OpenGarage();
        // From the default car, Prev wraps to a car that is not owned, and Next there opens no
        // game mode panel.
        Press("m_CarSelectionPrevButton");
        Press("m_NextButton");
        Assert.False(Shown("m_GameModePanel"));

        // A second Prev reaches GT, which is owned.
        Press("m_CarSelectionPrevButton");
        Press("m_NextButton");
        Press("m_GameModeArcadeButton");
        Press("m_NextButton");
        Assert.True(Shown("m_LoadingPanel"));
        int width = Sprite("m_LoadingProgressBar").width;
        Engine.RunFrames(1);
        // The loading bar grows frame by frame while the load is pending.
        Assert.True(Sprite("m_LoadingProgressBar").width > width);
        // The selected car is saved when loading starts, before the scene changes.
        Reload();
        Assert.Equal("GT", PlayerProfile.GetSelectedCar());
        Engine.RunFrames(3);
        Assert.Equal("road1", Application.loadedLevelName);
        Assert.Equal(GameManager.enGameMode.Arcade, GameManager.CurrGameMode());
    }

    /// <summary>
    /// Next rolls for an interstitial only after 9 s of garage time; a shown one holds that press.
    /// </summary>
    [Fact]
    public void NextRollsForAnInterstitialOnlyAfter9SecondsAndHoldsThatPress()
    {
        OpenGarage();
        int ads = Interstitials();
        // Within the first 9 seconds no Next press rolls for an ad, however many there are.
        for (int i = 0; i < 40; i++)
        {
            Press("m_NextButton");
            Press("m_BackButton");
        }
        Assert.Equal(ads, Interstitials());
        Input("wait 9");
        // The roll can miss, so the loop tries up to 100 times. It presses Back only when no ad
        // showed, so the press that showed one is left pending.
        for (int i = 0; i < 100 && Interstitials() == ads; i++)
        {
            Press("m_NextButton");
            if (Interstitials() == ads)
            {
                Press("m_BackButton");
            }
        }
        Assert.Equal(ads + 1, Interstitials());
        // The press that showed the ad did not advance; the next one does.
        Assert.Equal("CAR SELECTION", Text("m_TitleLabel"));
        Press("m_NextButton");
        Assert.Equal("GAME MODE SELECTION", Text("m_TitleLabel"));
    }

    [Fact]
    public void MultiplayerNeedsSignInWaitsForARoomAndLoadsRoad1()
    {
        OpenGarage();
        Press("m_NextButton");
        Press("m_GameModeMultiplayerButton");
        // Signed out: Next to multiplayer shows the login message instead of the panel.
        Play.Disconnect();
        Press("m_NextButton");
        Assert.Equal("In order to play online race, you must login to games services.", Text("m_MessageText"));
        Assert.False(Shown("m_MultiplayerPanel"));
        Press("m_MessageOkButton");

        // The room fails for a player signed out meanwhile.
        Play.Connect();
        Press("m_NextButton");
        // Sign-out after entering the panel makes the room search fail and shows the failed icon.
        Play.Disconnect();
        Press("m_NextButton");
        Assert.Equal("Searching for an opponent...", Text("m_WaitingOnlineOpponentText"));
        Assert.True(Shown("m_WaitingOnlineOpponentFailed"));
        Assert.False(Shown("m_WaitingOnlineOpponentWait"));
        Press("m_BackButton");

        // Cancel before the room answers leaves it.
        Play.Connect();
        Press("m_InviteFriendButton");
        // Touch keeps the room from answering, so Back can cancel while still in the room.
        Touch("m_NextButton");
        Assert.Equal("Waiting for your friend to accept...", Text("m_WaitingOnlineOpponentText"));
        Assert.Equal("CANCEL", Text("m_BackButtonLabel"));
        Assert.True(Play.IsInRoom());
        Press("m_BackButton");
        Assert.False(Play.IsInRoom());
        Assert.True(Shown("m_MultiplayerPanel"));

        Press("m_QuickMatchButton");
        Press("m_NextButton");
        Assert.True(Shown("m_LoadingPanel"));
        Engine.RunFrames(3);
        Assert.Equal("road1", Application.loadedLevelName);
        Assert.Equal(GameManager.enGameMode.Multiplayer, GameManager.CurrGameMode());
    }

    [Fact]
    public void BackClosesOverlaysStepsBackAndAsksToQuitAndF1TakesAScreenshot()
    {
        OpenGarage();
        Press("m_OptionsButton");
        // Escape first closes an open overlay and does not ask to quit.
        Input("key Escape");
        Assert.False(Shown("m_OptionsPanel"));
        Assert.False(Shown("m_QuitPanel"));

        Press("m_NextButton");
        Press("m_GameModeMultiplayerButton");
        Play.Disconnect();
        Press("m_NextButton");
        // Escape closes the message and stays on the game mode panel; Back then returns to car
        // selection.
        Input("key Escape");
        Assert.False(Shown("m_MessagePanel"));
        Assert.True(Shown("m_GameModePanel"));
        Press("m_BackButton");
        Assert.Equal("CAR SELECTION", Text("m_TitleLabel"));
        Assert.False(Shown("m_QuitPanel"));

        Input("key F1");
        // F1 writes exactly one PNG into the data folder.
        Assert.Single(Directory.GetFiles(dataPath, "*.png"));
        Input("key Escape");
        // Rate opens the store page and closes the quit panel; Quit then ends the game.
        Press("m_QuitRateButton");
        Assert.StartsWith("market://details?id=", Application.lastOpenedURL);
        Assert.False(Shown("m_QuitPanel"));
        Input("key Escape");
        Press("m_QuitYesButton");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void RewardedAdPaysUnityAdsFirstThenAdColonyAndNothingWhenNoneIsReady()
    {
        OpenGarage();
        // With no ad network ready the press pays nothing and shows no message.
        Press("m_RewardAdButton");
        Assert.Equal(6000, PlayerProfile.GetCash());
        Assert.False(Shown("m_MessagePanel"));

        Environment.SetEnvironmentVariable("UNITY_ADS_READY", "1");
        Environment.SetEnvironmentVariable("ADCOLONY_READY", "1");
        Environment.SetEnvironmentVariable("ADCOLONY_AMOUNT", "250");
        // Unity Ads is tried first and pays 400, even though AdColony is ready too.
        Press("m_RewardAdButton");
        Assert.Equal("6400", Text("m_PlayModeCashLabel"));
        Assert.Equal("You have won 400 cash!", Text("m_MessageText"));
        Environment.SetEnvironmentVariable("UNITY_ADS_READY", null);
        // With Unity Ads gone, AdColony pays ADCOLONY_AMOUNT: 6000 + 400 + 250 = 6650.
        Press("m_RewardAdButton");
        Assert.Equal("You have won 250 cash!", Text("m_MessageText"));
        Reload();
        Assert.Equal(6650, PlayerProfile.GetCash());
    }

    [Fact]
    public void FreeCoinOrInstallOfferNeeds5000CashAndTheRemoteLimitAndComesOnce()
    {
        // 4999 is one under the 5000 needed for any offer.
        PlayerProfile.SetCash(4999);
        OpenGarage();
        Assert.False(Shown("m_InstallGameButton"));
        PlayerProfile.SetCash(6000);
        OpenGarage();
        Assert.True(Shown("m_InstallGameButton"));
        Assert.False(Shown("m_FreeCoinButton"));

        // Upgrade mode reads "percentage;limit": all interstitials to Chartboost, always the coin.
        File.WriteAllText(Path.Combine(dataPath, "freecoin.txt"), "1;1");
        GarageManager.SetUpgradeMode(true);
        int ads = Interstitials();
        OpenGarage();
        // With Chartboost not ready, the interstitial is not shown and no install offer appears.
        Assert.Equal(ads, Interstitials());
        Assert.False(Shown("m_InstallGameButton"));
        Environment.SetEnvironmentVariable("CHARTBOOST_READY", "1");
        int shown = Chartboost.interstitialsShown;
        OpenGarage();
        Assert.Equal(shown + 1, Chartboost.interstitialsShown);
        Assert.False(Shown("m_InstallGameButton"));
        Press("m_FreeCoinButton");
        Press("m_FreeCoinYesButton");
        // Taking the coin adds 3000: 6000 + 3000 = 9000.
        Assert.Equal("9000", Text("m_PlayModeCashLabel"));
        Assert.False(Shown("m_FreeCoinButton"));
        Reload();
        // The saved eligibility flag stops the coin from showing in later garages.
        Assert.True(PlayerProfile.GetCoinEligibilityChecked());
        OpenGarage();
        Assert.False(Shown("m_FreeCoinButton"));
    }

    [Fact]
    public void LicencePlateNeedsFiveOnlineWinsAndTakesTheTrimmedName()
    {
        GuiInGarage gui = OpenGarage();
        Press("m_LicensePlateButton");
        // Below 5 online wins a message shows and no keyboard opens.
        Assert.Equal("To modify license plate, you need to win 5 online races!", Text("m_MessageText"));
        Assert.Null(TouchScreenKeyboard.current);

        PlayerProfile.SetOnlineWins(5);
        Press("m_LicensePlateButton");
        Assert.Equal(string.Empty, TouchScreenKeyboard.current.text);
        // The typed text is trimmed, then cut to 15 characters, giving "Speedy Racer Nu". The same
        // name goes to the label, the car's plate and the profile.
        Input("type   Speedy Racer Number One  ");
        Assert.Equal("Speedy Racer Nu", Text("m_PlayerNameLabel"));
        Assert.Equal("Speedy Racer Nu", GarageManager.Instance.GetCurrentCar().m_LicensePlateLabel.text);
        Assert.Equal("Speedy Racer Nu", PlayerProfile.GetPlayerName());

        Press("m_LicensePlateButton");
        // Typing nothing clears the saved name and the label.
        Input("type ");
        Assert.Equal(string.Empty, PlayerProfile.GetPlayerName());
        Assert.Equal(string.Empty, Field<UILabel>(gui, "m_PlayerNameLabel").text);
    }
}
