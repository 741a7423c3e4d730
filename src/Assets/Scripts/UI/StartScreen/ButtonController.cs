/*
 * Holds the slot machine's bottom-bar values and buttons, and keeps each public counter in step
 * with its Text through the Set methods. Awake registers the instance as
 * StateController.ButtonController, which Bonus uses to read BetNum and WinNum and to call SetWin.
 * Click handlers check StateController.CurrentState and ReadyToSpinState before acting, and
 * FixedUpdate blinks the Double button while a win is waiting.
 */
using System.Collections.Generic;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

public class ButtonController : MonoBehaviour
{
    public InfoScreen Infoscreen;

    public Text LinesCountText;
    public Text TotalBetText;
    public Text WinText;
    public Text BetText;
    public Text JackPotText;
    public Text CrystalCoofText;
    public Text BalanceText;

    public GameObject OptionGO;

    /// <summary>
    /// Public counters. Change them through the Set methods so their labels follow.
    /// </summary>
    public int LinesCountNum;
    public int TotalBetNum;
    public int WinNum;
    public int BetNum;
    public int JackPotNum;
    public int CrystalCoofNum;
    public int BalanceNum;

    public Image AutoBtn;
    public Image Double;
    
    // Нужно для мигания кн дабла.
    private bool _doubleBright;
    /// <summary>
    /// Counts FixedUpdate ticks between alpha toggles of the Double button.
    /// </summary>
    private int _delay;
    public List<Sprite> AutoSprites;

    /// <summary>
    /// Bet sizes that BetClick cycles through in order.
    /// </summary>
    private List<int> _betList;

    /// <summary>
    /// Starting values, set before Unity applies any serialized field values.
    /// </summary>
    public ButtonController()
    {
        LinesCountNum = 20;
        TotalBetNum = 20;
        BetNum = 1;
        JackPotNum = 238559;
        CrystalCoofNum = 1;
        BalanceNum = 1000;
        _betList = new List<int> {1, 2, 5, 10, 20, 50, 100, 200, 500, 1000};
    }

    private void Awake()
    {
        // Registered in Awake, so other scripts can reach this instance from their Start.
        StateController.ButtonController = this;
    }

    void FixedUpdate ()
	{
	    // Blinks only while a spin can start, the player may act, a win is pending and no double
	    // is running.
	    if (StateController.CurrentState == StateController.EnumStateType.ReadyToSpin && StateController.ReadyToSpinState.PlayerAction && WinNum != 0 && !StateController.ReadyToSpinState.IsDouble)
	    {
	        // _delay climbs from 0 to 11, so the alpha flips every 12 ticks, between 0.5 and 1.
	        if (_delay > 10)
	        {
	            _delay = 0;

                if(_doubleBright)
                    Double.color = new Color(Double.color.r, Double.color.g, Double.color.b, 0.5f);
	            else
	                Double.color = new Color(Double.color.r, Double.color.g, Double.color.b, 1f);
	            _doubleBright = !_doubleBright; 
	        }
	        else
	            _delay++;
	    }
	    else if(!_doubleBright)
	    {
	        Double.color = new Color(Double.color.r, Double.color.g, Double.color.b, 1f);
	        _doubleBright = !_doubleBright;
	    }
    }

    public void SetLinesCount(int newLineCount)
    {
        LinesCountNum = newLineCount;
        LinesCountText.text = LinesCountNum.ToString();
    }

    public void SetTotalBet(int newTotalBet)
    {
        TotalBetNum = newTotalBet;
        TotalBetText.text = TotalBetNum.ToString();
    }

    public void SetWin(int newWin)
    {
        WinNum = newWin;
        WinText.text = WinNum.ToString();
    }

    public void SetBet(int newBet)
    {
        BetNum = newBet;
        BetText.text = BetNum.ToString();
    }

    public void SetJackPot(int newJackPot)
    {
        JackPotNum = newJackPot;
        JackPotText.text = JackPotNum.ToString();
    }

    public void SetCrystalCoof(int newCrystalCoof)
    {
        CrystalCoofNum = newCrystalCoof;
        CrystalCoofText.text = CrystalCoofNum.ToString();
    }

