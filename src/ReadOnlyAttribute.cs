/*
 * Marker attribute for fields with no members and no behaviour of its own.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
}
