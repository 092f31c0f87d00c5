/*
 * A base behaviour that gives derived behaviours an integer identifier.
 */
using UnityEngine;

public class Bhv : MonoBehaviour
{
    public int idBhv;
}
