/*
 * Plays the game the way a player does, one Scene per test, each with a fixed seed and its own
 * folder. The game's types live in the Scene's own load context, so the tests reach them by
 * reflection and dynamic rather than by type. Tests drive the game with text commands through Do,
 * with the button methods, and with frame-by-frame Watch. They read numbers back from the screen
 * text with Number and read the game's static state through State and Math. Most tests send "new"
 * or call FirstSpin before anything else.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static Scene;

/// <summary>One test a job of the game, each played through the example as a player plays it.</summary>
public class JobTests
{
    private static void ShowsTheDrums(Scene scene)
    {
        // Reels is indexed row first, while AllDrums is indexed drum first, so the two indices
        // swap between the two sides of the comparison.
        var reels = (List<List<string>>)scene.Game.Reels();
        for (var drum = 0; drum < 5; drum++)
            for (var row = 0; row < 3; row++)
                Assert.Equal(scene.Math.SpinModel.AllDrums[drum][row].ToString(), reels[row][drum]);
    }

    [Fact]
    public void Start()
    {
        using var scene = new Scene(1);
        var screen = scene.Game.Screen();
        // Every class-typed static field of StateController, strings excluded, must be set once
        // construction ends.
        foreach (var field in scene.Type("Assets.Scripts.StateController").GetFields().Where(f => f.FieldType.IsClass && f.FieldType != typeof(string)))
            Assert.NotNull(field.GetValue(null));
        Assert.Contains("Ad: StartApp init", scene.Printed);
        Assert.Contains("Ad: Chartboost interstitial", scene.Printed);
        Assert.Equal(12, ((dynamic)scene.Type("MathInitilize").GetField("SymbolDictionary").GetValue(null)).Count);
        Assert.Contains(scene.State("InitilizeController").JackPotGO, scene.State("SpriteAnimationController")._animationTarget);
        ShowsTheDrums(scene);
        Assert.Contains("Menu: New game, Continue (disabled)", screen);
    }

    [Fact]
    public void StartMenu()
    {
        using (var scene = new Scene(1))
        {
            // With no save in the new folder, "continue" leaves the menu on screen.
            Assert.Contains("Menu:", scene.Do("continue"));
            scene.Do("more");
            scene.Do("rate");
            // "more" and "rate" each open a Play store URL, so two such lines are expected.
            Assert.Equal(2, scene.Printed.Split('\n').Count(line => line.StartsWith("Opened URL: https://play.google.com/")));
            var screen = scene.Do("new");
            Assert.DoesNotContain("Menu:", screen);
            // A new game starts with a balance of 1000 and shows an ad.
            Assert.Equal(1000, Number(screen, "Balance"));
            Assert.Contains("Ad: StartApp show ad", scene.Printed);
            Assert.DoesNotContain("Application quit", scene.Printed + scene.Do("exit"));
            // After "exit" in a game, the back key returns to the menu, and Continue is now
            // enabled.
            Assert.Contains("Menu: New game, Continue (enabled)", scene.Do("esc"));
            // By this point, three interstitial lines have been counted line by line.
            Assert.Equal(3, scene.Printed.Split('\n').Count(line => line.StartsWith("Ad: Chartboost interstitial")));
            Assert.DoesNotContain("Menu:", scene.Do("continue"));
        }
        using (var scene = new Scene(1))
        {
            // On the start menu, "exit" quits the application outright.
            scene.Do("exit");
            Assert.Contains("Application quit", scene.Printed);
        }
    }

    [Fact]
    public void BackKey()
    {
        using var scene = new Scene(1);
        scene.Do("new");
        // The back key pressed in a game that has not been through "exit" quits instead of opening
        // the menu, as StartMenu shows it does after "exit".
        scene.Do("esc");
        Assert.Contains("Ad: StartApp back pressed", scene.Printed);
        Assert.Contains("Application quit", scene.Printed);
        Assert.True(scene.Game.HasQuit);
    }

    [Fact]
    public void Spin()
    {
        using var scene = new Scene(1);
        scene.Do("new");
        Assert.DoesNotContain("Bonus round", scene.Do("spin"));
        var before = scene.Do("spin");
        Assert.Equal(0, Number(before, "Win"));
        var after = scene.Do("spin");
        // Each spin at bet 1 costs 20 and adds 40 to the jackpot: for example, a balance of 980
        // becomes 960.
        Assert.Equal(Number(before, "Balance") - 20, Number(after, "Balance"));
        Assert.Equal(Number(before, "Jackpot") + 40, Number(after, "Jackpot"));
        Assert.Equal(scene.Math.SpinModel.WinModel.TotalWin, Number(after, "Win"));
        Assert.True(Number(after, "Win") > 0);
        ShowsTheDrums(scene);
        foreach (var drum in (IEnumerable<dynamic>)scene.State("MoveDrumsState").Drums)
            for (var symbol = 1; symbol < 5; symbol++)
                Assert.Equal(200, drum[symbol - 1].transform.position.y - drum[symbol].transform.position.y, 3);
        Assert.Equal("ReadyToSpin", scene.CurrentState);
        // A finished spin writes SaveFile.trl to the scene's folder.
        Assert.True(File.Exists(Path.Combine(scene.Folder, "SaveFile.trl")));

        // This press only takes the pending win from the spin before.
        scene.Do("spin");
        var broke = "";
        // Nine bet presses from 1 reach 1000, so the total bet is 20 × 1000 = 20000.
        for (var i = 0; i < 9; i++) broke = scene.Do("bet");
        Assert.Equal(20000, Number(broke, "Total bet"));
        // With the balance far below 20000, the spin command leaves the screen unchanged.
        Assert.Equal(broke, scene.Do("spin"));
    }

    [Fact]
    public void TakeWin()
    {
        using var scene = new Scene(1);
        var pending = scene.FirstSpin();
        Assert.True(Number(pending, "Win") > 0);
        var taken = scene.Do("spin");
        // A spin pressed while a win is pending only moves the win into the balance. No bet is
        // taken, so the new balance is exactly the old balance plus the win.
        Assert.Equal(Number(pending, "Balance") + Number(pending, "Win"), Number(taken, "Balance"));
        Assert.Equal(0, Number(taken, "Win"));
    }

    [Fact]
    public void Bet()
    {
        using var scene = new Scene(1);
        Assert.NotEqual(0, Number(scene.FirstSpin(), "Win"));
        // While a win is pending, a bet press leaves the bet at 1.
        Assert.Equal(1, Number(scene.Do("bet"), "Bet"));
        scene.Do("spin");
        var bets = new List<int>();
        for (var i = 0; i < 10; i++)
        {
            var screen = scene.Do("bet");
            bets.Add(Number(screen, "Bet"));
            Assert.Equal(20 * bets.Last(), Number(screen, "Total bet"));
        }
        // Bet presses cycle through ten steps and wrap from 1000 back to 1. The total bet is
        // always 20 × bet.
        Assert.Equal(new List<int> { 2, 5, 10, 20, 50, 100, 200, 500, 1000, 1 }, bets);
    }

    [Fact]
    public void Lines()
    {
        using var scene = new Scene(2);
        scene.FirstSpin();
        scene.Do("spin");
        var first = scene.Do("lines");
        // The first "lines" press wraps the line count to 1.
        Assert.Equal((1, 0), (Number(first, "Lines"), Number(first, "Win")));
        scene.Do("lines");
        // The button's own click handler makes the third press, which lights line object 2 until
        // the next wait.
        scene.Buttons.LineClick();
        Assert.True(scene.Win.LinesObjects[2].activeSelf);
        var screen = scene.Do("wait 0");
        Assert.False(scene.Win.LinesObjects[2].activeSelf);
        // Three lines at bet 1 give a total bet of 3.
        Assert.Equal(3, Number(screen, "Total bet"));
        scene.Do("spin");
        Assert.Equal(3, scene.Math.SpinModel.Lines);
        Assert.All((List<int>)scene.Math.SpinModel.WinModel.WinLineId, line => Assert.InRange(line, 0, 2));
    }

    [Fact]
    public void AutoPlay()
    {
        using var scene = new Scene(1);
        scene.FirstSpin();
        scene.Do("spin");
        scene.Buttons.AutoClick();
        // Auto play switches the button to its second sprite.
        Assert.Equal(scene.Buttons.AutoSprites[1], scene.Buttons.AutoBtn.sprite);
        int spins = 0, taken = 0, lastWin = 0;
        var moving = false;
        scene.Watch(() =>
        {
            // A spin is counted on the frame where the state first becomes MoveDrums. The moving
            // flag keeps the remaining frames of the same spin from being counted again.
            if (scene.CurrentState == "MoveDrums" && !moving) spins++;
            // A win counts as taken when WinNum drops from nonzero to zero.
            if (lastWin > 0 && scene.Buttons.WinNum == 0) taken++;
            moving = scene.CurrentState == "MoveDrums";
            lastWin = scene.Buttons.WinNum;
            return taken == 2;
        });
        Assert.Equal(2, taken);
        Assert.True(spins >= 2);
        var stopped = scene.Do("auto");
        Assert.Contains("Auto off", stopped);
        Assert.Equal(scene.Buttons.AutoSprites[0], scene.Buttons.AutoBtn.sprite);
        // The jackpot grows with every spin, so an unchanged jackpot over a wait shows that auto
        // play has stopped.
        Assert.Equal(Number(stopped, "Jackpot"), Number(scene.Do("wait 10"), "Jackpot"));
    }

    [Fact]
    public void Double()
    {
        using var scene = new Scene(64);
        var win = Number(scene.FirstSpin(), "Win");
        // The balance is read before the double game starts, so the win still stands apart from
        // it.
        var balance = Number(scene.Do("wait 0"), "Balance");
        var screen = scene.Do("double");
        var table = scene.State("ReadyToSpinState").DoubleRoundController;
        // The loop ends when the screen stops showing the double game. The assertion inside the
        // loop caps it at five rounds.
        for (var round = 1; screen.Contains("Double:"); round++)
        {
            var cards = (List<int>)scene.Math.SpinModel.WinModel.DoubleCards;
            // The dealer's card sprite name ends in its value written with two digits.
            Assert.EndsWith("_" + cards[0].ToString("00"), table.CardsImg[0].sprite.name);
            Assert.Equal(2 * win, Number(screen, "can win"));
            table.ClickCard(3);
            var shown = Enumerable.Range(0, 5).Select(card => (string)table.CardsImg[card].sprite.name).ToList();
            Assert.Equal(5, shown.Distinct().Count());
            // A higher card doubles the win, a lower one loses it and an equal one keeps it. For
            // example, a win of 10 with dealer 7 and pick 9 becomes 20.
            win = cards[3] > cards[0] ? 2 * win : cards[3] < cards[0] ? 0 : win;
            screen = scene.Do("wait 0");
            Assert.True(round <= 5);
        }
        Assert.Equal(0, Number(screen, "Win"));
        // The final win, possibly 0, lands in the balance.
        Assert.Equal(balance + win, Number(screen, "Balance"));
    }

    [Fact]
    public void Info()
    {
        using var scene = new Scene(1);
        scene.Do("new");
        Assert.Contains("Info: page 1 of 5", scene.Do("info"));
        Assert.Contains("Info: page 2 of 5", scene.Do("page next"));
        scene.Do("page prev");
        // Pages wrap around: "prev" from page 1 goes to page 5.
        Assert.Contains("Info: page 5 of 5", scene.Do("page prev"));
        var closed = scene.Do("spin");
        Assert.DoesNotContain("Info:", closed);
        // A spin while the info screen is open closes it without spinning, so the balance stays at
        // 1000.
        Assert.Equal(1000, Number(closed, "Balance"));
        scene.Do("info");
        Assert.DoesNotContain("Info:", scene.Do("info"));
        Assert.DoesNotContain("Info:", scene.Do("page next"));
    }

    [Fact]
    public void Options()
    {
        using var scene = new Scene(1);
        scene.Do("new");
        Assert.Contains("Options: sound 1.00, music 0.50", scene.Do("options"));
        scene.Do("sound 0.3");
        Assert.Contains("Options: sound 0.30, music 0.70", scene.Do("music 0.7"));
        // Source 2 follows the sound setting.
        Assert.Equal(0.3f, scene.State("SoundController").AllSources[2].volume);
        Assert.DoesNotContain("Options:", scene.Do("options"));
        scene.Do("sound 0.9");
        // Once the options are closed, "sound" changes nothing, so source 0 keeps 0.30.
        Assert.Equal(0.3f, scene.State("SoundController").AllSources[0].volume);
    }

    [Fact]
    public void BonusGame()
    {
        using var scene = new Scene(49);
        scene.Do("new");
        var win = Number(scene.Do("spin"), "Win");
        var bonus = scene.Win.BonusController;
        Assert.Contains("Bonus round 1, walls: closed closed closed", scene.Do("wait 0"));
        // The wall whose FirstStepBonus entry is 0 is the one that leads to round 2. The vase with
        // SecondStepBonus 0 then leads to round 3.
        Assert.Contains("Bonus round 2", scene.Do("wall " + ((List<int>)scene.Math.SpinModel.WinModel.FirstStepBonus).IndexOf(0)));
        Assert.Contains("Bonus round 3", scene.Do("vase " + ((List<int>)scene.Math.SpinModel.WinModel.SecondStepBonus).IndexOf(0)));
        int before = bonus.WinNum, multiplier = scene.Math.SpinModel.WinModel.ThirdStepBonus[0];
        var shown = "";
        bonus.FinalClick(0);
        scene.Watch(() =>
        {
            var main = scene.Win.MainBlock;
            // The main block's text is recorded while it is active and below y 300, the moment the
            // final sum shows.
            if (main.activeInHierarchy && main.transform.position.y < 300) shown = scene.MainBlockText;
            return !scene.Game.Busy();
        });
        // The final pick multiplies the bonus: a bonus of 50 with multiplier 3 becomes 50 × (1 +
        // 3) = 200.
        Assert.Equal(before * (1 + multiplier), bonus.WinNum);
        Assert.Equal(bonus.WinNum.ToString(), shown);
        // The screen's win adds the spin's win to the bonus win.
        Assert.Equal(win + bonus.WinNum, Number(scene.Game.Screen(), "Win"));
        Assert.Equal("ReadyToSpin", scene.CurrentState);
    }

    /// <summary>
    /// Spins, taking each win first, and watches every frame of each spin, told whether a new spin (a new MathModule matrix)
    /// began in it, until the check says that it found what it looks for. Returns the balance before the spin that found it.
    /// </summary>
    private static int SpinUntil(Scene scene, System.Action<bool> frame, System.Func<bool> found)
    {
        var balance = 0;
        // At most 80 spins are made. found is checked only between spins, after each Watch has run
        // until the game is idle.
        for (var spin = 0; spin < 80 && !found(); spin++)
        {
            // A pending win is taken first, so the balance recorded is the one just before the
            // spin that SpinClick starts.
            balance = Number(scene.Do(scene.Buttons.WinNum != 0 ? "spin" : "wait 0"), "Balance");
            // The drum list is kept as an object so that the comparison below is by reference. A
            // new list object means a new matrix was generated.
            object drums = scene.Math.SpinModel.AllDrums;
            scene.Buttons.SpinClick();
            scene.Watch(() =>
            {
                frame(drums != (object)scene.Math.SpinModel.AllDrums);
                drums = scene.Math.SpinModel.AllDrums;
                return !scene.Game.Busy();
            });
        }
        Assert.True(found());
        return balance;
    }

    /// <summary>
    /// Reads the math model's spin state, which is separate from StateController's CurrentState.
    /// </summary>
    private static string SpinState(Scene scene) => scene.Math.SpinModel.CurrentState.ToString();

    [Fact]
    public void ReSpin()
    {
        using var scene = new Scene(3);
        scene.FirstSpin();
        List<int> reels = new List<int>(), overlay = new List<int>();
        var balance = SpinUntil(scene, fresh =>
        {
            // Only the first frame of a new matrix counts, and only for a respin or for the spin
            // whose NewState starts the respins.
            if (!fresh || SpinState(scene) != "ReSpin" && (reels.Count > 0 || scene.Math.SpinModel.WinModel.NewState.ToString() != "ReSpin")) return;
            // The overlay's x maps to a reel as (x + 400) / 200: for example, x = -200 gives reel
            // 1. On each respin, the overlay stands on the reel the wild held before.
            if (reels.Count > 0) overlay.Add((int)((scene.Win.ReSpinWild.transform.position.x + 400) / 200));
            reels.Add(((IEnumerable<dynamic>)scene.Math.SpinModel.AllDrums).ToList().FindIndex(drum => ((System.Collections.IEnumerable)drum).Cast<object>().Any(symbol => symbol.ToString() == "Wild")));
        }, () => reels.Count > 0);
        Assert.Equal(new List<int> { 0, 1, 2, 3, 4 }, reels);
        Assert.Equal(new List<int> { 0, 1, 2, 3 }, overlay);
        // Only the triggering spin costs 20, so the respins are free.
        Assert.Equal(balance - 20, Number(scene.Game.Screen(), "Balance"));
    }

    [Fact]
    public void FreeBonus()
    {
        using var scene = new Scene(63);
        scene.FirstSpin();
        int spins = 0, walls = 0;
        var total = "";
        var balance = SpinUntil(scene, fresh =>
        {
            if (fresh && SpinState(scene) == "FreeBonus")
            {
                spins++;
                // A free bonus spin counts as walled when all 15 blocks over the reels are active.
                walls += ((IEnumerable<dynamic>)scene.Win.FreeGameBonusBlocks).Count(block => block.activeSelf) == 15 ? 1 : 0;
            }
            // The total is read while the main block shows its third sprite.
            if (scene.Win.MainBlock.activeSelf && scene.Component(scene.Win.MainBlock, "UnityEngine.UI.Image").sprite == scene.Win.MainBlockSprites[2])
                total = scene.MainBlockText;
        }, () => spins > 0);
        var screen = scene.Game.Screen();
        Assert.Equal(15, spins);
        Assert.Equal(15, walls);
        Assert.Equal(scene.Math.SpinModel.WinModel.TotalWin.ToString(), total);
        Assert.Contains("Free spins 0", screen);
        Assert.DoesNotContain("Walls over the reels", screen);
        // The fifteen free spins cost nothing, so only the trigger's 20 is taken.
        Assert.Equal(balance - 20, Number(screen, "Balance"));
    }

    [Fact]
    public void FreeGame()
    {
        using var scene = new Scene(41);
        scene.FirstSpin();
        var spins = 0;
        var splashFirst = false;
        var total = "";
        var balance = SpinUntil(scene, fresh =>
        {
            // The free game splash must show before the first free spin is counted.
            splashFirst |= spins == 0 && scene.Win.FreeGameAnimation.gameObject.activeSelf;
            if (fresh && SpinState(scene) == "FreeGame")
            {
                spins++;
                // During free games, the crystal coefficient stays between 5 and 10.
                Assert.InRange(scene.Buttons.CrystalCoofNum, 5, 10);
            }
            if (scene.MainBlockText != "") total = scene.MainBlockText;
        }, () => spins > 0);
        Assert.True(splashFirst);
        Assert.Equal(10, spins);
        Assert.Equal(scene.Buttons.WinNum.ToString(), total);
        Assert.Equal(balance - 20, Number(scene.Game.Screen(), "Balance"));
    }

    private static void SetDrums(Scene scene, System.Func<int, int, string> symbol)
    {
        // A null from the selector keeps the current symbol, which is parsed again by name. The
        // enum is parsed in the scene's load context, so each value has the game's own type.
        for (var drum = 0; drum < 5; drum++)
            for (var row = 0; row < 3; row++)
                scene.Math.SpinModel.AllDrums[drum][row] = (dynamic)scene.Enum("MathInitilize+EnumSymbol", symbol(drum, row) ?? scene.Math.SpinModel.AllDrums[drum][row].ToString());
        // The win is worked out on the set drums, and the state then moves to ShowWinAnim as if
        // the drums had been spun.
        Call(scene.Math, "_checkWin");
        scene.ChangeState("ShowWinAnim");
    }

    [Fact]
    public void Jackpot()
    {
        using var scene = new Scene(1);
        var jackpot = Number(scene.Do("new"), "Jackpot");
        // A middle row of five Wilds pays the whole jackpot, which then resets to 0.
        SetDrums(scene, (drum, row) => row == 1 ? "Wild" : null);
        var screen = scene.Do("wait 0");
        Assert.Contains(jackpot, (List<int>)scene.Math.SpinModel.WinModel.Win);
        Assert.Equal(scene.Math.SpinModel.WinModel.TotalWin, Number(screen, "Win"));
        Assert.Equal(0, Number(screen, "Jackpot"));
    }

    [Fact]
    public void BigWin()
    {
        using var scene = new Scene(1);
        scene.Do("new");
        SetDrums(scene, (drum, row) => "Pyramid");
        Assert.True(scene.Win.BigWinAnimation.gameObject.activeSelf);
        var screen = scene.Do("wait 0");
        // Fifteen Pyramids pay 500 on each of the 20 lines at bet 1: 20 × 500 = 10000.
        Assert.Equal(20 * 500, Number(screen, "Win"));
        Assert.False(scene.Win.BigWinAnimation.gameObject.activeSelf);
        Assert.Equal("ReadyToSpin", scene.CurrentState);
    }

    private static string Xor(string text) => string.Concat(text.Select(c => (char)(c ^ 1910)));

    [Fact]
    public void Save()
    {
        string folder, screen;
        using (var scene = new Scene(1))
        {
            folder = scene.Folder;
            scene.FirstSpin();
            scene.Do("spin");
            screen = scene.Do("spin");
        }
        // Trim drops the trailing newline, and the save is split into comma-separated fields.
        var saved = File.ReadAllText(Path.Combine(folder, "SaveFile.trl")).Trim().Split(',');
        // Fields 1 and 2, each passed through Xor, hold the balance and the jackpot.
        Assert.Equal((Number(screen, "Balance"), Number(screen, "Jackpot")), (int.Parse(Xor(saved[1])), int.Parse(Xor(saved[2]))));
        using (var scene = new Scene(1, folder))
        {
            var loaded = scene.Game.Screen();
            Assert.Contains("Continue (enabled)", loaded);
            Assert.Equal((Number(screen, "Balance"), Number(screen, "Jackpot")), (Number(loaded, "Balance"), Number(loaded, "Jackpot")));
        }
        // Text without those fields makes the next load disable Continue and delete the file.
        File.WriteAllText(Path.Combine(folder, "SaveFile.trl"), "not a save\n");
        using (var scene = new Scene(1, folder))
        {
            Assert.Contains("Continue (disabled)", scene.Game.Screen());
            Assert.False(File.Exists(Path.Combine(folder, "SaveFile.trl")));
        }
    }
}
