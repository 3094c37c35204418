/*
 * Scripted play-throughs of an AR pet game, each test named after the job it covers. Each test
 * seeds the saved player settings through PlayerPrefsKey or PlayerPrefs, loads a scene through
 * Host or the Enter and Placed helpers, and drives the game with Do commands that name a component
 * method or an input such as a tap, tilt or wait. It then checks panel visibility, component
 * fields, the current scene, and the lines collected in Printed. Settings are written before a
 * scene loads because the assertions depend on values the scene reads on entry.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each job in shared/JOBS.md, by its number.
/// </summary>
public class JobTests : Play {

    /// <summary>
    /// Triggering StartTest must both report the device as supported and installed and move the
    /// host on to the HelloAR scene.
    /// </summary>
    [Fact]
    public void Job1_ArCoreCheckLoadsTheArScene()
    {
        Host.Load("StartScene");
        var start = Find<UIStartScene>();
        Do("UIStartScene.StartTest");
        Assert.Equal("Supported and installed", start.ResultText.text);
        Assert.Equal("HelloAR", Host.Scene);
    }

    [Fact]
    public void Job2_EnteringShowsThePetCardAndRecordsTheVisit()
    {
        // Pet type 2 is expected to come out as "Epic" on both the type sprite and the type text,
        // and the level as "3 Years Old".
        PlayerPrefsKey.PetName = "Momo";
        PlayerPrefsKey.PetType = 2;
        PlayerPrefsKey.PlayerLevel = 3;
        PlayerPrefsKey.PlayerCurrentExp = 40;
        Host.Load("HelloAR");
        var ui = ARSceneUI.main;
        Assert.Equal(new[] { "Momo", "Epic", "Epic", "3 Years Old", "40" },
            new[] { ui.playerNameTxt.text, ui.playerTypeImg.sprite.name, ui.playerTypeTxt.text, ui.playerOldTxt.text, ui.playerLevelTxt.text });
        Assert.True(ui.Panel_GuideSummon.activeSelf);
        Assert.False(ui.Panel_Left.activeSelf);
        // The visit is stored as the year, a dash, and the day number of the year, with no zero
        // padding, so the fifth day of the year ends in "-5".
        Assert.Equal(DateTime.Now.Year + "-" + DateTime.Now.DayOfYear, PlayerPrefsKey.LastTimeEnterGame);
    }

    [Fact]
    public void Job3_ATapOnTheFloorPlacesThePet()
    {
        var ui = Enter();
        GameObject pet = PlayerManager.Instance.Player;
        // Before any tap, the main panel, the reset button and the pet are all hidden.
        Assert.False(ui.Panel_Main.activeSelf || ui.ButtonReset.activeSelf || pet.activeSelf);
        // The first tap must not show the pet and only the second one places it, so placement
        // depends on where the tap lands on screen.
        Do("tap 540 1500");
        Assert.False(pet.activeSelf);
        Do("tap 540 480");
        Assert.True(ui.Panel_Main.activeSelf && ui.ButtonReset.activeSelf && pet.activeInHierarchy);
        // The placed pet must sit at height 0 and in front of the origin, with a positive z.
        Assert.Equal(0, pet.transform.position.y);
        Assert.True(pet.transform.position.z > 0);
        Do("ARSceneUI.ResetButton");
        Assert.False(ui.Panel_Main.activeSelf || pet.activeSelf);
    }

    [Fact]
    public void Job4_TheFirstRunGuideLeadsToItsEnd()
    {
        Host.Load("HelloAR");
        var ui = ARSceneUI.main;
        // The welcome guide appears only after the summon guide is hidden and the screen is
        // tapped.
        Do("ARSceneUI.HideGuideSummon", "tap 540 480");
        Assert.True(ui.Panel_GuideWelcome.activeSelf);
        // Hiding each guide panel must reveal the next one in order: Welcome, Earing, Growing,
        // then CareFor.
        foreach (var (hide, next) in new[] { ("Welcome", ui.Panel_Earing), ("Earing", ui.Panel_Growing), ("Growing", ui.Panel_CareFor) })
        {
            Do("ARSceneUI.HideGuide" + hide);
            Assert.True(next.activeSelf);
        }
        Do("ARSceneUI.HideGuideCareFor");
        // Closing the last panel also clears IsFirstLoad.
        Assert.False(ui.Panel_CareFor.activeSelf || PlayerPrefsKey.IsFirstLoad);
    }

    [Fact]
    public void Job5_PanelsSwapWithTheMainPanel()
    {
        var ui = Placed();
        // Each entry holds the open method, the close method and the panel. For the HideUI entry
        // the names are reversed: HideUI opens Panel_HideUI and ShowUI closes it.
        var panels = new[] { ("ShowFeed", "HideFeed", ui.Panel_Feed), ("ShowGame", "HideGame", ui.Panel_Game), ("ShowShop", "HideShop", ui.Panel_Shop), ("ShowSetting", "HideSetting", ui.Panel_Setting), ("HideUI", "ShowUI", ui.Panel_HideUI) };
        foreach (var (open, close, panel) in panels)
        {
            Do("ARSceneUI." + open);
            Assert.True(panel.activeSelf && !ui.Panel_Main.activeSelf);
            if (open is "ShowFeed" or "ShowGame")
            {
                // Substring(4) drops the "Show" prefix, so ShowFeed must leave the pet in state
                // Feed and ShowGame in state Game.
                Assert.Equal(open.Substring(4), PlayerManager.Instance.PetCurrentState.ToString());
            }
            Do("ARSceneUI." + close);
            Assert.True(!panel.activeSelf && ui.Panel_Main.activeSelf);
            // Every close must return the pet to Idle, whichever panel was open.
            Assert.Equal(PlayerManager.PetState.Idle, PlayerManager.Instance.PetCurrentState);
        }
        Assert.Contains("Ad banner shown", Printed.ToString());
        // The banner must have been shown at some point, and the last printed line starting with
        // "Ad" must report it hidden, so the banner is gone once every panel has closed.
        Assert.EndsWith("Ad banner hidden", Printed.ToString().Trim().Split('\n').Last(l => l.StartsWith("Ad")));
        Do("ARSceneUI.CameraButtonClick");
        Assert.True(ui.Panel_CameraList.activeSelf);
    }

    [Fact]
    public void Job6_AHappyPetTrains()
    {
        PlayerPrefsKey.GameState = 51;
        var ui = Placed();
        // Training index 0 puts the pet in TrainFly. HideTrain runs before index 1 is opened,
        // which gives TrainLaser.
        Do("ARSceneUI.ShowTrain 0");
        Assert.True(ui.Panel_Train.activeSelf && !ui.Panel_Main.activeSelf);
        Assert.Equal(PlayerManager.PetState.TrainFly, PlayerManager.Instance.PetCurrentState);
        Do("ARSceneUI.HideTrain", "ARSceneUI.ShowTrain 1", "ARSceneUI.ShowWordTrain");
        Assert.Equal(PlayerManager.PetState.TrainLaser, PlayerManager.Instance.PetCurrentState);
        Assert.True(ui.WordControl.activeSelf && ui.Panel_WordTrain.activeSelf);
    }

    [Fact]
    public void Job7_AWatchedVideoGivesTwoHundredCoins()
    {
        var ui = Placed();
        Do("ARSceneUI.NoEnoughCoin");
        Assert.True(ui.Panel_VideoCoins.activeSelf);
        Assert.Contains("Ad banner shown", Printed.ToString());
        Do("ARSceneUI.PlayVideo");
        Assert.False(ui.Panel_VideoCoins.activeSelf);
        // The check for exactly 200 relies on the balance being 0 before the video is watched.
        Assert.Equal(200, PlayerPrefsKey.GetGameCoins());
    }

    [Fact]
    public void Job8_TheSoundSettingFlips()
    {
        var ui = Placed();
        Do("ARSceneUI.SoundButtonClick");
        // A single click sets the saved sound value to 0 and swaps the icon to SoundOff.
        Assert.Equal(0f, PlayerPrefsKey.SoundValue);
        Assert.Equal("SoundOff", ui.soundBtnImg.sprite.name);
        Do("ARSceneUI.ShowShop");
        // With sound off, opening the shop still plays its sound, but at volume 0, and that must
        // be the last printed line.
        Assert.EndsWith("plays once at volume 0", Printed.ToString().Trim());
        Do("ARSceneUI.SoundButtonClick");
        Assert.Equal("SoundOn", ui.soundBtnImg.sprite.name);
    }

    [Fact]
    public void Job9_RateAndShareTheGame()
    {
        Placed();
        Do("ARSceneUI.RateButtonClick", "ARSceneUI.ShareButtonClick");
        // Both the rate message and the share text must carry the store link built from the
        // application identifier.
        string link = "https://play.google.com/store/apps/details?id=" + Application.identifier;
        Assert.Contains("Opens " + link, Printed.ToString());
        Assert.Contains("Share sheet \"Share to Friends\": I found a AR Game,the link is " + link + " .", Printed.ToString());
    }

    [Fact]
    public void Job10_AGrownUpPetIsWelcomedBeforeTheReward()
    {
        PlayerPrefsKey.PetName = "Momo";
        PlayerPrefsKey.PlayerLevel = 2;
        PlayerPrefsKey.GrownUp = true;
        QuitMinutesAgo(30);
        var ui = Placed();
        // With GrownUp set, the welcome panel comes first and the login reward waits until
        // HideWelcomePanel is called.
        Assert.True(ui.Panel_Welcome.activeSelf && !ui.Panel_LoginReward.activeSelf);
        // The text combines the pet name with the level, so level 2 reads "2 YEARS OLD".
        Assert.Equal("Momo IS 2 YEARS OLD", ui.welcome_descript.text);
        // Entering clears the GrownUp flag, so the welcome panel is tied to this one visit.
        Assert.False(PlayerPrefsKey.GrownUp);
        Do("ARSceneUI.HideWelcomePanel");
        Assert.True(ui.Panel_LoginReward.activeSelf && !ui.Panel_Welcome.activeSelf);
    }

    [Fact]
    public void Job11_TheLoginRewardPaysTheMinutesAway()
    {
        QuitMinutesAgo(30);
        var ui = Placed();
        Assert.True(ui.Panel_LoginReward.activeSelf);
        // Thirty minutes away is expected to show a reward of 30.
        Assert.Equal("30", ui.loginReward_reward.text);
        Do("ARSceneUI.GetReward");
        Assert.Equal(30, PlayerPrefsKey.GetGameCoins());
        Assert.True(ui.Panel_RewardCollected.activeSelf && !ui.Panel_LoginReward.activeSelf);
        Do("ARSceneUI.ConfirmReward");
        Assert.False(ui.Panel_RewardCollected.activeSelf);
        Assert.Equal("+30", DropCrystal.main.RewardText.text);
        Assert.Equal(3, DropCrystal.main.DropPoint.childCount);
        // The balance is still 30 after ConfirmReward shows the +30 drop with three children, so
        // the coins are added once, in GetReward, and not again on confirm.
        Assert.Equal(30, PlayerPrefsKey.GetGameCoins());
    }

    [Fact]
    public void Job12_ThePetThatLeftIsRerolled()
    {
        PlayerPrefsKey.PlayerLevel = 4;
        // Entering one past PetDeadDay must show the pet-left panel. ReRoll then resets the level
        // from 4 to 0 and switches to BornScene.
        var ui = Enter(PlayerPrefsKey.PetDeadDay + 1);
        Assert.True(ui.Panel_Left.activeSelf);
        Do("ARSceneUI.ReRoll");
        Assert.Equal(0, PlayerPrefsKey.PlayerLevel);
        Assert.Equal("BornScene", Host.Scene);
    }

    [Fact]
    public void Job13_APhotoOfTheArViewIsSharedAndSaved()
    {
        var ui = Placed();
        var camera = Find<CamerControl>();
        Do("ARSceneUI.CameraBehindClick", "wait 0.5");
        // Half a second after the click, both the main panel and the photo are hidden while the
        // capture is under way.
        Assert.False(ui.Panel_Main.activeSelf || camera.ObjPhoto.activeSelf);
        Do("wait 0.5");
        // After another half second the photo appears, holding a full 1080x1920 capture.
        Assert.True(camera.ObjPhoto.activeSelf);
        Assert.Equal("1080x1920 picture", camera.texture_pothto.sprite.name);
        Do("CamerControl.Share", "CamerControl.Save");
        Assert.Contains("with the picture 1080x1920 picture", Printed.ToString());
        // The saved file path is the printed text after the first "Path: ", trimmed, and the file
        // must really exist.
        string path = Printed.ToString().Split("Path: ")[1].Trim();
        Assert.True(File.Exists(path));
        Assert.Equal("Image saved to gallery", SA_StatusBar.text);
        Do("CamerControl.CloseObjMain");
        Assert.True(ui.Panel_Main.activeSelf && !camera.ObjPhoto.activeSelf);
    }

    [Fact]
    public void Job14_APhotoWithThePetInFront()
    {
        Placed();
        GameObject arPet = PlayerManager.Instance.Player;
        // The pet and its position are kept so the test can check they survive the round trip
        // through PhotoForward.
        Vector3 place = arPet.transform.position;
        Do("ARSceneUI.CameraForwardClick", "wait 0.1");
        Assert.Equal("PhotoForward", Host.Scene);
        var photo = Find<PetPhotoForward>();
        Assert.Equal("Rear camera playing", photo.camera_texture.material.mainTexture.ToString());
        Do("PetPhotoForward.ExchangeCamera");
        Assert.Equal("Front camera playing", photo.camera_texture.material.mainTexture.ToString());
        Assert.Equal("(0, 90, -90)", photo.camera_texture.transform.rotation.ToString());
        Do("PetPhotoForward.SetPetAction 2");
        // Action 2 enables only the third of the four selection markers.
        Assert.Equal(new[] { false, false, true, false }, photo.selectObj.Select(s => s.enabled));
        Animator animator = photo.playerAnim;
        Assert.Equal("Idle 2, speed 1", animator.State);
        Do("PetPhotoForward.Photo");
        // Taking a photo freezes the pet animation by setting speed 0. CloseObjMain sets it back
        // to 1.
        Assert.Equal("Idle 2, speed 0", animator.State);
        Assert.True(photo.ObjPhoto.activeSelf);
        Do("PetPhotoForward.Share", "PetPhotoForward.Save");
        Assert.Contains("[HandleOnShareIntentCallback] True", Printed.ToString());
        Assert.Contains("Pop-up \"Saved\"", Printed.ToString());
        Do("PetPhotoForward.CloseObjMain");
        Assert.Equal("Idle 2, speed 1", animator.State);
        Do("PetPhotoForward.BackArScene");
        Assert.Equal("HelloAR", Host.Scene);
        // Back in HelloAR, the pet must be the same object as before, still active and at its old
        // position.
        Assert.Same(arPet, PlayerManager.Instance.Player);
        Assert.True(arPet.activeInHierarchy);
        Assert.Equal(place, arPet.transform.position);
    }

    [Fact]
    public void Job15_TurningThePhoneSwapsTheLayout()
    {
        Host.Load("PhotoForward");
        var orientation = Find<UIScreenOrientation>();
        // Tilting to landscape swaps the canvas reference to 800x480, applies BoardScale and uses
        // the landscape background. Tilting back restores 480x800 and a board scale of one.
        Do("tilt 1 0 0");
        Assert.Equal(new Vector2(800, 480), orientation.UICanvas.referenceResolution);
        Assert.Equal(orientation.BoardScale, orientation.PhotoBoard.localScale);
        Assert.Equal("SpriteLandscape", orientation.ImageBG.sprite.name);
        Do("tilt 0 -1 0");
        Assert.Equal(new Vector2(480, 800), orientation.UICanvas.referenceResolution);
        Assert.Equal(Vector3.one, orientation.PhotoBoard.localScale);
        Assert.Equal("SpritePortrait", orientation.ImageBG.sprite.name);
    }

    [Fact]
    public void Job16_ASkinIsBoughtWithTheWholeBalanceAndWorn()
    {
        // The 300 coins exactly match the price of the Red skin, so buying it leaves 0.
        PlayerPrefsKey.AddGameCoins(300);
        Placed();
        Do("ARSceneUI.ShowShop", "wait 0");
        var shop = Find<UIShop>();
        Renderer skin = PlayerManager.Instance.Player.GetComponentInChildren<SkinnedMeshRenderer>();
        Do("UIShop.SelectSkin Red");
        Assert.True(shop.StateButtons[0].activeSelf);
        Assert.Equal("300", shop.BuyPriceText.text);
        Do("UIShop.BuyClick");
        Assert.Equal(0, PlayerPrefsKey.GetGameCoins());
        // After the purchase the button set moves from index 0 to index 3, and the first skin's
        // lock is hidden.
        Assert.True(shop.StateButtons[3].activeSelf && !shop.SkinLock[0].activeSelf);
        Do("UIShop.Equip");
        Assert.Equal("Red", PlayerPrefs.GetString("PetSkin"));
        Assert.Same(shop.SkinButtons.GetChild(0), shop.SelectCheck.parent);
        // Selecting Star only previews it on the pet. Closing the shop puts back the equipped Red.
        Do("UIShop.SelectSkin Star");
        Assert.Equal("Star", skin.material.name);
        Do("UIShop.Close");
        Assert.Equal("Red", skin.material.name);
        Do("UIShop.SelectSkin Red", "UIShop.UnEquip");
        // Unequipping reverts the material to DefaultAR and stores "Default" as the skin.
        Assert.Equal("DefaultAR", skin.material.name);
        Assert.Equal("Default", PlayerPrefs.GetString("PetSkin"));
    }

    [Fact]
    public void Job17_HatsAndGlassesGoOnTheirPoints()
    {
        PlayerPrefsKey.AddGameCoins(300);
        Placed();
        Do("ARSceneUI.ShowShop", "wait 0", "UIShop.GoHatState");
        var shop = Find<UIShop>();
        var dress = PlayerManager.Instance.Player.GetComponent<PetDressControl>();
        Do("UIShop.SelectHat Glasses", "UIShop.BuyClick", "UIShop.Equip");
        Assert.Equal("Glasses(Clone)", dress.GlassPos.GetChild(0).gameObject.name);
        Assert.Equal(new[] { "Glasses", "HatUnlockBg" }, new[] { shop.HatImage[2].sprite.name, shop.HatSpritesBG[2].sprite.name });
        Do("UIShop.SelectHat Crown", "UIShop.BuyClick", "UIShop.Equip");
        // Glasses and Crown together use up the 300 coins.
        Assert.Equal(0, PlayerPrefsKey.GetGameCoins());
        // Equipping the crown empties the glasses point, so only one accessory is worn across both
        // points.
        Assert.Equal(0, dress.GlassPos.childCount);
        Assert.Equal("Crown(Clone)", dress.HatPos.GetChild(0).gameObject.name);
        Do("UIShop.UnEquip");
        Assert.Equal(0, dress.HatPos.childCount + dress.GlassPos.childCount);
        Assert.Equal("", PlayerPrefs.GetString("PetHatPath"));
    }

    [Fact]
    public void Job18_TheCoinsTabPutsPreviewsBack()
    {
        // Star is stored as the saved skin path before entering. Previewing Red and then switching
        // to the coins tab must put Star back on the pet.
        PlayerPrefs.SetString("PetSkinPath", "Skin/Star");
        Placed();
        Do("ARSceneUI.ShowShop", "wait 0", "UIShop.SelectSkin Red", "UIShop.GoCoinState");
        var shop = Find<UIShop>();
        Assert.True(shop.ScrollCoin.activeSelf && !shop.ScrollSkin.activeSelf && !shop.ScrollHat.activeSelf);
        Assert.Equal("Star", PlayerManager.Instance.Player.GetComponentInChildren<SkinnedMeshRenderer>().material.name);
    }

    [Theory]
    [InlineData("HelloAR")]
    [InlineData("PhotoForward")]
    public void Job19_QuittingStoresTheQuitTime(string scene)
    {
        // Both scenes must store the quit time as DateTime.Now ticks that fall between the moments
        // just before and just after Quit.
        Host.Load(scene);
        long before = DateTime.Now.Ticks;
        Host.Quit();
        Assert.InRange(PlayerPrefsKey.ApplicationQuitTime, before, DateTime.Now.Ticks);
    }
}
