using UnityEngine;

/// <summary>
/// Represente un level avec un id auquel on peut rattacher un resultat: OperationResultat
/// </summary>
public class OperationLevel : MonoBehaviour
{
    public int id;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
