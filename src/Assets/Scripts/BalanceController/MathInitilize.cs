/*
 * Holds static setup data for the game math: the symbol and spin-state enums, a shared
 * symbol-to-sprite table, a weighted random symbol draw and a fixed set of 20 paylines on a grid
 * with x from 0 to 2 and y from 0 to 4. SetSymbolDictionary must run once before SymbolDictionary
 * is read, because the table starts empty and is filled only there. GetRandomEnum and MatrixCreate
 * need no prior setup and build a fresh result on each call.
 */
using System.Collections.Generic;
using UnityEngine;
public static class MathInitilize
{
	/// <summary>
	/// SetSymbolDictionary maps these members by name to input indices 0 to 11 in this listed
	/// order, and GetRandomEnum can return all twelve of them.
	/// </summary>
	public enum EnumSymbol
	{
		Ten,
		J,
		Q,
		K,
		A,
		Backpack,
		Monkey,
		Girl,
		Totem,
		Crystal,
		Pyramid,
		Wild
	}

	public enum EnumSpinState
	{
		Standart,
		FreeGame,
		FreeBonus,
		ReSpin
	}

	/// <summary>
	/// Nothing in this class assigns it, so as a static reference field it stays null until other
	/// code sets it.
	/// </summary>
	public static MathModule MathModule;

	/// <summary>
	/// Readonly only fixes the reference; entries are still added at runtime by
	/// SetSymbolDictionary, and the class is static, so every caller shares the one table.
	/// </summary>
	public static readonly Dictionary<EnumSymbol, List<Sprite>> SymbolDictionary = new Dictionary<EnumSymbol, List<Sprite>>();

	/// <summary>
	/// Requires allImages to hold at least twelve lists, with index i going to the i-th symbol as
	/// listed in the enum; the lists are stored by reference, not copied. Dictionary.Add throws on
	/// an existing key, so a second call fails at Ten, and fewer than twelve lists throws partway
	/// through, leaving the earlier entries in place.
	/// </summary>
	public static void SetSymbolDictionary(List<List<Sprite>> allImages)
	{
		SymbolDictionary.Add(EnumSymbol.Ten, allImages[0]);
		SymbolDictionary.Add(EnumSymbol.J, allImages[1]);
		SymbolDictionary.Add(EnumSymbol.Q, allImages[2]);
		SymbolDictionary.Add(EnumSymbol.K, allImages[3]);
		SymbolDictionary.Add(EnumSymbol.A, allImages[4]);
		SymbolDictionary.Add(EnumSymbol.Backpack, allImages[5]);
		SymbolDictionary.Add(EnumSymbol.Monkey, allImages[6]);
		SymbolDictionary.Add(EnumSymbol.Girl, allImages[7]);
		SymbolDictionary.Add(EnumSymbol.Totem, allImages[8]);
		SymbolDictionary.Add(EnumSymbol.Crystal, allImages[9]);
		SymbolDictionary.Add(EnumSymbol.Pyramid, allImages[10]);
		SymbolDictionary.Add(EnumSymbol.Wild, allImages[11]);
	}

	/// <summary>
	/// Draws one integer in 1 to 1,000,000 and walks cumulative thresholds, so each symbol's chance
	/// is the width of its band: Ten 16%, J 14%, Q 13%, K 12%, A 10%, Backpack 6%, Monkey, Girl,
	/// Pyramid and Totem 5% each, Wild 6%, Crystal 3%, which sums to 100%.
	/// </summary>
	public static EnumSymbol GetRandomEnum()
	{
		EnumSymbol symbol = EnumSymbol.Ten;
		// Unity's integer Random.Range excludes its upper bound, so 1000001 yields values up to
		// 1,000,000. For example, 705000 fails the 650000 test and passes the 710000 test, giving
		// Backpack; exactly 160000 is still Ten because each test uses <=.
		var randomNumb = Random.Range(1, 1000001);
		if (randomNumb <= 160000)
		{
			symbol = EnumSymbol.Ten;
		}
		else if (randomNumb <= 300000)
		{
			symbol = EnumSymbol.J;
		}
		else if (randomNumb <= 430000)
		{
			symbol = EnumSymbol.Q;
		}
		else if (randomNumb <= 550000)
		{
			symbol = EnumSymbol.K;
		}
		else if (randomNumb <= 650000)
		{
			symbol = EnumSymbol.A;
		}
		else if (randomNumb <= 710000)
		{
			symbol = EnumSymbol.Backpack;
		}
		else if (randomNumb <= 760000)
		{
			symbol = EnumSymbol.Monkey;
		}
		else if (randomNumb <= 810000)
		{
			symbol = EnumSymbol.Girl;
		}
		else if (randomNumb <= 860000)
		{
			// The bands run Pyramid before Totem, unlike the enum order; moving one threshold only
			// shifts probability between the two bands it separates.
			symbol = EnumSymbol.Pyramid;
		}
		else if (randomNumb <= 910000)
		{
			symbol = EnumSymbol.Totem;
		}
		else if (randomNumb <= 970000)
		{
			symbol = EnumSymbol.Wild;
		}
		else if (randomNumb > 970000)
		{
			symbol = EnumSymbol.Crystal;
		}


		return symbol;
	}

