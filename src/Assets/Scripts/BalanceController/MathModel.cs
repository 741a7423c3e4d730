/*
 * Plain data holders for a single spin. SpinModel carries the current state, the drawn symbol
 * columns, bet settings and a WinModel, and the WinModel collects the total and per-line wins, the
 * next state and the bonus data.
 */
using System.Collections.Generic;
public class SpinModel
{
	public MathInitilize.EnumSpinState CurrentState;
	public List<List<MathInitilize.EnumSymbol>> AllDrums = new List<List<MathInitilize.EnumSymbol>>();
	public WinModel WinModel = new WinModel();
	public int Lines = 20;
	public int Bet = 1;

	public int CrystalCount;
	public bool Crystal;
}

public class WinModel
{
	public int TotalWin;
	public List<int> WinLineId;
	public List<int> WinLineIdCount;
	public List<int> Win;
	public MathInitilize.EnumSpinState NewState;
	public List<int> DoubleCards;
	public bool IsBonus;
	public bool IsFreeBonus;
	public int BonusStep;
	public bool IsJackPot;
	public List<int> FirstStepBonus;
	public List<int> SecondStepBonus;
	public List<int> ThirdStepBonus;
	/// <summary>
	/// Fills the fixed-size lists with zeros so their entries can be set by index, while the line
	/// and win lists start empty and grow.
	/// </summary>
	public WinModel()
	{
		WinLineId = new List<int>();
		WinLineIdCount = new List<int>();
		Win = new List<int>();
		DoubleCards = new List<int>() { 0, 0, 0, 0, 0 };
		FirstStepBonus = new List<int>() { 0, 0, 0 };
		SecondStepBonus = new List<int>() { 0, 0, 0, 0 };
		ThirdStepBonus = new List<int>() { 0, 0 };
	}
}
