/*
 * Immutable record of one form field: its name, kind, current value and option list.
 */
using System.Collections.Generic;

namespace CYBEVO.Plugins.Actions;

public sealed record FormFieldInfo(string Name, string Kind, string Value, List<string> Options);
