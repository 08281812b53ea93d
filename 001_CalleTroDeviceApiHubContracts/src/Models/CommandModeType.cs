/*
 * Converts command modes between the enum, the text "On", "Off", "Mute" and "Talk", and a bool.
 * Each constructor fills Value and ValueString from whichever form it receives. The bool form maps
 * true to On and false to Off.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class CommandModeType
{
    /// <summary>
    /// Single source for both directions: an enum value is found by key, and a text value by
    /// searching the values.
    /// </summary>
    private static readonly Dictionary<CommandMode, string> _mappedValues =
        new()
        {
            { CommandMode.On, "On" },
            { CommandMode.Off, "Off" },
            { CommandMode.Mute, "Mute" },
            { CommandMode.Talk, "Talk" }
        };

    /// <summary>
    /// ValueString keeps the caller's string. Since a lookup must succeed first, it always equals
    /// one of the mapped values.
    /// </summary>
    public CommandModeType(string type)
    {
        Value = GetCommandMode(type);
        ValueString = type;
    }

    public CommandModeType(bool? type)
    {
        // A null bool returns early, leaving Value at its default and ValueString unassigned.
        if (type == null)
        {
            return;
        }

        Value = GetCommandMode(type.Value);
        ValueString = _mappedValues[Value];
    }

    public CommandModeType(CommandMode value)
    {
        Value = value;
        ValueString = _mappedValues[value];
    }

    public CommandMode Value
    {
        get;
    }

    public string ValueString
    {
        get;
    }

    /// <summary>
    /// True only for On, so Off, Mute and Talk all read as false.
    /// </summary>
    public bool ValueBool => Value == CommandMode.On;

    private static CommandMode GetCommandMode(string name)
    {
        // The match is exact and case-sensitive: "Mute" maps to Mute, while "mute" throws
        // InvalidCommandModeException.
        if (_mappedValues.ContainsValue(name))
        {
            return _mappedValues.First(x => x.Value == name).Key;
        }

        throw new InvalidCommandModeException();
    }

    private static CommandMode GetCommandMode(bool valueMode)
    {
        return valueMode ? CommandMode.On : CommandMode.Off;
    }
}
