/*
 * Runs the ready-to-spin step of a slot machine: when the state starts it saves, reads the math
 * module's current and next spin state, sets the crystal multiplier and the remaining-spin
 * counter, and then either chains straight into another spin or hands control back to the player.
 * The player drives it through TakeWin, Double, ChangeAutoGame and StartSpin. TakeWin starts a
 * timed transfer, which Update carries out in steps, moving the win into the balance. StartSpin
 * charges the bet only when the next state is Standart, then switches the shared StateController
 * to MoveDrums.
 */
using System;
using Assets.Scripts;
using static MathInitilize;
using UnityEngine;
using UnityEngine.UI;

public class ReadyToSpinController : MonoBehaviour, IState
{
    /// <summary>
    /// Set true whenever control returns to the player, and false while a win is being transferred
    /// or after EndState.
    /// </summary>
    public bool PlayerAction = true;
    public Text SpinNums;
    public bool IsAutoGame;
    public DoubleRound DoubleRoundController;
    public bool IsDouble;

    /// <summary>
    /// Collects Time.deltaTime between transfer ticks and is reset to zero on each tick.
    /// </summary>
    private float _deltaTimeUpdate;
    /// <summary>
    /// Amount moved from win to balance on each tick; TakeWin fixes it once per transfer.
    /// </summary>
    private int _getMoneyStep;
    /// <summary>
    /// Minimum number of seconds between two transfer ticks.
    /// </summary>
    private float _speedDelay = 0.01f;
    private bool _gettingMoney;

    // Use this for initialization
    private void Awake()
    {
        // Awake runs before any Start, so other components can reach this state through
        // StateController from their own Start.
        StateController.ReadyToSpinState = this;
    }

    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {
        if (_gettingMoney)
        {
            if (_deltaTimeUpdate >= _speedDelay)
            {
                _deltaTimeUpdate = 0.0f;

                // Example: WinNum 95 gives a step of 9, so ticks leave 86, 77 and so on down to 5.
                // Then 5 - 9 is below zero, and the else branch adds the last 5 and ends. A
                // remainder of exactly 0 still takes this branch, so one more tick adds 0 and
                // finishes.
                if (StateController.ButtonController.WinNum - _getMoneyStep >= 0)
                {
                    StateController.ButtonController.SetWin(StateController.ButtonController.WinNum - _getMoneyStep);
                    StateController.ButtonController.SetBalance(StateController.ButtonController.BalanceNum + _getMoneyStep);
                }
                else
                {
                    // The remainder is added before the win is zeroed, so the leftover reaches the
                    // balance.
                    StateController.ButtonController.SetBalance(StateController.ButtonController.BalanceNum + StateController.ButtonController.WinNum);
                    StateController.ButtonController.SetWin(0);
                    _gettingMoney = false;
                    PlayerAction = true;
                }
            }
            else
                _deltaTimeUpdate += Time.deltaTime;
        }
    }

    /// <summary>
    /// FixedUpdate calls SpinClick on every physics step while auto game is on, not just once.
    /// </summary>
    private void FixedUpdate()
    {
        if (IsAutoGame)
            StateController.ButtonController.SpinClick();
    }