    public void SetBalance(int newBalance)
    {
        BalanceNum = newBalance;
        BalanceText.text = BalanceNum.ToString();
    }

    public void InfoClick()
    {
        // An open info screen is first passed to InfoMain. It is opened again only when spinning
        // is allowed and no win is pending.
        if(Infoscreen.InfoShowing)
            Infoscreen.InfoMain();
        if (StateController.CurrentState != StateController.EnumStateType.ReadyToSpin || !StateController.ReadyToSpinState.PlayerAction || WinNum != 0)
            return;
        Infoscreen.InfoMain();
        StateController.SoundController.PlayAudio(16, 2);
        print("Click Info");
    }

    public void DoubleClick()
    {
        // Doubling needs a pending win and no double already in progress.
        if (StateController.CurrentState != StateController.EnumStateType.ReadyToSpin || !StateController.ReadyToSpinState.PlayerAction || WinNum == 0 || StateController.ReadyToSpinState.IsDouble)
            return;
        StateController.SoundController.PlayAudio(16, 2);
        StateController.ReadyToSpinState.Double();
        print("Click Double");
    }

    public void LineClick()
    {
        if (StateController.CurrentState != StateController.EnumStateType.ReadyToSpin || !StateController.ReadyToSpinState.PlayerAction || WinNum != 0)
            return;

        print("Click Line");
        StateController.SoundController.PlayAudio(16, 2);

        // Lines cycle 1 to 20 and wrap from 20 to 1. The matching line object is then animated.
        if (LinesCountNum == 20)
        {
            SetLinesCount(1);
        }
        else
        {
            SetLinesCount(LinesCountNum + 1);
        }


        StateController.WinAnimController.LinesObjects[LinesCountNum - 1].SetActive(true);
        StateController.SpriteAnimationController.StartAnimation(StateController.WinAnimController.LinesObjects[LinesCountNum - 1], StateController.WinAnimController.Lines[LinesCountNum - 1], delay: 2, loop: false, action: 2);
        // Example: 7 lines at bet 5 give a total bet of 35.
        SetTotalBet(LinesCountNum * BetNum);
    }

    public void BetClick()
    {
        if (StateController.CurrentState != StateController.EnumStateType.ReadyToSpin || !StateController.ReadyToSpinState.PlayerAction || WinNum != 0)
            return;
        print("Click Bet");
        StateController.SoundController.PlayAudio(16, 2);
        // IndexOf returns -1 for a bet not in the list, which becomes 0, the first entry. The last
        // entry wraps to the first.
        int tmpBetID = _betList.IndexOf(BetNum);

        if (tmpBetID + 1 == _betList.Count)
        {
            tmpBetID = 0;
        }
        else
        {
            tmpBetID++;
        }

        SetBet(_betList[tmpBetID]);
        SetTotalBet(LinesCountNum*BetNum);
    }

    public void SpinClick()
    {
        if(Infoscreen.InfoShowing)
            Infoscreen.InfoMain();

        if (StateController.CurrentState != StateController.EnumStateType.ReadyToSpin ||
            !StateController.ReadyToSpinState.PlayerAction)
            return;

        // The same button collects a pending win or, if there is none, starts a spin. Click sounds
        // are skipped during auto play.
        if (WinNum != 0)
        {
            if(!StateController.ReadyToSpinState.IsAutoGame)
                StateController.SoundController.PlayAudio(18, (int)EnumAudioMixer.Sounds);
            StateController.ReadyToSpinState.TakeWin();
        }
        else
        {
            if(!StateController.ReadyToSpinState.IsAutoGame)
                StateController.SoundController.PlayAudio(16, 2);
            StateController.ReadyToSpinState.StartSpin();
        }

        print("Click Spin");
    }

    public void AutoClick()
    {
        // The sprite is chosen from the auto state before it is toggled.
        AutoBtn.sprite = StateController.ReadyToSpinState.IsAutoGame ? AutoSprites[0] : AutoSprites[1];
        StateController.ReadyToSpinState.ChangeAutoGame();
        print("Click Auto");
    }

    public void OptionsClick()
    {
        StateController.SoundController.PlayAudio(16, 2);
        OptionGO.SetActive(!OptionGO.activeSelf);
        print("Click  Options");
    }

    // Use this for initialization
    void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
