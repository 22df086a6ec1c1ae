/*
 * Field attribute carrying a source field name and a hide-when-equal flag; may repeat on one
 * field.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = true)]
public class YcBoolHideAttribute : PropertyAttribute
{
    public string ConditionalSourceField;
    public bool HideWhenEqualToValue;
}
