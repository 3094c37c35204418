/*
 * Runs a pet shop panel where skins and hats are previewed on the player's pet, bought with coins
 * or unlocked by watching rewarded ads, then equipped. Ownership, ad counts and the equipped
 * choice live in PlayerPrefs under "HaveBuy"+SaveName, "WatchAdTimes"+SaveName,
 * "PetSkin"/"PetSkinPath" and "PetHat"/"PetHatPath". Start builds the per-button lock, image and
 * background lists from the button children, which later code indexes in step with the Skin and
 * Hat data lists. Selecting an item sets SkinIndex or HatIndex, which the buy, ad, equip and
 * unequip handlers then act on. The tab switches and Close reload the saved skin and hat so
 * previews don't persist.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

[System.Serializable]
public class DressControl {
    public int LockLevel;
    public int Price;
    public int WatchAdsTimes;
    public string SaveName = string.Empty;
    public string PathName = string.Empty;

    public DressControl() {

    }
}

public class UIShop : MonoBehaviour {
    /// <summary>
    /// The order from BuyButton to UnEquipButton matches the StateButtons slots 0 to 4 in
    /// SetButtonState.
    /// </summary>
    enum ButtonState { None, BuyButton, WatchButton, UnLockButton, EquipButton, UnEquipButton };
    public enum ShopState { BuySkin, BuyHat, BuyCoins };

    public ShopState CurrentState;

    public List<DressControl> Skin; //Skin Data
    /// <summary>
    /// Filled by InitSkinState from the SkinButtons children, so entry i must belong to Skin[i].
    /// </summary>
    public List<GameObject> SkinLock; //Lock Gameobject
    public List<DressControl> Hat; //Hat data
    public List<Image> HatImage; //Image Component in Hat Gameobject
    public List<GameObject> HatLock; //Lock Gameobject
    public List<Image> HatSpritesBG; //Sprite Component in Hat Gameobject
    public List<Sprite> HatSprites; //UnLock Sprite
    public List<Sprite> HatLockSprites; //Lock Sprite
    public Sprite HatUnlockBg; //UnLock Sprite's BG
    
    [Header("Objs")]
    public Transform MoveBG; //Shop Background
    public Vector3 MoveBGStartPos; //When open Shop Background Action.
    public GameObject ScrollSkin; //Skin object
    public GameObject ScrollHat; //Hat object
    public GameObject ScrollCoin; //Coin object
    public Transform SkinButtons; //Bag for Skin button.
    public Transform HatButtons; //Bag for Hat button.
    public Text BuyPriceText;
    public Text WatchText;
    public Text UnLockText;
    public GameObject[] StateButtons;
    public Transform SelectCheck; //Blue check
    public Vector3 SelectCheckPos; //Blue check's position after press button
    public Transform SelectArrow; //Red Arrow
    public Vector3 SelectArrowPos; //Red arrow's position after press button

    [Header("AudioClip")]
    public AudioClip ButtonClip;
    public AudioClip BuyClip;

    private SkinnedMeshRenderer PetSkin;
    private PetDressControl PetDress;
    private Transform PetHatPos;
    private Transform PetGlassesPos;
    /// <summary>
    /// Index of the last selected skin. It keeps its old value if SelectSkin gets an unknown
    /// SaveName.
    /// </summary>
    private int SkinIndex;
    private int HatIndex;
    /// <summary>
    /// Zero y marks the background's resting position as not yet captured; OnEnable fills it in.
    /// </summary>
    Vector3 MoveDefaultPos = Vector3.zero;
    /// <summary>
    /// Set false only after Start has built the lists, so OnEnable does not refresh tabs before
    /// then.
    /// </summary>
    private bool IsFirstShow = true;

    void Start(){
        CurrentState = ShopState.BuySkin;
        InitSkinState();
        InitHatState();
        GoSkinState();
        IsFirstShow = false;
    } 

    /// <summary>
    /// Unity calls OnEnable before Start on first activation, so the tab refresh here is skipped
    /// that first time. From then on, each reopening redraws the current tab. The pet parts are
    /// looked up only once, on the first enable.
    /// </summary>
    void OnEnable(){
        if(PetDress == null){
            GameObject AR = PlayerManager.Instance.Player;
            PetDress = AR.GetComponentInChildren<PetDressControl>();
            PetSkin = AR.GetComponentInChildren<SkinnedMeshRenderer>();
            PetHatPos = PetDress.HatPos;
            if(PetDress.IsHasGlassPos){
                PetGlassesPos = PetDress.GlassPos;
            }
        }

        if(!IsFirstShow){
            switch(CurrentState){
                case(ShopState.BuySkin):
                    GoSkinState();
                    break;
                case(ShopState.BuyHat):
                    GoHatState();
                    break;
            }
        }

        // Reads the layout position once, then restarts from MoveBGStartPos each time. Only y
        // tweens back to the resting y, over 0.5 s with a bounce.
        if(MoveDefaultPos.y == 0){
            MoveDefaultPos = MoveBG.transform.localPosition;
        }
        MoveBG.transform.localPosition = MoveBGStartPos;
        MoveBG.transform.DOLocalMoveY(MoveDefaultPos.y, 0.5f).SetEase(Ease.OutBounce);
    }

    /// <summary>
    /// Each button child must have a "Lock" child. The lists only grow, so this runs once, from
    /// Start.
    /// </summary>
    void InitSkinState(){
        for(int i = 0; i < SkinButtons.childCount; i++){
            SkinLock.Add(SkinButtons.GetChild(i).Find("Lock").gameObject);
        }
    }

    /// <summary>
    /// Hides the arrow and check first; the check reappears only on an owned skin whose SaveName
    /// equals the saved "PetSkin". Lock objects are toggled only when their state differs.
    /// </summary>
    void SetSkinState(){ //Set skin status based on data in playerpref.
        SelectArrow.gameObject.SetActive(false);
        SelectCheck.gameObject.SetActive(false);

        string skin = PlayerPrefs.GetString("PetSkin", string.Empty);
        for(int i = 0; i < Skin.Count; i++){
            if(PlayerPrefs.GetInt("HaveBuy" + Skin[i].SaveName, 0) == 0){ //Locked
                if(!SkinLock[i].activeSelf){
                    SkinLock[i].SetActive(true);
                }
            }else{
                if(SkinLock[i].activeSelf){
                    SkinLock[i].SetActive(false);
                }
                if(skin.CompareTo(Skin[i].SaveName) == 0){ //Equip state
                    SetSelectCheck(i);
                }
            }
        }
    }

    /// <summary>
    /// Each hat button needs "Lock" and "Image" children. Its own Image is the background that
    /// turns into HatUnlockBg once the hat is owned.
    /// </summary>
    void InitHatState(){
        for(int i = 0; i < HatButtons.childCount; i++){
            HatLock.Add(HatButtons.GetChild(i).Find("Lock").gameObject);
            HatImage.Add(HatButtons.GetChild(i).Find("Image").GetComponent<Image>());
            HatSpritesBG.Add(HatButtons.GetChild(i).GetComponent<Image>());
        }
    }

    /// <summary>
    /// Works like SetSkinState, and it also swaps each icon between the locked and unlocked sprite.
    /// Sprites are compared by name and are assigned only when they differ.
    /// </summary>
    void SetHatState(){
        SelectArrow.gameObject.SetActive(false);
        SelectCheck.gameObject.SetActive(false);

        string hat = PlayerPrefs.GetString("PetHat", string.Empty);
        for(int i = 0; i < Hat.Count; i++){
            if(PlayerPrefs.GetInt("HaveBuy" + Hat[i].SaveName, 0) == 0){ //Locked
                if(!HatLock[i].activeSelf){
                    HatLock[i].SetActive(true);
                }
                if(HatImage[i].sprite.name.CompareTo(HatLockSprites[i].name) != 0){
                    HatImage[i].sprite = HatLockSprites[i];
                }
            }else{
                if(HatLock[i].activeSelf){
                    HatLock[i].SetActive(false);
                }
                if(HatImage[i].sprite.name.CompareTo(HatSprites[i].name) != 0){
                    HatImage[i].sprite = HatSprites[i];
                }
                if(HatSpritesBG[i].sprite.name.CompareTo(HatUnlockBg.name) != 0){
                    HatSpritesBG[i].sprite = HatUnlockBg;
                }
                if(hat.CompareTo(Hat[i].SaveName) == 0){ //Equip state
                    SetSelectCheck(i);
                }
            }
        }
    }

    /// <summary>
    /// Sets the action button for the chosen skin and previews its material on the pet. Level
    /// gating is checked first, so a skin above the pet's level shows the unlock notice even if it
    /// is owned. An unowned skin with Price 0 shows the remaining ad count: WatchAdsTimes 3 with 1
    /// stored gives "You must watch 2 ads to unlock". An owned skin offers Unequip if it is the
    /// saved one and Equip otherwise.
    /// </summary>
    public void SelectSkin(string Savename){ //Button function, Select skin to show.
        AudioManager.Instance.PlaySound(ButtonClip);
        for(int i = 0; i < Skin.Count; i++){
            if(Savename.CompareTo(Skin[i].SaveName) == 0){
                SkinIndex = i;
                break;
            }
        }

        if(Skin[SkinIndex].LockLevel > PlayerPrefsKey.PlayerLevel){
            SetButtonState(ButtonState.UnLockButton);
            UnLockText.text = "Your pet must be " + Skin[SkinIndex].LockLevel + " years old";
        }else if(PlayerPrefs.GetInt("HaveBuy" + Skin[SkinIndex].SaveName, 0) == 0){
            if(Skin[SkinIndex].Price == 0){
                SetButtonState(ButtonState.WatchButton);
                int times = PlayerPrefs.GetInt("WatchAdTimes" + Skin[SkinIndex].SaveName, 0);
                times = Skin[SkinIndex].WatchAdsTimes - times;
                WatchText.text = "You must watch " + times + " ads to unlock";
            }else{
                SetButtonState(ButtonState.BuyButton);
                BuyPriceText.text = Skin[SkinIndex].Price.ToString();
            }
        }else{
            string skin = PlayerPrefs.GetString("PetSkin", string.Empty);
            if(Skin[SkinIndex].SaveName.CompareTo(skin) == 0){
                SetButtonState(ButtonState.UnEquipButton);
            }else{
                SetButtonState(ButtonState.EquipButton);
            }
        }

        SetSelectArrow();
        PetSkin.material = Resources.Load(Skin[SkinIndex].PathName, typeof(Material)) as Material;
    }

    /// <summary>
    /// Same decision order as SelectSkin. It previews the selected hat through LoadHat(false)
    /// instead of a material.
    /// </summary>
    public void SelectHat(string Savename) { //Button function, Select hat to show.
        AudioManager.Instance.PlaySound(ButtonClip);
        for (int i = 0; i < Hat.Count; i++) {
            if (Savename.CompareTo(Hat[i].SaveName) == 0) {
                HatIndex = i;
                break;
            }
        }

        if (Hat[HatIndex].LockLevel > PlayerPrefsKey.PlayerLevel) {
            SetButtonState(ButtonState.UnLockButton);
            UnLockText.text = "Your pet must be " + Hat[HatIndex].LockLevel + " years old";
        } else if (PlayerPrefs.GetInt("HaveBuy" + Hat[HatIndex].SaveName, 0) == 0) {
            if (Hat[HatIndex].Price == 0) {
                SetButtonState(ButtonState.WatchButton);
                int times = PlayerPrefs.GetInt("WatchAdTimes" + Hat[HatIndex].SaveName, 0);
                times = Hat[HatIndex].WatchAdsTimes - times;
                WatchText.text = "You must watch " + times + " ads to unlock";
            } else {
                SetButtonState(ButtonState.BuyButton);
                BuyPriceText.text = Hat[HatIndex].Price.ToString();
            }
        } else {
            string hat = PlayerPrefs.GetString("PetHat", string.Empty);
            if (Hat[HatIndex].SaveName.CompareTo(hat) == 0) {
                SetButtonState(ButtonState.UnEquipButton);
            } else {
                SetButtonState(ButtonState.EquipButton);
            }
        }

        SetSelectArrow();
        LoadHat(false);
    }

    /// <summary>
    /// Acts on the item at SkinIndex or HatIndex for the current tab. Price equal to the coin total
    /// is allowed: with 100 coins, a 100-coin item buys and leaves 0. Ownership is saved before the
    /// coins are deducted. After a hat purchase its icon and background switch to the unlocked
    /// sprites at once.
    /// </summary>
    public void BuyClick(){
        if(CurrentState == ShopState.BuySkin){
            if(Skin[SkinIndex].Price <= PlayerPrefsKey.GetGameCoins()){
                AudioManager.Instance.PlaySound(BuyClip);
                PlayerPrefs.SetInt("HaveBuy" + Skin[SkinIndex].SaveName, 1);
                PlayerPrefsKey.AddGameCoins(-(Skin[SkinIndex].Price));
                SetButtonState(ButtonState.EquipButton);
                if(SkinLock[SkinIndex].activeSelf){
                    SkinLock[SkinIndex].SetActive(false);
                }
            }else{
                AudioManager.Instance.PlaySound(ButtonClip);
                ARSceneUI.main.NoEnoughCoin();
            }
        } else if (CurrentState == ShopState.BuyHat) {
            if (Hat[HatIndex].Price <= PlayerPrefsKey.GetGameCoins()) {
                AudioManager.Instance.PlaySound(BuyClip);
                PlayerPrefs.SetInt("HaveBuy" + Hat[HatIndex].SaveName, 1);
                PlayerPrefsKey.AddGameCoins(-(Hat[HatIndex].Price));
                SetButtonState(ButtonState.EquipButton);
                if (HatLock[HatIndex].activeSelf) {
                    HatLock[HatIndex].SetActive(false);
                }
                HatImage[HatIndex].sprite = HatSprites[HatIndex];
                HatSpritesBG[HatIndex].sprite = HatUnlockBg;
            } else {
                AudioManager.Instance.PlaySound(ButtonClip);
                ARSceneUI.main.NoEnoughCoin();
            }
        }
    }

    /// <summary>
    /// Shows a rewarded ad only when it is ready; otherwise the click only plays the sound. In the
    /// callback only ShowResult.Finished increments the stored count, so skipped or failed ads do
    /// not. The count is checked against WatchAdsTimes: with 3 needed and 2 stored, a finished ad
    /// makes 3 and marks the item as bought. The callback reads CurrentState and the index as they
    /// are when the result arrives.
    /// </summary>
    public void WatchAds(){
        AudioManager.Instance.PlaySound(ButtonClip);
        if(Advertisement.IsReady(PlayerPrefsKey.UnityRewardID)){
            var options = new ShowOptions(){resultCallback = result => {
                if(result == ShowResult.Finished){ //Check the watched Ads is finished or not.
                    if(CurrentState == ShopState.BuySkin){
                        int times = PlayerPrefs.GetInt("WatchAdTimes" + Skin[SkinIndex].SaveName, 0);
                        times += 1;
                        PlayerPrefs.SetInt("WatchAdTimes" + Skin[SkinIndex].SaveName, times);

                        if(times >= Skin[SkinIndex].WatchAdsTimes){
                            PlayerPrefs.SetInt("HaveBuy" + Skin[SkinIndex].SaveName, 1);
                            SetButtonState(ButtonState.EquipButton);
                            if(SkinLock[SkinIndex].activeSelf){
                                SkinLock[SkinIndex].SetActive(false);
                            }
                        }else{
                            times = Skin[SkinIndex].WatchAdsTimes - times;
                            WatchText.text = "You must watch " + times + " ads to unlock";
                        }
                    } else if (CurrentState == ShopState.BuyHat) {
                        int times = PlayerPrefs.GetInt("WatchAdTimes" + Hat[HatIndex].SaveName, 0);
                        times += 1;
                        PlayerPrefs.SetInt("WatchAdTimes" + Hat[HatIndex].SaveName, times);

                        if (times >= Hat[HatIndex].WatchAdsTimes) {
                            PlayerPrefs.SetInt("HaveBuy" + Hat[HatIndex].SaveName, 1);
                            SetButtonState(ButtonState.EquipButton);
                            if (HatLock[HatIndex].activeSelf) {
                                HatLock[HatIndex].SetActive(false);
                            }
                            HatImage[HatIndex].sprite = HatSprites[HatIndex];
                            HatSpritesBG[HatIndex].sprite = HatUnlockBg;
                        } else {
                            times = Hat[HatIndex].WatchAdsTimes - times;
                            WatchText.text = "You must watch " + times + " ads to unlock";
                        }
                    }
                }
            }};
            Advertisement.Show(PlayerPrefsKey.UnityRewardID, options);
        }
    }

    /// <summary>
    /// Saves both SaveName and PathName. The tab's state refresh then moves the blue check to this
    /// item, and the material or hat model is reapplied to the pet.
    /// </summary>
    public void Equip(){ //Button function, Equip current chioce
        AudioManager.Instance.PlaySound(ButtonClip);
        if(CurrentState == ShopState.BuySkin){
            PlayerPrefs.SetString("PetSkin", Skin[SkinIndex].SaveName);
            PlayerPrefs.SetString("PetSkinPath", Skin[SkinIndex].PathName);
            SetSkinState();
            SetButtonState(ButtonState.UnEquipButton);
            PetSkin.material = Resources.Load(Skin[SkinIndex].PathName, typeof(Material)) as Material;
        } else if (CurrentState == ShopState.BuyHat) {
            PlayerPrefs.SetString("PetHat", Hat[HatIndex].SaveName);
            PlayerPrefs.SetString("PetHatPath", Hat[HatIndex].PathName);
            SetHatState();
            SetButtonState(ButtonState.UnEquipButton);

            LoadHat(false);
        }
    }

    /// <summary>
    /// Reverting a skin loads "PetDefaultSkin", or "Skin/DefaultAR" if that key is unset. "PetSkin"
    /// becomes "Default", so the check shows only if a skin uses that SaveName. Reverting a hat
    /// clears both hat keys and removes whatever sits on the hat and glasses mounts.
    /// </summary>
    public void UnEquip(){ //Button function, Unequip current chioce
        AudioManager.Instance.PlaySound(ButtonClip);
        if(CurrentState == ShopState.BuySkin){
            string DefaultSkin = PlayerPrefs.GetString("PetDefaultSkin", "Skin/DefaultAR");
            PetSkin.material = Resources.Load(DefaultSkin, typeof(Material)) as Material;
            PlayerPrefs.SetString("PetSkin", "Default");
            PlayerPrefs.SetString("PetSkinPath", DefaultSkin);
            SetSkinState();
            SetButtonState(ButtonState.EquipButton);
        }else if (CurrentState == ShopState.BuyHat) {
            PlayerPrefs.SetString("PetHat", string.Empty);
            PlayerPrefs.SetString("PetHatPath", string.Empty);
            // Destroy is deferred to the end of the frame, so childCount stays fixed and indexing
            // by i reaches every child.
            for (int i = 0; i < PetHatPos.childCount; i++) {
                Destroy(PetHatPos.GetChild(i).gameObject);
            }
            if(PetGlassesPos != null) {
                for (int i = 0; i < PetGlassesPos.childCount; i++) {
                    Destroy(PetGlassesPos.GetChild(i).gameObject);
                }
            }
            SetHatState();
            SetButtonState(ButtonState.EquipButton);
        }
    }

    /// <summary>
    /// Reparents the check onto the button that holds the item's Lock object, so SelectCheckPos is
    /// relative to that button.
    /// </summary>
    private void SetSelectCheck(int index){ //Show blue check on the equipped item.
        if(CurrentState == ShopState.BuySkin){
            if(!SelectCheck.gameObject.activeSelf){
                SelectCheck.gameObject.SetActive(true);
            }
            SelectCheck.SetParent(SkinLock[index].transform.parent);
            SelectCheck.localPosition = SelectCheckPos;
        } else {
            if (!SelectCheck.gameObject.activeSelf) {
                SelectCheck.gameObject.SetActive(true);
            }
            SelectCheck.SetParent(HatLock[index].transform.parent);
            SelectCheck.localPosition = SelectCheckPos;
        }
    }

    /// <summary>
    /// Like SetSelectCheck, but it follows the current selection index rather than the equipped
    /// item.
    /// </summary>
    private void SetSelectArrow(){ //Show selected red arrow.
        if(CurrentState == ShopState.BuySkin){
            if(!SelectArrow.gameObject.activeSelf){
                SelectArrow.gameObject.SetActive(true);
            }
            SelectArrow.SetParent(SkinLock[SkinIndex].transform.parent);
            SelectArrow.localPosition = SelectArrowPos;
        } else if (CurrentState == ShopState.BuyHat) {
            if (!SelectArrow.gameObject.activeSelf) {
                SelectArrow.gameObject.SetActive(true);
            }
            SelectArrow.SetParent(HatLock[HatIndex].transform.parent);
            SelectArrow.localPosition = SelectArrowPos;
        }
    }

    /// <summary>
    /// Shows the skin list and redraws its locks and check. It also reloads the saved hat, dropping
    /// any hat preview. The skin material is left as it is.
    /// </summary>
    public void GoSkinState(){ //Button function, Change shop to SkinState.
        AudioManager.Instance.PlaySound(ButtonClip);
        SetButtonState(ButtonState.None);
        ScrollSkin.SetActive(true);
        ScrollHat.SetActive(false);
        ScrollCoin.SetActive(false);
        CurrentState = ShopState.BuySkin;
        SetSkinState();

        LoadHat(true);
    }

    /// <summary>
    /// Restores the saved skin material, dropping any skin preview, before showing the hat list.
    /// The current hat model is left on the pet.
    /// </summary>
    public void GoHatState() { //Button function, Change shop to HatState.
        AudioManager.Instance.PlaySound(ButtonClip);
        SetButtonState(ButtonState.None);
        ScrollSkin.SetActive(false);
        ScrollHat.SetActive(true);
        ScrollCoin.SetActive(false);
        string skinpath = PlayerPrefs.GetString("PetSkinPath", string.Empty);
        if (!string.IsNullOrEmpty(skinpath)) {
            PetSkin.material = Resources.Load<Material>(skinpath);
        }
        CurrentState = ShopState.BuyHat;
        SetHatState();
    }

    /// <summary>
    /// Reloads both the saved skin and the saved hat, so neither preview carries into the coin tab.
    /// </summary>
    public void GoCoinState() {
        AudioManager.Instance.PlaySound(ButtonClip);
        SetButtonState(ButtonState.None);
        ScrollSkin.SetActive(false);
        ScrollHat.SetActive(false);
        ScrollCoin.SetActive(true);
        string skinpath = PlayerPrefs.GetString("PetSkinPath", string.Empty);
        if (!string.IsNullOrEmpty(skinpath)) {
            PetSkin.material = Resources.Load<Material>(skinpath);
        }

        LoadHat(true);
        CurrentState = ShopState.BuyCoins;
    }

    /// <summary>
    /// Turns the enum into a StateButtons index. None maps to -1, which matches no slot and hides
    /// every button. Buttons are toggled only when their active state differs.
    /// </summary>
    private void SetButtonState(ButtonState State){
        int stateInt = -1;
        switch(State){
            case(ButtonState.None):
                stateInt = -1;
                break;
            case(ButtonState.BuyButton):
                stateInt = 0;
                break;
            case(ButtonState.WatchButton):
                stateInt = 1;
                break;
            case(ButtonState.UnLockButton):
                stateInt = 2;
                break;
            case(ButtonState.EquipButton):
                stateInt = 3;
                break;
            case(ButtonState.UnEquipButton):
                stateInt = 4;
                break;
        }

        for(int i = 0; i < StateButtons.Length; i++){
            if(i == stateInt){
                if(!StateButtons[i].activeSelf){
                    StateButtons[i].SetActive(true);
                }
            }else{
                if(StateButtons[i].activeSelf){
                    StateButtons[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Puts back the saved skin, or "PetDefaultSkin" if no skin path is saved. The material is left
    /// alone if both are empty. It then reloads the saved hat.
    /// </summary>
    public void Close() { //Button Function, Close Shopping Panel
        AudioManager.Instance.PlaySound(ButtonClip);
        string skinpath = PlayerPrefs.GetString("PetSkinPath", string.Empty);
        if (!string.IsNullOrEmpty(skinpath)) {
            PetSkin.material = Resources.Load<Material>(skinpath);
        } else {
            string defaultSkin = PlayerPrefs.GetString("PetDefaultSkin", string.Empty);
            if (!string.IsNullOrEmpty(defaultSkin)) {
                PetSkin.material = Resources.Load<Material>(defaultSkin);
            }
        }
        LoadHat(true);
    }

    /// <summary>
    /// Clears both mounts, then instantiates one item from Resources. With IsDefault it loads the
    /// saved "PetHatPath"; otherwise it loads the selected hat's PathName. Nothing is created when
    /// the path is empty.
    /// </summary>
    void LoadHat(bool IsDefault = true) {
        for (int i = 0; i < PetHatPos.childCount; i++) {
            Destroy(PetHatPos.GetChild(i).gameObject);
        }
        if(PetGlassesPos != null) {
            for (int i = 0; i < PetGlassesPos.childCount; i++) {
                Destroy(PetGlassesPos.GetChild(i).gameObject);
            }
        }
        
        string hatpath = string.Empty;
        if (IsDefault) {
            hatpath = PlayerPrefs.GetString("PetHatPath", string.Empty);
        } else {
            hatpath = Hat[HatIndex].PathName;
        }
        if (!string.IsNullOrEmpty(hatpath)) {
            GameObject hat = Instantiate(Resources.Load(hatpath)) as GameObject;
            // The clone's name keeps the prefab name, so "Glass" prefabs go on the glasses mount
            // when the pet has one. All others go on the hat mount.
            if(PetGlassesPos != null && PetDress.IsHasGlassPos && hat.name.Contains("Glass")){
                hat.transform.SetParent(PetGlassesPos);
            }else{
                hat.transform.SetParent(PetHatPos);
            }
            // Resetting the local transform seats the item exactly on its mount point.
            hat.transform.localPosition = Vector3.zero;
            hat.transform.localRotation = Quaternion.Euler(Vector3.zero);
            hat.transform.localScale = Vector3.one;
        }
    }
}
