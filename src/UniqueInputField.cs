using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inherits from Unity's base input field. Adds functionality that ensures the inputted text is unique within its overseers
/// reference system (in the context of this use case, you cannot have a tag field with the text 'tag' twice, because then the
/// system could not discriminate which tag to display and save). If a domain has some sort of 'uniqueness rule', use the
/// UniqueInputField component rather than the Unity default InputField component.
/// 
/// 'Uniqueness' can be applied in different ways within overseers. For data-driven environments in which obtention of a value
/// using the unique key MUST return exactly ONE value, uniqueness ensures that the key-value pair is exact and discriminates
/// against all other pairs. If you need content-unique entries (the 'tag' example from before), you can pass a fitting
/// 'uniquenessCheck' to the generateUniqueText method here.
/// </summary>
public class UniqueInputField : InputField
{
    // We allow the inputfield to be part of unique groups: By defining more than one group, different 'entities' of IDs can
    // be defined, e.g. differentiation between swarms and relations in the editor overseer. Note: Both groups must remain
    // INDEPENDENT with respect to their values: Overlap will likely break stuff
    private static Dictionary<int, List<UniqueInputField>> uniqueGroups;

    // Reference to a 'ghost' text that is shown in gray if the field is empty: Enables showing default values in the field
    private Text placeholderText;

    private string initialPlaceholder;

    [SerializeField]
    private int _uniqueGroup;

    /// <summary>
    /// A criterion character to split up fields that are named the same.
    /// </summary>
    char splitCharacter = '_';

    /// <summary>
    /// Allows the unique group to be set in the inspector or by other scripts.
    /// </summary>
    public int UniqueGroup
    {
        get
        {
            return _uniqueGroup;
        }
        set
        {
            _uniqueGroup = value;
        }
    }

    /// <summary>
    /// Enforces uniqueness of the field's text within a group registry
    /// and sets the initial placeholder value to the text that was given
    /// in the inspector.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // The registry is static and shared by every field in the process, so it outlives scenes
        // until the last member of a group is destroyed.
        if (uniqueGroups == null)
        {
            uniqueGroups = new Dictionary<int, List<UniqueInputField>>();
        }

        if (!uniqueGroups.ContainsKey(UniqueGroup))
        {
            uniqueGroups.Add(UniqueGroup, new List<UniqueInputField>());
        }
        // Registration must come before EnsureUniqueness, because the uniqueness checks index
        // uniqueGroups by this group and would throw on a missing key.
        uniqueGroups[UniqueGroup].Add(this);

        // Requires a placeholder with a Text component; initialPlaceholder is captured once here
        // and is the base name reused every time the field is emptied.
        placeholderText = placeholder.GetComponent<Text>();
        initialPlaceholder = placeholderText.text;

        // Initial value may not be unique
        EnsureUniqueness(text);

