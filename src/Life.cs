/*
 * Holds four integers, reports two differences between them, and copies all four into a new
 * instance.
 */
using System;
using UnityEngine;

[Serializable] public class Life {
    public int s, e, o, k;

    public int GetLength() {
        return o - e;
    }

    public int GetAge() {
        return e - s;
    }

    public Life DeepCopy() {
        return new Life {
            s = s, e = e, o = o,
            k = k,
        };
    }
}
