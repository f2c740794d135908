/*
 * Holds two parallel lists, amounts and values. DeepCopy gives the copy new lists with the same
 * elements and keeps a null list null.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class CompactGrid<T>
{
    public List<int> amounts;
    public List<T> values;
    public CompactGrid<T> DeepCopy()
    {
        CompactGrid<T> copiedData = new CompactGrid<T>();
        copiedData.amounts = amounts == null ? null : new List<int>(amounts);
        copiedData.values = values == null ? null : new List<T>(values);
        return copiedData;
    }
}
