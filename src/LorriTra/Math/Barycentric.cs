/*
 * Computes barycentric coordinates of a 2D point relative to a triangle by Cramer's rule.
 */
using UnityEngine;

namespace LorriTra.Math
{
    public static class Barycentric
    {
        public static Vector3? ComputeBarycentricCoordinates(Vector2 p, Vector2 a, Vector2 b, Vector2 c)
        {
            // Determinant of the triangle's vertices, equal to twice its signed area.
            float detTmp = a.x * b.y + b.x * c.y + c.x * a.y - b.y * c.x - c.y * a.x - a.y * b.x;

            if(detTmp == 0) //If this fails it would mean that our triangle has no area at all.
            {
                return null;
            }

            float detTmp_inv = 1.0f / detTmp; //Compute barycentric coordinates
            // Each coordinate repeats that determinant with p in place of one vertex, then divides
            // by the full one. Example: a=(0,0), b=(1,0), c=(0,1), p=(0,0) gives det 1 and result
            // (1,0,0).
            float coordA = (p.x * b.y + b.x * c.y + c.x * p.y - b.y * c.x - c.y * p.x - p.y * b.x) * detTmp_inv;
            float coordB = (a.x * p.y + p.x * c.y + c.x * a.y - p.y * c.x - c.y * a.x - a.y * p.x) * detTmp_inv;
            float coordC = (a.x * b.y + b.x * p.y + p.x * a.y - b.y * p.x - p.y * a.x - a.y * b.x) * detTmp_inv;
            return new Vector3(coordA, coordB, coordC);
        }
    }
}
