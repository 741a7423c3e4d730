// The example: does Unity's part. It builds the scene in code, loads it, turns typed commands into the game's
// clicks, slider moves and keys, runs the simulated clock until the game waits for the player, and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds one Game from a seed, prints its first screen, then feeds it one command per input line
/// and prints the screen that follows.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // The seed is read only in the exact form --seed N, and int.Parse throws on a non-integer
        // N; any other arguments fall back to Environment.TickCount, so two such runs differ.
        var seed = args.Length == 2 && args[0] == "--seed" ? int.Parse(args[1]) : Environment.TickCount;
        var game = new Game(seed);
        Console.WriteLine(game.Screen());
        string line;
        // Stops at end of input, where ReadLine gives null, or once Application.quitting has set
        // HasQuit; the read in the condition only happens while HasQuit is false.
        while (!game.HasQuit && (line = Console.ReadLine()) != null)
        {
            // Echoing the command keeps a piped transcript readable: each screen follows the line
            // that caused it.
            Console.WriteLine("> " + line);
            Console.WriteLine(game.Do(line));
        }
    }
}

public class Game
{
    /// <summary>
    /// AutoCap is how many simulated seconds Run keeps stepping while auto play is on, since the
    /// game then never stops for the player; MaxRun bounds every Run, so a state that never settles
    /// still returns, and Screen then marks it as still busy.
    /// </summary>
    private const float AutoCap = 60, MaxRun = 900;
    /// <summary>
    /// Maps command text to the object whose activeInHierarchy gates the click and to the action
    /// that stands in for the click; Button fills it, and a later registration under the same
    /// command replaces the earlier one.
    /// </summary>
    private readonly Dictionary<string, (GameObject button, Action click)> _buttons = new Dictionary<string, (GameObject, Action)>();
    /// <summary>
    /// _menu lets Do accept only the menu's own buttons while it shows; _drumObj holds the five
    /// drums that Reels reads.
    /// </summary>
    private GameObject _menu, _drumObj;
    private Slider _soundSlider, _musicSlider;
    public bool HasQuit { get; private set; }

    /// <summary>
    /// Order matters: seeding first makes every Random.Range of the game, including those in Awake
    /// and Start, follow the seed; the quitting handler is in place before any script can quit;
    /// Load needs the whole scene built; Run(0) lets startup work settle before the first screen.
    /// </summary>
    public Game(int seed)
    {
        UnityEngine.Random.InitState(seed);
        Application.quitting += () => HasQuit = true;
        Build();
        PlayerLoop.Load();
        Run(0);
    }

