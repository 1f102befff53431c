/*
 * Enumerates the JSON value kinds: null, object, array, string, int, double and boolean.
 */
#region Using directives

using System;
using UnityEngine;

#endregion


namespace LitJson {
    public enum JsonType {
        NULL,
        Object,
        Array,
        String,
        Int,
        Double,
        Boolean,
    }
}
