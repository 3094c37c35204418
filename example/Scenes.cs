/*
 * Builds the scenes that Host.Load can load, one builder per name in Host.Scenes, so Register must
 * run before the first load. Each builder makes objects with Make, adds the game's components and
 * sets by hand the fields a script reads. Fill then gives every field that is still null a
 * placeholder. Host.Load wakes nothing until a builder returns, so everything set here is in place
 * before any Awake runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes that the scripts load, built as the game joins its classes. Each object that a
/// component's fields need is a plain object named after its field, and art is a blank placeholder.
/// </summary>
public static class Scenes {

    public static void Register()
    {
        // UIStartScene gets no hand-set fields: everything it needs comes from Fill.
        Host.Scenes["StartScene"] = () => Fill(Make("Canvas").AddComponent<UIStartScene>());
        Host.Scenes["HelloAR"] = HelloAR;
        Host.Scenes["PhotoForward"] = PhotoForward;
        foreach (string name in new[] { "BornScene", "SceneGyro" })
        {
            // A C# foreach gives each lambda its own copy of name, so loading BornScene logs
            // BornScene.
            Host.Scenes[name] = () => Debug.Log(name + " has no scripts in this project: it loads empty");
        }
    }

    /// <summary>
    /// A null parent makes a root object, which the next Host.Load destroys unless it is kept;
    /// shown false starts the object inactive.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool shown = true)
    {
        var made = new GameObject(name);
        made.transform.SetParent(parent);
        made.SetActive(shown);
        return made;
    }

    // Fills the component's empty fields: a GameObject with a hidden child, a Transform, Text or
    // Image with a shown one, a Sprite or AudioClip with a placeholder, a list with an empty one.
    static T Fill<T>(T component) where T : Component
    {
        Transform parent = component.transform;
        foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType;
            // A field set before Fill is kept, so a builder assigns shared objects first, as is
            // done for CamerControl.ObjMain and DropCrystal.CrystalPrefab.
            if (field.GetValue(component) != null)
            {
                continue;
            }
            // The objects made here hang under the component's own object, with GameObjects hidden
            // and the rest shown. Arrays and strings are not generic types, so fields of those
            // types stay null.
            object value = type == typeof(GameObject) ? Make(field.Name, parent, false)
                : type == typeof(Transform) ? Make(field.Name, parent).transform
                : type == typeof(Text) ? Make(field.Name, parent).AddComponent<Text>()
                : type == typeof(Image) ? Make(field.Name, parent).AddComponent<Image>()
                : type == typeof(Sprite) || type == typeof(AudioClip) ? Resources.Load(field.Name, type)
                : type.IsGenericType ? Activator.CreateInstance(type)
                : null;
            field.SetValue(component, value);
        }
        return component;
    }

    /// <summary>
    /// The sprites come back in the order named, so index 0 of typeSprite is Common, matching
    /// PetType 0.
    /// </summary>
    static Sprite[] Sprites(params string[] names)
    {
        return names.Select(Resources.Load<Sprite>).ToArray();
    }

    static void HelloAR()
    {
        // The AR part comes first, so that it wakes before the scene's UI.
        GameObject ar = Make("ARCore");
        GameObject item = Make("ArItem", ar.transform);
        GameObject pet = Make("Pet", item.transform);
        // The Player tag lets FindGameObjectWithTag return the pet, but only while the pet is
        // active in the hierarchy.
        pet.tag = "Player";
        var dress = pet.AddComponent<PetDressControl>();
        dress.HatPos = Make("HatPos", pet.transform).transform;
        dress.GlassPos = Make("GlassPos", pet.transform).transform;
        dress.IsHasGlassPos = true;
        Make("Body", pet.transform).AddComponent<SkinnedMeshRenderer>().material = Resources.Load<Material>("Skin/DefaultAR");
        var keep = ar.AddComponent<DontDestroyAR>();
        keep.ArItem = item;
        ar.AddComponent<PlayerManager>().Player = pet;
        // Added disabled, the controller gets Awake but not Start until
        // DontDestroyAR.ShowARController enables it; Start is what hides the pet and starts the
        // plane search.
        keep.ARController = ar.AddComponent<ARController>();
        keep.ARController.enabled = false;

        // Before the next two lines show Panel_Main and ButtonReset, Fill has already made them
        // and Panel_Shop as hidden children of the canvas.
        var ui = Fill(Make("Canvas").AddComponent<ARSceneUI>());
        ui.Panel_Main.SetActive(true);
        ui.ButtonReset.SetActive(true);
        ui.typeSprite = Sprites("Common", "Legend", "Epic");
        ui.soundButtonSprite = Sprites("SoundOn", "SoundOff");
        // The shop hangs under the hidden Panel_Shop, so it stays inactive until that panel is
        // shown.
        Shop(Make("UIShop", ui.Panel_Shop.transform).AddComponent<UIShop>());

        var camera = Make("PhotoCanvas").AddComponent<CamerControl>();
        camera.ObjMain = ui.Panel_Main;
        Fill(camera);
        var crystal = Make("DropCrystal").AddComponent<DropCrystal>();
        // The prefab placeholder is kept out of the scene list, so only the clones made by
        // RewardDropCrystal appear in the snapshot.
        crystal.CrystalPrefab = Resources.Load<GameObject>("Crystal");
        Fill(crystal);
        Make("AudioManager").AddComponent<AudioManager>();
    }

    static DressControl Dress(string path, int price, int watchAdsTimes = 0, int lockLevel = 0)
    {
        // SaveName is the part after the first slash, so "Hat/TopHat" gives "TopHat". A path with
        // no slash throws an IndexOutOfRangeException.
        return new DressControl { SaveName = path.Split('/')[1], PathName = path, Price = price, WatchAdsTimes = watchAdsTimes, LockLevel = lockLevel };
    }

    // For skins and for hats, a priced item, one unlocked by ads and one locked by age; among the
    // hats, glasses.
    static void Shop(UIShop shop)
    {
        Fill(shop);
        shop.Skin = new List<DressControl> { Dress("Skin/Red", 300), Dress("Skin/Star", 0, 2), Dress("Skin/Gold", 500, 0, 3) };
        shop.Hat = new List<DressControl> { Dress("Hat/Crown", 200), Dress("Hat/Cap", 0, 2), Dress("Hat/Glasses", 100), Dress("Hat/TopHat", 400, 0, 2) };
        // On the 1920-pixel-high screen this is (0, 1920, 0).
        shop.MoveBGStartPos = new Vector3(0, Screen.height, 0);
        shop.SkinButtons.SetParent(shop.ScrollSkin.transform);
        shop.HatButtons.SetParent(shop.ScrollHat.transform);
        foreach (var skin in shop.Skin)
        {
            // Each skin gets a button named after its SaveName, with a Lock child, in the order of
            // shop.Skin.
            Make("Lock", Make(skin.SaveName, shop.SkinButtons).transform);
        }
        foreach (var hat in shop.Hat)
        {
            GameObject button = Make(hat.SaveName, shop.HatButtons);
            button.AddComponent<Image>().sprite = Resources.Load<Sprite>("HatLockBg");
            Make("Lock", button.transform);
            // These Add calls need the empty lists that Fill made at the top of Shop.
            // HatLockSprites and HatSprites grow in step with shop.Hat, so index i of each belongs
            // to hat i.
            shop.HatLockSprites.Add(Resources.Load<Sprite>(hat.SaveName + "Locked"));
            shop.HatSprites.Add(Resources.Load<Sprite>(hat.SaveName));
            // The button's picture starts as the locked sprite that was just added.
            Make("Image", button.transform).AddComponent<Image>().sprite = shop.HatLockSprites.Last();
        }
        shop.StateButtons = new[] { "BuyButton", "WatchButton", "UnLockButton", "EquipButton", "UnEquipButton" }.Select(name => Make(name, shop.transform)).ToArray();
    }

    static void PhotoForward()
    {
        GameObject pet = Make("Pet");
        pet.tag = "Player";
        pet.AddComponent<Animator>();
        // PetTouchControl reads the Animator in its Awake, which runs only after this builder
        // returns.
        pet.AddComponent<PetTouchControl>();

        GameObject canvas = Make("Canvas");
        var photo = canvas.AddComponent<PetPhotoForward>();
        photo.selectObj = Enumerable.Range(0, 4).Select(i => Make("Pose" + i, canvas.transform).AddComponent<Image>()).ToArray();
        photo.camera_texture = Make("CameraQuad").AddComponent<MeshRenderer>();
        photo.camera_texture.material = Resources.Load<Material>("CameraFeed");
        // Fill returns the component, so the ObjMain it made hidden can be shown in the same line.
        Fill(photo).ObjMain.SetActive(true);

        var orientation = canvas.AddComponent<UIScreenOrientation>();
        orientation.UICanvas = canvas.AddComponent<CanvasScaler>();
        orientation.UICanvas.referenceResolution = new Vector2(480, 800);
        orientation.BoardScale = new Vector3(0.6f, 0.6f, 1);
        Fill(orientation);
        Make("AudioManager").AddComponent<AudioManager>();
    }
}
