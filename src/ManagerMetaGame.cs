/*
 * Declares an empty manager that only inherits what Manager provides.
 */
using UnityEngine;

public class ManagerMetaGame : Manager {
}
