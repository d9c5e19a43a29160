/*
 * Holds three shared, static string-to-integer lookup tables for command names.
 */
using System.Collections.Generic;

internal class AllCommands
{
    internal static Dictionary<string, int> STANDARD;
    internal static Dictionary<string, int> ALL;
    internal static Dictionary<string, int> OEM;
}
