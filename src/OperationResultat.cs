using UnityEngine;

/// <summary>
/// Represente un resultat possible à une operation donnée
/// </summary>
public class OperationResultat : MonoBehaviour
{
    public int value;
    public int id;

    // array of level
    public int[] arrayLevel = new int[] { 1 };

    // ctor
    protected OperationResultat()
    {
        // This replaces the field initializer, so the default list is one level 0 until changed.
        arrayLevel = new int[1];
    }
    public bool HasLevel(int level)
    {
        for (int i = 0; i < arrayLevel.Length; ++i)
        {
            if (arrayLevel[i] == level)
            {
                return true;
            }
        }

        return false;
    }
}
