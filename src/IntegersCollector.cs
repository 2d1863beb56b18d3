/*
 * Serializable wrapper around a list of ints, starting empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class IntegersCollector
{
    public List<int> list = new List<int>();
}
