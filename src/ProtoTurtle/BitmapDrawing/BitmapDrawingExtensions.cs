using System;
using System.Collections.Generic;

using UnityEngine;

namespace ProtoTurtle.BitmapDrawing
{
    /// <summary>
    /// Callers give y with a top-left origin. Writes flip it to Unity's bottom-left rows. None of
    /// these helpers call Apply, so changes show only after the caller applies them.
    /// </summary>
    public static class BitmapDrawingExtensions
    {
        /// <summary>
        /// Draws a pixel, helper just to maintain coherence.        
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="color"></param>
        public static void DrawPixel(this Texture2D texture, int x, int y, Color color)
        {
            // Points outside the checked range are dropped rather than written.
            if (x < 0 || x >= texture.width || y < 0 || y >= texture.height)
            {
                return;
            }

            // Row = height - 1 - y, e.g. y 10 on a 100-high texture writes row 89.
            texture.SetPixel(x, TransformToLeftTop_y(y, texture.height), color);
        }

        /// <summary>
        /// Draws a pixel, helper just to maintain coherence.        
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="color"></param>
        public static void DrawPixel(this Texture2D texture, int x, int y, int width, int height, Color color)
        {
            // Takes the size as arguments, so Line reads the texture size once instead of once per
            // pixel.
            if (x < 0 || x >= width || y < 0 || y >= height)
            {
                return;
            }

            texture.SetPixel(x, TransformToLeftTop_y(y, height), color);
        }

        /// <summary>
        /// Draws a circle outline.    
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="radius"></param>
        /// <param name="color"></param>
        public static void DrawCircle(this Texture2D texture, int x, int y, int radius, Color color)
        {
            Circle(texture, x, y, radius, color, false);
        }

        /// <summary>
        /// Draws a filled circle (a disc).    
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="radius"></param>
        /// <param name="color"></param>
        public static void DrawFilledCircle(this Texture2D texture, int x, int y, int radius, Color color)
        {
            Circle(texture, x, y, radius, color, true);
        }

        /// <summary>
        /// Internal helper drawing circle.
        /// </summary>        
        private static void Circle(Texture2D texture, int x, int y, int radius, Color color, bool filled = false)
        {
            // Midpoint circle algorithm. It walks one octant from (radius, 0) while cx >= cy, and
            // the mirroring produces the other seven octants. The sign of radiusError chooses
            // whether cx steps in. Radius 3 yields (3,0), (3,1), (2,2).
            int cx = radius;
            int cy = 0;
            int radiusError = 1 - cx;

            while (cx >= cy)
            {
                if (!filled)
                {
                    PlotCircle(texture, cx, x, cy, y, color);
                }
                else
                {
                    // For a disc, horizontal spans join the mirrored points instead of plotting
                    // them.
                    ScanLineCircle(texture, cx, x, cy, y, color);
                }

                cy++;

                if (radiusError < 0)
                {
                    radiusError += 2 * cy + 1;
                }
                else
                {
                    cx--;
                    radiusError += 2 * (cy - cx + 1);
                }
            }
        }

        /// <summary>
        /// Internal helper plotting the eight symmetric points of a circle.
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="cx"></param>
        /// <param name="x"></param>
        /// <param name="cy"></param>
        /// <param name="y"></param>
        /// <param name="color"></param>
        private static void PlotCircle(Texture2D texture, int cx, int x, int cy, int y, Color color)
        {
            // Each octant point is mirrored across both axes and the diagonal.
            DrawPixel(texture, cx + x, cy + y, color);
            DrawPixel(texture, cy + x, cx + y, color);
            DrawPixel(texture, -cx + x, cy + y, color);
            DrawPixel(texture, -cy + x, cx + y, color);
            DrawPixel(texture, -cx + x, -cy + y, color);
            DrawPixel(texture, -cy + x, -cx + y, color);
            DrawPixel(texture, cx + x, -cy + y, color);
            DrawPixel(texture, cy + x, -cx + y, color);
        }

        private static void ScanLineCircle(Texture2D texture, int cx, int x, int cy, int y, Color color)
        {
            // Four spans per step cover the rows at ±cy and ±cx.
            DrawLine(texture, cx + x, cy + y, -cx + x, cy + y, color);
            DrawLine(texture, cy + x, cx + y, -cy + x, cx + y, color);
            DrawLine(texture, -cx + x, -cy + y, cx + x, -cy + y, color);
            DrawLine(texture, -cy + x, -cx + y, cy + x, -cx + y, color);
        }

