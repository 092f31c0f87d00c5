/*
 * Subclass of OperationResultat that adds no members of its own.
 */
using UnityEngine;

public class OperationResultatWithRenderer : OperationResultat
{
}
