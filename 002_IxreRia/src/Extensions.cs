/*
 * Small helpers that repeat a string a given number of times, append a query parameter to a
 * URL-like string, and add one item to a list several times.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System.Security.Cryptography;

public static class StringExtension
{

    public static string Multiply(this string source, int multiplier)
    {
        // The capacity is set to the final length up front, and a multiplier of zero gives an
        // empty string.
        StringBuilder sb = new StringBuilder(multiplier * source.Length);
        for (int i = 0; i < multiplier; i++)
        {
            sb.Append(source);
        }

        return sb.ToString();
    }

    public static string addQuery(this string source, string appendString)
    {
        // For example, "a?x=1" plus "y=2" gives "a?x=1&y=2", "a?x=1&" gives the same result, and
        // "a" gives "a?y=2".
        if (source.Contains("?"))
        {
            return source + (source[source.Length - 1] != '&' ? "&" : string.Empty) + appendString;

        }
        else
        {
            return source + "?" + appendString;
        }
    }

}

public static class ListExtension
{

    /// <summary>
    /// For a reference type the same reference is added n times, and any n of zero or less adds
    /// nothing.
    /// </summary>
    public static void AddMultiple<T>(this List<T> list, T obj, int n)
    {
        for (int i = 0; i < n; i++)
        {
            list.Add(obj);
        }
    }

}
