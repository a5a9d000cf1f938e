/*
 * Marks an enum field with the enum type it holds as a bit mask.
 */
using System;
using UnityEngine;

namespace AntWar
{
public class BitMaskAttribute : PropertyAttribute
{
    public BitMaskAttribute(System.Type enumType) {
        EnumType = enumType;
    }

    public System.Type EnumType { get; set; }
}
}
