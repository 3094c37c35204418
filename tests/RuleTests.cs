/*
 * Each test starts from Play's clean state, which clears the ad, ARCore and camera settings,
 * empties PlayerPrefs and resets the host. It then sets only the settings and saved values its
 * case needs. Play's helpers Enter, Placed, Do and QuitMinutesAgo load scenes, run commands with
 * one frame after each and backdate visits. The assertions read panels, texts, saved PlayerPrefs
 * and the current scene name. Coins start at zero in every test unless AddGameCoins is called.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests : Play {

    [Fact]
    public void ADeviceNotCapableGoesToTheGyroSceneAfterFiveSeconds()
    {
        Environment.SetEnvironmentVariable("ARCORE_AVAILABILITY", "UnsupportedDeviceNotCapable");
        Host.Load("StartScene");
        // Stopping at 4.8 seconds checks that the result text is already shown while the scene has
        // not changed yet.
        Do("UIStartScene.StartTest", "wait 4.8");
        Assert.Equal("Unsupported Device Not Capable", Find<UIStartScene>().ResultText.text);
        // The extra 0.2 seconds reaches the five-second mark, so the scene switch happens between
        // these two checks.
        Do("wait 0.2");
        Assert.Equal("SceneGyro", Host.Scene);
    }

    /// <summary>
    /// Both rows depend on the install request. On success HelloAR is loaded, while a version error
    /// keeps StartScene and shows the error name.
    /// </summary>
    [Theory]
    [InlineData("SupportedNotInstalled", "Success", "HelloAR", "ApkInstallationStatus.Success")]
    [InlineData("SupportedApkTooOld", "ErrorAndroidVersionNotSupported", "StartScene", "ErrorAndroidVersionNotSupported")]
    public void TheInstallationRequestShowsItsOutcome(string availability, string installation, string scene, string text)
    {
        Environment.SetEnvironmentVariable("ARCORE_AVAILABILITY", availability);
        Environment.SetEnvironmentVariable("ARCORE_INSTALLATION", installation);
        Host.Load("StartScene");
        var start = Find<UIStartScene>();
        Do("UIStartScene.StartTest", "wait 0.1");
        Assert.Equal(text, start.ReauestText.text);
        Assert.Equal(scene, Host.Scene);
    }

    /// <summary>
    /// The rows sit on the boundary: exactly PetDeadDay days away keeps the pet, and one more day
    /// makes it leave.
    /// </summary>
    [Theory]
    [InlineData(PlayerPrefsKey.PetDeadDay, false)]
    [InlineData(PlayerPrefsKey.PetDeadDay + 1, true)]
    public void OnlyAnAbsenceLongerThanPetDeadDaysMakesThePetLeave(int daysAway, bool left)
    {
        var ui = Enter(daysAway);
        Assert.Equal(left, ui.Panel_Left.activeSelf);
        // A pet that has left turns the AR controller off, and a pet that stays keeps it on.
        Assert.Equal(!left, DontDestroyAR.Instance.ARController.enabled);
        Assert.Equal(left, ui.Panel_Main.activeSelf);
    }

    [Fact]
    public void TheAbsenceIsCountedAcrossTheYearsEnd()
    {
        PlayerPrefsKey.IsFirstLoad = false;
        // The last visit is stored as day 365 of last year. The expected outcome therefore depends
        // only on today's DayOfYear compared with PetDeadDay. This load has no frame after it,
        // unlike Enter.
        PlayerPrefs.SetString("LastTimeEnterGame", (DateTime.Now.Year - 1) + "-365");
        Host.Load("HelloAR");
        Assert.Equal(DateTime.Now.DayOfYear > PlayerPrefsKey.PetDeadDay, ARSceneUI.main.Panel_Left.activeSelf);
    }

    /// <summary>
    /// Rows: a full day away gives a reward text of "600", zero minutes gives no reward, and -1
    /// stands for no quit time at all.
    /// </summary>
    [Theory]
    [InlineData(24 * 60, "600")]
    [InlineData(0, null)]
    [InlineData(-1, null)]
    public void TheLoginRewardIsCappedAndNeedsAQuitTimeAndAMinute(int minutesAway, string reward)
    {
        // A negative value skips saving ApplicationQuitTime, so no quit time is recorded.
        if (minutesAway >= 0)
        {
            QuitMinutesAgo(minutesAway);
        }
        var ui = Placed();
        Assert.Equal(reward != null, ui.Panel_LoginReward.activeSelf);
        // When no reward is offered, the reward text must stay empty.
        Assert.Equal(reward ?? "", ui.loginReward_reward.text);
    }

    [Fact]
    public void TheLoginRewardIsOfferedOncePerStart()
    {
        QuitMinutesAgo(30);
        var ui = Placed();
        // After the reward is collected, resetting and placing the pet again must not reopen the
        // reward panel.
        Do("ARSceneUI.GetReward", "ARSceneUI.ResetButton", "tap 540 480");
        Assert.False(ui.Panel_LoginReward.activeSelf);
    }

    [Theory]
    [InlineData("Finished", 60)]
    [InlineData("Skipped", 0)]
    public void OnlyAFinishedAdDoublesTheReward(string result, int coins)
    {
        // After 30 minutes away, a finished ad yields 60 coins and closes the panel. A skipped ad
        // pays nothing and leaves the panel open.
        Environment.SetEnvironmentVariable("ADS_RESULT", result);
        QuitMinutesAgo(30);
        var ui = Placed();
        Do("ARSceneUI.DoubleReward");
        Assert.Equal(coins, PlayerPrefsKey.GetGameCoins());
        Assert.Equal(coins == 0, ui.Panel_LoginReward.activeSelf);
    }

    [Fact]
    public void AnUnhappyPetGetsANoticeForThreeSeconds()
    {
        // A GameState of 50 makes the pet unhappy, so training is replaced by a notice.
        PlayerPrefsKey.GameState = 50;
        var ui = Placed();
        // Waiting 2.8 seconds and then 0.2 more brackets the three-second notice.
        Do("ARSceneUI.ShowTrain", "wait 2.8");
        Assert.True(ui.Panel_UnHappyTrain.activeSelf && !ui.Panel_Train.activeSelf);
        Do("wait 0.2");
        Assert.False(ui.Panel_UnHappyTrain.activeSelf);
    }

    [Fact]
    public void ThePetTiresAfterThreeTrainingsADayAndRestsOvernight()
    {
        var ui = Placed();
        // Each show-and-hide pair counts as one training, so after TrainTimesPerDay pairs the next
        // attempt hits the tired panel.
        for (int i = 0; i < PlayerPrefsKey.TrainTimesPerDay; i++)
        {
            Do("ARSceneUI.ShowTrain", "ARSceneUI.HideTrain");
        }
        Do("ARSceneUI.ShowTrain");
        Assert.True(ui.Panel_Tired.activeSelf && !ui.Panel_Train.activeSelf);
        // Day 0 of this year matches no real date, so the saved training day counts as past and
        // training opens again.
        PlayerPrefs.SetString("TrainDay", DateTime.Now.Year + "-0");
        Do("ARSceneUI.ShowTrain");
        Assert.True(ui.Panel_Train.activeSelf);
    }

    [Fact]
    public void NoVideoOrASkippedOneGivesNoCoins()
    {
        var ui = Placed();
        // With no ad ready, only the no-coins panel appears.
        Environment.SetEnvironmentVariable("ADS_READY", "no");
        Do("ARSceneUI.NoEnoughCoin");
        Assert.True(ui.Panel_NoEnoughCoins.activeSelf && !ui.Panel_VideoCoins.activeSelf);
        Environment.SetEnvironmentVariable("ADS_READY", null);
        Environment.SetEnvironmentVariable("ADS_RESULT", "Skipped");
        // Once an ad is ready, the video offer replaces the no-coins panel, but the skipped result
        // adds nothing.
        Do("ARSceneUI.HideNoEnoughCoins", "ARSceneUI.NoEnoughCoin", "ARSceneUI.PlayVideo");
        Assert.True(ui.Panel_VideoCoins.activeSelf && !ui.Panel_NoEnoughCoins.activeSelf);
        Assert.Equal(0, PlayerPrefsKey.GetGameCoins());
    }

    [Fact]
    public void TheShopChecksAgeBeforeOwnershipAndPriceBeforeAds()
    {
        // Gold is already owned, yet the expected state is the age message, so the age check comes
        // first.
        PlayerPrefs.SetInt("HaveBuyGold", 1);
        Placed();
        // The "wait 0" gives the shop one frame to open before skins are selected.
        Do("ARSceneUI.ShowShop", "wait 0", "UIShop.SelectSkin Gold");
        var shop = Find<UIShop>();
        Assert.Equal(new[] { false, false, true, false, false }, shop.StateButtons.Select(b => b.activeSelf));
        Assert.Equal("Your pet must be 3 years old", shop.UnLockText.text);
        Do("UIShop.SelectSkin Red");
        Assert.True(shop.StateButtons[0].activeSelf);
        // Star is unowned and priced by ads, so it shows button 1 with a count of two.
        Do("UIShop.SelectSkin Star");
        Assert.True(shop.StateButtons[1].activeSelf);
        Assert.Equal("You must watch 2 ads to unlock", shop.WatchText.text);
    }

    [Fact]
    public void AdsCountDownToUnlock()
    {
        Placed();
        Do("ARSceneUI.ShowShop", "wait 0", "UIShop.GoHatState", "UIShop.SelectHat Cap", "UIShop.WatchAds");
        var shop = Find<UIShop>();
        // One watched ad brings the count from two down to one.
        Assert.Equal("You must watch 1 ads to unlock", shop.WatchText.text);
        Assert.True(shop.HatLock[1].activeSelf);
        Do("UIShop.WatchAds");
        Assert.True(shop.StateButtons[3].activeSelf && !shop.HatLock[1].activeSelf);
        // The second ad unlocks the cap, sets the fourth button and saves ownership.
        Assert.Equal(1, PlayerPrefs.GetInt("HaveBuyCap"));
    }

    [Fact]
    public void BuyingWithTooFewCoinsOffersCoins()
    {
        // 299 coins must fall short of Red's price, so buying changes neither the coins nor
        // ownership.
        PlayerPrefsKey.AddGameCoins(299);
        var ui = Placed();
        Do("ARSceneUI.ShowShop", "wait 0", "UIShop.SelectSkin Red", "UIShop.BuyClick");
        Assert.Equal(299, PlayerPrefsKey.GetGameCoins());
        Assert.Equal(0, PlayerPrefs.GetInt("HaveBuyRed"));
        Assert.True(ui.Panel_VideoCoins.activeSelf);
    }

    /// <summary>
    /// Exactly RevivalCoin coins bring the pet back and spend everything. One coin fewer spends
    /// nothing and shows the no-coins panel.
    /// </summary>
    [Theory]
    [InlineData(PlayerPrefsKey.RevivalCoin, 0, true)]
    [InlineData(PlayerPrefsKey.RevivalCoin - 1, PlayerPrefsKey.RevivalCoin - 1, false)]
    public void BringingThePetBackCostsRevivalCoins(int coins, int left, bool back)
    {
        PlayerPrefsKey.AddGameCoins(coins);
        var ui = Enter(PlayerPrefsKey.PetDeadDay + 1);
        Do("ARSceneUI.BringPetBack");
        Assert.Equal(left, PlayerPrefsKey.GetGameCoins());
        Assert.Equal(!back, ui.Panel_Left.activeSelf);
        Assert.Equal(!back, ui.Panel_NoEnoughCoins.activeSelf);
        Assert.Equal(back, DontDestroyAR.Instance.ARController.enabled);
    }

    [Fact]
    public void AClosedPhotoIsNeitherSharedNorSaved()
    {
        Placed();
        // Closing the photo with Deleat first makes the following share and save fail.
        Do("ARSceneUI.CameraBehindClick", "wait 1", "CamerControl.Deleat", "CamerControl.Share", "CamerControl.Save");
        Assert.DoesNotContain("Share sheet", Printed.ToString());
        Assert.Contains("Pop-up \"Failed\"", Printed.ToString());
        Assert.Equal("Image save to gallery failed", SA_StatusBar.text);
    }

    [Fact]
    public void TheInfoOverlayBlocksThePhoto()
    {
        var ui = Placed();
        // Info is opened before the photo button, so the main panel stays and no photo object
        // appears.
        Do("CamerControl.Info", "ARSceneUI.CameraBehindClick", "wait 1");
        Assert.True(ui.Panel_Main.activeSelf);
        Assert.False(Find<CamerControl>().ObjPhoto.activeSelf);
    }

    [Fact]
    public void WithoutCameraPermissionNoFeedStarts()
    {
        Environment.SetEnvironmentVariable("UNITY_CAMERA", "refused");
        Host.Load("PhotoForward");
        // The 0.1-second wait lets the refused permission settle before the camera switch is
        // tried.
        Do("wait 0.1", "PetPhotoForward.ExchangeCamera");
        var photo = Find<PetPhotoForward>();
        Assert.Null(photo.activeCam);
        Assert.Null(photo.camera_texture.material.mainTexture);
    }
}
