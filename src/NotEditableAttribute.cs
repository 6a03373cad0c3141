/*
 * Marker attribute for serialized fields; it carries no data or behavior of its own.
 */
using UnityEngine;

public class NotEditableAttribute : PropertyAttribute {

    public NotEditableAttribute() {

    }

}
