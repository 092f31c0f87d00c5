/*
 * Keeps exactly one GameObject of an array active, chosen by an index that wraps around the array
 * length. Buttons advance the index, or callers set it directly, and each change applies the
 * activation at once.
 */
using UnityEngine;

public class LoopGameObjectArray : MonoBehaviour
{
    public GameObject[] arrayGameObject;

    private int _indexCurActive;

    public int IndexCurActive
    {
        get
        {
            return this._indexCurActive;
        }
    }

    private void OnEnable()
    {
        this._ApplyIndex();
    }

    private void _ApplyIndex()
    {
        // The length check avoids a modulo by zero on an empty array. With three objects, an index
        // of 3 wraps to 0.
        if (this.arrayGameObject.Length > 0)
        {
            this._indexCurActive %= this.arrayGameObject.Length;
        }
        // C# % keeps the sign, so a negative index such as -1 with three objects stays -1. No
        // entry then matches, and all objects are deactivated.
        for (int i = 0; i < this.arrayGameObject.Length; i++)
        {
            if (i == this._indexCurActive)
            {
                this.arrayGameObject[i].SetActive(true);
            }
            else
            {
                this.arrayGameObject[i].SetActive(false);
            }
        }
    }

    private void _NextIndex()
    {
        // The raw index can grow past the array length, but it is wrapped by the apply step that
        // ButtonActiveNext calls right after.
        this._indexCurActive++;
    }

    public void ButtonActiveNext()
    {
        this._NextIndex();
        this._ApplyIndex();
    }

    public void SetIndex(int value)
    {
        this._indexCurActive = value;
        this._ApplyIndex();
    }
}
