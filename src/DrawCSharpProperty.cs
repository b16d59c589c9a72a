/*
 * Field attribute carrying only a property name, fixed at construction; it has no drawing logic of
 * its own.
 */
using System;
using UnityEngine;
using XNode;

[AttributeUsage(AttributeTargets.Field)]
public class DrawCSharpProperty : PropertyAttribute
{
    public string PropertyName { get; private set; }

    public DrawCSharpProperty(string propertyName)
    {
        PropertyName = propertyName;
    }

}