        /// <summary>
        /// Internal helper class - floodfill.
        /// </summary>
        private class Flat2DArray
        {
            public Color[] data;

            private readonly int width;

            /// <summary>
            /// Index x + y * width matches the row-by-row order of GetPixels, starting at the
            /// bottom row.
            /// </summary>
            public Flat2DArray(int height, int width, Color[] data)
            {
                this.width = width;

                this.data = data;
            }

            public Color this[int x, int y]
            {
                get { return data[x + (y * width)]; }
                set { data[x + (y * width)] = value; }
            }
        }

        /// <summary>
        /// Floodfill implementation, will change all the pixels connected to the pixel at the position startX, startY.
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="startX"></param>
        /// <param name="startY"></param>
        /// <param name="newColor"></param>
        public static void FloodFill(this Texture2D texture, int startX, int startY, Color newColor)
        {
            // Only the start point is flipped; from here on the fill works in texture rows.
            Point startPoint = new Point(startX, TransformToLeftTop_y(startY, texture.height));
            // The fill works on a pixel copy, written back once with SetPixels at the end.
            Flat2DArray flatTexture = new Flat2DArray(texture.height, texture.width, texture.GetPixels());
            Color sourceColor = texture.GetPixel(startPoint.X, startPoint.Y);
            int width = texture.width;
            int height = texture.height;

            // Do not change the color if we trying to change to the exact same color.
            if (sourceColor == newColor)
            {
                // When the colours match, painted pixels would still equal sourceColor, so the
                // fill could not tell them apart.
                return;
            }

            // Painting a pixel before queueing it marks it visited, so each pixel is queued at
            // most once.
            flatTexture[startPoint.X, startPoint.Y] = newColor;

            Queue<Point> pixels = new Queue<Point>();
            pixels.Enqueue(startPoint);

            // Should never happen, but it makes sense as a guard to include this
            // small performance improvement.
            int totalTexturePixels = width * height;
            int iterations = 0;

            // This is the heart of the FloodFill - BFS with a queue.
            while (pixels.Count > 0)
            {
                iterations++;

                // Because each pixel is queued at most once, the cap is the pixel count. If it is
                // ever hit, the method returns before SetPixels and the texture is left unchanged.
                if (iterations > totalTexturePixels)
                {
                    return;
                }

                var point = pixels.Dequeue();

                int x = point.X;
                int y = point.Y;

                // We check the pixel to the west (left)
                // It must be within the texture bounds
                // and it must be of the same color as the one we are trying to change.
                // We then add it to our queue so we will check that pixels neighbor as well.
                if (x > 0
                  && flatTexture[x - 1, y] == sourceColor)
                {
                    flatTexture[x - 1, y] = newColor;
                    pixels.Enqueue(new Point(x - 1, y));
                }

                // We check the pixel to the east (right)
                if (x < width - 1
                  && flatTexture[x + 1, y] == sourceColor)
                {
                    flatTexture[x + 1, y] = newColor;
                    pixels.Enqueue(new Point(x + 1, y));
                }

                // We check the pixel to the north (up)
                if (y > 0
                  && flatTexture[x, y - 1] == sourceColor)
                {
                    flatTexture[x, y - 1] = newColor;
                    pixels.Enqueue(new Point(x, y - 1));
                }

                // We check the pixel to the south (down)
                if (y < height - 1
                  && flatTexture[x, y + 1] == sourceColor)
                {
                    flatTexture[x, y + 1] = newColor;
                    pixels.Enqueue(new Point(x, y + 1));
                }
            }

            texture.SetPixels(flatTexture.data);
        }

        /// <summary>
        /// Internal point class helper - floodfill.
        /// </summary>
        private class Point
        {
            public int X;
            public int Y;

            public Point(int x, int y)
            {
                X = x;
                Y = y;
            }
        }
        /// <summary>
        /// Will draw a rectangle.
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="rectangle"></param>
        /// <param name="color"></param>
        public static void DrawRectangle(this Texture2D texture, Rect rectangle, Color color)
        {
            // Four outline edges, in the same top-left coordinates as DrawLine.
            int x0 = (int)rectangle.x;
            int y0 = (int)rectangle.y;
            int height = (int)rectangle.height;
            int width = (int)rectangle.width;

            DrawLine(texture, x0, y0, x0, y0 + height, color);
            DrawLine(texture, x0, y0 + height, x0 + width, y0 + height, color);
            DrawLine(texture, x0 + width, y0 + height, x0 + width, y0, color);
            DrawLine(texture, x0 + width, y0, x0, y0, color);
        }

