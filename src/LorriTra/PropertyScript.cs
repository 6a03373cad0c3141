/*
 * Component holding public fields of many serializable kinds: numbers, text, vectors, an array and
 * a list, quaternion, bounds, rect, colour, gradient, curve and a Transform. It has no behaviour
 * of its own.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorriTra
{
	public class PropertyScript : MonoBehaviour
	{
    	public int MyInt;
    	public float MyFloat;
    	public bool MyBool;
    	public string MyString;
    	public Vector2 MyVector2;
    	public Vector3 MyVector3;
    	public Vector4 MyVector4;
    	public int[] MyIntArray;
    	public List<int> MyIntList;
    	public Quaternion MyQuaternion;
    	public Bounds MyBounds;
    	public Rect MyRect;
    	public Color MyColor;
    	public Gradient MyGradient;
    	public AnimationCurve MyAnimationCurve;
    	public Transform MyObject;
	}
}
