/*
 * Runs the after-spin presentation as one state of the game's state machine. StartState reads the
 * spin result from MathInitilize.MathModule.SpinModel and plays any effect for entering a new spin
 * state. It then plays the crystal effect and the winning-line animations, and finally starts the
 * next mode's effect or switches to ReadyToSpin. Work moves through chained calls, not loops:
 * WaitController.Wait schedules the next method, and public methods such as ShowLineAnim,
 * CloseWalls, ChangeBSProcent and EndBonus are entry points for later steps. Reel visuals in
 * MoveDrumsState are indexed one cell ahead of the model: model cell [i][j] is drawn by Drums[i][j
 * + 1].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using static MathInitilize;
using UnityEngine;
using UnityEngine.UI;

public class ShowWinAnimController : MonoBehaviour, IState
{
    /// <summary>
    /// Wall blocks that CloseWalls shows one at a time; the loop in _startCheckNewState indexes
    /// this list and FreeGameBonusBlocksImg together, so both must keep the same order.
    /// </summary>
    public List<GameObject> FreeGameBonusBlocks;
    public List<Image> FreeGameBonusBlocksImg;
    /// <summary>
    /// Frames 0–9 are the block reveal animation. Element 0 also covers reel cells during a
    /// re-spin, and those cells are later found by comparing against this same sprite reference.
    /// </summary>
    public List<Sprite> FreeGameBonusBlocksSprites;
    /// <summary>
    /// Indexed by win line id. Whether an entry is active is the record of whether that line has
    /// been shown yet in this state.
    /// </summary>
    public List<GameObject> LinesObjects;
    public GameObject MainBlock;
    /// <summary>
    /// Overlay placed over the re-spin wild so it can animate above the reel.
    /// </summary>
    public GameObject ReSpinWild;

    public GameObject StarGem;
    public List<Sprite> StarGemSprites;

    /// <summary>
    /// Index 0, 1 or 2 is chosen by the path that shows MainBlock: 0 and 1 in _endCloseWalls, 2
    /// when FreeBonus returns to Standart.
    /// </summary>
    public List<Sprite> MainBlockSprites;

    /// <summary>
    /// Frames for each of the 20 payline animations; Start gathers them into Lines, so Line0 must
    /// match win line id 0 and so on.
    /// </summary>
    public List<Sprite> Line0;
    public List<Sprite> Line1;
    public List<Sprite> Line2;
    public List<Sprite> Line3;
    public List<Sprite> Line4;
    public List<Sprite> Line5;
    public List<Sprite> Line6;
    public List<Sprite> Line7;
    public List<Sprite> Line8;
    public List<Sprite> Line9;
    public List<Sprite> Line10;
    public List<Sprite> Line11;
    public List<Sprite> Line12;
    public List<Sprite> Line13;
    public List<Sprite> Line14;
    public List<Sprite> Line15;
    public List<Sprite> Line16;
    public List<Sprite> Line17;
    public List<Sprite> Line18;
    public List<Sprite> Line19;
    private List<string> _animatedSymbols = new List<string>();
    public GameObject CrystalBS;
    /// <summary>
    /// Fill counter for the CrystalBS bar, out of 50. It is set to 45 when a crystal spin leads
    /// into FreeGame, and -1 makes ChangeBSProcent skip the gem animation and refill from 0.
    /// </summary>
    private int _currentCrystalBS;

    /// <summary>
    /// Start point for the flying gems made by _createCrystal; set to the first crystal found.
    /// </summary>
    private Vector3 _lastPosCrystal = new Vector3();
    public List<List<Sprite>> Lines;


    public Bonus BonusController;
    public FreeGameStartAnim FreeGameAnimation;
    public BigWinStartAnim BigWinAnimation;


    /// <summary>
    /// Registers this instance so other code reaches it through StateController.WinAnimController
    /// before any Start runs.
    /// </summary>
    private void Awake()
    {
        StateController.WinAnimController = this;
    }

    private void Start()
    {
        // Builds the list in line id order, so Lines[id] is the frame set for LinesObjects[id].
        Lines = new List<List<Sprite>>
        {
            Line0,
            Line1,
            Line2,
            Line3,
            Line4,
            Line5,
            Line6,
            Line7,
            Line8,
            Line9,
            Line10,
            Line11,
            Line12,
            Line13,
            Line14,
            Line15,
            Line16,
            Line17,
            Line18,
            Line19
        };

        // Sorts each line's frames by sprite name so playback order follows alphabetical names,
        // not inspector order.
        for (int i = 0; i < Lines.Count; i++)
        {
            Lines[i] =
                Lines[i].OrderBy(obj => obj.name).ToList();
        }
    }

    private void Update()
    {
    }

    /// <summary>
    /// The true pass runs before the line display and ends in _endCheckNewState. The false pass
    /// runs after all lines and decides the next mode, or ends in _completeState.
    /// </summary>
    private void _startCheckNewState(bool beforeLineShow)
    {
        if (beforeLineShow)
        {
            // Transition effects run only when the spin moves to a different state; otherwise the
            // code goes straight on.
            if (MathInitilize.MathModule.SpinModel.WinModel.NewState != MathInitilize.MathModule.SpinModel.CurrentState)
            {
                switch (MathInitilize.MathModule.SpinModel.WinModel.NewState)
                {
                    case EnumSpinState.ReSpin:
                        ///подсвкетка вайлда
                        for (int i = 0; i < MathInitilize.MathModule.SpinModel.AllDrums[0].Count; i++)
                        {
                            // Only the first wild in the first reel is used; the break stops the
                            // search after it is set up.
                            if (MathInitilize.MathModule.SpinModel.AllDrums[0][i] == EnumSymbol.Wild)
                            {
                                var animationFrames = MathInitilize.SymbolDictionary[EnumSymbol.Wild].GetRange(0, 10);
                                // Places the overlay over the visible cell, one index ahead of the
                                // model cell.
                                ReSpinWild.transform.position =
                                    StateController.MoveDrumsState.Drums[0][i + 1].transform.position;
                                ReSpinWild.GetComponent<Image>().sprite = animationFrames[0];
                                ReSpinWild.SetActive(true);
                                // Covers the cell beneath with block sprite 0. After the re-spin,
                                // cells showing this sprite are swapped back to random symbols.
                                StateController.MoveDrumsState.DrumsImg[0][i + 1].sprite = FreeGameBonusBlocksSprites[0];

                                StateController.SpriteAnimationController.StartAnimation(ReSpinWild, animationFrames, 4);
                                // Gives the first wild frames one second before crystals and lines
                                // start.
                                StateController.WaitController.Wait(1f, _endCheckNewState);
                                break;
                            }
                        }
                        break;
                    // These transitions need only a sound here; the visual change happens in the
                    // false pass.
                    case EnumSpinState.Standart:
                    case EnumSpinState.FreeGame:
                    case EnumSpinState.FreeBonus:
                        StateController.SoundController.PlayAudio(21, 2);
                        _endCheckNewState();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            else
            {
                _endCheckNewState();
            }
        }
        else
        {
            if (MathInitilize.MathModule.SpinModel.WinModel.NewState != MathInitilize.MathModule.SpinModel.CurrentState)
            {
                switch (MathInitilize.MathModule.SpinModel.WinModel.NewState)
                {
                    // Returning to Standart: cleanup depends on which mode is ending.
                    case EnumSpinState.Standart:
                        switch (MathInitilize.MathModule.SpinModel.CurrentState)
                        {
                            case EnumSpinState.ReSpin:
                                //go to std
                                print("end ReSpin");
                                // With a bonus pending, the wild plays its first ten frames
                                // backwards. Otherwise it slides 200 units right at speed 20 and
                                // is hidden, and the covered cells are refilled.
                                if (MathInitilize.MathModule.SpinModel.WinModel.IsBonus)
                                {
                                    var animationFrames = MathInitilize.SymbolDictionary[EnumSymbol.Wild].GetRange(0, 10);
                                    animationFrames.Reverse();
                                    StateController.SpriteAnimationController.StartAnimation(ReSpinWild,
                                        animationFrames, 4, false, false, 2);
                                }
                                else
                                {
                                    StateController.MoveController.ObjToMove.Add(new MoveModel
                                    {
                                        Obj = StateController.WinAnimController.ReSpinWild,
                                        PosToMov =
                                            new Vector3(
                                                StateController.WinAnimController.ReSpinWild.transform.position.x +
                                                200,
                                                StateController.WinAnimController.ReSpinWild.transform.position.y,
                                                StateController.WinAnimController.ReSpinWild.transform.position.z),
                                        Speed = 20,
                                        SetUnActive = true
                                    });

                                    for (int i = 0; i < StateController.MoveDrumsState.Drums.Count; i++)
                                    {
                                        for (int j = 0; j < StateController.MoveDrumsState.Drums[i].Count; j++)
                                        {
                                            if (StateController.MoveDrumsState.DrumsImg[i][j].sprite ==
                                                StateController.WinAnimController.FreeGameBonusBlocksSprites[0])
                                            {
                                                // Rerolls until the symbol is none of Crystal, Girl,
                                                // Wild or Totem, so the refill adds none of those
                                                // symbols.
                                                var randomEnum = MathInitilize.GetRandomEnum();
                                                while (randomEnum == EnumSymbol.Crystal ||
                                                       randomEnum == EnumSymbol.Girl ||
                                                       randomEnum == EnumSymbol.Wild ||
                                                       randomEnum == EnumSymbol.Totem)
                                                {
                                                    randomEnum = MathInitilize.GetRandomEnum();
                                                }
                                                StateController.MoveDrumsState.DrumsImg[i][j].sprite =
                                                    MathInitilize.SymbolDictionary[randomEnum][0];
                                                // Resizes the cell to the new sprite's native size,
                                                // because symbol sprites can differ in size.
                                                StateController.MoveDrumsState.DrumsTransform[i][j].sizeDelta =
                                                    StateController.MoveDrumsState.DrumsImg[i][j].sprite.rect.size;
                                            }
                                        }
                                    }
                                }
                                break;
                            case EnumSpinState.Standart:
                                break;
                            case EnumSpinState.FreeGame:
                                break;
                            // Ending FreeBonus: resets and hides the wall blocks, then drops
                            // MainBlock 550 units showing TotalWin. After 1.5 s, _hideMainTable
                            // raises it again.
                            case EnumSpinState.FreeBonus:
                                for (int i = 0; i < FreeGameBonusBlocksImg.Count; i++)
                                {
                                    FreeGameBonusBlocksImg[i].sprite = FreeGameBonusBlocksSprites[0];
                                    FreeGameBonusBlocks[i].SetActive(false);
                                }
                                MainBlock.GetComponent<Image>().sprite = MainBlockSprites[2];
                                MainBlock.transform.GetChild(0).GetComponent<Text>().text = MathInitilize.MathModule.SpinModel.WinModel.TotalWin.ToString();
                                MainBlock.SetActive(true);
                                StateController.MoveController.ObjToMove.Add(new MoveModel
                                {
                                    Obj = MainBlock,
                                    Speed = 50,
                                    DelAfter = false,
                                    StartShowBonus = false,
                                    PosToMov =
                                        new Vector3(MainBlock.transform.position.x,
                                            MainBlock.transform.position.y - 550, MainBlock.transform.position.z),
                                    SetUnActive = false
                                });
                                StateController.WaitController.Wait(1.5f, _hideMainTable);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                        // All Standart exits then finish through _completeState, which shows a
                        // pending bonus or goes to ReadyToSpin.
                        _completeState();
                        break;
                    // Does not call _completeState; FreeGameAnimation continues the flow.
                    case EnumSpinState.FreeGame:
                        //START FREE FREE GAME
                        var animationFrame = MathInitilize.SymbolDictionary[EnumSymbol.Wild].GetRange(0, 10);
                        animationFrame.Reverse();
                        StateController.SpriteAnimationController.StartAnimation(ReSpinWild, animationFrame, 4, false,
                            false, 2);

                        FreeGameAnimation.StartShow();
                        break;
                    // Clears the MainBlock text, then animates the Girl symbols.
                    case EnumSpinState.FreeBonus:
                        var animationFrame1 = MathInitilize.SymbolDictionary[EnumSymbol.Wild].GetRange(0, 10);
                        animationFrame1.Reverse();
                        StateController.SpriteAnimationController.StartAnimation(ReSpinWild, animationFrame1, 4, false,
                            false, 2);
                        MainBlock.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
                        _freeGameBonus();
                        break;
                    case EnumSpinState.ReSpin:
                        _completeState();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            else if (MathInitilize.MathModule.SpinModel.CurrentState == EnumSpinState.FreeBonus)
            {
                // Still in FreeBonus: a new free bonus animates the Girls again; otherwise the
                // walls close one by one.
                if (MathInitilize.MathModule.SpinModel.WinModel.IsFreeBonus)
                {
                    _freeGameBonus();
                }
                else
                {
                    CloseWalls();
                }
            }
            else
            {
                // No change of state: finish now.
                _completeState();
            }
        }
    }

    /// <summary>
    /// Animates every Girl cell. Only the first passes 0 as the last argument to StartAnimation;
    /// the rest pass -1.
    /// </summary>
    private void _freeGameBonus()
    {
        var isFirst = true;
        for (int i = 0; i < MathInitilize.MathModule.SpinModel.AllDrums.Count; i++)
        {
            for (int j = 0; j < MathInitilize.MathModule.SpinModel.AllDrums[i].Count; j++)
            {
                if (MathInitilize.MathModule.SpinModel.AllDrums[i][j] == EnumSymbol.Girl)
                {
                    if (isFirst)
                    {
                        StateController.SpriteAnimationController.StartAnimation(
                            StateController.MoveDrumsState.Drums[i][j + 1], MathInitilize.SymbolDictionary[EnumSymbol.Girl],
                            2,
                            false, false, 0);
                        isFirst = false;
                    }
                    else
                    {
                        StateController.SpriteAnimationController.StartAnimation(
                            StateController.MoveDrumsState.Drums[i][j + 1], MathInitilize.SymbolDictionary[EnumSymbol.Girl],
                            2,
                            false, false, -1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each call shows the first hidden block and calls itself again after 0.35 s. With 4 blocks,
    /// calls at 0, 0.35, 0.7 and 1.05 s each show one block, and the call at 1.4 s finds none
    /// hidden and goes on to _endCloseWalls.
    /// </summary>
    public void CloseWalls()
    {
        StateController.SoundController.PlayAudio(37, 3);
        for (int i = 0; i < FreeGameBonusBlocks.Count; i++)
        {
            if (!FreeGameBonusBlocks[i].activeSelf)
            {
                FreeGameBonusBlocks[i].SetActive(true);
                StateController.SpriteAnimationController.StartAnimation(FreeGameBonusBlocks[i],
                    FreeGameBonusBlocksSprites.GetRange(0, 10), 2, false, false);
                StateController.WaitController.Wait(0.35f, CloseWalls);
                return;
            }
        }

        _endCloseWalls();
    }

    /// <summary>
    /// Outside FreeBonus, MainBlock drops with sprite 0; in FreeBonus with a new free bonus, it
    /// drops with sprite 1. Both moves set StartShowBonus. In any other case the state finishes
    /// directly.
    /// </summary>
    private void _endCloseWalls()
    {
        print("_endCloseWalls");

        if (MathInitilize.MathModule.SpinModel.CurrentState != EnumSpinState.FreeBonus)
        {
            MainBlock.GetComponent<Image>().sprite = MainBlockSprites[0];
            MainBlock.SetActive(true);
            StateController.MoveController.ObjToMove.Add(new MoveModel
            {
                Obj = MainBlock,
                Speed = 50,
                DelAfter = false,
                StartShowBonus = true,
                PosToMov =
                    new Vector3(MainBlock.transform.position.x, MainBlock.transform.position.y - 550,
                        MainBlock.transform.position.z),
                SetUnActive = false
            });
        }
        else if (MathInitilize.MathModule.SpinModel.WinModel.IsFreeBonus)
        {
            //открытие бонуса из фри гейм
            MainBlock.GetComponent<Image>().sprite = MainBlockSprites[1];
            MainBlock.SetActive(true);
            StateController.MoveController.ObjToMove.Add(new MoveModel
            {
                Obj = MainBlock,
                Speed = 50,
                DelAfter = false,
                StartShowBonus = true,
                PosToMov =
                    new Vector3(MainBlock.transform.position.x, MainBlock.transform.position.y - 550,
                        MainBlock.transform.position.z),
                SetUnActive = false
            });
        }
        else
        {
            _completeState();
        }
    }

    /// <summary>
    /// Shared end point: a pending bonus shows its Totem animation first; otherwise the game
    /// returns to ReadyToSpin.
    /// </summary>
    private void _completeState()
    {
        if (MathInitilize.MathModule.SpinModel.WinModel.IsBonus)
        {
            _showBonusAnim();
        }
        else
        {
            StateController.ChangeState(StateController.EnumStateType.ReadyToSpin);
        }
    }

    /// <summary>
    /// Same pattern as _freeGameBonus but for Totem, with 3 as the first symbol's last argument and
    /// -1 for the rest.
    /// </summary>
    private void _showBonusAnim()
    {
        var isFirst = true;
        StateController.SoundController.PlayAudio(7, (int)EnumAudioMixer.Sounds);
        for (int i = 0; i < MathInitilize.MathModule.SpinModel.AllDrums.Count; i++)
        {
            for (int j = 0; j < MathInitilize.MathModule.SpinModel.AllDrums[i].Count; j++)
            {
                if (MathInitilize.MathModule.SpinModel.AllDrums[i][j] == EnumSymbol.Totem)
                {
                    if (isFirst)
                    {
                        StateController.SpriteAnimationController.StartAnimation(
                            StateController.MoveDrumsState.Drums[i][j + 1], MathInitilize.SymbolDictionary[EnumSymbol.Totem],
                            2,
                            false, false, 3);
                        isFirst = false;
                    }
                    else
                    {
                        StateController.SpriteAnimationController.StartAnimation(
                            StateController.MoveDrumsState.Drums[i][j + 1], MathInitilize.SymbolDictionary[EnumSymbol.Totem],
                            2,
                            false, false, -1);
                    }
                }
            }
        }
    }

    public void StartBonus()
    {
        print("START BONUS");
        BonusController.StartBonus();
    }

    /// <summary>
    /// IsBonus must be cleared first, or _completeState would start the Totem animation again
    /// instead of going to ReadyToSpin.
    /// </summary>
    public void EndBonus()
    {
        MathInitilize.MathModule.SpinModel.WinModel.IsBonus = false;
        _completeState();
    }

    private void _showWinAnim()
    {
        // With no win, no lines are shown and the false pass of _startCheckNewState runs at once.
        if (MathInitilize.MathModule.SpinModel.WinModel.TotalWin > 0)
        {
            ShowLineAnim();
        }
        else
        {
            _endShowLineAnim();
        }
    }

    /// <summary>
    /// Holds for 2 s before finishing the state.
    /// </summary>
    public void StartShowBonusFree()
    {
        StateController.WaitController.Wait(2f, _endShowBonusFree);
    }

    private void _endShowBonusFree()
    {
        _completeState();
    }

    /// <summary>
    /// Each call shows one line: the first winning line whose object is still hidden. When every
    /// winning line is already active, it moves on to the false pass.
    /// </summary>
    public void ShowLineAnim()
    {
        for (int i = 0; i < MathInitilize.MathModule.SpinModel.WinModel.WinLineId.Count; i++)
        {
            if (!LinesObjects[MathInitilize.MathModule.SpinModel.WinModel.WinLineId[i]].activeSelf)
            {
                // New line, so symbol tracking restarts.
                _animatedSymbols = new List<string>();
                LinesObjects[MathInitilize.MathModule.SpinModel.WinModel.WinLineId[i]].SetActive(true);
                StateController.SpriteAnimationController.StartAnimation(
                    LinesObjects[MathInitilize.MathModule.SpinModel.WinModel.WinLineId[i]],
                    Lines[MathInitilize.MathModule.SpinModel.WinModel.WinLineId[i]], 2, false, false);
                StateController.SoundController.PlayAudio(30, (int)EnumAudioMixer.Sounds);

                for (int j = 0; j < MathInitilize.MathModule.SpinModel.WinModel.WinLineIdCount[i]; j++)
                {
                    // Schedules one ShowSymbolAnim per winning symbol, 0.1 s apart. A line of 3
                    // symbols gets calls at 0, 0.1 and 0.2 s, and each call animates the next
                    // symbol.
                    StateController.WaitController.Wait((j) * (0.1f), ShowSymbolAnim);
                }

                // Adds this line's win to the shown total, so the total grows as each line
                // appears.
                StateController.ButtonController.SetWin(StateController.ButtonController.WinNum +
                                                        MathInitilize.MathModule.SpinModel.WinModel.Win[i]);
                if (MathInitilize.MathModule.SpinModel.WinModel.IsJackPot)
                {
                    StateController.SoundController.PlayAudio(29, 2);
                    StateController.ButtonController.SetJackPot(0);
                }

                return;
            }
        }

        _endShowLineAnim();
    }

    private void _endShowLineAnim()
    {
        _startCheckNewState(false);
    }

    /// <summary>
    /// Scans lines from the end to find the most recently shown one, as lines are activated in list
    /// order. It then animates that line's first position not yet in _animatedSymbols, one position
    /// per call.
    /// </summary>
    public void ShowSymbolAnim()
    {
        for (int i = MathInitilize.MathModule.SpinModel.WinModel.WinLineId.Count - 1; i >= 0; i--)
        {
            if (LinesObjects[MathInitilize.MathModule.SpinModel.WinModel.WinLineId[i]].activeSelf)
            {
                for (int j = 0; j < MathInitilize.MathModule.SpinModel.WinModel.WinLineIdCount[i]; j++)
                {
                    var item = MathInitilize.MathModule.WinCoods[MathInitilize.MathModule.SpinModel.WinModel.WinLineId[i]][j];
                    // The break below stops after one new position, so repeated calls go through
                    // the line in order.
                    if (!_animatedSymbols.Contains(string.Empty + i + string.Empty + j))
                    {
                        _animatedSymbols.Add(string.Empty + i + string.Empty + j);
                        // item.y picks the reel and item.x the row in the model; the visible cell
                        // is item.x + 1.
                        if (MathInitilize.MathModule.SpinModel.AllDrums[item.y][item.x] == EnumSymbol.Wild)
                        {
                            var animationFrames = new List<Sprite>();
                            var myObj = StateController.MoveDrumsState.Drums[item.y][item.x + 1];
                            switch (MathInitilize.MathModule.SpinModel.CurrentState)
                            {
                                // In Standart and ReSpin, the wild is animated on the ReSpinWild
                                // overlay with frames 40–49. In the free modes, the reel cell
                                // itself plays frames 10–19.
                                case EnumSpinState.Standart:
                                case EnumSpinState.ReSpin:
                                    animationFrames = MathInitilize.SymbolDictionary[EnumSymbol.Wild].GetRange(40, 10);
                                    myObj = ReSpinWild;
                                    break;
                                case EnumSpinState.FreeGame:
                                case EnumSpinState.FreeBonus:
                                    animationFrames = MathInitilize.SymbolDictionary[EnumSymbol.Wild].GetRange(10, 10);
                                    break;
                                default:
                                    throw new ArgumentOutOfRangeException();
                            }
                            StateController.SpriteAnimationController.StartAnimation(myObj, animationFrames, 4);
                        }
                        else
                        {
                            StateController.SpriteAnimationController.StartAnimation(
                                StateController.MoveDrumsState.Drums[item.y][item.x + 1],
                                MathInitilize.SymbolDictionary[MathInitilize.MathModule.SpinModel.AllDrums[item.y][item.x]], 4);
                        }

                        break;
                    }
                }

                // Only one line is handled per call.
                return;
            }
        }
    }

    /// <summary>
    /// Reverses the 550-unit drop and hides MainBlock once it arrives.
    /// </summary>
    private void _hideMainTable()
    {
        StateController.MoveController.ObjToMove.Add(new MoveModel
        {
            Obj = MainBlock,
            Speed = 50,
            DelAfter = false,
            StartShowBonus = false,
            PosToMov =
                new Vector3(MainBlock.transform.position.x, MainBlock.transform.position.y + 550,
                    MainBlock.transform.position.z),
            SetUnActive = true
        });
    }

    /// <summary>
    /// Acts on the first crystal found only: it animates it, sends five gems from its cell toward
    /// StarGem, plays a sound and returns.
    /// </summary>
    private void _crystalAnimation()
    {
        if (MathInitilize.MathModule.SpinModel.Crystal)
        {
            for (int i = 0; i < MathInitilize.MathModule.SpinModel.AllDrums.Count; i++)
            {
                for (int j = 0; j < MathInitilize.MathModule.SpinModel.AllDrums[i].Count; j++)
                {
                    if (MathInitilize.MathModule.SpinModel.AllDrums[i][j] == EnumSymbol.Crystal)
                    {
                        StateController.SpriteAnimationController.StartAnimation(
                            StateController.MoveDrumsState.Drums[i][j + 1], MathInitilize.SymbolDictionary[EnumSymbol.Crystal],1);


                        // Entering FreeGame from this spin presets the bar counter to 45 of 50.
                        if (MathInitilize.MathModule.SpinModel.WinModel.NewState != MathInitilize.MathModule.SpinModel.CurrentState)
                        {
                            if (MathInitilize.MathModule.SpinModel.WinModel.NewState == EnumSpinState.FreeGame)
                            {
                                _currentCrystalBS = 45;
                            }
                        }

                        _lastPosCrystal = StateController.MoveDrumsState.Drums[i][j + 1].transform.position;
                        for (int crystalNum = 1; crystalNum < 6; crystalNum++)
                        {
                            // Random.Range with ints excludes the top value, so the factor is 1–14
                            // hundredths, scaled by the gem number. A roll of 10 for gem 3 gives
                            // 0.3 s, which spreads the five gems out over time.
                            StateController.WaitController.Wait(
                                UnityEngine.Random.Range(1, 15) / 100f * crystalNum, _createCrystal);
                        }

                        StateController.SoundController.PlayAudio(28, 2);
                        return;
                    }
                }
            }
        }
    }

    private void _createCrystal()
    {
        // Each call makes a new gem object; the move entry sets DelAfter.
        var myGameObject = new GameObject("GemLittle");
        var img = myGameObject.AddComponent<Image>();
        img.sprite = StarGemSprites[0];
        RectTransform rt = myGameObject.GetComponent<RectTransform>();
        rt.sizeDelta = StarGemSprites[0].rect.size;

        // Starts almost invisible; the move entry sets Resize.
        myGameObject.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

        // Shares StarGem's parent so both positions are in the same space.
        myGameObject.transform.SetParent(StarGem.transform.parent);
        myGameObject.transform.position = _lastPosCrystal;

        // Dividing the sum of both positions by 1.8–2.7 gives a random waypoint. A divisor of 2 is
        // the exact midpoint.
        var waypoint =
            (StarGem.transform.position + myGameObject.transform.position) /
            (UnityEngine.Random.Range(18, 28) / 10f);
        // Random vertical offset from -100 to 99 so gems take different arcs.
        waypoint = new Vector3(waypoint.x, waypoint.y + UnityEngine.Random.Range(-100, 100),
            waypoint.z);
        // The first target is the waypoint and SecondCood holds StarGem's position. Speed grows
        // with distance: a 400-unit leg gives speed 20.
        StateController.MoveController.ObjToMove.Add(new MoveModel
        {
            Crystals = true,
            DelAfter = true,
            DoubleVector = true,
            SecondCood = StarGem.transform.position,
            Obj = myGameObject,
            PosToMov = waypoint,
            Resize = true,
            Speed =
                0.05f * Vector3.Distance(myGameObject.transform.position, waypoint)
        });
    }

    /// <summary>
    /// Each call adds one step to the bar counter and resizes CrystalBS to counter/50 of its sprite
    /// height. The bar is moved down so its bottom edge stays put: with a 200-unit sprite and a
    /// counter of 25, height is 100 and local y is -50.
    /// </summary>
    public void ChangeBSProcent()
    {
        // Skipped for -1, so the reset from BSEndAnimShow empties the bar without replaying the
        // gem.
        if (_currentCrystalBS != -1)
        {
            StarGem.GetComponent<Image>().sprite = StarGemSprites[0];
            StateController.SpriteAnimationController.StartAnimation(StarGem, StarGemSprites, 20);
        }

        _currentCrystalBS++;
        {
            var rt = CrystalBS.GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(rt.sizeDelta.x,
                CrystalBS.GetComponent<Image>().sprite.rect.size.y * (_currentCrystalBS / 50f));
            CrystalBS.transform.localPosition = new Vector2(CrystalBS.transform.localPosition.x,
                -(CrystalBS.GetComponent<Image>().sprite.rect.size.y - rt.sizeDelta.y) / 2);
        }
    }

    /// <summary>
    /// Finishes the state first, then sets -1 so the ChangeBSProcent call brings the counter to 0
    /// and the bar to zero height.
    /// </summary>
    public void BSEndAnimShow()
    {
        _completeState();
        _currentCrystalBS = -1;
        ChangeBSProcent();
    }

    /// <summary>
    /// After any transition effect: crystals start first, then the win lines.
    /// </summary>
    private void _endCheckNewState()
    {
        _crystalAnimation();
        _showWinAnim();
    }

    /// <summary>
    /// Big win check: dividing by Bet * 1.0f keeps the ratio fractional. A win of 60000 on a bet of
    /// 10 gives 6000, above the 5000 limit.
    /// </summary>
    public void StartState()
    {
        gameObject.SetActive(true);
        _animatedSymbols = new List<string>();
        _startCheckNewState(true);

        if (MathInitilize.MathModule.SpinModel.WinModel.TotalWin / (MathInitilize.MathModule.SpinModel.Bet * 1.0f) > 5000)
        {
            // Runs only when the spin starts or ends in Standart.
            if (MathInitilize.MathModule.SpinModel.CurrentState == EnumSpinState.Standart || MathInitilize.MathModule.SpinModel.WinModel.NewState == EnumSpinState.Standart)
            {
                BigWinAnimation.StartShow();    
            }
        }
    }

    /// <summary>
    /// Hides every line so the next StartState starts with all lines hidden, since ShowLineAnim
    /// relies on that.
    /// </summary>
    public void EndState()
    {
        gameObject.SetActive(false);
        for (int i = 0; i < LinesObjects.Count; i++)
        {
            LinesObjects[i].SetActive(false);
        }

        // A visible overlay keeps showing, playing wild frames 20–39.
        if (ReSpinWild.activeSelf)
        {
            StateController.SpriteAnimationController.StartAnimation(ReSpinWild,
                MathInitilize.SymbolDictionary[EnumSymbol.Wild].GetRange(20, 20), 4, true, false);
        }
    }
}