        /// <summary>
        /// Will draw and fill a rectangle.
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="rectangle"></param>
        /// <param name="color"></param>
        public static void DrawFilledRectangle(this Texture2D texture, Rect rectangle, Color color)
        {
            // The rectangle is written as one block. Example: y 10 and height 20 on a 100-high
            // texture give top = 100 - 10 - 20 = 70, covering rows 70 to 89.
            Color[] buffer = new Color[(int)rectangle.width * (int)rectangle.height];

            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = color;
            }

            // Y needs to be flipped to the left-top origin.
            int top = TransformToLeftTop_y(rectangle.y, texture.height) - (int)rectangle.height;
            texture.SetPixels((int)rectangle.x, top, (int)rectangle.width, (int)rectangle.height, buffer);
        }

        /// <summary>
        /// Plots a line between two points using Vector3.
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="color"></param>
        public static void DrawLine(this Texture2D texture, Vector3 start, Vector3 end, Color color)
        {
            Line(texture, (int)start.x, (int)start.y, (int)end.x, (int)end.y, color);
        }

        /// <summary>
        /// Plots a line between two points using Vector2.
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="color"></param>
        public static void DrawLine(this Texture2D texture, Vector2 start, Vector2 end, Color color)
        {
            Line(texture, (int)start.x, (int)start.y, (int)end.x, (int)end.y, color);
        }

        /// <summary>
        /// Helper to link compatibility between all functions that accept points.
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="x0"></param>
        /// <param name="y0"></param>
        /// <param name="x1"></param>
        /// <param name="y1"></param>
        /// <param name="color"></param>
        public static void DrawLine(this Texture2D texture, int x0, int y0, int x1, int y1, Color color)
        {
            Line(texture, x0, y0, x1, y1, color);
        }

        /// <summary>
        /// Plots a line between two points.
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="x0"></param>
        /// <param name="y0"></param>
        /// <param name="x1"></param>
        /// <param name="y1"></param>
        /// <param name="color"></param>
        private static void Line(Texture2D texture, int x0, int y0, int x1, int y1, Color color)
        {
            int width = texture.width;
            int height = texture.height;

            // Bresenham's line. A steep line has x and y swapped so that the stepped axis advances
            // by one pixel each iteration.
            bool steep = Math.Abs(y1 - y0) > Math.Abs(x1 - x0);

            if (steep)
            {
                // Swap 'em.
                Swap(ref x0, ref y0);
                Swap(ref x1, ref y1);
            }

            // Drawing always runs left to right, so only y needs a step direction.
            if (x0 > x1)
            {
                Swap(ref x0, ref x1);
                Swap(ref y0, ref y1);
            }

            int deltax = x1 - x0;
            int deltay = System.Math.Abs(y1 - y0);

            // Starting the error at half of deltax centres the rounding. Example: (0,0) to (4,2)
            // plots (0,0), (1,0), (2,1), (3,1), (4,2). The end point is plotted too, since the loop
            // runs while x <= x1.
            int error = deltax / 2;
            int ystep;

            int y = y0;

            if (y0 < y1)
            {
                ystep = 1;
            }
            else
            {
                ystep = -1;
            }

            for (int x = x0; x <= x1; x++)
            {
                if (steep)
                {
                    // Swaps the coordinates back for steep lines.
                    DrawPixel(texture, y, x, width, height, color);
                }
                else
                {
                    DrawPixel(texture, x, y, width, height, color);
                }

                error -= deltay;

                if (error < 0)
                {
                    y += ystep;
                    error += deltax;
                }
            }
        }

        /// <summary>
        /// Swaps two values (used by line helper).
        /// </summary>        
        private static void Swap(ref int x, ref int y)
        {
            int temp = x;
            x = y;
            y = temp;
        }

        private static int TransformToLeftTop_y(int y, int height)
        {
            // Converts top-left y to a bottom-left row, e.g. y 0 becomes row height - 1.
            return height - 1 - y;
        }

        private static int TransformToLeftTop_y(float y, int height)
        {
            // The cast truncates towards zero before the flip, e.g. 10.7 becomes 10.
            return height - (int)y;
        }
    }
}
