/*
 * Tests whether a 2D line segment touches a Rect. An endpoint inside the rect counts; otherwise
 * the segment is checked against each of the four edges with a parametric segment-crossing test.
 */
using UnityEngine;

namespace LorriTra
{
    public static class RectExtensions
    {
        public static bool OverlappedByLine(this Rect rect, Vector2 start, Vector2 end)
        {
            return rect.Contains(start) ||
                    rect.Contains(end) ||
                    FasterLineSegmentIntersection(start, end, new Vector2(rect.xMin, rect.yMin), new Vector2(rect.xMin, rect.yMax)) ||
                    FasterLineSegmentIntersection(start, end, new Vector2(rect.xMin, rect.yMax), new Vector2(rect.xMax, rect.yMax)) ||
                    FasterLineSegmentIntersection(start, end, new Vector2(rect.xMax, rect.yMax), new Vector2(rect.xMax, rect.yMin)) ||
                    FasterLineSegmentIntersection(start, end, new Vector2(rect.xMax, rect.yMin), new Vector2(rect.xMin, rect.yMin));
        }

        /// <summary>
        /// Each crossing parameter is its numerator divided by commonDenominator and must fall in
        /// 0..1. The code checks this without dividing: the numerator must lie in [0, d] when d is
        /// positive and in [d, 0] when d is negative. Example: (0,0)-(2,2) against (0,2)-(2,0)
        /// gives d = -8 and both numerators -4, which lie within [-8, 0], so the segments cross at
        /// their midpoints.
        /// </summary>
        static bool FasterLineSegmentIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
        {
            Vector2 a = p2 - p1;
            Vector2 b = p3 - p4;
            Vector2 c = p1 - p3;
            float alphaNumerator = b.y * c.x - b.x * c.y;
            float commonDenominator = a.y * b.x - a.x * b.y;
            float betaNumerator = a.x * c.y - a.y * c.x;
            bool doIntersect = true;

            // A zero denominator means the segments are parallel, including collinear ones, and
            // they are reported as not crossing.
            if (commonDenominator == 0)
            {
                doIntersect = false;
            }
            else
            {
                if (commonDenominator > 0)
                {
                    if (alphaNumerator < 0 || alphaNumerator > commonDenominator)
                    {
                        doIntersect = false;
                    }
                }
                else if (alphaNumerator > 0 || alphaNumerator < commonDenominator)
                {
                    doIntersect = false;
                }

                if (doIntersect && commonDenominator > 0)
                {
                    if (betaNumerator < 0 || betaNumerator > commonDenominator)
                    {
                        doIntersect = false;
                    }
                }
                else if (betaNumerator > 0 || betaNumerator < commonDenominator)
                {
                    doIntersect = false;
                }
            }
            return doIntersect;
        }
    }
}