    public void StartState()
    {
        gameObject.SetActive(true);
        // Saves before any branching, so the saved data reflects the state as it stands on
        // entering.
        StateController.InitilizeController.Save();

        switch (MathInitilize.MathModule.SpinModel.CurrentState)
        {
            case EnumSpinState.Standart:
                // Entering a feature from a normal spin: the counter and multiplier are set for
                // the feature, and the next spin starts at once without charging, because
                // StartSpin skips the bet when NewState is not Standart.
                if (MathInitilize.MathModule.SpinModel.WinModel.NewState != EnumSpinState.Standart)
                {
                    if (MathInitilize.MathModule.SpinModel.WinModel.NewState == EnumSpinState.FreeBonus)
                    {
                        StateController.SoundController.PlayAudio(19, 1, true);

                        // Shows the spins left out of 15; for example, a step of 4 shows 11.
                        SpinNums.text = (15 - MathInitilize.MathModule._freeBonusStep).ToString();
                        StateController.ButtonController.SetCrystalCoof(3);
                        if (IsAutoGame)
                            StateController.ButtonController.AutoClick();
                    }
                    if (MathInitilize.MathModule.SpinModel.WinModel.NewState == EnumSpinState.FreeGame)
                    {
                        StateController.SoundController.PlayAudio(19, 1, true);
                        SpinNums.text = (10 - MathInitilize.MathModule._freeGameStep).ToString();

                        StateController.ButtonController.SetCrystalCoof(5);
                        if (IsAutoGame)
                            StateController.ButtonController.AutoClick();
                    }
                    StartSpin();

                }
                else
                {
                    // No feature follows, so the counter is cleared, the multiplier drops to 1 and
                    // the player gets control.
                    SpinNums.text = string.Empty;
                    StateController.ButtonController.SetCrystalCoof(1);
                    PlayerAction = true;
                }
                break;
            case EnumSpinState.FreeGame:
                // During free games the multiplier comes from the math module instead of a fixed
                // value.
                StateController.ButtonController.SetCrystalCoof(MathInitilize.MathModule.CrystalCoof);
                SpinNums.text = (10 - MathInitilize.MathModule._freeGameStep).ToString();
                // Free games go on spinning by themselves until the next state returns to
                // Standart.
                if (MathInitilize.MathModule.SpinModel.WinModel.NewState != EnumSpinState.Standart)
                    StartSpin();
                else
                {
                    PlayerAction = true;
                    // The free games are over, so the counter shows 0 and the total win is shown
                    // on the banner.
                    SpinNums.text = "0";

                    _startShow();

                    StateController.SoundController.PlayAudio(2, 1, true);
                    StateController.SoundController.PlayAudio(20, 2, false);

                    if (MathInitilize.MathModule.SpinModel.WinModel.NewState == EnumSpinState.FreeBonus)
                    {
                        SpinNums.text = (15 - MathInitilize.MathModule._freeBonusStep).ToString();
                        StateController.ButtonController.SetCrystalCoof(3);
                        if (IsAutoGame)
                            StateController.ButtonController.AutoClick();
                    }
                }
                break;
            case EnumSpinState.FreeBonus:
                SpinNums.text = (15 - MathInitilize.MathModule._freeBonusStep).ToString();
                // Free bonus spins chain the same way, counting down from 15.
                if (MathInitilize.MathModule.SpinModel.WinModel.NewState != EnumSpinState.Standart)
                    StartSpin();
                else
                {
                    PlayerAction = true;
                    SpinNums.text = "0";

                    if (MathInitilize.MathModule.SpinModel.WinModel.NewState == EnumSpinState.FreeGame)
                    {
                        StateController.SoundController.PlayAudio(19, 1, true);
                        SpinNums.text = (10 - MathInitilize.MathModule._freeGameStep).ToString();

                        StateController.ButtonController.SetCrystalCoof(5);
                        if (IsAutoGame)
                            StateController.ButtonController.AutoClick();
                    }

                }
                break;
            case EnumSpinState.ReSpin:
                // A respin either chains into the next spin or returns control to the player.
                if (MathInitilize.MathModule.SpinModel.WinModel.NewState != EnumSpinState.Standart)
                    StartSpin();
                else
                {
                    PlayerAction = true;
                    if (MathInitilize.MathModule.SpinModel.WinModel.NewState == EnumSpinState.FreeBonus)
                    {
                        SpinNums.text = (15 - MathInitilize.MathModule._freeBonusStep).ToString();
                        StateController.ButtonController.SetCrystalCoof(3);
                        if (IsAutoGame)
                            StateController.ButtonController.AutoClick();
                    }
                    if (MathInitilize.MathModule.SpinModel.WinModel.NewState == EnumSpinState.FreeGame)
                    {
                        StateController.SoundController.PlayAudio(19, 1, true);
                        SpinNums.text = (10 - MathInitilize.MathModule._freeGameStep).ToString();

                        StateController.ButtonController.SetCrystalCoof(5);
                        if (IsAutoGame)
                            StateController.ButtonController.AutoClick();
                    }

                }
                break;
            default:
                // Any other enum value is rejected.
                throw new ArgumentOutOfRangeException();
        }
    }

