/*
 * Converts colors between Unity's RGB Color and a hue/saturation/brightness form, and blends two
 * such colors. All four fields lie in 0..1, with hue stored as a fraction of a full turn.
 * FromColor finds the largest and smallest channel and picks the hue's 60-degree sector from
 * whichever channel is largest. ToColor reverses that sector by sector and clamps the result. Lerp
 * gives black and gray special handling and blends hue the short way around the circle.
 */
using System;
using UnityEngine;

[Serializable]
public struct HSBColor
{
    public float h;
    public float s;
    public float b;
    public float a;

    public HSBColor(float h, float s, float b, float a)
    {
        this.h = h;
        this.s = s;
        this.b = b;
        this.a = a;
    }

    /// <summary>
    /// Alpha defaults to 1, so colors built this way are opaque.
    /// </summary>
    public HSBColor(float h, float s, float b)
    {
        this.h = h;
        this.s = s;
        this.b = b;
        this.a = 1f;
    }

    /// <summary>
    /// A struct constructor must assign every field, so the result of FromColor is copied field by
    /// field.
    /// </summary>
    public HSBColor(Color col)
    {
        HSBColor temp = FromColor(col);
        h = temp.h;
        s = temp.s;
        b = temp.b;
        a = temp.a;
    }

    public static HSBColor FromColor(Color color)
    {
        // Alpha passes through unchanged, and h, s and b start at 0, so black returns as (0, 0, 0,
        // a).
        HSBColor ret = new HSBColor(0f, 0f, 0f, color.a);

        float r = color.r;
        float g = color.g;
        float b = color.b;

        float max = Mathf.Max(r, Mathf.Max(g, b));

        // Returning here keeps the later dif / max from dividing by zero.
        if (max <= 0)
        {
            return ret;
        }

        float min = Mathf.Min(r, Mathf.Min(g, b));
        float dif = max - min;

        // When all channels are equal the color is gray and has no hue, so hue becomes 0;
        // saturation also comes out 0 because dif is 0.
        if (max > min)
        {
            // Example: Color(0.4, 1, 0.84) has max 1 (green), min 0.4 and dif 0.6. Hue is (0.84 -
            // 0.4) / 0.6 * 60 + 120 = 164 degrees, stored as 0.456, with s = 0.6 and b = 1.
            if (g == max)
            {
                ret.h = (b - r) / dif * 60f + 120f;
            }
            else if (b == max)
            {
                ret.h = (r - g) / dif * 60f + 240f;
            }
            else if (b > g)
            {
                ret.h = (g - b) / dif * 60f + 360f;
            }
            else
            {
                ret.h = (g - b) / dif * 60f;
            }
            if (ret.h < 0)
            {
                ret.h = ret.h + 360f;
            }
        }
        else
        {
            ret.h = 0;
        }

        // Rescales degrees to 0..1, so 164 degrees becomes about 0.456.
        ret.h *= 1f / 360f;
        ret.s = (dif / max) * 1f;
        ret.b = max;

        return ret;
    }

    public static Color ToColor(HSBColor hsbColor)
    {
        // With zero saturation all three channels equal the brightness, giving a gray.
        float r = hsbColor.b;
        float g = hsbColor.b;
        float b = hsbColor.b;
        if (hsbColor.s != 0)
        {
            float max = hsbColor.b;
            // This rebuilds the channel spread from s = dif / max in FromColor: the largest
            // channel is b and the smallest is b minus b * s.
            float dif = hsbColor.b * hsbColor.s;
            float min = hsbColor.b - dif;

            // Example: h = 0.456 gives 164 degrees, which falls in the 120..180 sector. With max 1
            // and min 0.4, r = 0.4, g = 1 and b = 44 * 0.6 / 60 + 0.4 = 0.84, which recovers the
            // input of FromColor.
            float h = hsbColor.h * 360f;

            if (h < 60f)
            {
                r = max;
                g = h * dif / 60f + min;
                b = min;
            }
            else if (h < 120f)
            {
                r = -(h - 120f) * dif / 60f + min;
                g = max;
                b = min;
            }
            else if (h < 180f)
            {
                r = min;
                g = max;
                b = (h - 120f) * dif / 60f + min;
            }
            else if (h < 240f)
            {
                r = min;
                g = -(h - 240f) * dif / 60f + min;
                b = max;
            }
            else if (h < 300f)
            {
                r = (h - 240f) * dif / 60f + min;
                g = min;
                b = max;
            }
            else if (h <= 360f)
            {
                r = max;
                g = min;
                b = -(h - 360f) * dif / 60 + min;
            }
            else
            {
                // A hue above 1 (more than 360 degrees) matches no sector and produces black.
                r = 0;
                g = 0;
                b = 0;
            }
        }

        return new Color(Mathf.Clamp01(r), Mathf.Clamp01(g), Mathf.Clamp01(b), hsbColor.a);
    }

    public Color ToColor()
    {
        return ToColor(this);
    }

    public override string ToString()
    {
        // The text leaves out alpha.
        return "H:" + h + " S:" + s + " B:" + b;
    }

    /// <summary>
    /// Mathf.Lerp and Mathf.LerpAngle clamp t to 0..1, so t outside that range returns an endpoint.
    /// </summary>
    public static HSBColor Lerp(HSBColor a, HSBColor b, float t)
    {
        float h, s;

        //check special case black (color.b==0): interpolate neither hue nor saturation! 
        //check special case grey (color.s==0): don't interpolate hue! 
        if (a.b == 0)
        {
            // Black carries no usable hue or saturation, so both are taken from the other color
            // and only brightness and alpha blend.
            h = b.h;
            s = b.s;
        }
        else if (b.b == 0)
        {
            h = a.h;
            s = a.s;
        }
        else
        {
            if (a.s == 0)
            {
                // A gray endpoint has no meaningful hue, so the other endpoint's hue is kept
                // unchanged across the whole blend.
                h = b.h;
            }
            else if (b.s == 0)
            {
                h = a.h;
            }
            else
            {
                // works around bug with LerpAngle
                float angle = Mathf.LerpAngle(a.h * 360f, b.h * 360f, t);
                // LerpAngle adds the shortest delta to the first angle, so the result can leave
                // 0..360. Example: 324 and 36 degrees at t = 0.75 give 324 + 54 = 378, which wraps
                // to 18 degrees, stored as 0.05.
                while (angle < 0f)
                {
                    angle += 360f;
                }
                while (angle > 360f)
                {
                    angle -= 360f;
                }
                h = angle / 360f;
            }
            // Saturation blends linearly whenever neither endpoint is black, including when one
            // endpoint is gray.
            s = Mathf.Lerp(a.s, b.s, t);
        }
        return new HSBColor(
            h,
            s,
               Mathf.Lerp(a.b, b.b, t),
            Mathf.Lerp(a.a, b.a, t));
    }

    public static void Test()
    {
        HSBColor color = new HSBColor(Color.red);
        color = new HSBColor(Color.green);
        color = new HSBColor(Color.blue);
        color = new HSBColor(Color.grey);
        color = new HSBColor(Color.white);
        color = new HSBColor(new Color(.4f, 1f, .84f, 1f));
    }
}
