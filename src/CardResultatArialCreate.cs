/*
 * Rebuilds this object's children as one card per distinct product of two numbers from 1 to 10,
 * after deleting earlier generated cards while keeping the two templates. Each card is cloned from
 * the one-digit or two-digit template, then given a name, a value and a text.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardResultatArialCreate : MonoBehaviour {
    public OperationResultat operationResultat1Chiffre;
    public OperationResultat operationResultat2Chiffre;

	public void CreateCardOperationResultat () {
        // on commence par détruire les enfants
        OperationResultat[] arrayOperationResultat = GetComponentsInChildren<OperationResultat>();
        for (int i = 0; i < arrayOperationResultat.Length; ++i)
        {
            // The two templates are skipped so they survive to be cloned below.
            if (arrayOperationResultat[i] != operationResultat1Chiffre && arrayOperationResultat[i] != operationResultat2Chiffre)
                DestroyImmediate(arrayOperationResultat[i].gameObject);
        }

        List<int> arrayPossibility = new List<int>();
        arrayPossibility.Clear();

        for (int i = 1; i <= 10; ++i)
        {
            // j starts at i so each pair is counted once, for example 3x4 but not 4x3. Contains
            // then drops repeated products such as 12 from 2x6 and 3x4, and the list keeps the
            // order in which products first appear.
            for (int j = i; j <= 10; ++j)
            {
                if (!arrayPossibility.Contains(i * j))
                    arrayPossibility.Add(i * j);
            }
        }

        for (int i = 0; i < arrayPossibility.Count; ++i)
        {
            int value = arrayPossibility[i];
          
            OperationResultat prefab = operationResultat1Chiffre;
            // Values above 9 use the two-digit template; for example, 9 uses
            // operationResultat1Chiffre and 10 uses operationResultat2Chiffre.
            if (value > 9)
                prefab = operationResultat2Chiffre;

            GameObject obj = GameObject.Instantiate(prefab.gameObject);
             // "D2" pads to two digits, so the value 4 gives CardResultatArial04.
             obj.name ="CardResultatArial" + value.ToString("D2");
            obj.transform.SetParent(transform, false);

            obj.GetComponent<OperationResultat>().value = value;

            obj.GetComponentInChildren<TextMesh>().text = value.ToString();
        }
	}
}