    private void _startShow()
    {
        // Writes the win into the banner's first child before the banner slides in.
        StateController.WinAnimController.MainBlock.transform.GetChild(0).GetComponent<Text>().text = StateController.ButtonController.WinNum.ToString();

        // Starts a chain of steps: slide the banner 500 units down, then _showWin waits 1.5
        // seconds, then _endShow slides it back up, then _clearMainBlockText clears its text. Each
        // step is named as the Action of the step before it.
        StateController.MoveController.ObjToMove.Add(new MoveModel()
        {
            Obj = StateController.WinAnimController.MainBlock,
            PosToMov = StateController.WinAnimController.MainBlock.transform.position + new Vector3(0, -500, 0),
            Speed = 10f,
            PlayAction = true,
            Action = _showWin
        });
    }

    private void _showWin()
    {
        StateController.WaitController.Wait(1.5f, _endShow);
    }

    private void _endShow()
    {
        // The target is taken from the position when this method runs, which is after the downward
        // move, so it puts the banner back where it started.
        StateController.MoveController.ObjToMove.Add(new MoveModel()
        {
            Obj = StateController.WinAnimController.MainBlock,
            PosToMov = StateController.WinAnimController.MainBlock.transform.position + new Vector3(0, 500, 0),
            Speed = 10f,
            PlayAction = true,
            Action = _clearMainBlockText
        });
    }

    private void _clearMainBlockText()
    {
        StateController.WinAnimController.MainBlock.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
    }

    /// <summary>
    /// A running double round is closed first, so the amount it leaves in WinNum is the amount
    /// transferred.
    /// </summary>
    public void TakeWin()
    {
        if (IsDouble)
        {
            IsDouble = false;
            DoubleRoundController.ExitDouble();
        }

        // The step is a tenth of the win by integer division, so most transfers take about ten
        // ticks. A win under 10 gives 0, which is raised to 1 so the transfer still moves forward.
        _getMoneyStep = StateController.ButtonController.WinNum / 10;
        if (_getMoneyStep <= 0)
            _getMoneyStep = 1;
        PlayerAction = false;
        _gettingMoney = true;
    }

    public void Double()
    {
        // The flag lets TakeWin close the double round later.
        IsDouble = true;
        DoubleRoundController.StartDouble();
    }

    public void EndState()
    {
        gameObject.SetActive(false);
        PlayerAction = false;
    }

    public void ChangeAutoGame()
    {
        // The click sound is picked from the old value before the toggle.
        if (IsAutoGame)
            StateController.SoundController.PlayAudio(1, (int)EnumAudioMixer.Sounds, false);
        else
            StateController.SoundController.PlayAudio(0, (int)EnumAudioMixer.Sounds, false);

        IsAutoGame = !IsAutoGame;
    }

    public void StartSpin()
    {
        // Only spins that lead to a normal state are paid for; feature spins go straight to the
        // drums.
        if (MathInitilize.MathModule.SpinModel.WinModel.NewState == EnumSpinState.Standart)
        {
            // If the balance cannot cover the total bet, nothing happens and the state stays as it
            // is.
            if (StateController.ButtonController.BalanceNum - StateController.ButtonController.TotalBetNum >= 0)
            {
                // Example: balance 100 and bet 20 leave 80, and the jackpot grows by 40, twice the
                // bet.
                StateController.ButtonController.SetBalance(StateController.ButtonController.BalanceNum - StateController.ButtonController.TotalBetNum);
                StateController.ButtonController.SetJackPot(StateController.ButtonController.JackPotNum + StateController.ButtonController.TotalBetNum * 2);

                StateController.ChangeState(StateController.EnumStateType.MoveDrums);
            }
        }
        else
        {
            StateController.ChangeState(StateController.EnumStateType.MoveDrums);
        }
    }
}
