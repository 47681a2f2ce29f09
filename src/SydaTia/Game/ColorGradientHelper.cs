/*
 * Blends linearly across evenly spaced colors, mixing all four channels of the two neighbours
 * around a 0-to-1 fraction.
 */
using UnityEngine;

namespace SydaTia.Game
{
    public class ColorGradientHelper
    {

        // 计算颜色
        public static Color CalcualteColor(Color[] colors, float precent)
        {
            if (precent >= 1)
            {
                return colors[colors.Length - 1];
            }

            // This is the width of one segment. With 3 colors it is 0.5. With one color it is
            // infinity, so the index is 0 and colors[0] is returned.
            float colorPrecent = 1f/(colors.Length - 1);

            int colorIndex = (int)(precent / colorPrecent);
            if (colorIndex >= colors.Length - 1)
            {
                return colors[colors.Length - 1];
            }

            float subPrecent = colorPrecent*colorIndex;

            // For 3 colors and 0.75, the index is 1 and this is (0.75-0.5)/0.5 = 0.5, an even mix
            // of colors[1] and colors[2].
            float thisPrecent = (precent - subPrecent)/colorPrecent;
            Color colorFirst = colors[colorIndex];
            Color colorSec = colors[colorIndex + 1];

            float diffPrecent = 1f - thisPrecent;

            float resR = colorFirst.r*diffPrecent + colorSec.r*thisPrecent;
            float resG = colorFirst.g * diffPrecent + colorSec.g * thisPrecent;
            float resB = colorFirst.b * diffPrecent + colorSec.b * thisPrecent;
            float resA = colorFirst.a * diffPrecent + colorSec.a * thisPrecent;

            return new Color(resR, resG, resB, resA);
        } 
    }
}
