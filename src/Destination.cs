/*
 * Holds a set of distinct GameObjects up to an optional cap, and empties it whenever the component
 * is disabled.
 */
using System.Collections.Generic;
using UnityEngine;
 
public class Destination : MonoBehaviour
{
	/// <summary>
	/// A value of -1 means no limit. A value of 0, or any other negative value, blocks every add,
	/// because Count can never be below it.
	/// </summary>
	public int nbMaxObject = -1;

	private List<GameObject> listObject = new List<GameObject> ();

 	private void OnDisable()
	{
		listObject.Clear ();
	}

	public bool CanAddObject()
	{
		if (nbMaxObject == -1 || listObject.Count < nbMaxObject) 
		{
			return true;
		}
		return false;
	}
	public void AddObject(GameObject actor)
	{
		//check if it's not already in the list
		if(!listObject.Contains(actor) && CanAddObject())
		{
			listObject.Add (actor);
		}
	}
	public void RemoveObject(GameObject actor)
	{
		if(listObject.Contains(actor))
		{
			listObject.Remove (actor);
		}
	}
	public bool ContainsObject(GameObject actor)
	{
		return(listObject.Contains (actor));
	}
}
