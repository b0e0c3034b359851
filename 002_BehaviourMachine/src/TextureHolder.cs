/*
 * A StaticHolder specialized for Texture, with its own static instance.
 */
using UnityEngine;

public class TextureHolder : StaticHolder<Texture>
{

}