        // When editing ends, ensure uniqueness
        onEndEdit.AddListener(EnsureUniqueness);
    }

    /// <summary>
    /// This implementation cleans up empty unique groups.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (uniqueGroups == null)
        {
            return;
        }
        if (!uniqueGroups.ContainsKey(UniqueGroup))
        {
            return;
        }

        uniqueGroups[UniqueGroup].Remove(this);
        if (uniqueGroups[UniqueGroup].Count == 0)
        {
            // Dropping the empty list lets a later Start recreate the group from scratch.
            uniqueGroups.Remove(UniqueGroup);
        }
    }

    /// <summary>
    /// If the field is empty, it reverts to the originally assigned value and becomes a placeholder, else passed to the
    /// generateUniqueText method (using IsUniqueValue as its uniquenessCheck).
    /// </summary>
    /// <param name="proposedText">
    /// Usually just the text of the field, but can also be used mid-session to set a new text.
    /// </param>
    protected void EnsureUniqueness(string proposedText)
    {
        // An empty text keeps the field empty and only renames its placeholder, checking against
        // both the texts and the placeholders of the other fields.
        if (proposedText == string.Empty)
        {
            placeholderText.text = generateUniqueText(initialPlaceholder, IsUniquePlaceholder);
            placeholderText.enabled = true;
            return;
        }
        // Assigning text here can change what other fields see in later checks, so the order in
        // which fields run Start decides which one keeps the original name.
        text = generateUniqueText(proposedText, IsUniqueValue);
    }

    /// <summary>
    /// Appends an increasing counter to the text to give it a unique name. If the text already ends with an isolated
    /// counter element ("name_3"), that counter is stripped and counting restarts at 1 ("name_1"). Otherwise counting
    /// starts at 2 ("name_2").
    /// </summary>
    /// <param name="proposedText">
    /// The text that will be made unique.
    /// </param>
    /// <param name="uniquenessCheck">
    /// Some uniqueness method that checks whether the new string is considered unique (refer to the return types).
    /// </param>
    protected string generateUniqueText(string proposedText, Func<string, bool> uniquenessCheck)
    {
        // There are two sequences in a caption that might need to be made unique:
        // -> The original title
        // -> The "title_[Counter]" sequence if any title conflict exists
        // For now its assumed we're just responsible for the original name
        if (uniquenessCheck.Invoke(proposedText))
        {
            return proposedText;
        }

        // Counting restarts at 1 only when the text already carried a numeric suffix, so "name_3"
        // tries "name_1" first, while "name" tries "name_2" first.
        int uniqueCounter = 1;
        bool hadCounter;
        // Only the last split part is treated as a counter; "a_b_7" yields "a_b", and "a_b" stays
        // whole because "b" is not numeric.
        string pureText = ExtractPureText(proposedText, out hadCounter);
        if (!hadCounter)
        {
            uniqueCounter = 2;
        }

        // This loop stops if the new text has been made unique.
        do
        {
            // Each pass rebuilds from the stripped text rather than the previous attempt, so
            // suffixes never stack into "name_2_3".
            proposedText = pureText + splitCharacter + uniqueCounter.ToString();
            uniqueCounter++;
        }
        while (!uniquenessCheck.Invoke(proposedText));

        return proposedText;
    }

    /// <summary>
    /// Extracts pure text that excludes a possible tailing '_x' counter signifier (e.g. "topic_3" is extracted as "topic").
    /// </summary>
    /// <param name="fullText">
    /// The text that might contain a counter.
    /// </param>
    /// <param name="hadCounter">
    /// Whether the text ended with a counter.
    /// </param>
    protected string ExtractPureText(string fullText, out bool hadCounter)
    {
        string[] parts = fullText.Split(splitCharacter);
        hadCounter = false;

        // No counter given
        if (parts.Length == 1)
        {
            return fullText;
        }

        // int.TryParse also accepts forms like "-2" or " 3", so "name_-2" is treated as having a
        // counter.
        if (int.TryParse(parts[parts.Length - 1], out _))
        {
            hadCounter = true;
        }
        else
        {
            // Last part of the ID string is not numeric, so we're not looking att a counter
            return fullText;
        }

        string pureText = string.Empty;
        for (int i = 0; i < parts.Length - 1; i++)
        {
            pureText += parts[i];
            if (i < parts.Length - 2)
            {
                pureText += splitCharacter;
            }
        }

        return pureText;
    }

    /// <summary>
    /// Checks for the text of another input field (of the same class) to see if both are equal. If so,
    /// uniqueness is broken. A fitting 'uniquenessCheck' for generateUniqueText.
    /// </summary>
    /// <param name="proposedText">
    /// The text to compare with the other fields of the group.
    /// </param>
    protected bool IsUniqueValue(string proposedText)
    {
        List<UniqueInputField> uniqueGroup = uniqueGroups[UniqueGroup];

        foreach (UniqueInputField otherField in uniqueGroup)
        {
            // Compares by reference so the field never conflicts with its own current text.
            if (otherField == this)
            {
                continue;
            }

            if (proposedText == otherField.text)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Checks for the text of another input field's placeholders to see if both are equal. If so,
    /// uniqueness is also broken. Another 'uniquenessCheck' for generateUniqueText that checks for
    /// identical captions.
    /// </summary>
    /// <param name="proposedText">
    /// The text to compare with the texts and placeholders of the other fields of the group.
    /// </param>
    protected bool IsUniquePlaceholder(string proposedText)
    {
        List<UniqueInputField> uniqueGroup = uniqueGroups[UniqueGroup];

        foreach (UniqueInputField otherField in uniqueGroup)
        {
            if (otherField == this)
            {
                continue;
            }

            if (proposedText == otherField.text)
            {
                return false;
            }
            if (proposedText == otherField.placeholder.GetComponent<Text>().text)
            {
                return false;
            }
        }

        return true;
    }
}