	/// <summary>
	/// Each call returns 20 new lines of five cells, with y stepping from 0 to 4 and x between 0
	/// and 2, so callers can change the result without affecting later calls. The count matches
	/// SpinModel's default Lines value of 20.
	/// </summary>
	public static List<List<CoodModel>> MatrixCreate()
	{
		return new List<List<CoodModel>>
			{
				new List<CoodModel>
				{
					// The first three lines are straight: x stays at 1, then at 0, then at 2
					// across all five y positions.
					new CoodModel
					{
						x = 1,
						y = 0
					},
					new CoodModel
					{
						x = 1,
						y = 1
					},
					new CoodModel
					{
						x = 1,
						y = 2
					},
					new CoodModel
					{
						x = 1,
						y = 3
					},
					new CoodModel
					{
						x = 1,
						y = 4
					},
				},
				new List<CoodModel>
				{
					new CoodModel
					{
						x = 0,
						y = 0
					},
					new CoodModel
					{
						x = 0,
						y = 1
					},
					new CoodModel
					{
						x = 0,
						y = 2
					},
					new CoodModel
					{
						x = 0,
						y = 3
					},
					new CoodModel
					{
						x = 0,
						y = 4
					},
				},
				new List<CoodModel>
				{
					new CoodModel
					{
						x = 2,
						y = 0
					},
					new CoodModel
					{
						x = 2,
						y = 1
					},
					new CoodModel
					{
						x = 2,
						y = 2
					},
					new CoodModel
					{
						x = 2,
						y = 3
					},
					new CoodModel
					{
						x = 2,
						y = 4
					}
				},
				new List<CoodModel>
				{
					new CoodModel
					{
						// This V runs x 0,1,2,1,0, and the next line mirrors it as 2,1,0,1,2.
						x = 0,
						y = 0
					},
					new CoodModel
					{
						x = 1,
						y = 1
					},
					new CoodModel
					{
						x = 2,
						y = 2
					},
					new CoodModel
					{
						x = 1,
						y = 3
					},
					new CoodModel
					{
						x = 0,
						y = 4
					}
				},
				new List<CoodModel>
				{
					new CoodModel
					{
						x = 2,
						y = 0
					},
					new CoodModel
					{
						x = 1,
						y = 1
					},
					new CoodModel
					{
						x = 0,
						y = 2
					},
					new CoodModel
					{
						x = 1,
						y = 3
					},
					new CoodModel
					{
						x = 2,
						y = 4
					}
				},
				new List<CoodModel>
				{
					new CoodModel
					{
						// From here to the second-to-last line, consecutive lines come in mirrored
						// pairs, where swapping x values 0 and 2 turns one into the other; for
						// example, 0,0,1,0,0 is paired with 2,2,1,2,2.
						x = 0,
						y = 0
					},
					new CoodModel
					{
						x = 0,
						y = 1
					},
					new CoodModel
					{
						x = 1,
						y = 2
					},
					new CoodModel
					{
						x = 0,
						y = 3
					},
					new CoodModel
					{
						x = 0,
						y = 4
					}
				},
				new List<CoodModel>
				{
					new CoodModel
					{
						x = 2,
						y = 0
					},
					new CoodModel
					{
						x = 2,
						y = 1
					},
					new CoodModel
					{
						x = 1,
						y = 2
					},
					new CoodModel
					{
						x = 2,
						y = 3
					},
					new CoodModel
					{
						x = 2,
						y = 4
					}
				},
				new List<CoodModel>
				{
					new CoodModel
					{
						x = 1,
						y = 0
					},
					new CoodModel
					{
						x = 2,
						y = 1
					},
					new CoodModel
					{
						x = 2,
						y = 2
					},
					new CoodModel
					{
						x = 2,
						y = 3
					},
					new CoodModel
					{
						x = 1,
						y = 4
					},
				},
				new List<CoodModel>
				{
					new CoodModel
					{
						x = 1,
						y = 0
					},
					new CoodModel
					{
						x = 0,
						y = 1
					},
					new CoodModel
					{
						x = 0,
						y = 2
					},
					new CoodModel
					{
						x = 0,
						y = 3
					},
					new CoodModel
					{
						x = 1,
						y = 4
					},
				},
				new List<CoodModel>
				{
					new CoodModel
					{
						x = 1,
						y = 0
					},
					new CoodModel
					{
						x = 0,
						y = 1
					},
					new CoodModel
					{
						x = 1,
						y = 2
					},
					new CoodModel
					{
						x = 0,
						y = 3
					},
					new CoodModel
					{
						x = 1,
						y = 4
					},
				},
				new List<CoodModel>
				{
					new CoodModel
					{
						x = 1,
						y = 0
					},
					new CoodModel
					{
						x = 2,
						y = 1
					},
					new CoodModel
					{
						x = 1,
						y = 2
					},
					new CoodModel
					{
						x = 2,
						y = 3
					},
					new CoodModel
					{
						x = 1,
						y = 4
					}
				},
				new List<CoodModel>
				{
					new CoodModel
					{
						x = 0,
						y = 0
					},
					new CoodModel
					{
						x = 1,
						y = 1
					},
					new CoodModel
					{
						x = 0,
						y = 2
					},
					new CoodModel
					{
						x = 1,
						y = 3
					},
					new CoodModel
					{
						x = 0,
						y = 4
					},
				},
				new List<CoodModel>
				{
					new CoodModel
					{
						x = 2,
						y = 0
					},
					new CoodModel
					{
						x = 1,
						y = 1
					},
					new CoodModel
					{
						x = 2,
						y = 2
					},
					new CoodModel
					{
						x = 1,
						y = 3
					},
					new CoodModel
					{
						x = 2,
						y = 4
					},
				},
				new List<CoodModel>
				{
					new CoodModel
					{
						x = 1,
						y = 0
					},
					new CoodModel
					{
						x = 1,
						y = 1
					},
					new CoodModel
					{
						x = 0,
						y = 2
					},
					new CoodModel
					{
						x = 1,
						y = 3
					},
					new CoodModel
					{
						x = 1,
						y = 4
					},
				},
				new List<CoodModel>
				{
					new CoodModel
					{
						x = 1,
						y = 0
					},
					new CoodModel
					{
						x = 1,
						y = 1
					},
					new CoodModel
					{
						x = 2,
						y = 2
					},
					new CoodModel
					{
						x = 1,
						y = 3
					},
					new CoodModel
					{
						x = 1,
						y = 4
					},
				},
				new List<CoodModel>
				{
					new CoodModel
					{
						x = 0,
						y = 0
					},
					new CoodModel
					{
						x = 1,
						y = 1
					},
					new CoodModel
					{
						x = 1,
						y = 2
					},
					new CoodModel
					{
						x = 1,
						y = 3
					},
					new CoodModel
					{
						x = 0,
						y = 4
					},
				},
				new List<CoodModel>
				{
					new CoodModel
					{
						x = 2,
						y = 0
					},
					new CoodModel
					{
						x = 1,
						y = 1
					},
					new CoodModel
					{
						x = 1,
						y = 2
					},
					new CoodModel
					{
						x = 1,
						y = 3
					},
					new CoodModel
					{
						x = 2,
						y = 4
					}
				},
				new List<CoodModel>
				{
					new CoodModel
					{
						// This zigzag, 0,2,0,2,0, and its mirror 2,0,2,0,2 jump two rows between
						// neighbouring cells.
						x = 0,
						y = 0
					},
					new CoodModel
					{
						x = 2,
						y = 1
					},
					new CoodModel
					{
						x = 0,
						y = 2
					},
					new CoodModel
					{
						x = 2,
						y = 3
					},
					new CoodModel
					{
						x = 0,
						y = 4
					},
				},
				new List<CoodModel>
				{
					new CoodModel
					{
						x = 2,
						y = 0
					},
					new CoodModel
					{
						x = 0,
						y = 1
					},
					new CoodModel
					{
						x = 2,
						y = 2
					},
					new CoodModel
					{
						x = 0,
						y = 3
					},
					new CoodModel
					{
						x = 2,
						y = 4
					},
				},
				new List<CoodModel>
				{
					new CoodModel
					{
						// The last line, 0,2,2,2,0, has no mirrored partner in the list.
						x = 0,
						y = 0
					},
					new CoodModel
					{
						x = 2,
						y = 1
					},
					new CoodModel
					{
						x = 2,
						y = 2
					},
					new CoodModel
					{
						x = 2,
						y = 3
					},
					new CoodModel
					{
						x = 0,
						y = 4
					},
				}
			};
	}
}
