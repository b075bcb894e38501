/*
 * Numbers the node kinds from 1 to 7; no member is 0.
 */
using System;

namespace GodSimpleJSON
{
    public enum JSONBinaryTag
    {
        Array = 1,
        Class = 2,
        Value = 3,
        IntValue = 4,
        DoubleValue = 5,
        BoolValue = 6,
        FloatValue = 7,
    }
}
