/*
 * Turns a restriction string such as "<=(5)" or "between?(1,10)" into one or two parsed values of
 * T plus a comparison delegate, then tests a value taken from the profile against them. The
 * constructor runs ParseValue once. MeetsRestriction asks the subclass for the current value
 * through GetComparableValue and passes it to m_compare. Any parse failure leaves m_compare null,
 * so MeetsRestriction then returns false for every profile.
 */
using UnityEngine;
using System;
using System.ComponentModel;
using System.Collections.Generic;

internal abstract class ComparableRestriction<T> : IProductRestriction
    where T : System.IComparable<T>
{
    /// <summary>
    /// Supplies the left-hand side of the comparison. It is read fresh on each MeetsRestriction
    /// call.
    /// </summary>
    protected abstract T GetComparableValue(BackendPublicProfile profile);

    //list holding the values of present and potentially a user-specified right hand side value
    protected List<T> m_comparables = new List<T>();

    public ComparableRestriction(string comparableValue)
    {
        ParseValue(comparableValue);
    }

    void IProductRestriction.Init(BackendProduct associatedProduct)
    {
        m_associatedProduct = associatedProduct;
    }

    protected BackendProduct m_associatedProduct;
    /// <summary>
    /// Stays null until ParseValue finds both a known operator and the right number of parsable
    /// values.
    /// </summary>
    protected Func<T, bool> m_compare;
    bool IProductRestriction.MeetsRestriction(BackendPublicProfile profile)
    {
        var meetsRestriction = false;
        if(m_compare == null)
        { return meetsRestriction; }

        meetsRestriction = m_compare(GetComparableValue(profile));
        return meetsRestriction;
    }

    IProductRestriction IProductRestriction.Clone()
    {
        // This is a shallow copy. The clone shares m_comparables with the original, and m_compare
        // still targets the original instance's methods.
        return this.MemberwiseClone() as IProductRestriction;
    }

    string IProductRestriction.GetPrettyPrintString()
    {
        // ProductRestrictions.HasRestriction matches restrictions by this text. Every
        // ComparableRestriction subclass therefore counts as the same restriction there.
        return "You do not meet the prerequisites for this item";
    }

    protected void ParseValue(string comparableValue)
    {
        // Splitting on both parentheses with empty entries removed turns "<=(5)" into ["<=", "5"]
        // and "between?(1,10)" into ["between?", "1,10"]. Input without parentheses yields one
        // element and fails the length check.
        var split = comparableValue.Split(new[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries); //parse out the prefix and suffix parts
        var fullyParsed = true;

        //if there are any more than two values in particular - we don't want to fuss since we can't actually assume we can parse them in the next step
        if(split != null && split.Length == 2)
        {
            var prefix = split[0];
            var suffix = split[1];

            // This is an exact, case-sensitive match of the whole prefix, including the question
            // mark.
            if(String.Compare(prefix, "between?", false) == 0)
            {
                var suffixParts = suffix.Split(','); //split the suffix out into its parts, hopefully
                if(split != null && split.Length == 2)
                {
                    // Parts are passed to the converter as they stand, without trimming. The first
                    // part that fails to parse stops the loop, but values already added stay in
                    // m_comparables.
                    foreach(var suffixPart in suffixParts)
                    {
                        T parsedRHVal;
                        if(DoParse(typeof(T), suffixPart, out parsedRHVal))
                        {
                            m_comparables.Add(parsedRHVal);
                        }
                        else
                        { fullyParsed = false; break; }
                    }

                    // Exactly two values are required. "between?(1,5,9)" parses all three values
                    // but never sets a comparison.
                    if(fullyParsed && m_comparables.Count == 2)
                    {
                        m_compare = IsBetween;
                    }
                }
                else
                {
                    fullyParsed = false;
                }
            }
            else
            {
                T parsedRHVal;
                if(DoParse(typeof(T), suffix, out parsedRHVal))
                {
                    m_comparables.Add(parsedRHVal);
                    // The operator is only assigned while this is the sole stored value.
                    if(m_comparables.Count == 1)
                    {
                        // Prefixes are matched literally, so "=" or "<>" fall to default and leave
                        // m_compare null.
                        switch(prefix)
                        {
                        case "<":
                            m_compare = IsLessThan;
                            break;
                        case "<=":
                            m_compare = IsLessThanOrEqualTo;
                            break;
                        case "==":
                            m_compare = IsEqualTo;
                            break;
                        case ">=":
                            m_compare = IsGreaterThanOrEqualTo;
                            break;
                        case ">":
                            m_compare = IsGreaterThan;
                            break;
                        default:
                            fullyParsed = false;
                            break;
                        }
                    }
                    else
                    {
                        fullyParsed = false;
                    }
                }
                else
                { fullyParsed = false; }
            }
        }
        else
        {
            fullyParsed = false;
        }
    }

    /// <summary>
    /// Uses the TypeDescriptor converter for T to convert from string. For T = string the input
    /// comes back unchanged. Any exception during conversion is swallowed and reported as false
    /// with result left at default(T).
    /// </summary>
    private bool DoParse(System.Type targetType, string input, out T result)
    {
        var parsed = false;
        result = default(T);
        try
        {
            var converter = TypeDescriptor.GetConverter(targetType);
            if(converter == null) { return parsed; }

            if (converter.CanConvertFrom(typeof (string)))
            {
                result = (T) converter.ConvertFromString(input);
                parsed = true;
            }
        }
        catch(Exception) { }

        return parsed;
    }

    protected bool IsBetween(T givenValue)
    {
        // Both ends are exclusive and the first value must be the lower bound. With values (1,10),
        // an input of 1 or 10 fails and 5 passes. If the bounds are reversed, no input can pass.
        return givenValue.CompareTo(m_comparables[0]) > 0 && givenValue.CompareTo(m_comparables[1]) < 0;
    }

    protected bool IsLessThan(T givenValue)
    {
        return givenValue.CompareTo(m_comparables[0]) < 0;
    }

    protected bool IsLessThanOrEqualTo(T givenValue)
    {
        return givenValue.CompareTo(m_comparables[0]) <= 0;
    }

    protected bool IsEqualTo(T givenValue)
    {
        return givenValue.CompareTo(m_comparables[0]) == 0;
    }

    protected bool IsGreaterThanOrEqualTo(T givenValue)
    {
        return givenValue.CompareTo(m_comparables[0]) >= 0;
    }

    protected bool IsGreaterThan(T givenValue)
    {
        return givenValue.CompareTo(m_comparables[0]) > 0;
    }
}
