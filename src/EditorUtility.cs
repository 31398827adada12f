/*
 * Bridges Unity UI widgets and the plain strings of a scenario definition: it finds named objects
 * in a hierarchy, reads and writes widget values selected by the Type enum, and normalises or
 * parses number lists. ExtractValue and InsertValue both locate their target with FindInChildren
 * and then pick the component named by Type. Because of this, reading and writing use the same
 * names and the same string forms, such as "True"/"False" for toggles and dot-decimal numbers for
 * sliders. ExtractNumbers underlies the tuple formatting and parsing methods, which all depend on
 * how it cuts text into numeric substrings.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class EditorUtility
{
    /// <summary>
    /// Calculates the distance between two objects in a hierarchy. Walks upwards from object1 through its parents and
    /// searches downwards from each of them for object2; the result is the number of upward hops plus the depth at which
    /// object2 was found. Returns -1 if object2 could not be found.
    /// </summary>
    public static int HierarchyDistance(GameObject object1, GameObject object2)
    {
        int upwardHops = 0;
        GameObject searchOrigin = object1;
        while (true)
        {
            // Each pass searches below the current origin. A GameObject has one parent, so the
            // target sits at only one depth under a given origin, and the first hit is exact.
            // Example: for a sibling, the search below object1 fails, one hop up finds it at depth
            // 1, giving 2.
            int distance = HierarchyDistanceRecursive(searchOrigin, object2, 1);
            if (distance != -1)
            {
                return upwardHops + distance;
            }

            // Reaching the root without a match means object2 is not below any ancestor of
            // object1.
            if (searchOrigin.transform.parent == null)
            {
                return -1;
            }

            upwardHops++;
            searchOrigin = searchOrigin.transform.parent.gameObject;
        }
    }

    /// <summary>
    /// A recursive helper function.
    /// </summary>
    static int HierarchyDistanceRecursive(GameObject searchOrigin, GameObject target, int depth)
    {
        // All direct children are compared before any subtree is entered. The origin itself is
        // never compared.
        for (int i = 0; i < searchOrigin.transform.childCount; i++)
        {
            if (searchOrigin.transform.GetChild(i).gameObject == target)
            {
                return depth;
            }
        }

        for (int i = 0; i < searchOrigin.transform.childCount; i++)
        {
            GameObject child = searchOrigin.transform.GetChild(i).gameObject;
            int distance = HierarchyDistanceRecursive(child, target, depth + 1);
            if (distance != -1)
            {
                return distance;
            }
        }

        return -1;
    }

    /// <summary>
    /// Finds any child by name in a hierarchy. Only checks names, not tags.
    /// </summary>
    public static GameObject FindInChildren(GameObject searchOrigin, string objectName)
    {
        GameObject componentHolder = FindInChildrenRecursive(searchOrigin, objectName);
        if (componentHolder == null)
        {
            // This only logs. The null is still returned, and callers must handle it.
            Debug.Log("EditorUtility: FindInChildren could not find the object " + objectName + " in the hierarchy of " + searchOrigin + "!");
        }

        return componentHolder;
    }

    /// <summary>
    /// Helper method.
    /// </summary>
    static GameObject FindInChildrenRecursive(GameObject searchOrigin, string objectName)
    {
        // Transform.Find checks only the direct children here (or a '/'-separated path). Deeper
        // levels are reached by the loop below, depth first, so when names repeat the first match
        // in that order wins. The origin itself is never matched.
        Transform result = searchOrigin.transform.Find(objectName);
        if (result != null)
        {
            return result.gameObject;
        }

        for (int i = 0; i < searchOrigin.transform.childCount; i++)
        {
            GameObject child = searchOrigin.transform.GetChild(i).gameObject;
            GameObject found = FindInChildrenRecursive(child, objectName);
            if (found != null)
            {
                return found;
            }
        }

        return null;
    }



    public static string ID(InputField inputField)
    {
        string text = inputField.text;
        if (text == string.Empty)
        {
            // An empty field reports its grey placeholder text instead, so a field showing a
            // default name still yields that name. The placeholder must carry a Text component, or
            // reading its text throws.
            text = inputField.placeholder.GetComponent<Text>().text;
        }

        return text;
    }



    /// <summary>
    /// Returns the widget's value as a string, or null when the named object or the requested
    /// component is missing. Each type check stands alone: if the component for the chosen type is
    /// absent, control falls through to the final log and null.
    /// </summary>
    public static string ExtractValue(GameObject rootOfSearch, string idHolderName, Type type)
    {
        // This is not entirely safe: The swarm tag field must remain transformed as an InputField, otherwise the ID function
        // will fail
        GameObject componentHolder = EditorUtility.FindInChildren(rootOfSearch, idHolderName);

        if (componentHolder == null)
        {
            Debug.Log("EditorUtility: ExtractValue could not find the object " + idHolderName + " with the type " + type.ToString() + " in the hierarchy!");
            return null;
        }

        if (type == Type.InputField)
        {
            InputField inputField = componentHolder.GetComponent<InputField>();
            if (inputField != null)
            {
                return EditorUtility.ID(inputField);
            }
        }

        if (type == Type.Text)
        {
            Text text = componentHolder.GetComponent<Text>();
            if (text != null)
            {
                return text.text;
            }
        }

        if (type == Type.Dropdown)
        {
            Dropdown dropdown = componentHolder.GetComponent<Dropdown>();
            if (dropdown != null)
            {
                // The option's caption is returned, not its index, so InsertValue can later select
                // it by text.
                return dropdown.options[dropdown.value].text;
            }
        }

        if (type == Type.Toggle)
        {
            Toggle toggle = componentHolder.GetComponent<Toggle>();
            if (toggle != null)
            {
                // Gives "True" or "False", which InsertValue's toggle branch accepts.
                return toggle.isOn.ToString();
            }
        }

        if (type == Type.NumberSlider)
        {
            NumberSlider numberslider = componentHolder.GetComponent<NumberSlider>();
            if (numberslider != null)
            {
                // Uses the invariant culture so a fraction always has a dot, matching the parse in
                // InsertValue.
                return numberslider.GetValue().ToString(CultureInfo.InvariantCulture);
            }
        }

        Debug.Log("EditorUtility: ExtractValue could not find the object " + idHolderName + " with the type " + type.ToString() + " in the hierarchy!");
        return null;
    }

    public static void InsertValue(GameObject rootOfSearch, string idHolderName, Type type, string value)
    {
        // Writes a string into the named widget. A missing object is logged, but a missing
        // component of the requested type is skipped without a log.
        GameObject componentHolder = EditorUtility.FindInChildren(rootOfSearch, idHolderName);

        if (componentHolder == null)
        {
            Debug.Log("EditorUtility: InsertValue could not find the object " + idHolderName + " with the type " + type.ToString() + " in the hierarchy!");
            return;
        }

        if (type == Type.InputField)
        {
            InputField inputField = componentHolder.GetComponent<InputField>();
            if (inputField != null)
            {
                inputField.text = value;
            }
        }

        if (type == Type.Text)
        {
            Text text = componentHolder.GetComponent<Text>();
            if (text != null)
            {
                text.text = value;
            }
        }

        if (type == Type.Dropdown)
        {
            Dropdown dropdown = componentHolder.GetComponent<Dropdown>();
            if (dropdown != null)
            {
                // Every option is compared and the loop never breaks, so with duplicate captions
                // the last match is selected. With no match, the current selection stays.
                for (int i = 0; i < dropdown.options.Count; i++)
                {
                    if (dropdown.options[i].text == value)
                    {
                        dropdown.value = i;
                    }
                }
                // Updates the visible caption after the value was set in code.
                dropdown.RefreshShownValue();
            }
        }

        if (type == Type.Toggle)
        {
            Toggle toggle = componentHolder.GetComponent<Toggle>();
            if (toggle != null)
            {
                // Only "True" or "true" switch the toggle on. Anything else, null included,
                // switches it off.
                if (value == "True" || value == "true")
                {
                    toggle.isOn = true;
                }
                else
                {
                    toggle.isOn = false;
                }
            }
        }

        if (type == Type.NumberSlider)
        {
            NumberSlider numberslider = componentHolder.GetComponent<NumberSlider>();
            if (numberslider != null)
            {
                // Scenario files hold numbers with a dot, whatever the culture; float.Parse throws on
                // null or non-numeric text.
                numberslider.SetValue(float.Parse(value, CultureInfo.InvariantCulture));
            }
        }
    }

    public static int IndexOfID(List<GameObject> list, string idHolderName, Type idHolderType, string idToSearch)
    {
        for (int i = 0; i < list.Count; i++)
        {
            // Each item is read with ExtractValue, so a missing holder yields null. If idToSearch
            // is also null, that item counts as a match.
            string nextID = ExtractValue(list[i], idHolderName, idHolderType);
            if (idToSearch == nextID)
            {
                return i;
            }
        }

        return -1;
    }



    public static string FormatNumberTuples(string rawDefinition, int numbersPerTuple = 2)
    {
        string definition = string.Empty;
        List<string> numbers = ExtractNumbers(rawDefinition);

        // Only complete tuples are written. With numbers 1 2 3 4 5 and two per tuple, n takes 0
        // and 2, giving "(1, 2), (3, 4)" and dropping 5. No numbers give an empty string.
        for (int n = 0; n + numbersPerTuple <= numbers.Count; n += numbersPerTuple)
        {
            definition += '(';
            for (int m = 0; m < numbersPerTuple; m++)
            {
                definition += FormatNumber(numbers[n + m]);
                if (m + 1 < numbersPerTuple)
                {
                    definition += ", ";
                }
            }
            definition += ')';
            // A separator is added only when another full tuple follows, so the result never ends
            // with ", ".
            if (n + numbersPerTuple * 2 <= numbers.Count)
            {
                definition += ", ";
            }
        }

        return definition;
    }

    public static string FormatNumber(string rawNumber)
    {
        string number = string.Empty;
        bool haveSeparator = false;
        // Keeps the first dot and drops any later ones: "1.2.3" becomes "1.23".
        for (int i = 0; i < rawNumber.Length; i++)
        {
            if (rawNumber[i] == '.' && haveSeparator)
            {
                continue;
            }
            if (rawNumber[i] == '.')
            {
                haveSeparator = true;
            }
            number += rawNumber[i];
        }

        return number;
    }

    public static List<string> ExtractNumbers(string input)
    {
        List<string> numbers = new List<string>();

        // input must not be null, since its Length is read here.
        for (int n = 0; n < input.Length; n++)
        {
            // A number begins at a decimal digit. A dot directly before it is not included, so
            // ".5" yields "5".
            if (int.TryParse(input[n].ToString(), out _))
            {
                int begin = n;
                // Dots are consumed as part of the number, so a run like "1.2.3" can come out
                // whole. FormatNumber reduces such a run to one dot.
                for (; n < input.Length; n++)
                {
                    if (input[n] == '.')
                    {
                        continue;
                    }
                    if (!int.TryParse(input[n].ToString(), out _))
                    {
                        break;
                    }
                }

                // Includes a negative sign that directly precedes the number
                if (begin - 1 >= 0 && input[begin - 1] == '-')
                {
                    begin--;
                }

                // n now points at the first character after the number, and the outer n++ steps
                // past it; that character was not a digit, so no number is lost. Example: "(0.5,
                // -2)" yields "0.5" and "-2".
                numbers.Add(input.Substring(begin, n - begin));
            }
        }

        return numbers;
    }

    public static Color ParseRGB(string input)
    {
        List<string> numbers = ExtractNumbers(input);
        // Exactly three numbers are required; any other count returns magenta. Components are used
        // as parsed, with no scaling, and alpha is fixed at 1.
        if (numbers.Count != 3)
        {
            return Color.magenta;
        }

        Color parsedRGB = new Color
        {
            r = float.Parse(numbers[0], CultureInfo.InvariantCulture),
            g = float.Parse(numbers[1], CultureInfo.InvariantCulture),
            b = float.Parse(numbers[2], CultureInfo.InvariantCulture),
            a = 1.0f
        };

        return parsedRGB;
    }

    public static List<Vector2> ParseNumberTuples2(string input)
    {
        List<string> numbers = ExtractNumbers(input);
        List<Vector2> result = new List<Vector2>();

        // Numbers are taken in pairs, so an odd count leaves the last one unused. float.Parse
        // throws on a number that kept several dots.
        for (int i = 0; i + 1 < numbers.Count; i += 2)
        {
            Vector2 nextTuple = new Vector2();

            nextTuple.x = float.Parse(numbers[i], CultureInfo.InvariantCulture);
            nextTuple.y = float.Parse(numbers[i + 1], CultureInfo.InvariantCulture);

            result.Add(nextTuple);
        }

        return result;
    }

    public static List<Vector3> ParseNumberTuples3(string input)
    {
        List<string> numbers = ExtractNumbers(input);
        List<Vector3> result = new List<Vector3>();

        // Works like the pair version with triples: one or two leftover numbers are ignored.
        for (int i = 0; i + 2 < numbers.Count; i += 3)
        {
            Vector3 nextTuple = new Vector3();

            nextTuple.x = float.Parse(numbers[i], CultureInfo.InvariantCulture);
            nextTuple.y = float.Parse(numbers[i + 1], CultureInfo.InvariantCulture);
            nextTuple.z = float.Parse(numbers[i + 2], CultureInfo.InvariantCulture);

            result.Add(nextTuple);
        }

        return result;
    }

    // ~~~~~~~~~
    // Datatypes
    // ~~~~~~~~~

    public enum Type
    {
        Text,
        InputField,
        Dropdown,
        Toggle,
        NumberSlider,
    }
}
