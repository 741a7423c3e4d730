/*
 * Produces the outcome of a slot spin on a grid of five drums with three symbols each, plus random
 * values for a card game and a three-step bonus. SpinMath moves the pending state of the previous
 * WinModel into CurrentState, starts a fresh WinModel, fills the grid symbol by symbol with draws
 * that _mathDrumRules must accept for the current state, scores the win lines through _checkWin
 * and _setWin, and then decides the next state in _checkAndChangeState. A state change found on
 * one spin takes effect on the following spin. The fields _wildCood, _totalWinTmp, CrystalCoof and
 * the step counters carry data from spin to spin, so these calls must keep this order, and Awake
 * must run before any spin is scored.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Main math module of game
/// </summary>
public class MathModule:MonoBehaviour
{

    /// <summary>
    /// Spin model of math module
    /// </summary>
    public SpinModel SpinModel = new SpinModel();

    /// <summary>
    /// Output box for _test: grid rows, bonus amounts and the final balance are appended to it, and
    /// it is emptied at the start of a run once its text passes 5000 characters.
    /// </summary>
    public Text _txt;
    /// <summary>
    /// Multiplier on FreeGame line wins in _setWin. It is set to 5 when crystals open FreeGame from
    /// Standart, then after each FreeGame spin it rises by one after a winning spin, up to 10, or
    /// falls by one after a losing spin, down to 5; it keeps its value between free games.
    /// </summary>
    public int CrystalCoof = 1;

    public bool _test2;

    /// <summary>
    /// List of win lines that was generated while awake start
    /// </summary>
    public List<List<CoodModel>> WinCoods;

    /// <summary>
    /// Count of FreeBonus spins played; the feature ends when it passes 14, and three Girls on
    /// drums 0, 2 and 4 subtract 15 from it to add spins.
    /// </summary>
    public int _freeBonusStep;
    /// <summary>
    /// Count of FreeGame spins played; FreeGame ends when it passes 9, and a crystal retrigger
    /// subtracts 10 from it.
    /// </summary>
    public int _freeGameStep;
    /// <summary>
    /// Position of the Wild in a ReSpin chain, with x as drum index and y as row. Standart sets it
    /// when a Wild is placed on drum 0; each ReSpin generation forces a Wild one drum to the right
    /// of it and then moves it there.
    /// </summary>
    private CoodModel _wildCood;
    /// <summary>
    /// Running sum of wins over a whole feature. Standart sets it to the triggering spin's
    /// TotalWin, each ReSpin, FreeGame and FreeBonus spin adds its own TotalWin, and the sum
    /// replaces TotalWin on the spin that ends the feature.
    /// </summary>
    private int _totalWinTmp;

    /// <summary>
    /// When true, SpinMath keeps calling itself for new spins until one spin sets IsBonus, then
    /// clears the flag; each of those calls also applies state changes, so the run can pass through
    /// features.
    /// </summary>
    public bool asd = false;

    /// <summary>
    /// Initilize matrix while scene awake
    /// </summary>
    void Awake()
    {
        // Win lines are built once here; _checkWin indexes the grid through them, so this must run
        // before the first scored spin.
        WinCoods = MathInitilize.MatrixCreate();
        MathInitilize.MathModule = this;
    }

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Bait game module
    /// </summary>
    public void DoubleMath()
    {
        // Five cards: slot 0 is the dealer card, and slots 1 to 4 get, in random positions, one
        // card lower than the dealer, one higher, one of any value from 0 to 12, and one value not
        // yet in the list.
        SpinModel.WinModel.DoubleCards = new List<int>() {0, 0, 0, 0, 0};
        // Integer Range excludes its upper bound, so the dealer gets 1 to 11, which always leaves
        // at least one lower value (0) and one higher value (12) for the next two draws.
        var dealerCard = Random.Range(1, 12);
        SpinModel.WinModel.DoubleCards[0] = dealerCard;
        // Pool of free slot indexes; each pick removes its index so no slot is filled twice.
        var cards = new List<int> {1, 2, 3, 4};
        var cardID = Random.Range(0, cards.Count);
        // Lower card, from 0 up to dealerCard - 1.
        SpinModel.WinModel.DoubleCards[cards[cardID]] = Random.Range(0, dealerCard);
        cards.RemoveAt(cardID);
        cardID = Random.Range(0, cards.Count);
        // Higher card, from dealerCard + 1 up to 12; for example dealer 7 gives 8 to 12.
        SpinModel.WinModel.DoubleCards[cards[cardID]] = Random.Range(dealerCard + 1, 13);
        cards.RemoveAt(cardID);
        cardID = Random.Range(0, cards.Count);
        // Unrestricted card; it may equal the dealer or another card.
        SpinModel.WinModel.DoubleCards[cards[cardID]] = Random.Range(0, 13);
        cards.RemoveAt(cardID);
        var lastCard = Random.Range(0, 13);
        // Redraws until the value is absent from the list. The unfilled slot still holds 0, so
        // this last card is never 0 and never repeats an earlier card. Example: cards {7, 7, 3, 0,
        // 10} force a value other than 0, 3, 7 and 10.
        do
        {
            lastCard = Random.Range(0, 13);
        } while (SpinModel.WinModel.DoubleCards.Contains(lastCard));
        SpinModel.WinModel.DoubleCards[cards[0]] = lastCard;
    }

    /// <summary>
    /// Bonus game module
    /// </summary>
    public void BonusMath()
    {
        // Fills the values of the current bonus step only; a BonusStep outside 0 to 2 leaves
        // everything unchanged.
        switch (SpinModel.WinModel.BonusStep)
        {
            case 0:
                // Step 0 has three slots: a random one gets 0, another gets 1, and the last gets 1
                // or 2.
                var slots = new List<int> {0, 1, 2};
                SpinModel.WinModel.FirstStepBonus = new List<int> {0, 0, 0};

                var slotID = Random.Range(0, slots.Count);
                // Writing 0 over the initial 0 still takes the slot out of the pool, which keeps
                // the 1 and the last value off it.
                SpinModel.WinModel.FirstStepBonus[slots[slotID]] = 0;
                slots.RemoveAt(slotID);

                slotID = Random.Range(0, slots.Count);
                SpinModel.WinModel.FirstStepBonus[slots[slotID]] = 1;
                slots.RemoveAt(slotID);

                SpinModel.WinModel.FirstStepBonus[slots[0]] = Random.Range(1, 3);
                break;
            case 1:
                // Step 1 has four slots: one 0, one 1, and the other two get 1 or 2 each, all in
                // random positions.
                slots = new List<int> {0, 1, 2, 3};
                SpinModel.WinModel.SecondStepBonus = new List<int> {0, 0, 0, 0};

                slotID = Random.Range(0, slots.Count);
                SpinModel.WinModel.SecondStepBonus[slots[slotID]] = 0;
                slots.RemoveAt(slotID);

                slotID = Random.Range(0, slots.Count);
                SpinModel.WinModel.SecondStepBonus[slots[slotID]] = 1;
                slots.RemoveAt(slotID);

                // Range(1, 3) gives 1 or 2 for each of the two remaining slots.
                SpinModel.WinModel.SecondStepBonus[slots[0]] = Random.Range(1, 3);
                slots.RemoveAt(0);
                SpinModel.WinModel.SecondStepBonus[slots[0]] = Random.Range(1, 3);
                slots.RemoveAt(0);
                break;
            case 2:
                // Step 2 draws two values from weighted bands.
                SpinModel.WinModel.ThirdStepBonus = new List<int> {0, 0};
                for (var i = 0; i < 2; i++)
                {
                    // Roll of 1 to 100: 1-70 (70%) gives 2-4, 71-90 (20%) gives 5-7, 91-100 (10%)
                    // gives 8-10. Example: a roll of 85 falls in the middle band and yields 5, 6
                    // or 7.
                    var r = Random.Range(1, 101);
                    if (r <= 70)
                    {
                        SpinModel.WinModel.ThirdStepBonus[i] = Random.Range(2, 5);
                    }
                    else if (r <= 90)
                    {
                        SpinModel.WinModel.ThirdStepBonus[i] = Random.Range(5, 8);
                    }
                    else
                    {
                        SpinModel.WinModel.ThirdStepBonus[i] = Random.Range(8, 11);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Generation of matrix depending on current state
    /// </summary>
    /// <param name="drumCount"></param>
    /// <param name="symbCount"></param>
    void _generateMatrix(int drumCount, int symbCount)
    {
        // Rebuilds the grid from scratch. The rules read the partly built grid, so drums fill in
        // order from 0 and rows by index within a drum, and a rule sees every earlier drum in
        // full.
        SpinModel.AllDrums = new List<List<MathInitilize.EnumSymbol>>();
        for (var j = 0; j < drumCount; j++)
        {
            SpinModel.AllDrums.Add(new List<MathInitilize.EnumSymbol>());
            for (var i = 0; i < symbCount; i++)
            {
                MathInitilize.EnumSymbol rand;
                // Draws until _mathDrumRules accepts. As the rules refuse a symbol already on the
                // same drum, each drum holds distinct symbols, and symbCount must stay within the
                // number of symbols the current state allows on a drum or this loop cannot end.
                do
                {
                    rand = MathInitilize.GetRandomEnum();
                } while (!_mathDrumRules(j, i, rand));
                
                SpinModel.AllDrums[j].Add(rand);
            }
        }
        // Moves the Wild marker onto the drum that was just forced to hold a Wild; this must
        // follow generation because the rules force the cell at x + 1. Example: marker at drum 0,
        // row 1 puts a Wild at drum 1, row 1, and the marker becomes drum 1, row 1.
        if (SpinModel.CurrentState == MathInitilize.EnumSpinState.ReSpin)
        {
            _wildCood = new CoodModel {x = _wildCood.x + 1, y = _wildCood.y};
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Create matrix only ones in start
    /// </summary>
    public void CreateFirstMatrix()
    {
        // Fills the grid under the current state's rules without scoring or changing state.
        _generateMatrix(5, 3);
    }

    /// <summary>
    /// Spin function
    /// </summary>
    public void SpinMath()
    {
        // Applies the state that the previous spin decided.
        if (SpinModel.WinModel.NewState != SpinModel.CurrentState)
        {
            SpinModel.CurrentState = SpinModel.WinModel.NewState;
        }
        // The new WinModel keeps NewState so that, when this spin decides no change, NewState
        // equals CurrentState and the next call changes nothing.
        var tmpState = SpinModel.WinModel.NewState;
        SpinModel.WinModel = new WinModel();
        SpinModel.WinModel.NewState = tmpState;
        _generateMatrix(5, 3);
        // Scoring comes before the state check because the state check adds this spin's TotalWin
        // to the feature sum and may replace it.
        _checkWin();
        _checkAndChangeState();
        if (asd)
        {
            if (!SpinModel.WinModel.IsBonus)
            {
                // Recursive call: each extra spin runs the full sequence again until a spin sets
                // IsBonus.
                SpinMath();
            }
            else
            {
                asd = false;
            }
        }
    }

    /// <summary>
    /// Simulates Num spins and tracks a balance: 20 is taken for each spin played outside FreeBonus
    /// and FreeGame, the spin's TotalWin is added, and Totem bonuses are played out with random
    /// amounts. Unlike SpinMath, the next state is applied at the end of each loop pass.
    /// </summary>
    void _test(bool showTxt, int Num)
    {
        if (_txt.text.Length>5000)
        {
            _txt.text = string.Empty;
        }
         var balanceTmp = 0;
        for (var l = 0; l < Num; l++)
        {
            // NewState is seeded from CurrentState so that a spin without a trigger keeps the
            // state.
            SpinModel.WinModel = new WinModel();
            SpinModel.WinModel.NewState = SpinModel.CurrentState;
            _generateMatrix(5, 3);
            _checkWin();
            _checkAndChangeState();
            // CurrentState is still the state this spin was played in, because the switch happens
            // further down.
            if (SpinModel.CurrentState != MathInitilize.EnumSpinState.FreeBonus &&
                SpinModel.CurrentState != MathInitilize.EnumSpinState.FreeGame)
            {
                balanceTmp -= 20;
            }
            balanceTmp += SpinModel.WinModel.TotalWin;
            if (showTxt)
            {
                // Prints the grid row by row: for row j, the symbol of each of the five drums,
                // padded with spaces to 10 characters; "Ten" gets 7 spaces.
                for (var j = 0; j < 3; j++)
                {
                    var str = string.Empty;
                    for (var i = 0; i < 5; i++)
                    {
                        str += SpinModel.AllDrums[i][j];
                        for (var k = 0; k + SpinModel.AllDrums[i][j].ToString().Length < 10; k++)
                        {
                            str += " ";
                        }
                    }
                    print(str);
                    _txt.text += "\n" + str;
                }
            }
            // A bonus is only played out when the spin did not also change state.
            if (SpinModel.WinModel.NewState != SpinModel.CurrentState)
            {
                SpinModel.CurrentState = SpinModel.WinModel.NewState;
            }
            else
            if (SpinModel.WinModel.IsBonus)
            {
                // Each further bonus step is reached on a roll of 67 to 100 (34 in 100). Failing
                // the first roll pays 0; step 1 adds 2000 to 9999; step 2 adds 3000 to 11999 and
                // multiplies the sum by one of the two ThirdStepBonus values. Example: 5000 + 4000
                // = 9000, times 3, gives 27000.
                var tmp = 0;
                BonusMath();
                var r = Random.Range(1, 101);
                if (r > 66)
                {
                    tmp += Random.Range(2000, 10000);
                    SpinModel.WinModel.BonusStep++;
                    BonusMath();
                    r = Random.Range(1, 101);
                    if (r > 66)
                    {
                        tmp += Random.Range(3000, 12000);
                        SpinModel.WinModel.BonusStep++;
                        BonusMath();
                        tmp *= SpinModel.WinModel.ThirdStepBonus[Random.Range(0, 2)];
                    }
                    else
                    {
                        SpinModel.WinModel.IsBonus = false;
                    }
                }
                else
                {
                    SpinModel.WinModel.IsBonus = false;
                }
                balanceTmp += tmp;
                // Bonus amounts are printed only in runs of 1000 spins or fewer.
                if (Num <= 1000)
                {
                    print(tmp + " <<< BONUS");
                    _txt.text += "\n" + tmp + " <<< BONUS";
                   
                }
            }
        }
        // Reports the state, pending state and win of the last spin only; the balance below covers
        // the whole run and is printed even without showTxt.
        if (showTxt)
        {
            print(SpinModel.CurrentState);
            _txt.text += "\n current state = " + SpinModel.CurrentState;
            if (SpinModel.WinModel.NewState != SpinModel.CurrentState)
            {
                print(SpinModel.WinModel.NewState);
                _txt.text += "\n new state = " + SpinModel.WinModel.NewState;
            }
            print(SpinModel.WinModel.TotalWin);
            _txt.text += "\n win = " + SpinModel.WinModel.TotalWin;
        }
        print(balanceTmp);
        _txt.text += "\n" + "balance = " + balanceTmp;
    }

    /// <summary>
    /// Rules of drum by current state
    /// </summary>
    /// <param name="drumID"></param>
    /// <param name="drumSymbID"></param>
    /// <param name="newSymbol"></param>
    /// <returns></returns>
    public bool _mathDrumRules(int drumID, int drumSymbID, MathInitilize.EnumSymbol newSymbol)
    {
        switch (SpinModel.CurrentState)
        {
            case MathInitilize.EnumSpinState.Standart:
                if (SpinModel.AllDrums[drumID].Contains(newSymbol))
                {
                    return false;
                }
                // Cases that only break accept the symbol once the duplicate check has passed.
                switch (newSymbol)
                {
                    case MathInitilize.EnumSymbol.Ten:
                        break;
                    case MathInitilize.EnumSymbol.J:
                        break;
                    case MathInitilize.EnumSymbol.Q:
                        break;
                    case MathInitilize.EnumSymbol.K:
                        break;
                    case MathInitilize.EnumSymbol.A:
                        break;
                    case MathInitilize.EnumSymbol.Backpack:
                        break;
                    case MathInitilize.EnumSymbol.Monkey:
                        break;
                    // Standart allows a Wild only on drum 0 and records its cell, which starts a
                    // ReSpin chain in _checkAndChangeState.
                    case MathInitilize.EnumSymbol.Wild:
                        if (drumID != 0)
                        {
                            return false;
                        }
                        _wildCood = new CoodModel {x = drumID, y = drumSymbID};
                        break;
                    case MathInitilize.EnumSymbol.Pyramid:
                        break;
                    case MathInitilize.EnumSymbol.Totem:
                        if (drumID == 1 || drumID == 3)
                        {
                            return false;
                        }
                        // Refuses the Totem on drum 4 that would complete Totems on drums 0, 2 and
                        // 4 while drum 0 also holds a Wild, so one Standart spin cannot trigger
                        // ReSpin and the Totem bonus together.
                        if (drumID == 4 &&
                            SpinModel.AllDrums[0].Contains(MathInitilize.EnumSymbol.Wild) &&
                            SpinModel.AllDrums[0].Contains(MathInitilize.EnumSymbol.Totem) &&
                            SpinModel.AllDrums[2].Contains(MathInitilize.EnumSymbol.Totem))
                        {
                            return false;
                        }
                        // Refuses a Totem once Girls sit on more than two drums, meaning all of 0,
                        // 2 and 4; the Girl case mirrors this, so Totem and Girl patterns never
                        // both complete on one grid.
                        var count = 0;
                        for (var i = 0; i < SpinModel.AllDrums.Count; i++)
                        {
                            if (SpinModel.AllDrums[i].Contains(MathInitilize.EnumSymbol.Girl))
                            {
                                count++;
                            }
                        }
                        if (count > 2)
                        {
                            return false;
                        }
                        break;
                    case MathInitilize.EnumSymbol.Girl:
                        if (drumID == 1 || drumID == 3)
                        {
                            return false;
                        }
                        if (drumID == 4 &&
                            SpinModel.AllDrums[0].Contains(MathInitilize.EnumSymbol.Wild) &&
                            SpinModel.AllDrums[0].Contains(MathInitilize.EnumSymbol.Girl) &&
                            SpinModel.AllDrums[2].Contains(MathInitilize.EnumSymbol.Girl))
                        {
                            return false;
                        }
                        count = 0;
                        for (var i = 0; i < SpinModel.AllDrums.Count; i++)
                        {
                            if (SpinModel.AllDrums[i].Contains(MathInitilize.EnumSymbol.Totem))
                            {
                                count++;
                            }
                        }
                        if (count > 2)
                        {
                            return false;
                        }
                        break;
                    case MathInitilize.EnumSymbol.Crystal:
                        // A Crystal is refused if any drum already has one, so a grid holds at
                        // most one. The else-if chain counts a drum holding both Totem and Girl
                        // only as Totem. It is also refused once a full Totem or Girl pattern
                        // exists, or when drum 0 has a Wild.
                        var totem = 0;
                        var girl = 0;
                        for (var i = 0; i < SpinModel.AllDrums.Count; i++)
                        {
                            if (SpinModel.AllDrums[i].Contains(MathInitilize.EnumSymbol.Crystal))
                            {
                                return false;
                            }
                            else if (SpinModel.AllDrums[i].Contains(MathInitilize.EnumSymbol.Totem))
                            {
                                totem++;
                            }
                            else if (SpinModel.AllDrums[i].Contains(MathInitilize.EnumSymbol.Girl))
                            {
                                girl++;
                            }
                        }
                        if (totem > 2 || girl > 2)
                        {
                            return false;
                        }
                        if (SpinModel.AllDrums[0].Contains(MathInitilize.EnumSymbol.Wild))
                        {
                            return false;
                        }
                        break;
                }
                break;
            // FreeGame: a Wild may land on any drum and is not tracked, while Girl and Crystal
            // never appear.
            case MathInitilize.EnumSpinState.FreeGame:
                if (SpinModel.AllDrums[drumID].Contains(newSymbol))
                {
                    return false;
                }
                switch (newSymbol)
                {
                    case MathInitilize.EnumSymbol.Ten:
                        break;
                    case MathInitilize.EnumSymbol.J:
                        break;
                    case MathInitilize.EnumSymbol.Q:
                        break;
                    case MathInitilize.EnumSymbol.K:
                        break;
                    case MathInitilize.EnumSymbol.A:
                        break;
                    case MathInitilize.EnumSymbol.Wild:
                        break;
                    case MathInitilize.EnumSymbol.Backpack:
                        break;
                    case MathInitilize.EnumSymbol.Monkey:
                        break;
                    case MathInitilize.EnumSymbol.Pyramid:
                        break;
                    case MathInitilize.EnumSymbol.Totem:
                        if (drumID == 1 || drumID == 3)
                        {
                            return false;
                        }
                        if (drumID == 4 &&
                            SpinModel.AllDrums[0].Contains(MathInitilize.EnumSymbol.Wild) &&
                            SpinModel.AllDrums[0].Contains(MathInitilize.EnumSymbol.Totem) &&
                            SpinModel.AllDrums[2].Contains(MathInitilize.EnumSymbol.Totem))
                        {
                            return false;
                        }
                        var count = 0;
                        for (var i = 0; i < SpinModel.AllDrums.Count; i++)
                        {
                            if (SpinModel.AllDrums[i].Contains(MathInitilize.EnumSymbol.Girl))
                            {
                                count++;
                            }
                        }
                        if (count > 2)
                        {
                            return false;
                        }
                        break;
                    case MathInitilize.EnumSymbol.Girl:
                        return false;
                    case MathInitilize.EnumSymbol.Crystal:
                        return false;
                }
                break;
            // FreeBonus: Totem and Crystal never appear, a Wild may land anywhere, and a Girl
            // keeps to drums 0, 2 and 4 with no limit tied to other symbols.
            case MathInitilize.EnumSpinState.FreeBonus:
                if (SpinModel.AllDrums[drumID].Contains(newSymbol))
                {
                    return false;
                }
                switch (newSymbol)
                {
                    case MathInitilize.EnumSymbol.Ten:
                        break;
                    case MathInitilize.EnumSymbol.J:
                        break;
                    case MathInitilize.EnumSymbol.Q:
                        break;
                    case MathInitilize.EnumSymbol.K:
                        break;
                    case MathInitilize.EnumSymbol.A:
                        break;
                    case MathInitilize.EnumSymbol.Backpack:
                        break;
                    case MathInitilize.EnumSymbol.Monkey:
                        break;
                    case MathInitilize.EnumSymbol.Pyramid:
                        break;
                    case MathInitilize.EnumSymbol.Wild:
                        break;
                    case MathInitilize.EnumSymbol.Totem:
                        return false;
                    case MathInitilize.EnumSymbol.Girl:
                        if (drumID == 1 || drumID == 3)
                        {
                            return false;
                        }
                        break;
                    case MathInitilize.EnumSymbol.Crystal:
                        return false;
                }
                break;
            // ReSpin: no Crystal, and a Wild appears only at the forced cell.
            case MathInitilize.EnumSpinState.ReSpin:
                if (SpinModel.AllDrums[drumID].Contains(newSymbol))
                {
                    return false;
                }
                // The cell one drum right of the marker, same row, accepts only a Wild, so the
                // draw loop repeats until it gets one; every other cell refuses a Wild. Example:
                // marker at drum 2, row 0 forces a Wild at drum 3, row 0.
                if (drumID == _wildCood.x + 1 && drumSymbID == _wildCood.y)
                {
                    if (newSymbol == MathInitilize.EnumSymbol.Wild)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                switch (newSymbol)
                {
                    case MathInitilize.EnumSymbol.Ten:
                        break;
                    case MathInitilize.EnumSymbol.J:
                        break;
                    case MathInitilize.EnumSymbol.Q:
                        break;
                    case MathInitilize.EnumSymbol.K:
                        break;
                    case MathInitilize.EnumSymbol.A:
                        break;
                    case MathInitilize.EnumSymbol.Wild:
                        return false;
                    case MathInitilize.EnumSymbol.Backpack:
                        break;
                    case MathInitilize.EnumSymbol.Monkey:
                        break;
                    case MathInitilize.EnumSymbol.Pyramid:
                        break;
                    case MathInitilize.EnumSymbol.Totem:
                        if (drumID == 1 || drumID == 3)
                        {
                            return false;
                        }
                        if (drumID == 4 &&
                            SpinModel.AllDrums[0].Contains(MathInitilize.EnumSymbol.Wild) &&
                            SpinModel.AllDrums[0].Contains(MathInitilize.EnumSymbol.Totem) &&
                            SpinModel.AllDrums[2].Contains(MathInitilize.EnumSymbol.Totem))
                        {
                            return false;
                        }
                        var count = 0;
                        for (var i = 0; i < SpinModel.AllDrums.Count; i++)
                        {
                            if (SpinModel.AllDrums[i].Contains(MathInitilize.EnumSymbol.Girl))
                            {
                                count++;
                            }
                        }
                        if (count > 2)
                        {
                            return false;
                        }
                        break;
                    case MathInitilize.EnumSymbol.Girl:
                        if (drumID == 1 || drumID == 3)
                        {
                            return false;
                        }
                        if (drumID == 4 &&
                            SpinModel.AllDrums[0].Contains(MathInitilize.EnumSymbol.Wild) &&
                            SpinModel.AllDrums[0].Contains(MathInitilize.EnumSymbol.Girl) &&
                            SpinModel.AllDrums[2].Contains(MathInitilize.EnumSymbol.Girl))
                        {
                            return false;
                        }
                        count = 0;
                        for (var i = 0; i < SpinModel.AllDrums.Count; i++)
                        {
                            if (SpinModel.AllDrums[i].Contains(MathInitilize.EnumSymbol.Totem))
                            {
                                count++;
                            }
                        }
                        if (count > 2)
                        {
                            return false;
                        }
                        break;
                    case MathInitilize.EnumSymbol.Crystal:
                        return false;
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        return true;
    }

    /// <summary>
    /// Check win in any of Win line 
    /// </summary>
    void _checkWin()
    {
        // Scores each of the first SpinModel.Lines win lines from its first cell on. Cells are
        // read as AllDrums[y][x], so in WinCoods y picks the drum and x the row. All four states
        // score alike; the state multipliers are applied in _setWin.
        switch (SpinModel.CurrentState)
        {
            case MathInitilize.EnumSpinState.Standart:
            case MathInitilize.EnumSpinState.FreeGame:
            case MathInitilize.EnumSpinState.FreeBonus:
            case MathInitilize.EnumSpinState.ReSpin:
                for (var i = 0; i < SpinModel.Lines; i++)
                {
                    var isNotSame = false;
                    // The run starts from the line's first cell; a leading Wild is replaced by the
                    // first non-Wild symbol after it, and Wilds inside the run match anything.
                    var lastSym = SpinModel.AllDrums[(WinCoods[i][0].y)][WinCoods[i][0].x];
                    for (var j = 1; j < WinCoods[i].Count; j++)
                    {
                        // A cell that differs from the run symbol, when neither is Wild, ends the
                        // run; j is then the run length, and only runs of at least 3 reach
                        // _setWin. Example: Wild, K, K, Q, A ends at j = 3 and pays K for 3, while
                        // K, Wild, Q ends at j = 2 and pays nothing.
                        if (lastSym != SpinModel.AllDrums[WinCoods[i][j].y][WinCoods[i][j].x] &&
                            lastSym != MathInitilize.EnumSymbol.Wild &&
                            SpinModel.AllDrums[WinCoods[i][j].y][WinCoods[i][j].x] !=
                            MathInitilize.EnumSymbol.Wild)
                        {
                            isNotSame = true;
                            if (j >= 3)
                            {
                                _setWin(i, j, lastSym, SpinModel.CurrentState);
                            }
                            break;
                        }
                        else if (SpinModel.AllDrums[WinCoods[i][j].y][WinCoods[i][j].x] !=
                                 MathInitilize.EnumSymbol.Wild)
                        {
                            lastSym = SpinModel.AllDrums[WinCoods[i][j].y][WinCoods[i][j].x];
                        }
                    }
                    // No break means every cell matched, and the count passed is 5. Example: five
                    // Wilds keep lastSym as Wild and pay the Wild line for 5.
                    if (!isNotSame)
                    {
                        _setWin(i, 5, lastSym, SpinModel.CurrentState);
                    }
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Set win and WinModel of current spin
    /// </summary>
    /// <param name="line"></param>
    /// <param name="count"></param>
    /// <param name="symbol"></param>
    /// <param name="state"></param>
    void _setWin(int line, int count, MathInitilize.EnumSymbol symbol, MathInitilize.EnumSpinState state)
    {
        // Looks up the pay for the symbol and run length, multiplies it by Bet and a state factor,
        // and appends it to TotalWin and to the parallel lists Win, WinLineId and WinLineIdCount,
        // which share one index per paying line.
        var win = 0;
        switch (symbol)
        {
            case MathInitilize.EnumSymbol.Ten:
                switch (count)
                {
                    case 3:
                        win = 2;
                        break;
                    case 4:
                        win = 15;
                        break;
                    case 5:
                        win = 60;
                        break;
                }
                break;
            case MathInitilize.EnumSymbol.J:
                switch (count)
                {
                    case 3:
                        win = 2;
                        break;
                    case 4:
                        win = 15;
                        break;
                    case 5:
                        win = 60;
                        break;
                }
                break;
            case MathInitilize.EnumSymbol.Q:
                switch (count)
                {
                    case 3:
                        win = 3;
                        break;
                    case 4:
                        win = 20;
                        break;
                    case 5:
                        win = 60;
                        break;
                }
                break;
            case MathInitilize.EnumSymbol.K:
                switch (count)
                {
                    case 3:
                        win = 3;
                        break;
                    case 4:
                        win = 25;
                        break;
                    case 5:
                        win = 75;
                        break;
                }
                break;
            case MathInitilize.EnumSymbol.A:
                switch (count)
                {
                    case 3:
                        win = 4;
                        break;
                    case 4:
                        win = 30;
                        break;
                    case 5:
                        win = 100;
                        break;
                }
                break;
            case MathInitilize.EnumSymbol.Backpack:
                switch (count)
                {
                    case 3:
                        win = 5;
                        break;
                    case 4:
                        win = 60;
                        break;
                    case 5:
                        win = 200;
                        break;
                }
                break;
            case MathInitilize.EnumSymbol.Monkey:
                switch (count)
                {
                    case 3:
                        win = 10;
                        break;
                    case 4:
                        win = 80;
                        break;
                    case 5:
                        win = 300;
                        break;
                }
                break;
            // Girl, Totem and Crystal pay nothing on lines and record no entry; they act only
            // through _checkAndChangeState.
            case MathInitilize.EnumSymbol.Girl:
                return;
            case MathInitilize.EnumSymbol.Totem:
                return;
            case MathInitilize.EnumSymbol.Crystal:
                return;
            case MathInitilize.EnumSymbol.Pyramid:
                switch (count)
                {
                    case 3:
                        win = 20;
                        break;
                    case 4:
                        win = 150;
                        break;
                    case 5:
                        win = 500;
                        break;
                }
                break;
            case MathInitilize.EnumSymbol.Wild:
                switch (count)
                {
                    case 3:
                        win = 1000;
                        break;
                    case 4:
                        win = 5000;
                        break;
                    case 5:
                        // Five Wilds pay the jackpot value read from StateController and flag the
                        // spin; that value is still multiplied by Bet and the state factor below.
                        win = StateController.ButtonController.JackPotNum;
                        SpinModel.WinModel.IsJackPot = true;
                        break;
                }
                break;
            default:
                throw new ArgumentOutOfRangeException("symbol", symbol, null);
        }
        // Example: Monkey for 4 at Bet 2 is 80 × 2 = 160; FreeGame with CrystalCoof 6 records 960,
        // FreeBonus records 480.
        win *= SpinModel.Bet;
        switch (state)
        {
            case MathInitilize.EnumSpinState.Standart:
            case MathInitilize.EnumSpinState.ReSpin:
                SpinModel.WinModel.TotalWin += win;
                SpinModel.WinModel.Win.Add(win);
                SpinModel.WinModel.WinLineId.Add(line);
                SpinModel.WinModel.WinLineIdCount.Add(count);
                break;
            case MathInitilize.EnumSpinState.FreeGame:
                SpinModel.WinModel.TotalWin += win*CrystalCoof;
                SpinModel.WinModel.Win.Add(win*CrystalCoof);
                SpinModel.WinModel.WinLineId.Add(line);
                SpinModel.WinModel.WinLineIdCount.Add(count);
                break;
            case MathInitilize.EnumSpinState.FreeBonus:
                SpinModel.WinModel.TotalWin += win*3;
                SpinModel.WinModel.Win.Add(win * 3);
                SpinModel.WinModel.WinLineId.Add(line);
                SpinModel.WinModel.WinLineIdCount.Add(count);
                break;
            default:
                throw new ArgumentOutOfRangeException("state", state, null);
        }
    }

    /// <summary>
    /// Check and change state depending on current state
    /// </summary>
    void _checkAndChangeState()
    {
        // Reads the scored grid and sets NewState, IsBonus and the feature totals, which SpinMath
        // applies on the next spin. Within a branch, later checks overwrite a NewState set by
        // earlier ones.
        if (SpinModel.CurrentState == MathInitilize.EnumSpinState.Standart)
        {
            // CrystalCount lives on SpinModel and survives the WinModel reset, so crystals count
            // across spins. With at most one Crystal per grid it rises by one per Crystal spin;
            // when it passes 9, for example 9 to 10, FreeGame opens and the count restarts at 0.
            SpinModel.Crystal = false;
            for (var i = 0; i < SpinModel.AllDrums.Count; i++)
            {
                if (SpinModel.AllDrums[i].Contains(MathInitilize.EnumSymbol.Crystal))
                {
                    SpinModel.Crystal = true;
                    SpinModel.CrystalCount++;
                    if (SpinModel.CrystalCount > 9)
                    {
                        _totalWinTmp = SpinModel.WinModel.TotalWin;
                        SpinModel.WinModel.NewState = MathInitilize.EnumSpinState.FreeGame;
                        SpinModel.CrystalCount = 0;
                        CrystalCoof = 5;
                    }
                }
            }
            // A Wild on drum 0 starts ReSpin; _wildCood was recorded when that Wild was placed. A
            // Girl pattern below overrides both this and a crystal trigger.
            if (SpinModel.AllDrums[0].Contains(MathInitilize.EnumSymbol.Wild))
            {
                _totalWinTmp = SpinModel.WinModel.TotalWin;
                SpinModel.WinModel.NewState = MathInitilize.EnumSpinState.ReSpin;
            }
            if (SpinModel.AllDrums[0].Contains(MathInitilize.EnumSymbol.Girl) &&
                SpinModel.AllDrums[2].Contains(MathInitilize.EnumSymbol.Girl) &&
                SpinModel.AllDrums[4].Contains(MathInitilize.EnumSymbol.Girl))
            {
                _totalWinTmp = SpinModel.WinModel.TotalWin;
                SpinModel.WinModel.NewState = MathInitilize.EnumSpinState.FreeBonus;
            }
            // Totems on drums 0, 2 and 4 start the bonus game without a state change; BonusStep 0
            // is the first step BonusMath fills.
            if (SpinModel.AllDrums[0].Contains(MathInitilize.EnumSymbol.Totem) &&
                SpinModel.AllDrums[2].Contains(MathInitilize.EnumSymbol.Totem) &&
                SpinModel.AllDrums[4].Contains(MathInitilize.EnumSymbol.Totem))
            {
                _totalWinTmp = SpinModel.WinModel.TotalWin;
                SpinModel.WinModel.IsBonus = true;
                SpinModel.WinModel.BonusStep = 0;
            }
        }
        else if (SpinModel.CurrentState == MathInitilize.EnumSpinState.ReSpin)
        {
            // Each ReSpin spin adds its win to the sum; the spin that ends the chain reports the
            // sum as its TotalWin.
            _totalWinTmp += SpinModel.WinModel.TotalWin;
            if (SpinModel.AllDrums[0].Contains(MathInitilize.EnumSymbol.Totem) &&
                SpinModel.AllDrums[2].Contains(MathInitilize.EnumSymbol.Totem) &&
                SpinModel.AllDrums[4].Contains(MathInitilize.EnumSymbol.Totem))
            {
                SpinModel.WinModel.TotalWin = _totalWinTmp;
                SpinModel.WinModel.IsBonus = true;
                SpinModel.WinModel.BonusStep = 0;
            }
            // The chain ends once the marker has reached drum 4, that is after Wilds were forced
            // on drums 1 to 4, or when the Totem bonus hits.
            if (_wildCood.x >= 4 || SpinModel.WinModel.IsBonus)
            {
                SpinModel.WinModel.TotalWin = _totalWinTmp;
                SpinModel.WinModel.NewState = MathInitilize.EnumSpinState.Standart;
            }
            // Girls switch to FreeBonus; _totalWinTmp is not reset, so FreeBonus keeps adding to
            // the same sum.
            if (SpinModel.AllDrums[0].Contains(MathInitilize.EnumSymbol.Girl) &&
                SpinModel.AllDrums[2].Contains(MathInitilize.EnumSymbol.Girl) &&
                SpinModel.AllDrums[4].Contains(MathInitilize.EnumSymbol.Girl))
            {
                SpinModel.WinModel.TotalWin = _totalWinTmp;
                SpinModel.WinModel.NewState = MathInitilize.EnumSpinState.FreeBonus;
            }
        }
        else if (SpinModel.CurrentState == MathInitilize.EnumSpinState.FreeGame)
        {
            _freeGameStep++;
            _totalWinTmp += SpinModel.WinModel.TotalWin;
            if (SpinModel.AllDrums[0].Contains(MathInitilize.EnumSymbol.Totem) &&
                SpinModel.AllDrums[2].Contains(MathInitilize.EnumSymbol.Totem) &&
                SpinModel.AllDrums[4].Contains(MathInitilize.EnumSymbol.Totem))
            {
                SpinModel.WinModel.TotalWin = _totalWinTmp;
                SpinModel.WinModel.IsBonus = true;
                SpinModel.WinModel.BonusStep = 0;
            }
            // Same crystal count as in Standart; passing 9 keeps FreeGame and subtracts 10 from
            // the step counter, which adds ten spins.
            for (int i = 0; i < SpinModel.AllDrums.Count; i++)
            {
                if (SpinModel.AllDrums[i].Contains(MathInitilize.EnumSymbol.Crystal))
                {
                    SpinModel.Crystal = true;
                    SpinModel.CrystalCount++;
                    if (SpinModel.CrystalCount > 9)
                    {
                        SpinModel.WinModel.NewState = MathInitilize.EnumSpinState.FreeGame;
                        SpinModel.CrystalCount = 0;
                        _freeGameStep -= 10;
                    }
                }
            }
            // With the counter starting at 0, the tenth spin brings it to 10 and ends FreeGame.
            if (_freeGameStep > 9 || SpinModel.WinModel.IsBonus)
            {
                SpinModel.WinModel.TotalWin = _totalWinTmp;
                SpinModel.WinModel.NewState = MathInitilize.EnumSpinState.Standart;
                _freeGameStep = 0;
            }
            // On the last spin TotalWin may already hold the feature sum; the new factor applies
            // from the next spin's scoring. Example: 5 becomes 6 after a winning spin, and 6 goes
            // back to 5 after a losing one.
            if (SpinModel.WinModel.TotalWin > 0)
            {
                if (CrystalCoof < 10)
                {
                    CrystalCoof++;
                }
            }
            else if (CrystalCoof > 5)
            {
                CrystalCoof--;
            }
        }
        else if (SpinModel.CurrentState == MathInitilize.EnumSpinState.FreeBonus)
        {
            _freeBonusStep++;
            _totalWinTmp += SpinModel.WinModel.TotalWin;
            // Three Girls flag IsFreeBonus and push the counter back 15. Example: girls on spin 3
            // take the counter from 3 to -12, so the feature ends 27 spins later instead of 12.
            if (SpinModel.AllDrums[0].Contains(MathInitilize.EnumSymbol.Girl) &&
                SpinModel.AllDrums[2].Contains(MathInitilize.EnumSymbol.Girl) &&
                SpinModel.AllDrums[4].Contains(MathInitilize.EnumSymbol.Girl))
            {
                print("3 girls");
                SpinModel.WinModel.IsFreeBonus = true;
                _freeBonusStep -= 15;
            }
            // The spin that brings the counter to 15 ends the feature, returns to Standart and
            // reports the sum.
            if (_freeBonusStep > 14)
            {
                _freeBonusStep = 0;
                SpinModel.WinModel.NewState = MathInitilize.EnumSpinState.Standart;
                SpinModel.WinModel.TotalWin = _totalWinTmp;
            }
        }
        else
        {
            throw new ArgumentOutOfRangeException();
        }
    }
}

/// <summary>
/// Coordinate model
/// </summary>
public class CoodModel
{
    /// <summary>
    /// In _wildCood x is the drum and y the row; for WinCoods entries _checkWin reads
    /// AllDrums[y][x], so there y is the drum and x the row.
    /// </summary>
    public int x;
    public int y;
}
