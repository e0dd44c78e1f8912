/// <summary>
/// Holds one process-wide static map from string keys to integers.
/// </summary>
internal class NameRegistry
{
    /// <summary>
    /// Static, so all code in the assembly shares this one dictionary; each key maps to one value.
    /// </summary>
    internal static System.Collections.Generic.Dictionary<string, int> NameIndex;
}
