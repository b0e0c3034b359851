/*
 * A StaticHolder for Material; all its behaviour comes from the base class.
 */
using UnityEngine;

public class MaterialHolder : StaticHolder<Material>
{
}
