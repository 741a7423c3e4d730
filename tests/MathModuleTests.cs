/*
 * Checks MathModule directly, without a Scene, using the game's types in the test's own context.
 * Each test builds a module on a new GameObject and fills AllDrums from strings. It then calls
 * private methods through Scene.Call to check the drum rules, line pay, state changes and the
 * double and bonus draws. Tests that draw random values seed UnityEngine.Random for each run so
 * the results repeat.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static MathInitilize;

/// <summary>The rules that every spin rests on: MathModule's drum rules, win lines, pay table and changes of state.</summary>
public class MathModuleTests
{
    /// <summary>
    /// Each string is one drum of space-separated symbol names, and an empty string gives an empty
    /// drum. WinCoods comes from MatrixCreate.
    /// </summary>
    private static MathModule Math(EnumSpinState state, params string[] drums)
    {
        var math = new GameObject("MathModule").AddComponent<MathModule>();
        math.WinCoods = MatrixCreate();
        math.SpinModel.CurrentState = state;
        math.SpinModel.AllDrums = drums.Select(drum => drum.Split(' ', System.StringSplitOptions.RemoveEmptyEntries).Select(symbol => System.Enum.Parse<EnumSymbol>(symbol)).ToList()).ToList();
        return math;
    }

    private static MathModule Win(EnumSpinState state, params string[] drums)
    {
        var math = Math(state, drums);
        Scene.Call(math, "_checkWin");
        return math;
    }

    private static MathModule Change(EnumSpinState state, params string[] drums)
    {
        var math = Math(state, drums);
        // NewState starts equal to the current state, so any change comes from
        // _checkAndChangeState.
        math.SpinModel.WinModel.NewState = state;
        Scene.Call(math, "_checkAndChangeState");
        return math;
    }

    [Fact]
    public void StandardDrumsHoldNoRepeatAWildOnlyOnReelOneAndTotemsAndGirlsOnlyOnReelsOneThreeFive()
    {
        var math = Math(EnumSpinState.Standart, "A", "", "", "", "");
        // _mathDrumRules(drum, row, symbol) says whether a symbol may go there. A with A already
        // on drum 0 is refused.
        Assert.False(math._mathDrumRules(0, 1, EnumSymbol.A));
        Assert.True(math._mathDrumRules(0, 1, EnumSymbol.Wild));
        Assert.False(math._mathDrumRules(2, 0, EnumSymbol.Wild));
        Assert.False(math._mathDrumRules(1, 0, EnumSymbol.Totem));
        Assert.False(math._mathDrumRules(3, 0, EnumSymbol.Girl));
        Assert.True(math._mathDrumRules(4, 0, EnumSymbol.Girl));
        Assert.True(math._mathDrumRules(2, 0, EnumSymbol.Crystal));
        math.SpinModel.AllDrums[1].Add(EnumSymbol.Crystal);
        // Once drum 1 holds a Crystal, a Crystal on drum 2 is refused.
        Assert.False(math._mathDrumRules(2, 0, EnumSymbol.Crystal));
    }

    [Fact]
    public void FreeGamesHaveNoGirlOrCrystalAndFreeBonusesNoTotemOrCrystal()
    {
        var free = Math(EnumSpinState.FreeGame, "", "", "", "", "");
        Assert.False(free._mathDrumRules(0, 0, EnumSymbol.Girl));
        Assert.False(free._mathDrumRules(0, 0, EnumSymbol.Crystal));
        Assert.True(free._mathDrumRules(3, 0, EnumSymbol.Wild));
        var bonus = Math(EnumSpinState.FreeBonus, "", "", "", "", "");
        Assert.False(bonus._mathDrumRules(0, 0, EnumSymbol.Totem));
        Assert.False(bonus._mathDrumRules(0, 0, EnumSymbol.Crystal));
        Assert.False(bonus._mathDrumRules(1, 0, EnumSymbol.Girl));
        Assert.True(bonus._mathDrumRules(2, 0, EnumSymbol.Girl));
    }

    [Fact]
    public void AReSpinPutsTheWildOneReelToTheRightAndNowhereElse()
    {
        var math = Math(EnumSpinState.Standart, "", "", "", "", "");
        // The accepted Wild at drum 0, row 2 sets the row that the next reel's wild must take in a
        // respin.
        Assert.True(math._mathDrumRules(0, 2, EnumSymbol.Wild));
        math.SpinModel.CurrentState = EnumSpinState.ReSpin;
        Assert.True(math._mathDrumRules(1, 2, EnumSymbol.Wild));
        Assert.False(math._mathDrumRules(1, 2, EnumSymbol.A));
        Assert.False(math._mathDrumRules(1, 0, EnumSymbol.Wild));
        Assert.True(math._mathDrumRules(1, 0, EnumSymbol.A));
    }

    [Fact]
    public void ALinePaysItsSymbolFromReelOneWithWildsStandingIn()
    {
        var math = Win(EnumSpinState.Standart, "K A Q", "J Wild Ten", "Ten A Monkey", "Monkey Pyramid J", "J Ten Q");
        Assert.Equal(new List<int> { 0 }, math.SpinModel.WinModel.WinLineId);
        Assert.Equal(new List<int> { 3 }, math.SpinModel.WinModel.WinLineIdCount);
        Assert.Equal(4, math.SpinModel.WinModel.TotalWin);

        var wilds = Win(EnumSpinState.Standart, "Q Wild J", "Ten Wild J", "Ten Wild J", "A K Ten", "A Q Ten");
        Assert.Equal(25, wilds.SpinModel.WinModel.Win[wilds.SpinModel.WinModel.WinLineId.IndexOf(0)]);
    }

    [Fact]
    public void TheBetLinesAndStateSetThePay()
    {
        string[] drums = { "K A Q", "K A Q", "K A Q", "K A J", "K A J" };
        var math = Math(EnumSpinState.Standart, drums);
        math.SpinModel.Bet = 5;
        math.SpinModel.Lines = 2;
        Scene.Call(math, "_checkWin");
        Assert.Equal(new List<int> { 0, 1 }, math.SpinModel.WinModel.WinLineId);
        // The middle row of five A and the top row of five K pay 100 and 75 per unit, which at bet
        // 5 make 875.
        Assert.Equal(5 * (100 + 75), math.SpinModel.WinModel.TotalWin);

        var standard = Win(EnumSpinState.Standart, drums).SpinModel.WinModel.TotalWin;
        // Free bonus spins pay three times a standard spin.
        Assert.Equal(3 * standard, Win(EnumSpinState.FreeBonus, drums).SpinModel.WinModel.TotalWin);
        var free = Math(EnumSpinState.FreeGame, drums);
        free.CrystalCoof = 7;
        Scene.Call(free, "_checkWin");
        // Free games multiply the standard pay by CrystalCoof.
        Assert.Equal(7 * standard, free.SpinModel.WinModel.TotalWin);
        Assert.DoesNotContain(1, Win(EnumSpinState.Standart, "Girl A Q", "Girl K Q", "Girl A J", "Q K A", "K A Q").SpinModel.WinModel.WinLineId);
    }

    [Fact]
    public void FiveWildsOnALineWinTheJackpot()
    {
        new GameObject("ButtonController").AddComponent<ButtonController>();
        // The jackpot path uses the ButtonController stored in StateController, so one is created
        // and stored first.
        Assets.Scripts.StateController.ButtonController = Object.FindObjectOfType<ButtonController>();
        var math = Win(EnumSpinState.FreeGame, "A Wild Q", "K Wild Q", "Ten Wild J", "J Wild Ten", "Q Wild Ten");
        Assert.True(math.SpinModel.WinModel.IsJackPot);
        // The expected jackpot amount is paid as one of the line wins.
        Assert.Contains(238559, math.SpinModel.WinModel.Win);
    }

    [Fact]
    public void AStandardSpinChangesStateOnAWildTotemsGirlsAndTheTenthCrystal()
    {
        Assert.Equal(EnumSpinState.ReSpin, Change(EnumSpinState.Standart, "Wild A Q", "K A Q", "K A Q", "K A J", "K A J").SpinModel.WinModel.NewState);
        Assert.Equal(EnumSpinState.FreeBonus, Change(EnumSpinState.Standart, "Girl A Q", "K A Q", "K Girl Q", "K A J", "K A Girl").SpinModel.WinModel.NewState);
        Assert.True(Change(EnumSpinState.Standart, "Totem A Q", "K A Q", "K Totem Q", "K A J", "K A Totem").SpinModel.WinModel.IsBonus);

        var crystals = Math(EnumSpinState.Standart, "K A Q", "K A Q", "K Crystal Q", "K A J", "K A J");
        crystals.SpinModel.CrystalCount = 9;
        Scene.Call(crystals, "_checkAndChangeState");
        Assert.Equal(EnumSpinState.FreeGame, crystals.SpinModel.WinModel.NewState);
        // The tenth crystal resets the count to 0 and sets the coefficient to 5.
        Assert.Equal((0, 5), (crystals.SpinModel.CrystalCount, crystals.CrystalCoof));
    }

    [Fact]
    public void FreeSpinsEndAfterTheirCountAndPayTheirTotal()
    {
        string[] plain = { "K A Q", "K A Q", "K A Q", "K A J", "K A J" };
        var bonus = Math(EnumSpinState.FreeBonus, plain);
        for (var spin = 1; spin <= 15; spin++)
        {
            bonus.SpinModel.WinModel = new WinModel { NewState = EnumSpinState.FreeBonus, TotalWin = 10 };
            Scene.Call(bonus, "_checkAndChangeState");
            // The state stays FreeBonus until the fifteenth spin, which returns to Standart and
            // pays the sum 15 × 10 = 150.
            Assert.Equal(spin < 15 ? EnumSpinState.FreeBonus : EnumSpinState.Standart, bonus.SpinModel.WinModel.NewState);
        }
        Assert.Equal(150, bonus.SpinModel.WinModel.TotalWin);

        var free = Math(EnumSpinState.FreeGame, plain);
        free.CrystalCoof = 5;
        for (var spin = 1; spin <= 10; spin++)
        {
            free.SpinModel.WinModel = new WinModel { NewState = EnumSpinState.FreeGame, TotalWin = 1 };
            Scene.Call(free, "_checkAndChangeState");
        }
        Assert.Equal(EnumSpinState.Standart, free.SpinModel.WinModel.NewState);
        // After ten free games, the total is 10 and the coefficient has risen from 5 to 10.
        Assert.Equal((10, 10), (free.SpinModel.WinModel.TotalWin, free.CrystalCoof));

        Random.InitState(1);
        var reSpin = Math(EnumSpinState.Standart, plain);
        // The call is made for its effect: it places a Wild at row 0 of reel 0.
        reSpin._mathDrumRules(0, 0, EnumSymbol.Wild);
        reSpin.SpinModel.CurrentState = EnumSpinState.ReSpin;
        for (var reel = 1; reel <= 4; reel++)
        {
            Scene.Call(reSpin, "_generateMatrix", 5, 3);
            // Each respin generates a Wild at row 0 of the next reel. The respins end after reel
            // 4.
            Assert.Equal(EnumSymbol.Wild, reSpin.SpinModel.AllDrums[reel][0]);
            reSpin.SpinModel.WinModel = new WinModel { NewState = EnumSpinState.ReSpin };
            Scene.Call(reSpin, "_checkAndChangeState");
            Assert.Equal(reel < 4 ? EnumSpinState.ReSpin : EnumSpinState.Standart, reSpin.SpinModel.WinModel.NewState);
        }
    }

    [Fact]
    public void TheDoubleGameDealsOneLowerOneHigherAndOneUnmatchedCard()
    {
        var math = Math(EnumSpinState.Standart);
        for (var seed = 0; seed < 50; seed++)
        {
            Random.InitState(seed);
            math.DoubleMath();
            var cards = math.SpinModel.WinModel.DoubleCards;
            Assert.InRange(cards[0], 1, 11);
            Assert.Contains(cards.Skip(1), card => card < cards[0]);
            Assert.Contains(cards.Skip(1), card => card > cards[0]);
            // Beyond the dealer's card, 1 to 11, the other cards hold at least one lower card, at
            // least one higher card and at least one value that appears only once.
            Assert.Contains(cards.Skip(1), card => cards.Count(other => other == card) == 1);
        }
    }

    [Fact]
    public void TheBonusRoundsHoldOneWayOnAndTheirWinsAndMultipliers()
    {
        var math = Math(EnumSpinState.Standart);
        for (var seed = 0; seed < 50; seed++)
        {
            Random.InitState(seed);
            for (var step = 0; step < 3; step++)
            {
                math.SpinModel.WinModel.BonusStep = step;
                // BonusMath fills the step set in BonusStep, so steps 0 to 2 run in order.
                math.BonusMath();
            }
            var model = math.SpinModel.WinModel;
            // Exactly one wall and exactly one vase hold 0, the choice that leads on. Walls range
            // from 0 to 2, and multipliers from 2 to 10.
            Assert.Equal(1, model.FirstStepBonus.Count(wall => wall == 0));
            Assert.All(model.FirstStepBonus, wall => Assert.InRange(wall, 0, 2));
            Assert.Equal(1, model.SecondStepBonus.Count(vase => vase == 0));
            Assert.Contains(1, model.SecondStepBonus);
            Assert.All(model.ThirdStepBonus, multiplier => Assert.InRange(multiplier, 2, 10));
        }
    }
}
