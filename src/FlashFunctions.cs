// Description	: Contains list of generic functions

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Generic helpers without state.
/// </summary>
public class FlashFunctions
{
    // Function   : Returns a copy of a list but in the reverse order
    // Description: In c++ terms, it performs a:
    //              std::reverse_copy(a_List.begin(), a_List.end()
    // Return     : Copied list in reverse order
    // Parameters : a_List	: List of objects to be reversed and copied
    public static List<T>   ReverseList<T>(List<T> a_List)
    {
        // Capacity is preset to the source count to avoid regrowth. The source list itself is left
        // untouched.
        List<T> reversedList =
            new List<T>(a_List.Count);

        for (int i = a_List.Count - 1; i >= 0; --i)
            reversedList.Add(a_List[i]);

        return reversedList;
    }
}
