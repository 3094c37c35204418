/*
 * Drives the menus of a virtual pet in the AR scene. It fills the main panel from values in
 * PlayerPrefsKey, swaps panels as buttons are pressed, and tells PlayerManager which activity the
 * pet is in. Most activity Show methods hide Panel_Main and set a pet state, and the matching Hide
 * methods restore Panel_Main and set Idle. On enable it measures the days since the last visit to
 * choose the pet-left panel, the summon guide or the AR controller. After plane search, a grown-up
 * welcome and an offline reward are chained, and coins come from ads or login rewards.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using System;

public class ARSceneUI : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so with more than one ARSceneUI the one awoken last is the one other code
    /// reaches.
    /// </summary>
    public static ARSceneUI main;
    /// <summary>
    /// Hidden while the shop, train, feed, game, setting or hidden-UI panel is open, and shown
    /// again by the matching Hide method.
    /// </summary>
    public GameObject Panel_Main;

    public GameObject Panel_Shop;
    public GameObject Panel_Train;
    public GameObject Panel_Feed;
    public GameObject Panel_Game;
    public GameObject Panel_CameraList;
    public GameObject Panel_NoEnoughCoins;
    public GameObject Panel_VideoCoins;
    public GameObject Panel_Setting;
    public GameObject ButtonReset;
    public GameObject Panel_HideUI;
    /// <summary>
    /// Shown by JugdePetState when the days away exceed PetDeadDay; BringPetBack hides it once the
    /// revival cost is paid.
    /// </summary>
    public GameObject Panel_Left;
    /// <summary>
    /// Shown by ShowTrain when the pet is happy enough but PlayerPrefsKey.IsCanTrain() refuses
    /// training.
    /// </summary>
    public GameObject Panel_Tired;
    public GameObject Panel_GuideSummon;
    public GameObject Panel_GuideWelcome;
    public GameObject Panel_Welcome;
    public GameObject Panel_Earing;
    public GameObject Panel_Growing;
    public GameObject Panel_CareFor;
    public GameObject Panel_UnHappyTrain;
    public GameObject Panel_LoginReward;
    public GameObject Panel_RewardCollected;
    public GameObject Panel_WordTrain;
    public GameObject WordControl;

    [Header("MainPanel")]
    public Text playerNameTxt;
    public Image playerTypeImg;
    public Text playerTypeTxt;
    /// <summary>
    /// Indexed directly by PetType in OnEnable, so it needs an entry for every type value that can
    /// be stored.
    /// </summary>
    public Sprite[] typeSprite;
    public Text playerOldTxt;
    public Text playerLevelTxt;

    [Header("SettingPanel")]
    public Image soundBtnImg;
    /// <summary>
    /// Index 0 is shown when sound is switched on and index 1 when it is switched off, as set in
    /// SoundButtonClick.
    /// </summary>
    public Sprite[] soundButtonSprite;

    [Header("AudioClip")]
    public AudioClip ButtonClip;

    [Header("WelcomePanel")]
    public Text welcome_descript;

    [Header("LoginRewardPanel")]
    public Text loginReward_name;
    /// <summary>
    /// Holds the offline reward as text; GetReward and DoubleReward parse it back into the coin
    /// amount, so it must hold a plain integer when either runs.
    /// </summary>
    public Text loginReward_reward;

    public Text RewardCollocted_name;
    /// <summary>
    /// ConfirmReward parses this text as the number of crystals to drop.
    /// </summary>
    public Text RewardCollocted_reward;

    void Awake()
    {
        main = this;
    }

    void OnApplicationQuit()
    {
        // Read by ShowLoginRewardPanel to measure time away on a later visit, where a stored 0
        // counts as no recorded quit.
        PlayerPrefsKey.ApplicationQuitTime = DateTime.Now.Ticks;
    }

    void OnEnable()
    {
        // Re-shows the AR items that CameraForwardClick and ReRoll hide before leaving the scene.
        if (DontDestroyAR.Instance)
        {
            DontDestroyAR.Instance.ShowArItem();
        }
        playerNameTxt.text = PlayerPrefsKey.PetName;
        // PetType 0, 1 and 2 get a label below; any other value keeps the label's previous text.
        playerTypeImg.sprite = typeSprite[PlayerPrefsKey.PetType];
        if(PlayerPrefsKey.PetType == 0)
        {
            playerTypeTxt.text = "Common";
        }
        else if(PlayerPrefsKey.PetType == 1)
        {
            playerTypeTxt.text = "Legend";
        }
        else if(PlayerPrefsKey.PetType == 2)
        {
            playerTypeTxt.text = "Epic";
        }
        playerOldTxt.text = PlayerPrefsKey.PlayerLevel.ToString() + " Years Old";
        playerLevelTxt.text = PlayerPrefsKey.PlayerCurrentExp.ToString();

        JugdePetState();
    }

    /// <summary>
    /// Reads LastTimeEnterGame as year and day-of-year separated by '-'. A value with no '-' counts
    /// as no previous visit and skips the absence check.
    /// </summary>
    void JugdePetState()
    {
        string[] split = PlayerPrefsKey.LastTimeEnterGame.Split('-');
        if(split.Length <= 1)
        {
            // First launch goes to the summon guide, whose Hide method shows the AR controller;
            // later launches show the controller at once.
            if (PlayerPrefsKey.IsFirstLoad)
            {
                Panel_GuideSummon.SetActive(true);
            }
            else
            {
                DontDestroyAR.Instance.ShowARController();
            }
            PlayerPrefsKey.LastTimeEnterGame = "Time";
            return;
        }
        // int.Parse throws on a non-numeric part, so the stored value must hold numbers on both
        // sides of the first '-'.
        int oldYear = int.Parse(split[0]);
        int oldDay = int.Parse(split[1]);
        int curYear = DateTime.Now.Year;
        int curDay = DateTime.Now.DayOfYear;
        int offset = 0;
        if (oldYear != curYear)
        {
            // Across years each year counts as 365 days: the rest of the old year, the days of
            // this year and any whole years between. Example: oldDay 360 last year and curDay 5
            // now give 0*365 + 5 + 5 = 10 days.
            offset = (curYear - oldYear - 1) * 365 + curDay + (365 - oldDay);
        }
        else
        {
            offset = curDay - oldDay;
        }

        // Strictly greater: being away exactly PetDeadDay days keeps the pet.
        if(offset > PlayerPrefsKey.PetDeadDay)
        {
            Panel_Left.SetActive(true);
        }
        else
        {
            if (PlayerPrefsKey.IsFirstLoad)
            {
                Panel_GuideSummon.SetActive(true);
            }
            else
            {
                DontDestroyAR.Instance.ShowARController();
            }
        }

        // Written on both paths, and only after the old value has been read above.
        PlayerPrefsKey.LastTimeEnterGame = "Time";
    }

    public void ResetButton()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        DontDestroyAR.Instance.ARController.Reset();
    }

    public void ShowShop()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_Main.SetActive(false);
        Panel_Shop.SetActive(true);
    }

    public void HideShop()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_Main.SetActive(true);
        Panel_Shop.SetActive(false);
        // ShowShop sets no pet state, so only this reset to Idle touches the state.
        PlayerManager.Instance.PetCurrentState = PlayerManager.PetState.Idle;
    }

    public void HideGuideSummon()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_GuideSummon.SetActive(false);
        DontDestroyAR.Instance.ShowARController();
    }

    /// <summary>
    /// The guides form a chain of welcome, earning, growing and care-for; each Hide opens the next
    /// one, and only the last clears IsFirstLoad.
    /// </summary>
    public void HideGuideWelcome()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_GuideWelcome.SetActive(false);
        Panel_Earing.SetActive(true);
    }

    public void HideGuideEaring()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_Earing.SetActive(false);
        Panel_Growing.SetActive(true);
    }

    public void HideGuideGrowing()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_Growing.SetActive(false);
        Panel_CareFor.SetActive(true);
    }

    public void HideGuideCareFor()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_CareFor.SetActive(false);
        // Cleared only here, so the guides return on each launch until the whole chain has been
        // closed.
        PlayerPrefsKey.IsFirstLoad = false;
    }

    public void ShowTrain(int type = 0)
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        // A GameState of 50 or less blocks training and only flashes Panel_UnHappyTrain.
        if (PlayerPrefsKey.GameState <= 50)
        {
            Panel_UnHappyTrain.SetActive(true);
            // IsInvoking() with no name checks for any pending Invoke on this component.
            // Cancelling first restarts the 3 second timer, so repeated taps keep the panel up for
            // 3 seconds after the last tap.
            if (IsInvoking())
            {
                CancelInvoke("HideUnhappyTrain");
            }
            Invoke("HideUnhappyTrain", 3);
        }
        else
        {
            if (PlayerPrefsKey.IsCanTrain())
            {
                // Type 0 picks flying training; any other value picks laser training.
                if (type == 0)
                {
                    PlayerManager.Instance.PetCurrentState = PlayerManager.PetState.TrainFly;
                }
                else
                {
                    PlayerManager.Instance.PetCurrentState = PlayerManager.PetState.TrainLaser;
                }

                Panel_Main.SetActive(false);
                Panel_Train.SetActive(true);
            }
            else
            {
                Panel_Tired.SetActive(true);
            }
        }
    }

    void HideUnhappyTrain()
    {
        Panel_UnHappyTrain.SetActive(false);
    }

    public void HideTrain()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_Main.SetActive(true);
        Panel_Train.SetActive(false);
        PlayerManager.Instance.PetCurrentState = PlayerManager.PetState.Idle;
    }

    public void ShowWordTrain()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        // Unlike the other activities, this leaves Panel_Main visible and sets no pet state.
        WordControl.SetActive(true);
        Panel_WordTrain.SetActive(true);
    }

    public void ShowFeed()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        PlayerManager.Instance.PetCurrentState = PlayerManager.PetState.Feed;
        Panel_Main.SetActive(false);
        Panel_Feed.SetActive(true);
    }

    public void HideFeed()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_Main.SetActive(true);
        Panel_Feed.SetActive(false);
        PlayerManager.Instance.PetCurrentState = PlayerManager.PetState.Idle;
    }

    public void ShowGame()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        PlayerManager.Instance.PetCurrentState = PlayerManager.PetState.Game;
        Panel_Main.SetActive(false);
        Panel_Game.SetActive(true);
    }

    public void HideGame()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_Main.SetActive(true);
        Panel_Game.SetActive(false);
        PlayerManager.Instance.PetCurrentState = PlayerManager.PetState.Idle;
    }

    public void NoEnoughCoin()
    {
        // With a rewarded ad ready, the player is offered coins for a video; otherwise only the
        // no-coins notice and a banner appear.
        if (Advertisement.IsReady(PlayerPrefsKey.UnityRewardID))
        {
            ShowVideoCoins();
        }
        else
        {
            ShowNoEnoughCoins();
        }
    }

    void ShowNoEnoughCoins()
    {
        Panel_NoEnoughCoins.SetActive(true);
        Singleton<AdsManager>.Instance.ShowBanner();
    }

    public void HideNoEnoughCoins()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_NoEnoughCoins.SetActive(false);
        Singleton<AdsManager>.Instance.HideBanner();
    }

    public void ShowVideoCoins()
    {
        Panel_VideoCoins.SetActive(true);
        Singleton<AdsManager>.Instance.ShowBanner();
    }

    public void HideVideoCoins()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_VideoCoins.SetActive(false);
        Singleton<AdsManager>.Instance.HideBanner();
    }

    public void PlayVideo()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Advertisement.Show(PlayerPrefsKey.UnityRewardID, new ShowOptions
        {
            resultCallback = result =>
            {
                // Skipped or failed ads grant nothing and leave the video panel open; a finished
                // ad pays a fixed 200 coins.
                if (result == ShowResult.Finished)
                {
                    HideVideoCoins();
                    PlayerPrefsKey.AddGameCoins(200);
                }
            },
        });
    }

    public void CameraButtonClick()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        // Toggles the list from its current active state.
        if (Panel_CameraList.activeSelf)
        {
            HideCameraButtonList();
        }
        else
        {
            ShowCameraButtonList();
        }
    }

    public void ShowCameraButtonList()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_CameraList.SetActive(true);
    }

    public void HideCameraButtonList()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_CameraList.SetActive(false);
    }

    public void CameraForwardClick()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        // AR items are hidden before the scene changes, and OnEnable shows them again on return.
        DontDestroyAR.Instance.HideArItem();
        SceneManager.LoadScene("PhotoForward");
    }

    public void CameraBehindClick()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        // Takes the screenshot in this scene through CamerControl's static instance, which its
        // Awake sets.
        CamerControl.instance.Photo();
    }

    public void ShowSetting()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_Main.SetActive(false);
        Panel_Setting.SetActive(true);
        // The banner stays up while settings are open, and HideSetting removes it.
        Singleton<AdsManager>.Instance.ShowBanner();
    }

    public void HideSetting()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_Main.SetActive(true);
        Panel_Setting.SetActive(false);
        Singleton<AdsManager>.Instance.HideBanner();
    }

    public void SoundButtonClick()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        // Sound is a plain on/off switch: exactly 0 switches it on at 1, and any other value
        // switches it off to 0.
        if (PlayerPrefsKey.SoundValue == 0f)
        {
            PlayerPrefsKey.SoundValue = 1f;
            soundBtnImg.sprite = soundButtonSprite[0];
        }
        else
        {
            PlayerPrefsKey.SoundValue = 0f;
            soundBtnImg.sprite = soundButtonSprite[1];
        }
        AudioManager.Instance.SetSoundValue();
    }

    public void RateButtonClick()
    {
        // The store page is built from this app's own identifier.
        Application.OpenURL("https://play.google.com/store/apps/details?id="+Application.identifier);
    }

    public void ShareButtonClick()
    {
        AndroidSocialGate.StartShareIntent("Share to Friends", "I found a AR Game,the link is https://play.google.com/store/apps/details?id="+ Application.identifier + " . Wish play with you.Come join me!");
    }

    /// <summary>
    /// Pairs with EndSearchPlane: the main panel and reset button stay hidden until that method
    /// runs.
    /// </summary>
    public void StartSearchPlane()
    {
        Panel_Main.SetActive(false);
        ButtonReset.SetActive(false);
    }

    public void EndSearchPlane()
    {
        Panel_Main.SetActive(true);
        ButtonReset.SetActive(true);
        // This check is independent of the ones below, so the welcome guide can open together with
        // the welcome or reward panel.
        if (PlayerPrefsKey.IsFirstLoad)
        {
            Panel_GuideWelcome.SetActive(true);
        }
        
        // A grown-up welcome takes priority, and the login reward follows when it is closed
        // through HideWelcomePanel.
        if (PlayerPrefsKey.GrownUp)
        {
            ShowWelcomePanel();
        }
        else if (PlayerPrefsKey.isReward)
        {
            ShowLoginRewardPanel();
        }
    }

    public void ShowWelcomePanel()
    {
        if (PlayerPrefsKey.GrownUp)
        {
            // Cleared before showing, so each growth produces one welcome.
            PlayerPrefsKey.GrownUp = false;
            Panel_Welcome.SetActive(true);
            welcome_descript.text = PlayerPrefsKey.PetName + " IS " + PlayerPrefsKey.PlayerLevel.ToString() + " YEARS OLD";
        }
    }

    public void HideWelcomePanel()
    {
        Panel_Welcome.SetActive(false);
        if (PlayerPrefsKey.isReward)
        {
           ShowLoginRewardPanel();
        }
    }

    public void ShowLoginRewardPanel()
    {
        // Cleared before any early return, so a pending reward is used up even when no panel is
        // shown.
        PlayerPrefsKey.isReward = false;
        // A quit time of 0 means OnApplicationQuit never recorded one.
        if (PlayerPrefsKey.ApplicationQuitTime == 0)
        {
            return;
        }
        loginReward_name.text = PlayerPrefsKey.PetName;
        // Minutes away come from the tick difference since the recorded quit; if that converts to
        // 0 minutes, no panel is shown.
        int minute = (int)PlayerPrefsKey.TimeTicksToMinute(DateTime.Now.Ticks - PlayerPrefsKey.ApplicationQuitTime);
        if(minute == 0)
        {
            return;
        }
        // One coin per minute away, capped at 600: 725 minutes pays 600, and 45 pays 45.
        minute = minute > 600 ? 600 : minute;
        loginReward_reward.text = minute.ToString();
        Panel_LoginReward.SetActive(true);
    }

    public void HideLoginRewardPanel()
    {
        Panel_LoginReward.SetActive(false);
    }

    public void GetReward()
    {
        // The amount is whatever ShowLoginRewardPanel wrote into the panel text.
        PlayerPrefsKey.AddGameCoins(int.Parse(loginReward_reward.text));
        HideLoginRewardPanel();

        RewardCollocted_reward.text = loginReward_reward.text;
        ShowRewardCollected();
    }

    public void DoubleReward()
    {
        Advertisement.Show(PlayerPrefsKey.UnityRewardID, new ShowOptions
        {
            resultCallback = result =>
            {
                if (result == ShowResult.Finished)
                {
                    // Only a finished ad doubles the reward, so 45 shown pays 90 coins and shows
                    // 90 on the collected panel. Any other result leaves the reward panel open, so
                    // GetReward can still be used.
                    PlayerPrefsKey.AddGameCoins(int.Parse(loginReward_reward.text)*2);
                    HideLoginRewardPanel();

                    RewardCollocted_reward.text = (int.Parse(loginReward_reward.text) * 2).ToString();
                    ShowRewardCollected();
                }
            },
        });
    }

    public void ConfirmReward()
    {
        // The collected amount becomes the crystal count, and the second argument is that count
        // capped at 3, so 90 gives (90, 3) and 2 gives (2, 2).
        int crystalCount = int.Parse(RewardCollocted_reward.text);
        DropCrystal.main.RewardDropCrystal(crystalCount, crystalCount > 3?3:crystalCount);
        Panel_RewardCollected.SetActive(false);
    }

    public void ShowRewardCollected()
    {
        RewardCollocted_name.text = PlayerPrefsKey.PetName;
        Panel_RewardCollected.SetActive(true);
    }

    public void HideUI()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_Main.SetActive(false);
        Panel_HideUI.SetActive(true);
    }

    public void ShowUI()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_Main.SetActive(true);
        Panel_HideUI.SetActive(false);
    }

    public void ReRoll()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        // The level is reset to 0 and the AR items are hidden before BornScene loads.
        PlayerPrefsKey.PlayerLevel = 0;
        DontDestroyAR.Instance.HideArItem();
        SceneManager.LoadScene("BornScene");
    }

    public void BringPetBack()
    {
        // Bringing the pet back costs RevivalCoin coins.
        if (PlayerPrefsKey.GetGameCoins() >= PlayerPrefsKey.RevivalCoin)
        {
            // On success the born time is reset, the AR controller is shown and the left panel
            // closes. When coins are short, the no-coins notice appears without the ad check that
            // NoEnoughCoin makes.
            PlayerPrefsKey.AddGameCoins(-PlayerPrefsKey.RevivalCoin);
            PlayerPrefsKey.PetBornTime = "Time";
            DontDestroyAR.Instance.ShowARController();
            Panel_Left.SetActive(false);
        }
        else
        {
            ShowNoEnoughCoins();
        }
    }
}
