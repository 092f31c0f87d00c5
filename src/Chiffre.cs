/*
 * Describes a digit element with its value, a use type and the list of levels in which it may
 * appear; HasLevel checks that list.
 */
using UnityEngine;
using System;

public class Chiffre : MonoBehaviour {


	// Member variables

	// array of level authorized for this element
	public int[] arrayLevel;
	
	[Tooltip("Define the type of character")]
	public E_TYPE typeOfUse;
	
	public int value;


	//-----------------------------------------
	// Enum
	//-----------------------------------------
	
	public enum E_TYPE
	{
		FIRST,
		SECOND,
		THIRD
	}



	//-----------------------------------------
	// Methods
	//-----------------------------------------
	public bool HasLevel(int level)
	{
		// A linear scan; an empty array gives false for every level.
		for(int ilevel = 0 ; ilevel < this.arrayLevel.Length ; ilevel++)
		{
			if(this.arrayLevel[ilevel] == level)
			{
				return true;
			}
		}

		return false;
	}
}
