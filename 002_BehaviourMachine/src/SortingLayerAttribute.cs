/*
 * A data-free PropertyAttribute marker that an editor property drawer can target.
 */
using UnityEngine;

public class SortingLayerAttribute : PropertyAttribute { }