    /// <summary>
    /// The parent is set before the local position, so x and y are relative to the parent; an
    /// inactive object gets no Awake, Start or Update until it and all its parents are active.
    /// </summary>
    private static GameObject Make(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The transform's size starts as the sprite's size; the crystal bar reading in Screen compares
    /// the two heights.
    /// </summary>
    private static Image Img(string name, Transform parent, Sprite sprite, float x = 0, float y = 0, bool active = true)
    {
        var image = Make(name, parent, x, y, active).AddComponent<Image>();
        image.sprite = sprite;
        image.transform.sizeDelta = sprite.rect.size;
        return image;
    }

    private static Text Txt(string name, Transform parent, string text = "")
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Names run Name_00, Name_01 and on, with two digits; Symbol keeps the part before the
    /// underscore, so Girl_07 shows as Girl.
    /// </summary>
    private static List<Sprite> Sprites(string name, int count, float width = 200, float height = 200) =>
        Enumerable.Range(0, count).Select(i => new Sprite($"{name}_{i:00}", width, height)).ToList();

    /// <summary>
    /// Makes a new object under parent carrying one component of type T, both named name.
    /// </summary>
    private static T On<T>(string name, Transform parent) where T : Component, new() => Make(name, parent).AddComponent<T>();

    /// <summary>
    /// Returns the object so that callers can add components to it.
    /// </summary>
    private GameObject Button(string command, Transform parent, Action click)
    {
        var button = Make(command, parent);
        _buttons[command] = (button, click);
        return button;
    }

    private static List<T> Many<T>(int count, Func<int, T> make) => Enumerable.Range(0, count).Select(make).ToList();

    /// <summary>The scene, as Unity's scene file would hold it.</summary>
    private void Build()
    {
        // The Canvas has no parent, so every activeInHierarchy check in the scene ends at it.
        var root = On<Canvas>("Canvas", null).transform;
        // Twenty-four wall sprites, of which the first is renamed Blank; Reels compares each cell
        // against that first sprite.
        var blank = Sprites("Wall", 24);
        blank[0].name = "Blank";

        var init = On<InitilizeController>("InitilizeController", root);
        init.TenSprites = Sprites("Ten", 4);
        init.JSprites = Sprites("J", 4);
        init.QSprites = Sprites("Q", 4);
        init.KSprites = Sprites("K", 4);
        init.ASprites = Sprites("A", 4);
        init.BackpackSprites = Sprites("Backpack", 4);
        init.MonkeySprites = Sprites("Monkey", 4);
        init.GirlSprites = Sprites("Girl", 10);
        init.TotemSprites = Sprites("Totem", 10);
        init.CrystalSprites = Sprites("Crystal", 10);
        init.PyramidSprites = Sprites("Pyramid", 4);
        init.WildSprites = Sprites("Wild", 50);
        init.WinAnim = Sprites("WinAnim", 4);
        init.JackPotSprites = Sprites("JackPot", 4);
        init.JackPotGO = Img("JackPot", root, init.JackPotSprites[0], 0, 450).gameObject;

        On<MathModule>("MathModule", root)._txt = Txt("MathText", root);
        On<SpriteAnimation>("SpriteAnimation", root);
        On<WaitController>("WaitController", root);
        On<MoveObjects>("MoveObjects", root);
        On<StartAppBackPlugin>("StartAppBackPlugin", root);
        var sound = On<SoundController>("SoundController", root);
        // 38 clips, enough for every index in EnumMovAudio, whose highest is WildStop at 32.
        sound.Allaudio = Many(38, i => new AudioClip($"Sound_{i:00}"));

        // Five drums at x -400 to 400 in steps of 200, each holding five symbols at local y 400
        // down to -400; Reels reads only the middle three, at 200, 0 and -200.
        _drumObj = Make("Drums", root);
        for (var i = 0; i < 5; i++)
        {
            var drum = Make($"Drum {i + 1}", _drumObj.transform, -400 + 200 * i);
            for (var j = 0; j < 5; j++)
                Img($"Symbol {j}", drum.transform, init.TenSprites[0], 0, 400 - 200 * j);
        }
        On<MoveStateController>("MoveStateController", root).DrumObj = _drumObj;

        var win = On<ShowWinAnimController>("ShowWinAnimController", root);
        win.FreeGameBonusBlocksSprites = blank;
        // Fifteen hidden blocks over the 5 by 3 window: block k sits in column k / 3 and row k %
        // 3, so block 7 lands at x 0, y 0, the centre cell.
        win.FreeGameBonusBlocksImg = Many(15, k => Img($"Wall block {k + 1}", root, blank[0], -400 + 200 * (k / 3), 200 - 200 * (k % 3), false));
        win.FreeGameBonusBlocks = win.FreeGameBonusBlocksImg.Select(img => img.gameObject).ToList();
        win.LinesObjects = Many(20, k => Img($"Line {k + 1}", root, blank[0], active: false).gameObject);
        // Every public List<Sprite> field whose name starts with Line gets three sprites named
        // after the field, so a new such field in ShowWinAnimController needs no change here;
        // LinesObjects is skipped by its type.
        foreach (var field in typeof(ShowWinAnimController).GetFields().Where(f => f.Name.StartsWith("Line") && f.FieldType == typeof(List<Sprite>)))
            field.SetValue(win, Sprites(field.Name, 3));
        win.MainBlockSprites = Sprites("MainBlock", 3);
        // MainBlock is built at y 600; Screen reports it only once it stands below 300, and reads
        // its text from the child made on the next line, which must stay child 0.
        win.MainBlock = Img("MainBlock", root, win.MainBlockSprites[0], 0, 600).gameObject;
        Txt("MainBlockText", win.MainBlock.transform);
        // Reels reports this wild in place of a Blank cell it stands on.
        win.ReSpinWild = Img("ReSpinWild", root, init.WildSprites[0], active: false).gameObject;
        var crystalBar = Make("CrystalBarPanel", root, 600);
        win.StarGemSprites = Sprites("StarGem", 3);
        win.StarGem = Img("StarGem", crystalBar.transform, win.StarGemSprites[0], 0, 300).gameObject;
        // The bar sprite is 500 high, but the next line sets the height to 0, so the bar starts
        // empty; Screen reports height over 500 as a percentage.
        win.CrystalBS = Img("CrystalBar", crystalBar.transform, new Sprite("CrystalBar", 40, 500)).gameObject;
        win.CrystalBS.transform.sizeDelta = new Vector2(40, 0);
        On<FreeGameStartAnim>("FreeGameStartAnim", root).AnimGO = Img("FreeGameAnim", root, init.WinAnim[0]).gameObject;
        On<BigWinStartAnim>("BigWinStartAnim", root).AnimGO = Img("BigWinAnim", root, init.WinAnim[0]).gameObject;

        var bonus = win.BonusController = On<Bonus>("Bonus", root);
        // Three hidden rounds under Bonus; Screen describes the first active one by its index.
        var rounds = bonus.Rounds = Many(3, k => Make($"Bonus round {k + 1}", bonus.transform, active: false));
        bonus.Walls = Many(2, k => Make($"Bonus wall {k + 1}", bonus.transform, k == 0 ? -400 : 400, active: false));
        bonus.NextSprites = Sprites("NextLevel", 4);
        bonus.NextLevel = Img("NextLevel", bonus.transform, bonus.NextSprites[0], active: false).gameObject;
        bonus.FristStepResultSpritesLeft = Sprites("ResultLeft", 2);
        bonus.FristStepResultSpritesCenter = Sprites("ResultCenter", 2);
        bonus.FristStepResultSpritesRight = Sprites("ResultRight", 2);
        // Result k and wall k share x -300, 0 and 300 in round one, so the wall command's index 0
        // to 2 refers to both; the walls use the tenth wall sprite.
        bonus.FirstStepWinObjects = Many(3, k => Img($"Result {k}", rounds[0].transform, blank[0], -300 + 300 * k).gameObject);
        bonus.FristStepWalls = Many(3, k => Img($"Wall {k}", rounds[0].transform, blank[9], -300 + 300 * k).gameObject);
        bonus.RuchagSprites = Sprites("Jug", 12);
        bonus.VasesSprites = Sprites("Vase", 9);
        bonus.SecondRuchagGO = Many(4, k => Img($"Jug {k}", rounds[1].transform, bonus.RuchagSprites[0], -300 + 200 * k).gameObject);
        // Vase k starts on sprite 2k, so Vase_00, Vase_02, Vase_04 and Vase_06.
        bonus.SecondVasesGO = Many(4, k => Img($"Vase {k}", rounds[1].transform, bonus.VasesSprites[2 * k], -300 + 200 * k).gameObject);
        bonus.SecondDoors = Many(2, k => Make($"Door {k}", rounds[1].transform, k == 0 ? -150 : 150));
        bonus.WinTxt = Txt("BonusWin", bonus.transform);
        bonus.WinTxt.gameObject.SetActive(false);
        bonus.FinalGO = Many(2, k => Make($"Final {k}", rounds[2].transform, -200 + 400 * k, active: false));
        bonus.FinalTxt = Many(2, k => Txt($"FinalText {k}", rounds[2].transform));
        // Final texts start disabled; Screen shows a choice's text only once it is enabled.
        bonus.FinalTxt.ForEach(text => text.enabled = false);

        var table = On<DoubleRound>("DoubleTable", root);
        table.Rubaha = new Sprite("Back", 100, 150);
        table.Chirva = Sprites("Hearts", 13, 100, 150);
        table.Kresta = Sprites("Clubs", 13, 100, 150);
        table.Buba = Sprites("Diamonds", 13, 100, 150);
        table.Pika = Sprites("Spades", 13, 100, 150);
        // Five cards showing the back: card 0 is the dealer's, which the card command cannot pick,
        // and 1 to 4 are the player's.
        table.CardsImg = Many(5, k => Img($"Card {k}", table.transform, table.Rubaha, -400 + 200 * k));
        table.Cards = table.CardsImg.Select(img => img.gameObject).ToList();
        table.CanWinTxt = Txt("CanWin", table.transform);

        var ready = On<ReadyToSpinController>("ReadyToSpin", root);
        ready.SpinNums = Txt("FreeSpins", root);
        // Do and Screen reach the double table only through this link.
        ready.DoubleRoundController = table;

        var info = On<InfoScreen>("Info", root);
        info.InfoSprites = Sprites("Rules", 5);
        // Both pages start on the first rules sprite; Screen gives the page number from page 0's
        // sprite.
        info.InfoScreens = Many(2, k => Img($"Page {k}", info.transform, info.InfoSprites[0]).gameObject);
        // The page buttons start active under the canvas, so Do only lets them act while the info
        // screen shows.
        info.PageButtons = new List<GameObject> { Button("page prev", root, () => info.PressedPage(false)), Button("page next", root, () => info.PressedPage(true)) };

        var panel = Make("GamePanel", root);
        var buttons = On<ButtonController>("ButtonController", root);
        buttons.Infoscreen = info;
        // Each text starts from the controller's current value, read before Load and so before its
        // Awake or Start.
        buttons.LinesCountText = Txt("Lines", panel.transform, buttons.LinesCountNum.ToString());
        buttons.TotalBetText = Txt("TotalBet", panel.transform, buttons.TotalBetNum.ToString());
        buttons.WinText = Txt("Win", panel.transform, buttons.WinNum.ToString());
        buttons.BetText = Txt("Bet", panel.transform, buttons.BetNum.ToString());
        buttons.JackPotText = Txt("JackPotText", panel.transform, buttons.JackPotNum.ToString());
        buttons.CrystalCoofText = Txt("Multiplier", panel.transform, buttons.CrystalCoofNum.ToString());
        buttons.BalanceText = Txt("Balance", panel.transform, buttons.BalanceNum.ToString());
        buttons.AutoSprites = Sprites("Auto", 2);
        buttons.AutoBtn = Button("auto", panel.transform, buttons.AutoClick).AddComponent<Image>();
        buttons.AutoBtn.sprite = buttons.AutoSprites[0];
        buttons.Double = Button("double", panel.transform, buttons.DoubleClick).AddComponent<Image>();
        Button("spin", panel.transform, buttons.SpinClick);
        Button("bet", panel.transform, buttons.BetClick);
        Button("lines", panel.transform, buttons.LineClick);
        Button("info", panel.transform, buttons.InfoClick);
        Button("options", panel.transform, buttons.OptionsClick);
        // Options starts hidden and holds both sliders, so the sound and music commands only take
        // effect while it is open.
        buttons.OptionGO = Make("Options", root, active: false);
        _soundSlider = On<Slider>("Sound", buttons.OptionGO.transform);
        _musicSlider = On<Slider>("Music", buttons.OptionGO.transform);
        _soundSlider.value = 1;
        _musicSlider.value = 0.5f;

        // The menu starts shown; while it is active, Do ignores every button that is not its
        // direct child.
        _menu = Make("Menu", root);
        init.ContinueMenu = Button("continue", _menu.transform, () => _menu.SetActive(false));
        init.ContinueMenu.AddComponent<Image>();
        // This Button component carries the enabled flag that Do and Screen read to gate Continue.
        init.ContinueMenu.AddComponent<Button>();
        Button("new", _menu.transform, init.StartNewGame);
        Button("more", _menu.transform, init.More);
        Button("rate", _menu.transform, init.Rate);
        Button("exit", _menu.transform, init.Exit);
    }

    /// <summary>Runs one command, then the clock until the game waits for the player; returns the screen.</summary>
    public string Do(string command)
    {
        // Runs of spaces give no empty words, so "  card   2 " is card 2.
        var words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The name is the first word when more follow, or the first two for page: card 3 gives
        // card, page next gives page next, and spin gives spin.
        var name = string.Join(" ", words.Take(words.Length > 1 && words[0] != "page" ? 1 : 2));
        // A number counts only as the second of exactly two words, read with the invariant culture
        // so 0.5 parses everywhere; otherwise it is NaN, which fails every range check below and
        // sends the command to default.
        var number = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : float.NaN;
        // Fractions truncate toward zero, so card 2.7 picks card 2.
        var index = (int)number;
        var bonus = StateController.WinAnimController.BonusController;
        var table = StateController.ReadyToSpinState.DoubleRoundController;
        Action click = null;
        GameObject target = null;
        float wait = 0;
        switch (name)
        {
            // Escape is down for one frame and up for the next; Frame clears both keys at its end,
            // so each lasts exactly one frame, and the clock still runs afterwards.
            case "esc":
                Input.Down = KeyCode.Escape;
                PlayerLoop.Frame();
                Input.Up = KeyCode.Escape;
                PlayerLoop.Frame();
                break;
            // This only lengthens the following Run; nothing is clicked.
            case "wait" when number >= 0:
                wait = number;
                break;
            // The guards keep every index inside the lists built in Build; for cards, 0 is left
            // out.
            case "card" when index >= 1 && index <= 4:
                (target, click) = (table.Cards[index], () => table.ClickCard(index));
                break;
            case "wall" when index >= 0 && index <= 2:
                (target, click) = (bonus.FristStepWalls[index], () => bonus.OpenWall(index));
                break;
            case "vase" when index >= 0 && index <= 3:
                (target, click) = (bonus.SecondVasesGO[index], () => bonus.ClickVases(index));
                break;
            case "final" when index >= 0 && index <= 1:
                (target, click) = (bonus.FinalGO[index], () => bonus.FinalClick(index));
                break;
            // Both commands share this body; each range guard applies to its own label.
            case "sound" when number >= 0 && number <= 1:
            case "music" when number >= 0 && number <= 1:
                // The lambda captures slider and number, so it uses this command's values when it
                // is invoked further down.
                var slider = name == "sound" ? _soundSlider : _musicSlider;
                (target, click) = (slider.gameObject, () =>
                {
                    slider.value = number;
                    // The slider is compared by reference to choose SoundController's setter.
                    if (slider == _soundSlider) StateController.SoundController.SetVolumeSound(slider);
                    else StateController.SoundController.SetVolumeMusic(slider);
                });
                break;
            default:
                // Rejects extra words and unknown names: spin 3 has two words against the single
                // word of spin, and page next 2 has three against two.
                if (words.Length != name.Split(' ').Length || !_buttons.TryGetValue(name, out var button))
                    return "Unknown command: " + command;
                (target, click) = button;
                // A disabled Continue consumes the command but clicks nothing; the clock still
                // runs.
                if (name == "continue" && !target.GetComponent<Button>().enabled) target = null;
                if (name.StartsWith("page") && !StateController.ButtonController.Infoscreen.InfoShowing) target = null;
                break;
        }
        // While the menu shows, only its direct children may be clicked; commands for anything
        // else still advance the clock.
        if (target != null && _menu.activeInHierarchy && target.transform.parent != _menu.transform) target = null;
        // Clicks on hidden objects do nothing, and the command still ends with a Run and a screen.
        if (target != null && target.activeInHierarchy) click();
        Run(wait);
        return Screen();
    }

    /// <summary>
    /// Reads a non-public instance field by reflection: a misspelt or renamed field makes GetField
    /// return null, so GetValue then throws, and a wrong T throws on the cast; private fields
    /// declared on base classes are not found.
    /// </summary>
    private static T Private<T>(object owner, string field) =>
        (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

    /// <summary>
    /// True while anything moves on screen or towards a follow-up, counts, animates once or waits on the clock.
    /// Two moves of one object pull against each other and never end: they are not waited for.
    /// </summary>
    public bool Busy()
    {
        // Each check reads game state by field name, so _loop, both _gettingMoney, _startShow and
        // _endShow must keep those names and types; any waiting coroutine counts, even one on a
        // long WaitForSeconds, so Run steps through it.
        var win = StateController.WinAnimController;
        return PlayerLoop.Pending > 0 || StateController.MoveController.ObjToMove.Any(move => (move.Obj.activeInHierarchy || move.PlayAction || move.StartShowBonus || move.Crystals) && StateController.MoveController.ObjToMove.Count(other => other.Obj == move.Obj) == 1) ||
               StateController.CurrentState == StateController.EnumStateType.MoveDrums ||
               Private<List<bool>>(StateController.SpriteAnimationController, "_loop").Contains(false) ||
               Private<bool>(StateController.ReadyToSpinState, "_gettingMoney") || Private<bool>(win.BonusController, "_gettingMoney") ||
               new MonoBehaviour[] { win.FreeGameAnimation, win.BigWinAnimation }.Any(splash => Private<bool>(splash, "_startShow") || Private<bool>(splash, "_endShow"));
    }

    /// <summary>Runs at least the given seconds, then until the game waits for the player (with auto play on, at least AutoCap seconds).</summary>
    public void Run(float seconds)
    {
        // Time.time only moves inside Frame, by one Step per pass, so elapsed counts simulated and
        // not real seconds.
        var start = Time.time;
        while (!HasQuit && Time.time - start < MaxRun)
        {
            var elapsed = Time.time - start;
            // The test comes before each frame, so Run(0) with nothing busy advances no frame;
            // with auto off, Run(2) steps 0.02-second frames for about two seconds and then until
            // idle, while with auto on it goes on to 60 s even when idle.
            if (elapsed >= seconds && !Busy() && (!StateController.ReadyToSpinState.IsAutoGame || elapsed >= AutoCap)) return;
            PlayerLoop.Frame();
        }
    }

    private static string Symbol(Image image) => image.sprite.name.Split('_')[0];

    /// <summary>
    /// Positions match when they are less than one unit apart in world space.
    /// </summary>
    private static bool Near(Transform a, Transform b) => Vector3.Distance(a.position, b.position) < 1;

    /// <summary>The 3 x 5 symbols that stand in the reels' window, row by row.</summary>
    public List<List<string>> Reels()
    {
        var win = StateController.WinAnimController;
        // Row 0 to 2 targets local y 200, 0 and -200; in each drum, in child order, the symbol
        // nearest that height is taken, so a reel caught mid-spin still reports its closest
        // symbol, and on a tie the earlier child wins.
        return Many(3, row => _drumObj.transform.Cast<Transform>().Select(drum =>
        {
            var image = drum.Cast<Transform>().OrderBy(symbol => Math.Abs(symbol.localPosition.y - (200 - 200 * row))).First().GetComponent<Image>();
            // A Blank cell covered by the active respin wild, within one unit, is reported as the
            // wild.
            if (image.sprite == win.FreeGameBonusBlocksSprites[0] && win.ReSpinWild.activeSelf && Near(win.ReSpinWild.transform, image.transform))
                image = win.ReSpinWild.GetComponent<Image>();
            return Symbol(image);
        }).ToList());
    }

    public string Screen()
    {
        var b = StateController.ButtonController;
        var win = StateController.WinAnimController;
        var bonus = win.BonusController;
        var table = StateController.ReadyToSpinState.DoubleRoundController;
        // "still busy" appears when Run stopped at MaxRun, or on quit, with work left.
        var screen = new StringBuilder($"--- {Time.time:0.00} s{(Busy() ? ", still busy" : "")}\n");
        foreach (var row in Reels())
            screen.AppendLine("  " + string.Concat(row.Select(symbol => symbol.PadRight(10))));
        screen.AppendLine($"Balance {b.BalanceText.text} | Bet {b.BetText.text} | Lines {b.LinesCountText.text} | Total bet {b.TotalBetText.text} | Win {b.WinText.text} | Jackpot {b.JackPotText.text}");
        // The bar fill is height over the sprite's 500: a height of 250 shows 50%.
        var bar = win.CrystalBS.GetComponent<RectTransform>().sizeDelta.y / win.CrystalBS.GetComponent<Image>().sprite.rect.size.y;
        screen.AppendLine($"Multiplier x{b.CrystalCoofText.text} | Free spins {StateController.ReadyToSpinState.SpinNums.text} | Crystal bar {bar * 100:0}% | Auto {(StateController.ReadyToSpinState.IsAutoGame ? "on" : "off")}");
        if (_menu.activeInHierarchy)
            screen.AppendLine($"Menu: New game, Continue ({(_buttons["continue"].button.GetComponent<Button>().enabled ? "enabled" : "disabled")}), More, Rate, Exit");
        if (b.Infoscreen.InfoShowing)
            screen.AppendLine($"Info: page {b.Infoscreen.InfoSprites.IndexOf(b.Infoscreen.InfoScreens[0].GetComponent<Image>().sprite) + 1} of 5");
        if (b.OptionGO.activeInHierarchy)
            screen.AppendLine($"Options: sound {StateController.SoundController.AllSources[0].volume:0.00}, music {StateController.SoundController.AllSources[1].volume:0.00}");
        if (table.gameObject.activeInHierarchy)
            screen.AppendLine($"Double: dealer {table.CardsImg[0].sprite.name} | cards {string.Join(" ", table.CardsImg.Skip(1).Select(card => card.sprite.name))} | can win {table.CanWinTxt.text}");
        var walls = win.FreeGameBonusBlocks.Count(block => block.activeSelf);
        if (walls > 0)
            screen.AppendLine($"Walls over the reels: {walls}");
        var main = win.MainBlock;
        var mainText = main.transform.GetChild(0).GetComponent<Text>().text;
        // The main block is reported only when it is active, has moved below y 300 from its start
        // at 600, and holds text.
        if (main.activeInHierarchy && main.transform.position.y < 300 && mainText != string.Empty)
            screen.AppendLine($"Main block ({main.GetComponent<Image>().sprite.name}): {mainText}");
        // FindIndex gives -1 when no round is active, and then none of the three round lines
        // prints.
        var round = bonus.Rounds.FindIndex(r => r.activeSelf);
        if (round == 0)
            screen.AppendLine("Bonus round 1, walls: " + string.Join(" ", Many(3, k => bonus.FristStepWalls[k].activeSelf ? "closed" : bonus.FirstStepWinObjects[k].activeSelf ? bonus.FirstStepWinObjects[k].GetComponent<Image>().sprite.name : "empty")));
        if (round == 1)
            screen.AppendLine("Bonus round 2, vases: " + string.Join(" ", bonus.SecondVasesGO.Select(vase => vase.GetComponent<Image>().sprite.name)));
        if (round == 2)
            screen.AppendLine("Bonus round 3, choices: " + string.Join(" ", Many(2, k => bonus.FinalGO[k].activeSelf ? "closed" : bonus.FinalTxt[k].enabled ? "x" + bonus.FinalTxt[k].text : "-")));
        if (bonus.WinTxt.gameObject.activeInHierarchy)
            screen.AppendLine($"Bonus win {bonus.WinTxt.text}");
        foreach (var splash in new MonoBehaviour[] { win.FreeGameAnimation, win.BigWinAnimation }.Where(splash => splash.gameObject.activeSelf))
            screen.AppendLine($"Shown: {splash.GetType().Name}");
        // TrimEnd drops the newline after the last line, since Main's WriteLine adds its own.
        return screen.ToString().TrimEnd();
    }
}
