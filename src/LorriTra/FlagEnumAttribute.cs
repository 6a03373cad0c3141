/*
 * Marker attribute that carries no data of its own.
 */
using UnityEngine;


namespace LorriTra
{
  public class FlagEnumAttribute : PropertyAttribute
  {
    public FlagEnumAttribute() {}
  }
}
