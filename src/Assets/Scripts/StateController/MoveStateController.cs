/*
 * Runs the reel-spinning state: StartState asks the math module for a spin result, then each
 * throttled Update moves every reel's symbol objects down and recycles the bottom one to the top.
 * Recycled objects get random filler sprites until the reel is armed, and after that the reel's
 * result symbols. When the first result symbol reaches its landing height, the reel snaps into
 * place, plays its stop sounds and schedules the next reel to be armed. A two-phase spring bounce
 * follows, and once every reel has stopped scrolling and one settles, control passes to
 * ShowWinAnim. Per-reel progress lives in parallel five-element lists that EndState resets;
 * FreeBonus spins skip scrolling and write the result sprites directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Assets.Scripts;
using static MathInitilize;

/// <summary>
/// Manages the moving state of the reels: spinning, filling the reels with random or final symbols,
/// stopping them one by one with a spring animation and handing over to the win animation state.
/// </summary>
public class MoveStateController : MonoBehaviour, IState
{
    #region Public Data

    /// <summary>
    /// Parent object whose children are the reels; each reel's children are its symbol objects,
    /// read once in Start.
    /// </summary>
    public GameObject DrumObj;

    /// <summary>
    /// Indexed [reel][slot] and kept in the same order as each other; _movingDrum rotates all three
    /// together, and slot 0 is always the topmost object.
    /// </summary>
    public List<List<GameObject>> Drums                     = new List<List<GameObject>>();
    public List<List<Image>> DrumsImg                       = new List<List<Image>>();
    public List<List<RectTransform>> DrumsTransform         = new List<List<RectTransform>>();

    /// <summary>
    /// Minimum accumulated seconds between movement steps; movement is stepped per call, not scaled
    /// by frame time.
    /// </summary>
    public float SpeedDelay = 0.001f;
    /// <summary>
    /// Scroll distance per step grows by 1 each step from CurrentSpeedRange up to MaxSpeedRange;
    /// Start and EndState rescale both by the canvas scale.
    /// </summary>
    public float MaxSpeedRange = 80;
    public float CurrentSpeedRange = 30;
    /// <summary>
    /// Per-reel bounce speed, set to the scroll speed divided by 1.75 when that reel lands.
    /// </summary>
    public List<float> CurrentSpringSpeed = new List<float> {80, 80, 80, 80, 80};

    #endregion

    #region Private Data

    private float               _deltaTimeUpdate        = 0;
    private bool                _moveDrums              = true;
    /// <summary>
    /// First result-symbol object placed in each reel, used as the landing marker; non-null means
    /// landing or bouncing, and it is cleared when the bounce ends.
    /// </summary>
    private List<GameObject>    _drumFirstObj           = new List<GameObject> {null, null, null, null, null};
    /// <summary>
    /// Next index into SpinModel.AllDrums[reel] to place, counting 2, 1, 0; at -1 every result is
    /// placed and recycled objects fall back to random sprites.
    /// </summary>
    private List<int>           _drumSpriteSymbId       = new List<int>{2, 2, 2, 2, 2};
    /// <summary>
    /// True while a reel scrolls; _stopDrum sets it false.
    /// </summary>
    private List<bool>          _moveDrumStatus         = new List<bool>{true, true, true, true, true};
    /// <summary>
    /// Arms reels one at a time, left to right, through _willStopDrum.
    /// </summary>
    private List<bool>          _drumWillStop           = new List<bool>{false, false, false, false, false};
    /// <summary>
    /// Bounce phase per reel: 0 moves up, 1 drops back to the landing height; other values do
    /// nothing.
    /// </summary>
    private List<int>           _springStatus    = new List<int>{0, 0, 0, 0, 0};

    /// <summary>
    /// Height of one symbol in world units: sizeDelta.y multiplied by the canvas scale's x
    /// component.
    /// </summary>
    private float   _heightDrumObj;
    /// <summary>
    /// Four symbol heights below the first symbol's start; an object at or below it is recycled,
    /// and the landing height is one symbol height above it.
    /// </summary>
    private float   _endCoodY;
    private Vector2 _scale;

    #endregion

    #region MonoBehaviour Callbacks

    private void Awake()
    {
        // Registered in Awake so StateController can reach this state before Start runs.
        StateController.MoveDrumsState = this;
    }

    private void Start()
    {
        // Builds the reel lists from hierarchy order, so each reel's first child starts as slot 0.
        foreach (Transform drum in DrumObj.transform)
        {
            var tempDrum = new List<GameObject>();
            var tempDrumImg = new List<Image>();
            var tempDrumTransform = new List<RectTransform>();

            foreach (Transform symb in drum)
            {
                tempDrum.Add(symb.gameObject);
                tempDrumImg.Add(symb.GetComponent<Image>());
                tempDrumTransform.Add(symb.GetComponent<RectTransform>());
            }
            Drums.Add(tempDrum);
            DrumsImg.Add(tempDrumImg);
            DrumsTransform.Add(tempDrumTransform);
        }

        _scale = FindObjectOfType<Canvas>().transform.localScale;

        _heightDrumObj = Drums[0][0].GetComponent<RectTransform>().sizeDelta.y * _scale.x;
        _endCoodY = Drums[0][0].transform.position.y - _heightDrumObj * 4;
        
        // For example, with a canvas scale of 0.5, the maximum speed is 40 and the starting speed
        // is 15 per step.
        MaxSpeedRange       = 80 * _scale.x;
        CurrentSpeedRange   = 30 * _scale.x;
        CurrentSpringSpeed  = new List<float> { MaxSpeedRange, MaxSpeedRange, MaxSpeedRange, MaxSpeedRange, MaxSpeedRange };

        // Deactivated so Update stays idle until StartState turns it on.
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (_moveDrums)
        {
            _movingDrum();
        }
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// Bounces only reels that have stopped scrolling and still hold a landing marker.
    /// </summary>
    private void _springAnimation()
    {
        for (var i = 0; i < Drums.Count; i++)
        {
            if (_moveDrumStatus[i] == false && _drumFirstObj[i] != null)
            {
                switch (_springStatus[i])
                {
                    // The whole reel moves up by the speed captured before the loop, while the
                    // stored speed decays once per symbol by its integer part divided by 10, for
                    // example 40, 36, 33, 30. Above 10 the integer part divided by 10 is at least
                    // 1, so it always reaches 10 or less, and then it is set to 20 and phase 1
                    // begins.
                    case 0:
                        var springSpeed = CurrentSpringSpeed[i];
                        for (var j = 0; j < Drums[i].Count; j++)
                        {
                            Drums[i][j].transform.position = new Vector2(Drums[i][j].transform.position.x, Drums[i][j].transform.position.y + springSpeed);

                            if (CurrentSpringSpeed[i] > 10)
                            {
                                CurrentSpringSpeed[i] -= (int)CurrentSpringSpeed[i] / 10;
                            }
                            else
                            {
                                CurrentSpringSpeed[i] = 20;
                                _springStatus[i]++;
                            }
                        }
                        
                        break;
                    case 1:
                        // Drops at the stored speed until the next step would reach the landing
                        // height; then the reel is shifted by the exact offset and the marker is
                        // cleared, which ends this reel's bounce.
                        if (_drumFirstObj[i].transform.position.y - CurrentSpringSpeed[i] <= _endCoodY + _heightDrumObj)
                        {
                            var offset = (_endCoodY + _heightDrumObj) - _drumFirstObj[i].transform.position.y;
                            
                            for (var j = 0; j < Drums[i].Count; j++)
                            {
                                Drums[i][j].transform.position = new Vector2(Drums[i][j].transform.position.x, Drums[i][j].transform.position.y + offset);
                            }

                            _drumFirstObj[i] = null;

                            // Checked each time a reel settles; the state changes only once no
                            // reel is still scrolling.
                            if (_moveDrumStatus.Contains(true) == false)
                            {
                                StateController.ChangeState(StateController.EnumStateType.ShowWinAnim);
                            }
                        }
                        else
                        {
                            for (var j = 0; j < Drums[i].Count; j++)
                            {
                                Drums[i][j].transform.position = new Vector2(Drums[i][j].transform.position.x, Drums[i][j].transform.position.y - CurrentSpringSpeed[i]);
                            }
                        }

                        break;
                }
            }
        }
    }

    private void _movingDrum()
    {
        // The bounce runs before scrolling, so a reel that lands this step starts bouncing on the
        // next step.
        if (_deltaTimeUpdate >= SpeedDelay)
        {
            _deltaTimeUpdate = 0;

            _springAnimation();

            for (var i = 0; i < Drums.Count; i++)
            {
                if (_moveDrumStatus[i])
                {
                    for (var j = 0; j < Drums[i].Count; j++)
                    {
                        // Stops the pass at once if EndState has cleared the flag.
                        if (_moveDrums == false)
                        {
                            return;
                        }

                        // Only on the last slot, and only when the bottom object has reached
                        // _endCoodY: it is rotated to slot 0 instead of being moved this step.
                        if (j >= Drums[i].Count - 1 && Drums[i][Drums[i].Count - 1].transform.position.y <= _endCoodY)
                        {
                            var drumObj = Drums[i][Drums[i].Count - 1];
                            var drumImg = DrumsImg[i][DrumsImg[i].Count - 1];
                            var drumTransform = DrumsTransform[i][DrumsTransform[i].Count - 1];

                            Drums[i].RemoveAt(Drums[i].Count - 1);
                            DrumsImg[i].RemoveAt(DrumsImg[i].Count - 1);
                            DrumsTransform[i].RemoveAt(DrumsTransform[i].Count - 1);

                            Drums[i].Insert(0, drumObj);
                            DrumsImg[i].Insert(0, drumImg);
                            DrumsTransform[i].Insert(0, drumTransform);

                            // Placed one symbol height above the object that is now second, which
                            // keeps the spacing; SetAsFirstSibling keeps hierarchy order matching
                            // list order.
                            Drums[i][0].transform.position = new Vector2(Drums[i][0].transform.position.x, Drums[i][1].transform.position.y + _heightDrumObj);
                            Drums[i][0].transform.SetAsFirstSibling();

                            // Results enter from index 2 down to 0, so with AllDrums[i] = {A, B,
                            // C}, C enters first and ends lowest, then B, then A on top.
                            if (_drumWillStop[i] && _drumSpriteSymbId[i] >= 0)
                            {
                                DrumsImg[i][0].sprite = MathInitilize.SymbolDictionary[MathInitilize.MathModule.SpinModel.AllDrums[i][_drumSpriteSymbId[i]]][0];
                                DrumsTransform[i][0].sizeDelta = DrumsImg[i][0].sprite.rect.size;
    
                                // During a ReSpin, a Wild result is shown with the first
                                // bonus-block sprite instead.
                                if (MathInitilize.MathModule.SpinModel.AllDrums[i][_drumSpriteSymbId[i]] == EnumSymbol.Wild && MathInitilize.MathModule.SpinModel.CurrentState == EnumSpinState.ReSpin)
                                {
                                    DrumsImg[i][0].sprite = StateController.WinAnimController.FreeGameBonusBlocksSprites[0];
                                }
                                
                                _drumSpriteSymbId[i]--;

                                // The first result object placed, index 2, becomes the landing
                                // marker.
                                if (_drumFirstObj[i] == null)
                                {
                                    _drumFirstObj[i] = Drums[i][0];
                                }
                            }
                            else
                            {
                                EnumSymbol symbol;

                                // Filler symbols are drawn again until _simpleRules accepts them.
                                do
                                {
                                    symbol = MathInitilize.GetRandomEnum();
                                } while (_simpleRules(i, symbol) == false);

                                DrumsImg[i][0].sprite = MathInitilize.SymbolDictionary[symbol][0];
                                DrumsTransform[i][0].sizeDelta = DrumsImg[i][0].sprite.rect.size;
                                // Skips the landing check for this step; that check only matters
                                // once a marker exists, which is set only in the result branch.
                                break;
                            }
                        }
                        else
                        {
                            Drums[i][j].transform.position = new Vector2(Drums[i][j].transform.position.x, Drums[i][j].transform.position.y - CurrentSpeedRange);
                        }

                        // Example: _endCoodY 100, height 50, marker at 170, speed 30. Since 170 -
                        // 30 = 140 is at most 150, the offset is 150 - 170 = -20, and the whole
                        // reel moves down 20 so the marker lands exactly at 150.
                        if (_moveDrumStatus[i] && _drumFirstObj[i] != null)
                        {
                            if (_drumFirstObj[i].transform.position.y - CurrentSpeedRange <= _endCoodY + _heightDrumObj)
                            {
                                var offset = (_endCoodY + _heightDrumObj) - _drumFirstObj[i].transform.position.y;

                                for (var k = 0; k < Drums[i].Count; k++)
                                {
                                    Drums[i][k].transform.position = new Vector2(Drums[i][k].transform.position.x, Drums[i][k].transform.position.y + offset);
                                }

                                _stopDrum(i);
                                // For example, a scroll speed of 80 gives a bounce speed of about
                                // 45.7.
                                CurrentSpringSpeed[i] = CurrentSpeedRange / 1.75f;
                            }
                        }
                    }
                }
            }

            // Speeds up by 1 per step; with a non-integer scaled maximum, it can end up to 1 above
            // MaxSpeedRange.
            if (CurrentSpeedRange < MaxSpeedRange)
            {
                CurrentSpeedRange++;
            }
        }
        else
        {
            // Time builds up until the delay is reached, and any excess is dropped when the
            // counter resets to 0.
            _deltaTimeUpdate += Time.deltaTime;
        }
    }

    /// <summary>
    /// Marks the reel stopped, plays the stop sound plus extra sounds for special symbols in its
    /// result column, then waits before arming the next reel.
    /// </summary>
    private void _stopDrum(int drumId)
    {
        _moveDrumStatus[drumId] = false;
        var time = 0.25f;

        StateController.SoundController.PlayAudio((int)EnumMovAudio.Stop, (int)EnumAudioMixer.Sounds);

        if (MathInitilize.MathModule.SpinModel.AllDrums[drumId].Contains(EnumSymbol.Totem))
        {
            StateController.SoundController.PlayAudio((int)EnumMovAudio.TotemStop, (int)EnumAudioMixer.Sounds, false);
        }

        if (MathInitilize.MathModule.SpinModel.AllDrums[drumId].Contains(EnumSymbol.Girl))
        {
            StateController.SoundController.PlayAudio((int)EnumMovAudio.GirlStop, (int)EnumAudioMixer.Sounds, false);
        }

        if (MathInitilize.MathModule.SpinModel.AllDrums[drumId].Contains(EnumSymbol.Crystal))
        {
            StateController.SoundController.PlayAudio((int)EnumMovAudio.CrystalStop, (int)EnumAudioMixer.Sounds, false);
        }

        if (drumId == 0 && MathInitilize.MathModule.SpinModel.AllDrums[0].Contains(EnumSymbol.Wild) && MathInitilize.MathModule.SpinModel.CurrentState == EnumSpinState.Standart)
        {
            StateController.SoundController.PlayAudio((int)EnumMovAudio.WildStop, (int)EnumAudioMixer.Sounds, false);
        }
        
        // After reel 3 stops, the loop runs to Count - 1 while skipping 1 and 3, which with five
        // reels checks reels 0 and 2. If both contain Totem, or both contain Girl, the wait grows
        // to 1 second. Because of the else-if, a reel holding both symbols counts only as Totem.
        if (drumId == 3)
        {
            var totemCount = 0;
            var girlCount = 0;

            for (var i = 0; i < MathInitilize.MathModule.SpinModel.AllDrums.Count - 1; i++)
            {
                if (i == 1 || i == 3)
                {
                    continue;
                }
            
                if (MathInitilize.MathModule.SpinModel.AllDrums[i].Contains(EnumSymbol.Totem))
                {
                    totemCount++;
                }
                else if (MathInitilize.MathModule.SpinModel.AllDrums[i].Contains(EnumSymbol.Girl))
                {
                    girlCount++;
                }
            }
            
            if (totemCount == 2 || girlCount == 2)
            {
                time = 1;
            }
        }

        StateController.WaitController.Wait(time, _willStopDrum);
    }

    private void _willStopDrum()
    {
        // A pending wait that fires after EndState has deactivated the object does nothing.
        if (gameObject.activeSelf == false)
        {
            return;
        }
        for (var i = 0; i < _drumWillStop.Count; i++)
        {
            // Reel 0 is armed by the 2-second wait in StartState, and each later reel is armed by
            // the wait after the previous reel stops.
            if (_drumWillStop[i] == false)
            {
                _drumWillStop[i] = true;

                return;
            }
        }
    }

    /// <summary>
    /// Accepts filler symbols: Crystal never, Girl and Totem not on reels 1 or 3, Wild only on reel
    /// 0; any other symbol value throws.
    /// </summary>
    private bool _simpleRules(int drumID, EnumSymbol symbol)
    {
        switch (symbol)
        {
            case EnumSymbol.Ten:
            case EnumSymbol.J:
            case EnumSymbol.Q:
            case EnumSymbol.K:
            case EnumSymbol.A:
            case EnumSymbol.Backpack:
            case EnumSymbol.Monkey:
            case EnumSymbol.Pyramid:
                
                break;
            case EnumSymbol.Girl:
            case EnumSymbol.Totem:
            
                if (drumID == 1 || drumID == 3)
                {
                    return false;
                }
                
                break;
            case EnumSymbol.Wild:
                if (drumID != 0)
                {
                    return false;
                }
                
                break;
            case EnumSymbol.Crystal:
                return false;
                
            default:
                throw new ArgumentOutOfRangeException("symbol", symbol, null);
        }

        return true;
    }

    private void _mathInit()
    {
        // Bet and lines are copied before SpinMath, so the spin result is ready before any reel is
        // armed.
        MathInitilize.MathModule.SpinModel.Bet = StateController.ButtonController.BetNum;
        MathInitilize.MathModule.SpinModel.Lines = StateController.ButtonController.LinesCountNum;
        MathInitilize.MathModule.SpinMath();
    }

    private void _freeBonusSetSymb()
    {
        // Each result is written one slot lower, into slots 1 onward, and slot 0 is left
        // unchanged.
        for (var i = 0; i < MathInitilize.MathModule.SpinModel.AllDrums.Count; i++)
        {
            for (var j = 0; j < MathInitilize.MathModule.SpinModel.AllDrums[i].Count; j++)
            {
                DrumsImg[i][j + 1].sprite = MathInitilize.SymbolDictionary[MathInitilize.MathModule.SpinModel.AllDrums[i][j]][0];
                DrumsTransform[i][j + 1].sizeDelta = DrumsImg[i][j + 1].sprite.rect.size;
            }
        }
        
        if (StateController.WinAnimController.MainBlock.activeSelf)
        {
            // Slides the main block up by 550 and deactivates it on arrival.
            StateController.MoveController.ObjToMove.Add(new MoveModel
            {
                Obj = StateController.WinAnimController.MainBlock,
                Speed = 50,
                DelAfter = false,
                PosToMov = new Vector3(StateController.WinAnimController.MainBlock.transform.position.x, StateController.WinAnimController.MainBlock.transform.position.y + 550f, StateController.WinAnimController.MainBlock.transform.position.z),
                SetUnActive = true,
            });
        }

        _openWalls();
    }

    private void _openWalls()
    {
        for (var i = 0; i < StateController.WinAnimController.FreeGameBonusBlocks.Count; i++)
        {
            // Opens the first block showing frame 9 by playing frames 9 through 23 and then frame
            // 0, which needs at least 24 sprites. It calls itself again after 0.35 seconds for the
            // next block and stops once no block shows frame 9.
            if (StateController.WinAnimController.FreeGameBonusBlocksImg[i].sprite == StateController.WinAnimController.FreeGameBonusBlocksSprites[9])
            {
                var openFrames = StateController.WinAnimController.FreeGameBonusBlocksSprites.GetRange(9, 15);
                openFrames.Add(StateController.WinAnimController.FreeGameBonusBlocksSprites[0]);

                StateController.SpriteAnimationController.StartAnimation(StateController.WinAnimController.FreeGameBonusBlocks[i], openFrames, 1, false, false, 1);
                StateController.WaitController.Wait(0.35f, _openWalls);
                return;
            }
        }
    }

    #endregion
    
    #region Public Functions

    /// <summary>
    /// Moves on to ShowWinAnim only after every bonus block is inactive; while any is active, it
    /// returns without doing anything.
    /// </summary>
    public void OpenOneMoreWall()
    {
        for (var i = 0; i < StateController.WinAnimController.FreeGameBonusBlocks.Count; i++)
        {
            if (StateController.WinAnimController.FreeGameBonusBlocks[i].activeSelf)
            {
                return;
            }
        }
        
        _endOpenWalls();
    }
    
    private void _endOpenWalls()
    {
        StateController.ChangeState(StateController.EnumStateType.ShowWinAnim);
    }

    #endregion

    #region Implementation of IState

    public void StartState()
    {
        gameObject.SetActive(true);

        // The spin is computed before the switch, because CurrentState comes from the new result.
        _mathInit();

        print("********************");
        print("Current state : " + MathInitilize.MathModule.SpinModel.CurrentState);
        print("New state : " + MathInitilize.MathModule.SpinModel.WinModel.NewState);
        print("Total Win : " + MathInitilize.MathModule.SpinModel.WinModel.TotalWin);
        print("Bonus : " + MathInitilize.MathModule.SpinModel.WinModel.IsBonus);
        print("********************");

        switch (MathInitilize.MathModule.SpinModel.CurrentState)
        {
            case EnumSpinState.Standart:
            case EnumSpinState.FreeGame:

                _moveDrums = true; 
                // Reel 0 is armed after 2 seconds, and the reels scroll with random filler until
                // then.
                StateController.WaitController.Wait(2f, _willStopDrum);

                // Slides ReSpinWild right by one reel spacing, the x distance between the first
                // symbols of reels 1 and 0, and hides it on arrival.
                if (StateController.WinAnimController.ReSpinWild.activeSelf)
                {
                    StateController.MoveController.ObjToMove.Add(new MoveModel
                    {
                        Obj = StateController.WinAnimController.ReSpinWild,
                        PosToMov = new Vector3(StateController.WinAnimController.ReSpinWild.transform.position.x + (Drums[1][0].transform.position.x - Drums[0][0].transform.position.x), StateController.WinAnimController.ReSpinWild.transform.position.y, StateController.WinAnimController.ReSpinWild.transform.position.z),
                        Speed = 20,
                        SetUnActive = true,
                    });
                }
                
                break;
            case EnumSpinState.ReSpin:
                
                print("GoNOrm");
                _moveDrums = true; 
                StateController.WaitController.Wait(2f, _willStopDrum);

                
                // Unlike the Standart and FreeGame case, SetUnActive is not set here, so the wild
                // stays visible after moving.
                StateController.MoveController.ObjToMove.Add(new MoveModel
                {
                    Obj = StateController.WinAnimController.ReSpinWild,
                    PosToMov = new Vector3(StateController.WinAnimController.ReSpinWild.transform.position.x + (Drums[1][0].transform.position.x - Drums[0][0].transform.position.x), StateController.WinAnimController.ReSpinWild.transform.position.y, StateController.WinAnimController.ReSpinWild.transform.position.z),
                    Speed = 20,
                });

                break;
            case EnumSpinState.FreeBonus:

                // Leaves _moveDrums unchanged, and after any EndState it is false, so the reels do
                // not scroll; the state ends through OpenOneMoreWall.
                _freeBonusSetSymb();
                

                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void EndState()
    {
        // Every per-spin field goes back to its Start value, with new list instances, so the next
        // StartState begins at reel 0 with unset markers.
        gameObject.SetActive(false);
        
        MaxSpeedRange       = 80 * _scale.x;
        CurrentSpeedRange   = 30 * _scale.x;
        CurrentSpringSpeed  = new List<float> { MaxSpeedRange, MaxSpeedRange, MaxSpeedRange, MaxSpeedRange, MaxSpeedRange };

        _deltaTimeUpdate    = 0;
        _moveDrums          = false;
        _drumFirstObj       = new List<GameObject> {null, null, null, null, null};
        _drumSpriteSymbId   = new List<int>{2, 2, 2, 2, 2};
        _moveDrumStatus     = new List<bool>{true, true, true, true, true};
        _drumWillStop       = new List<bool>{false, false, false, false, false};
        _springStatus       = new List<int>{0, 0, 0, 0, 0};
    }

    #endregion
}
