/*
 * Starts the slot scene and keeps the player's balance and jackpot between sessions. Start sorts
 * and groups the symbol sprite lists and hands them to MathInitilize. It then starts
 * StateController, loops the jackpot animation, restores saved values through Load, and after 0.1
 * seconds fills the reels through GenereteStartmatrix. Save and Load share one text file and the
 * same XOR routine with _key, so both must agree on its layout. Menu buttons call StartNewGame,
 * More, Rate and Exit, and Escape reopens the menu.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts;
using StartApp;
using UnityEngine;
using UnityEngine.UI;

public class InitilizeController : MonoBehaviour
{
    /// <summary>
    /// Built in Start and passed as-is to MathInitilize.SetSymbolDictionary, so the order of the
    /// lists inside it reaches the symbol dictionary.
    /// </summary>
    public List<List<Sprite>> AllSymbSprite;
    [Header("Default")]
    public List<Sprite> TenSprites;
    public List<Sprite> JSprites;
    public List<Sprite> QSprites;
    public List<Sprite> KSprites;
    public List<Sprite> ASprites;
    [Header("Special")]
    public List<Sprite> BackpackSprites;
    public List<Sprite> MonkeySprites;
    public List<Sprite> GirlSprites;
    public List<Sprite> TotemSprites;
    public List<Sprite> CrystalSprites;
    public List<Sprite> PyramidSprites;
    [Header("Wild")]
    public List<Sprite> WildSprites;
    [Header("WinAnim")]
    public List<Sprite> WinAnim;
    [Header("JackPot Anim")]
    public GameObject JackPotGO;
    public List<Sprite> JackPotSprites;
    private bool _debug;
    public GameObject ContinueMenu;
    void Awake()
    {
        // Registered in Awake so other scripts can reach this controller through StateController
        // before any Start runs.
        StateController.InitilizeController = this;
    }
    void Start ()
    {
        // Ad SDK calls run only when _debug is false, and the same guard wraps every ad call in
        // this class.
        if (!_debug)
        {
            StartAppWrapper.init();
            StartAppWrapper.loadAd();
        }
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Frames are sorted by asset name, so the animations play in name order whatever order the
        // inspector lists them in.
        TotemSprites = TotemSprites.OrderBy(element => element.name).ToList();
        GirlSprites = GirlSprites.OrderBy(element => element.name).ToList();
        // The first girl frame is appended again, so the sequence ends on the frame it started
        // with.
        GirlSprites.Add(GirlSprites[0]);
        WildSprites = WildSprites.OrderBy(element => element.name).ToList();
        AllSymbSprite = new List<List<Sprite>>
        {
            TenSprites, JSprites, QSprites, KSprites, ASprites, BackpackSprites, MonkeySprites, GirlSprites, TotemSprites, CrystalSprites,
            PyramidSprites, WildSprites
        };

        // The dictionary must be set before StateController.Start and before GenereteStartmatrix
        // reads MathInitilize.SymbolDictionary.
        MathInitilize.SetSymbolDictionary(AllSymbSprite);
        StateController.Start();
        // Jackpot animation uses a 4-step delay, loops, swaps frames without fading, and has no
        // end action.
        StateController.SpriteAnimationController.StartAnimation(JackPotGO, JackPotSprites, 4, true, false, -1);
        Load();
        // The reel images are filled after a 0.1 second wait rather than here.
        StateController.WaitController.Wait(0.1f, GenereteStartmatrix);
    }

    /// <summary>
    /// XORs every character with key, so applying it twice with the same key gives back the text;
    /// this is how Load reverses Save.
    /// </summary>
    static string XorCrypt(string text, int key)
    {
        string result = string.Empty;
        for (int i = 0; i < text.Length; i++)
            result += char.ConvertFromUtf32(Convert.ToInt32(text[i]) ^ key);
        return result;
    }

    private int _key = 1910;
    public void Save()
    {
        int day = DateTime.Now.Day;
        var bal = XorCrypt(StateController.ButtonController.BalanceNum.ToString(), _key);
        var jackpot = XorCrypt(StateController.ButtonController.JackPotNum.ToString(), _key);
        // The saved line is day, balance and jackpot joined by commas, e.g. day 7 gives
        // "7,<bal>,<jackpot>", and Load splits it on the first two commas.
        string saveString = day + "," + bal + "," + jackpot;
        // On Android the file goes under persistentDataPath; on other platforms the bare file name
        // is used.
        var path = Application.platform == RuntimePlatform.Android ? Application.persistentDataPath + Path.DirectorySeparatorChar + "/" : string.Empty;
        try
        {
            StreamWriter sr = File.CreateText(path + "SaveFile.trl");
            sr.WriteLine(saveString);
            sr.Close();
        }
        catch (Exception e)
        {
            // If writing fails, any partly written file is deleted so the next Load does not read
            // a broken line; errors from the delete are ignored.
            try
            {
                File.Delete(path + "SaveFile.trl");
            }
            catch (Exception)
            {
            }
            Debug.Log(e);
        }
    }

    private void Load()
    {
        var path = Application.platform == RuntimePlatform.Android ? Application.persistentDataPath + Path.DirectorySeparatorChar + "/" : string.Empty;
        // A missing or unreadable file disables the continue button, which leaves a new game as
        // the only way on.
        if (File.Exists(path + "SaveFile.trl"))
        {
            try
            {
                StreamReader sr = File.OpenText(path + "SaveFile.trl"); // метод File Open - открывает файл, заданный в переменной для чтения
                string savestr = sr.ReadLine(); // содержимое первой строки файла сохраняется в переменной
                // Example: for "7,AB,CD" the first comma is at 1, so day is "7" and the rest is
                // Substring(2, 7-1-1) = "AB,CD"; the same split then gives bal "AB" and jackpot
                // "CD".
                string day = savestr.Substring(0, savestr.IndexOf(","));
                savestr = savestr.Substring(savestr.IndexOf(",") + 1, savestr.Length - 1 - savestr.IndexOf(","));
                sr.Close(); //останавливаем поток чтения информации из файла
                string bal = savestr.Substring(0, savestr.IndexOf(","));
                string jackpot = savestr.Substring(savestr.IndexOf(",") + 1, savestr.Length - 1 - savestr.IndexOf(","));
                // Decoded with the same key Save used, then parsed as integers; a parse failure
                // lands in the catch below.
                bal = XorCrypt(bal, _key);
                jackpot = XorCrypt(jackpot, _key);
                print(day + " DAY!!!");
                print(bal + " balance!!!");
                print(jackpot + " JackPot!!!");
                StateController.ButtonController.SetBalance(Int32.Parse(bal));
                StateController.ButtonController.SetJackPot(Int32.Parse(jackpot));
            }
            catch (Exception e)
            {
                // A file that cannot be read or parsed is deleted, so it fails only once. The
                // continue button is then greyed out and disabled, as when no file exists.
                try
                {
                    File.Delete(path + "SaveFile.trl");
                }
                catch (Exception re)
                {
                    Debug.Log(re);
                }

                Debug.Log(e);
                ContinueMenu.GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f, 0.6f);
                ContinueMenu.GetComponent<Button>().enabled = false;
            }
        }
        else
        {
            Debug.Log("Could not Open the file: SaveFile.trl for reading.");
            ContinueMenu.GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f, 0.6f);
            ContinueMenu.GetComponent<Button>().enabled = false;
            return;
        }
    }

    public void ShowApp()
    { 
        if (!_debug)
        {
            StartAppWrapper.showAd();
            StartAppWrapper.loadAd();
        }
    }

    /// <summary>
    /// Fills each reel's visible images from the first matrix the math module builds.
    /// </summary>
    public void GenereteStartmatrix()
    {
        MathInitilize.MathModule.CreateFirstMatrix();
        for (int i = 0; i < StateController.MoveDrumsState.Drums.Count; i++)
        {
            // j runs from 1 to Count-2, which leaves the first and last image of each drum
            // untouched. Image j takes symbol j-1, e.g. a drum of 5 images fills images 1 to 3
            // from AllDrums[i][0..2].
            for (int j = 1; j < StateController.MoveDrumsState.Drums[i].Count-1; j++)
            {
                // Frame [0] of the symbol's sprite list is shown, and the RectTransform is sized
                // to that sprite's rect so it draws at native size.
                StateController.MoveDrumsState.DrumsImg[i][j].sprite = MathInitilize.SymbolDictionary[MathInitilize.MathModule.SpinModel.AllDrums[i][j - 1]][0];
                StateController.MoveDrumsState.DrumsTransform[i][j].sizeDelta = StateController.MoveDrumsState.DrumsImg[i][j].sprite.rect.size;
            }
        }
        if (!_debug)
        {
            ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.HomeScreen);
        }
    }

    /// <summary>
    /// Resets the balance to 1000 and re-enables the continue button that Load may have disabled.
    /// It then hides the menu panel and draws fresh reels.
    /// </summary>
    public void StartNewGame()
    {
        if (!_debug)
        {
            ShowApp();
        }
        StateController.ButtonController.SetBalance(1000);
        ContinueMenu.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        ContinueMenu.GetComponent<Button>().enabled = true;
        ContinueMenu.transform.parent.gameObject.SetActive(false);
        ClickSound();
        GenereteStartmatrix();
    }

    public void More()
    {
        ClickSound();
        Application.OpenURL("https://play.google.com/store/apps/developer?id=ExampleGames");
    }

    public void Rate()
    {
        ClickSound();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.JungleTreasure");
    }

    public void Exit()
    {
        ClickSound();
        Application.Quit();
    }

    public void ClickSound()
    {
        StateController.SoundController.PlayAudio(16,2,false);
    }

    void Update()
    {
        // Escape, which Unity also reports for the Android back button, reopens the menu panel.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ContinueMenu.transform.parent.gameObject.SetActive(true);
            ClickSound();
            if (!_debug)
            {
                ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.HomeScreen);
            }
        }
    }
}
