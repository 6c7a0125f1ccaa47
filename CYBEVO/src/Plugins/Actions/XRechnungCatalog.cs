/*
 * Holds the XRechnung term catalogue as two static lists, one of groups and one of terms, and
 * answers tree queries on them by dotted key path. The static constructor fills both lists once,
 * through G and T, and then derives the Required flags and the numeric key set. Validate walks a
 * JObject invoice along that tree. It reports absent mandatory terms and groups as errors, and
 * numbers or dates it cannot read as warnings. CalculateTotals rewrites line net amounts, document
 * totals and the VAT breakdown in place from the lines, allowances and charges.
 * ConvertDecimalCommaToPoint normalises numeric strings by key, IsRepeating reflects over the
 * Invoice type, and SampleInvoice parses an embedded invoice that carries every term Validate
 * treats as mandatory.
 */
using System.Globalization;
using System.Reflection;
using CYBEVO.Classes;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions
{
    /// <summary>A business group of the XRechnung catalogue (BG-n).</summary>
    public sealed class XRechnungGroup
    {
        /// <summary>"BG-4".</summary>
        public string Id { get; init; } = "";
        /// <summary>"BG4", the JSON key.</summary>
        public string Key { get; init; } = "";
        /// <summary>Keys from the invoice root, "BG4.BG5".</summary>
        public string Path { get; init; } = "";
        /// <summary>
        /// Display name as given in the catalogue, used in validation messages after the Id.
        /// </summary>
        public string Name { get; init; } = "";
        /// <summary>"1..1", "0..n", …</summary>
        public string Cardinality { get; init; } = "";
        /// <summary>Present in every invoice: its minimum is 1 and so is every group above it.</summary>
        public bool Required { get; internal set; }
        /// <summary>
        /// Set by G when the cardinality ends in 'n'. Walk then numbers each entry in its message
        /// prefixes, and reports an absent mandatory repeating group as one error instead of
        /// walking its terms.
        /// </summary>
        public bool Repeating { get; init; }
        /// <summary>
        /// Free text shown with the group; nothing in the checks or calculations reads it.
        /// </summary>
        public string? Description { get; init; }
    }

    /// <summary>A business term of the XRechnung catalogue (BT-n).</summary>
    public sealed class XRechnungField
    {
        /// <summary>"BT-35", "BT-29-1".</summary>
        public string Id { get; init; } = "";
        /// <summary>"BT35", "BT29-1": the Id without its first hyphen, the key the CII builder reads.</summary>
        public string Key { get; init; } = "";
        /// <summary>"BG4.BG5.BT35".</summary>
        public string Path { get; init; } = "";
        /// <summary>
        /// Used by Walk in every message about this term, after the Id.
        /// </summary>
        public string Name { get; init; } = "";
        /// <summary>EN 16931 data type: Text, Identifier, Date, Code, Amount, Unit Price Amount, Quantity, Percentage, Document Reference, Binary Object.</summary>
        public string Type { get; init; } = "Text";
        /// <summary>
        /// Defaults to an optional single value. MinOne reads only the first character, so any
        /// cardinality beginning with '1' makes the term mandatory.
        /// </summary>
        public string Cardinality { get; init; } = "0..1";
        /// <summary>Present in every invoice: its own minimum is 1 and so is every group above it.</summary>
        public bool Required { get; internal set; }
        /// <summary>Minimum 1 inside a group that may be absent.</summary>
        public bool RequiredWithParent { get; internal set; }
        /// <summary>The key of the group it sits in; null at document level.</summary>
        public string? ParentKey { get; init; }
        /// <summary>
        /// Free text for display; Validate and CalculateTotals never read it.
        /// </summary>
        public string? Description { get; init; }
        /// <summary>
        /// An illustrative value for the term. The catalogue text sets one for every term.
        /// </summary>
        public string? Example { get; init; }
        /// <summary>"code description" entries; null for free input.</summary>
        public IReadOnlyList<string>? Options { get; init; }
    }

    /// <summary>What <see cref="XRechnungCatalog.Validate"/> found.</summary>
    public sealed class XRechnungValidationResult
    {
        /// <summary>
        /// Each entry is one sentence, prefixed with the group and entry number when the term sits
        /// in a numbered or optional group, e.g. "BG-25 #2: BT-129 Invoiced quantity is missing".
        /// </summary>
        public List<string> Errors { get; } = new();
        /// <summary>
        /// Values that are present but unreadable (numbers ReadDecimal rejects, dates IsDate
        /// rejects); they do not affect IsValid.
        /// </summary>
        public List<string> Warnings { get; } = new();
        /// <summary>
        /// Warnings are ignored here, so an invoice with only unreadable numbers still counts as
        /// valid.
        /// </summary>
        public bool IsValid => Errors.Count == 0;
    }

    /// <summary>
    /// The XRechnung 3.0.2 term catalogue: EN 16931's groups and terms with XRechnung 3.0's mandatory additions, in
    /// the keys of Classes/Invoice.cs (BT1, BG4.BG5.BT35; repeating groups as arrays); plus the checks and
    /// calculations the action and the page run on an invoice in those keys.
    /// </summary>
    public static class XRechnungCatalog
    {
        /// <summary>
        /// One of the three specification identifiers CheckSpecificationId accepts, compared
        /// exactly after trimming.
        /// </summary>
        public const string XRechnungId = "urn:cen.eu:en16931:2017#compliant#urn:xeinkauf.de:kosit:xrechnung_3.0";
        /// <summary>
        /// Built by appending the conformance suffix to XRechnungId, so it changes whenever
        /// XRechnungId does.
        /// </summary>
        public const string XRechnungExtensionId = XRechnungId + "#conformant#urn:xeinkauf.de:kosit:extension:xrechnung_3.0";
        /// <summary>
        /// The bare EN 16931 identifier, also accepted as a specification id.
        /// </summary>
        public const string En16931Id = "urn:cen.eu:en16931:2017";

        /// <summary>
        /// Filled only by G in the static constructor, in registration order. Parents are
        /// registered before their children, which the Required pass at the end of the constructor
        /// depends on.
        /// </summary>
        static readonly List<XRechnungGroup> groups = new();
        /// <summary>
        /// Filled only by T, in registration order. Each term takes the group set by the latest G
        /// call, or the document level before the first G.
        /// </summary>
        static readonly List<XRechnungField> fields = new();

        /// <summary>
        /// Every group in registration order, nested groups directly after their parent.
        /// </summary>
        public static IReadOnlyList<XRechnungGroup> Groups => groups;
        /// <summary>All terms, in tree order.</summary>
        public static IReadOnlyList<XRechnungField> Fields => fields;
        /// <summary>The root groups in order.</summary>
        public static IEnumerable<XRechnungGroup> TopLevelGroups => groups.Where(g => !g.Path.Contains('.'));

        /// <summary>
        /// Direct children only. ChildGroups("BG25") yields BG26 to BG31 but not BG25.BG31.BG32. A
        /// null or "" path means the top level.
        /// </summary>
        public static IEnumerable<XRechnungGroup> ChildGroups(string groupPath) =>
            groups.Where(g => ParentPath(g.Path) == (groupPath ?? ""));

        /// <summary>The terms directly in the group; "" = the document-level terms.</summary>
        public static IEnumerable<XRechnungField> FieldsOf(string groupPath) =>
            fields.Where(f => ParentPath(f.Path) == (groupPath ?? ""));

        /// <summary>
        /// Cuts the path at its last dot: "BG25.BG31.BG32" gives "BG25.BG31", and "BT1" (no dot)
        /// gives "", the document level.
        /// </summary>
        static string ParentPath(string path)
        {
            // The last dot separates the final key from its parent path; -1 means the path is a
            // single key.
            var i = path.LastIndexOf('.');
            // A range slice up to, but excluding, the dot.
            return i < 0 ? "" : path[..i];
        }

        // ------------------------------------------------------------------
        // Lookups
        // ------------------------------------------------------------------

        /// <summary>
        /// True when the last key of <paramref name="modelPath"/> (keys from the invoice root, no row numbers,
        /// case ignored) is a list in the key tree of <see cref="Invoice"/>; false for any path not in the tree.
        /// </summary>
        public static bool IsRepeating(string modelPath)
        {
            // A null, empty or blank path never reaches reflection and is reported as not
            // repeating.
            if (string.IsNullOrWhiteSpace(modelPath)) return false;
            // The walk starts at the Invoice type and moves one property type down per key.
            var type = typeof(Invoice);
            // Row numbers are not expected in the path, so each segment must be a property name.
            var keys = modelPath.Split('.');
            for (int i = 0; i < keys.Length; i++)
            {
                // Only public instance properties are matched, case-insensitively, so "bg25" finds
                // a property named BG25.
                var prop = type.GetProperty(keys[i], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                // Any key that is not a property ends the walk with false, whatever the remaining
                // keys.
                if (prop == null) return false;
                var t = prop.PropertyType;
                // Only a constructed List<T> counts as repeating; arrays or other collection types
                // do not.
                bool isList = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
                // Only the last key decides the answer. Intermediate lists are stepped through,
                // not reported.
                if (i == keys.Length - 1) return isList;
                // After a list key the walk continues in the list's element type, so "BG25.BG29"
                // asks about BG29 on the line type, not on List<T>.
                type = isList ? t.GetGenericArguments()[0] : t;
                // A string property has no sub-keys that could be lists, so a path going further
                // below it is answered false here.
                if (type == typeof(string)) return false;
            }
            // Reached only when the loop ends without returning, which cannot happen for a
            // non-empty key array. It is kept for the compiler.
            return false;
        }

        /// <summary>True when the object holds a non-blank scalar at any depth.</summary>
        public static bool HasValue(JObject obj) => obj != null && HasScalar(obj);

        /// <summary>
        /// Recursive test. A JSON null or undefined is empty, a string counts only if it has
        /// non-whitespace characters, and numbers and booleans always count, including 0 and false.
        /// A container counts if any child does, so {"a":[{"b":" "}]} is empty but {"a":[0]} is
        /// not.
        /// </summary>
        static bool HasScalar(JToken? t) => t switch
        {
            null => false,
            JValue v => v.Type switch
            {
                JTokenType.Null or JTokenType.Undefined => false,
                JTokenType.String => !string.IsNullOrWhiteSpace((string?)v.Value),
                _ => true
            },
            JContainer c => c.Children().Any(HasScalar),
            _ => false
        };

        /// <summary>null for the XRechnung 3.0 id, its extension id and EN 16931's; else a message.</summary>
        public static string? CheckSpecificationId(string customizationId)
        {
            // A null id becomes "" and surrounding whitespace is removed before comparing; the
            // comparison itself is case-sensitive.
            var id = (customizationId ?? "").Trim();
            // null means accepted. Any of the three identifiers passes, each matched in full.
            if (id == XRechnungId || id == XRechnungExtensionId || id == En16931Id) return null;
            // The message quotes the id as passed in, untrimmed; a null id appears as empty
            // quotes.
            return $"CustomizationID '{customizationId}' is not supported. Use {XRechnungId} (XRechnung 3.0), " +
                   $"{XRechnungExtensionId} (XRechnung 3.0 extension) or {En16931Id} (EN 16931).";
        }

        // ------------------------------------------------------------------
        // Validation
        // ------------------------------------------------------------------

        static bool MinOne(string cardinality) => cardinality.StartsWith('1');

        /// <summary>
        /// These four types are the ones checked with ReadDecimal in Walk and collected into
        /// NumericKeys for decimal-comma conversion. Their values are read by the CII builder's
        /// decimal reader.
        /// </summary>
        static bool IsNumeric(XRechnungField f) => f.Type is "Amount" or "Unit Price Amount" or "Quantity" or "Percentage";

        /// <summary>
        /// Missing mandatory terms and groups as errors; numbers and dates the CII builder cannot read as warnings.
        /// BG-2 (from ProfileID/CustomizationID), BT-5 (EUR) and BT-146 when BT-148 is given are supplied by the
        /// builder and not reported.
        /// </summary>
        public static XRechnungValidationResult Validate(JObject invoice)
        {
            // A fresh result per call, so nothing carries over between validations.
            var result = new XRechnungValidationResult();
            // A null invoice is walked as an empty object, so every mandatory top-level term and
            // group is reported as missing. The prefix starts empty.
            Walk("", invoice ?? new JObject(), "", result);
            return result;
        }

        /// <summary>
        /// Checks the terms directly in groupPath on obj, then recurses into each child group's
        /// entries. prefix is the message lead naming the enclosing numbered or optional group, and
        /// always ends in ": " when non-empty.
        /// </summary>
        static void Walk(string groupPath, JObject obj, string prefix, XRechnungValidationResult r)
        {
            // Terms come in catalogue order, so messages follow the catalogue sequence within each
            // group.
            foreach (var f in FieldsOf(groupPath))
            {
                // BT-5 is never checked because the builder supplies EUR. BT-146 is skipped when
                // BT-148 is in the same price object, since the net price is derived from the
                // gross price.
                if (f.Key == "BT5" || (f.Key == "BT146" && HasScalar(obj["BT148"]))) continue;
                // Keys are matched exactly against the catalogue's key, e.g. "BT34-1".
                var token = obj[f.Key];
                // Absent, null, blank strings and objects holding only blanks all count as
                // missing.
                if (!HasScalar(token))
                {
                    // Only terms whose cardinality starts with '1' are reported. Optional missing
                    // terms pass silently.
                    if (MinOne(f.Cardinality)) r.Errors.Add($"{prefix}{f.Id} {f.Name} is missing");
                    continue;
                }
                // A term may be a single value or an array of values ("0..n" terms such as BT-29).
                // Objects inside an array are ignored, and an object in place of a value yields
                // nothing to check.
                var values = token is JArray a ? a.OfType<JValue>() : token is JValue v ? new[] { v } : Enumerable.Empty<JValue>();
                // Blank values inside an array are skipped, so ["", "10"] checks only "10".
                foreach (var value in values.Where(HasScalar))
                {
                    // Numbers are turned to their invariant text, so a JSON number 19.5 is checked
                    // as "19.5".
                    var s = value.ToString(CultureInfo.InvariantCulture).Trim();
                    // A null from ReadDecimal counts as unreadable. The date check below runs only
                    // when the term is not numeric, so one value gives at most one warning.
                    if (IsNumeric(f) && CiiInvoiceBuilder.ReadDecimal(s) == null)
                        r.Warnings.Add($"{prefix}{f.Id} {f.Name}: '{s}' is not a number");
                    else if (f.Type == "Date" && !IsDate(s))
                        r.Warnings.Add($"{prefix}{f.Id} {f.Name}: '{s}' is not a date (YYYY-MM-DD)");
                }
            }
            // Children in registration order. Each is looked up by its own key inside the current
            // object, not by its full path.
            foreach (var g in ChildGroups(groupPath))
            {
                // BG-2 is built from ProfileID and CustomizationID, so its terms are not demanded
                // from the invoice.
                if (g.Path == "BG2") continue;
                // Entries whose scalars are all blank are dropped, so an empty {} row does not
                // count as an entry and is not validated. A non-repeating group given as an array
                // is walked once per object.
                var entries = Entries(obj[g.Key]).Where(HasValue).ToList();
                // With no usable entries, an optional group is skipped entirely. Its own mandatory
                // terms are not reported, which is what RequiredWithParent describes.
                if (entries.Count == 0)
                {
                    // Optional groups (cardinality not starting with '1') need nothing when
                    // absent.
                    if (!MinOne(g.Cardinality)) continue;
                    // A missing mandatory repeating group gives one error, not one per term. A
                    // missing mandatory single group is walked as an empty object, so each of its
                    // mandatory terms and mandatory subgroups is reported by name.
                    if (g.Repeating) r.Errors.Add($"{prefix}{g.Id} {g.Name}: at least one entry is required");
                    else Walk(g.Path, new JObject(), prefix, r);
                    // Whichever branch ran, there are no entries to walk.
                    continue;
                }
                // Each entry is walked separately with its own prefix, so the errors of the second
                // line carry "#2".
                for (int i = 0; i < entries.Count; i++)
                {
                    // Repeating groups add "Id #n": at top level this gives "BG-25 #1: ". Nested,
                    // the trailing ": " is cut with [..^2] and the group appended, giving "BG-25
                    // #1, BG-27 #2: ". A non-repeating group adds its Id only when it is optional
                    // and at top level ("BG-13: "); otherwise the current prefix is kept.
                    var p = g.Repeating
                        ? (prefix.Length == 0 ? $"{g.Id} #{i + 1}: " : $"{prefix[..^2]}, {g.Id} #{i + 1}: ")
                        : (prefix.Length == 0 && !g.Required ? $"{g.Id}: " : prefix);
                    // Recursion depth follows the catalogue, at most three group levels
                    // (BG25.BG31.BG32).
                    Walk(g.Path, entries[i], p, r);
                }
            }
        }

        /// <summary>An array's objects, a lone object as one entry, anything else none.</summary>
        static List<JObject> Entries(JToken? t) => t switch
        {
            JArray a => a.OfType<JObject>().ToList(),
            JObject o => new List<JObject> { o },
            _ => new List<JObject>()
        };

        /// <summary>A date in one of the forms the CII builder converts.</summary>
        static bool IsDate(string s) =>
            DateTime.TryParseExact(s, new[] { "yyyy-MM-dd", "yyyyMMdd", "dd.MM.yyyy", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ssK" },
                CultureInfo.InvariantCulture, DateTimeStyles.None, out _) ||
            DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out _);

        // ------------------------------------------------------------------
        // Calculation
        // ------------------------------------------------------------------

        static decimal? Num(JToken? parent, string key) =>
            parent is JObject o && o[key] is JValue v && v.Type != JTokenType.Null ? CiiInvoiceBuilder.ReadDecimal(v.ToString(CultureInfo.InvariantCulture)) : null;

        /// <summary>
        /// Half away from zero, so 2.625 becomes 2.63 and -2.625 becomes -2.63, unlike the banker's
        /// rounding Math.Round uses by default.
        /// </summary>
        static decimal Round2(decimal v) => Math.Round(v, 2, MidpointRounding.AwayFromZero);
        /// <summary>
        /// Always two decimals with a point: 850 gives "850.00", 2.625 gives "2.63".
        /// </summary>
        static string Amount(decimal v) => Round2(v).ToString("0.00", CultureInfo.InvariantCulture);
        /// <summary>
        /// Up to four decimals without trailing zeros: 19 gives "19", 19.50 gives "19.5", 7.125
        /// gives "7.125".
        /// </summary>
        static string Rate(decimal v) => v.ToString("0.####", CultureInfo.InvariantCulture);

        /// <summary>A non-repeating group as an object: itself, or the first entry of an array.</summary>
        static JObject? One(JToken? t) => t as JObject ?? (t as JArray)?.OfType<JObject>().FirstOrDefault();

        /// <summary>
        /// EN 16931's calculation rules: line net amounts (BT-131), document totals (BG-22) and the VAT breakdown
        /// (BG-23, one entry per VAT category and rate), amounts rounded to two decimals, half away from zero.
        /// </summary>
        public static void CalculateTotals(JObject invoice)
        {
            // Lines: BT131 = BT129 × net price ÷ BT149 − allowances + charges.
            var lines = Entries(invoice["BG25"]);
            // Each line is changed in place through its JObject, which remains part of the
            // invoice.
            foreach (var line in lines)
            {
                // BG29 may be an object or an array; One takes the object or the first object in
                // the array, and null when there is none.
                var price = One(line["BG29"]);
                // Num returns null for a missing, null or unreadable BT129, which stops the line
                // below.
                var qty = Num(line, "BT129");
                // Num on a null price object also yields null, so a line without BG29 has no net
                // price unless derived.
                var net = Num(price, "BT146");
                // Without a net price the gross price minus the discount is used, a missing
                // discount counting as 0: BT148 90.00 and BT147 5.00 give 85.00.
                if (net == null && Num(price, "BT148") is { } gross) net = gross - (Num(price, "BT147") ?? 0m);
                // A line lacking a quantity or any price is left as it is, with its existing BT131
                // untouched. That value still enters the sums below.
                if (qty == null || net == null) continue;
                // A missing or zero base quantity becomes 1, which also avoids dividing by zero.
                // With base quantity 10, quantity 3 and net 12.50, the line gets 3 × 12.50 ÷ 10 =
                // 3.75.
                var baseQty = Num(price, "BT149") is { } b && b != 0 ? b : 1m;
                // The division happens before rounding. Line allowances are subtracted and line
                // charges added, and unreadable amounts count as 0. Example: 10 × 85.00 ÷ 1 − 5.00
                // + 2.50 gives 847.50.
                var amount = qty.Value * net.Value / baseQty
                             - Entries(line["BG27"]).Sum(a => Num(a, "BT136") ?? 0m)
                             + Entries(line["BG28"]).Sum(c => Num(c, "BT141") ?? 0m);
                // Stored as a string with two decimals. The totals below read this rounded value
                // back rather than the exact product.
                line["BT131"] = Amount(amount);
            }

            // Document-level allowances and charges may be one object or an array; anything else
            // yields no entries.
            var allowances = Entries(invoice["BG20"]);
            var charges = Entries(invoice["BG21"]);
            // If BG22 is an array, its first object is updated in place and the array stays; if
            // BG22 is absent or holds no object, a new object is stored.
            var totals = One(invoice["BG22"]);
            if (totals == null) invoice["BG22"] = totals = new JObject();

            // Sums the BT131 values as now stored, so a line that was skipped above and holds a
            // non-numeric BT131 counts as 0. In the sample, 850.00 + 37.50 gives 887.50.
            var sumLines = Round2(lines.Sum(l => Num(l, "BT131") ?? 0m));
            var sumAllowances = Round2(allowances.Sum(a => Num(a, "BT92") ?? 0m));
            var sumCharges = Round2(charges.Sum(c => Num(c, "BT99") ?? 0m));
            totals["BT106"] = Amount(sumLines);
            // Presence follows the number of entries, not the sum: one allowance of 0 still writes
            // "0.00", while no allowances remove any earlier BT107.
            if (allowances.Count > 0) totals["BT107"] = Amount(sumAllowances); else totals.Remove("BT107");
            if (charges.Count > 0) totals["BT108"] = Amount(sumCharges); else totals.Remove("BT108");
            // BT-109 = lines − allowances + charges, all already rounded, e.g. 887.50 − 10.00 +
            // 5.00 = 882.50.
            var withoutVat = sumLines - sumAllowances + sumCharges;
            totals["BT109"] = Amount(withoutVat);

            // VAT breakdown: one entry per category and rate, in the order they first appear.
            var keys = new List<(string Code, decimal? Rate)>();
            // Per-category taxable base, keyed by trimmed category code and rate. A missing rate
            // is its own key, separate from 0. Codes are compared ordinally, so "S" and "s" form
            // two entries. keys keeps first-seen order, because a Dictionary does not promise one.
            var basis = new Dictionary<(string, decimal?), decimal>();
            // Local helper shared by the three loops below; it closes over keys and basis.
            void Add(string? code, decimal? rate, decimal amount)
            {
                // Amounts without a category code are added to no breakdown entry, though they
                // remain in BT-109.
                if (string.IsNullOrWhiteSpace(code)) return;
                var key = (code.Trim(), rate);
                // The first time a key is seen it is listed and its basis starts at 0.
                if (!basis.ContainsKey(key)) { keys.Add(key); basis[key] = 0m; }
                // Adds the amount; allowances arrive negative.
                basis[key] += amount;
            }
            // Lines go first, so their categories lead the breakdown, followed by categories first
            // seen on allowances, then on charges.
            foreach (var line in lines)
            {
                var vat = One(line["BG30"]);
                // A line without BG30 gives a null code and is skipped by Add; a missing BT131
                // adds 0.
                Add((string?)vat?["BT151"], Num(vat, "BT152"), Num(line, "BT131") ?? 0m);
            }
            // Allowances lower the basis of their category and rate, and their unreadable amounts
            // count as 0.
            foreach (var a in allowances) Add((string?)a["BT95"], Num(a, "BT96"), -(Num(a, "BT92") ?? 0m));
            // Charges raise the basis of their category and rate.
            foreach (var c in charges) Add((string?)c["BT102"], Num(c, "BT103"), Num(c, "BT99") ?? 0m);

            // The previous breakdown is read only to carry over exemption reasons; it is then
            // replaced entirely.
            var existing = Entries(invoice["BG23"]);
            // Built afresh, one entry per key in first-seen order.
            var breakdown = new JArray();
            // Summed from the rounded per-entry tax amounts, so BT-110 equals the sum of the
            // BT-117 values.
            decimal vatTotal = 0m;
            foreach (var key in keys)
            {
                // The taxable amount is rounded before the tax is computed from it.
                var taxable = Round2(basis[key]);
                // A missing rate counts as 0, giving tax 0.00. In the sample, 850.00 × 19 ÷ 100 =
                // 161.50 and 37.50 × 7 ÷ 100 = 2.625, which rounds to 2.63; together 164.13.
                var tax = Round2(taxable * (key.Rate ?? 0m) / 100m);
                vatTotal += tax;
                // The three fields always present: taxable amount, tax and category code.
                var entry = new JObject { ["BT116"] = Amount(taxable), ["BT117"] = Amount(tax), ["BT118"] = key.Code };
                // BT-119 is left out only for category "O" without a rate. Any other category with
                // no rate gets "0".
                if (key.Rate != null || key.Code != "O") entry["BT119"] = Rate(key.Rate ?? 0m);
                // An old entry matches on code, ignoring case and surrounding spaces, and on rate
                // compared as decimals, so "19" and "19.00" match. An old entry without a readable
                // rate matches a key whose rate is missing, because two null decimals compare
                // equal.
                var old = existing.FirstOrDefault(e =>
                    string.Equals(((string?)e["BT118"])?.Trim(), key.Code, StringComparison.OrdinalIgnoreCase) && Num(e, "BT119") == key.Rate);
                // Exemption reason text and code are the only values kept from the old breakdown,
                // as they cannot be calculated.
                if (old?["BT120"] != null) entry["BT120"] = old["BT120"]!.DeepClone();
                // Copied the same way as BT-120, only when the matched old entry has the code.
                if (old?["BT121"] != null) entry["BT121"] = old["BT121"]!.DeepClone();
                // Entries are appended in key order.
                breakdown.Add(entry);
            }
            // BG23 is always stored as an array. Old entries with no matching key disappear, as do
            // any terms other than those written above.
            invoice["BG23"] = breakdown;

            // Sum of the rounded per-category taxes.
            totals["BT110"] = Amount(vatTotal);
            // BT-112 = BT-109 + BT-110: 887.50 + 164.13 = 1051.63 in the sample.
            var withVat = withoutVat + vatTotal;
            totals["BT112"] = Amount(withVat);
            // Paid amount and rounding are taken from the totals object as the caller left them:
            // 1051.63 − 100.00 + 0.01 gives 951.64.
            totals["BT115"] = Amount(withVat - (Num(totals, "BT113") ?? 0m) + (Num(totals, "BT114") ?? 0m));
        }

        /// <summary>
        /// In every amount, price, quantity and percentage term at any depth, a string with a decimal comma becomes
        /// invariant ("1.234,56" → "1234.56", "19,5" → "19.5"); text terms keep their commas.
        /// </summary>
        public static void ConvertDecimalCommaToPoint(JObject invoice)
        {
            // Walks every property at any depth. The snapshot made by ToList lets the loop replace
            // values without changing the sequence it is walking.
            foreach (var prop in invoice.DescendantsAndSelf().OfType<JProperty>().ToList())
            {
                // Only properties whose name is a numeric term key (any case, as NumericKeys
                // ignores case) with a string value are touched. JSON numbers and text terms such
                // as street names are left alone.
                if (!NumericKeys.Contains(prop.Name) || prop.Value is not JValue { Type: JTokenType.String } v) continue;
                // Surrounding whitespace is dropped only from values that end up converted;
                // skipped values keep it.
                var s = ((string)v.Value!).Trim();
                // The last comma is taken as the decimal separator.
                var comma = s.LastIndexOf(',');
                // Without a comma, or with a point after the last comma, the value is left as it
                // is: "1234.56" and "1,234.56" stay unchanged.
                if (comma < 0 || s.LastIndexOf('.') > comma) continue;
                // Points are removed as thousands separators and the comma becomes a point:
                // "1.234,56" gives "1234.56", and "1,234" gives "1.234".
                prop.Value = s.Replace(".", "").Replace(',', '.');
            }
        }

        /// <summary>
        /// Keys of every Amount, Unit Price Amount, Quantity and Percentage term, such as BT92 and
        /// BT146, compared case-insensitively. Assigned last in the static constructor, after all
        /// terms are registered.
        /// </summary>
        static readonly HashSet<string> NumericKeys;

        // ------------------------------------------------------------------
        // Sample
        // ------------------------------------------------------------------

        /// <summary>A complete XRechnung 3.0 invoice in the catalogue's keys; a fresh copy each call.</summary>
        public static JObject SampleInvoice() => JObject.Parse(SampleJson);

        /// <summary>
        /// Every mandatory term that Walk checks is filled, so Validate reports no errors for it.
        /// Its BG22 and BG23 values are the ones CalculateTotals produces from its two lines:
        /// 850.00 at 19 % and 37.50 at 7 %.
        /// </summary>
        const string SampleJson = """
        {
          "BT1": "RE-2024-0815",
          "BT2": "2024-06-20",
          "BT3": "380",
          "BT5": "EUR",
          "BT9": "2024-07-20",
          "BT10": "04011000-12345-34",
          "BT13": "PO-4711",
          "BT20": "Zahlbar innerhalb von 30 Tagen ohne Abzug.",
          "BG1": [ { "BT22": "Vielen Dank für Ihren Auftrag." } ],
          "BG4": {
            "BT27": "Muster Beratung GmbH",
            "BT30": "HRB 12345",
            "BT31": "DE123456789",
            "BT34": "rechnung@muster-beratung.de",
            "BT34-1": "EM",
            "BG5": { "BT35": "Hauptstraße 1", "BT37": "Berlin", "BT38": "10115", "BT40": "DE" },
            "BG6": { "BT41": "Max Mustermann", "BT42": "+49 30 1234567", "BT43": "max.mustermann@muster-beratung.de" }
          },
          "BG7": {
            "BT44": "Stadtverwaltung Beispielstadt",
            "BT49": "04011000-12345-34",
            "BT49-1": "0204",
            "BG8": { "BT50": "Rathausplatz 1", "BT52": "Beispielstadt", "BT53": "12345", "BT55": "DE" }
          },
          "BG16": {
            "BT81": "58",
            "BT83": "RE-2024-0815",
            "BG17": [ { "BT84": "DE02120300000000202051", "BT85": "Muster Beratung GmbH", "BT86": "BYLADEM1001" } ]
          },
          "BG22": { "BT106": "887.50", "BT109": "887.50", "BT110": "164.13", "BT112": "1051.63", "BT115": "1051.63" },
          "BG23": [
            { "BT116": "850.00", "BT117": "161.50", "BT118": "S", "BT119": "19" },
            { "BT116": "37.50", "BT117": "2.63", "BT118": "S", "BT119": "7" }
          ],
          "BG25": [
            {
              "BT126": "1", "BT129": "10", "BT130": "HUR", "BT131": "850.00",
              "BG29": { "BT146": "85.00" },
              "BG30": { "BT151": "S", "BT152": "19" },
              "BG31": { "BT153": "Beratungsleistung", "BT154": "IT-Beratung vor Ort" }
            },
            {
              "BT126": "2", "BT129": "3", "BT130": "H87", "BT131": "37.50",
              "BG29": { "BT146": "12.50" },
              "BG30": { "BT151": "S", "BT152": "7" },
              "BG31": { "BT153": "Fachbuch E-Rechnung" }
            }
          ]
        }
        """;

        // ------------------------------------------------------------------
        // The catalogue
        // ------------------------------------------------------------------

        static string currentGroup = "";

        /// <summary>
        /// Registers a group. key is the last path segment ("BG4.BG5" gives "BG5"), and Id is "BG-"
        /// plus the digits after "BG" ("BG-5"). A cardinality ending in 'n' marks the group
        /// repeating.
        /// </summary>
        static void G(string path, string name, string cardinality, string description)
        {
            // Everything after the last dot, or the whole path when there is none.
            var key = path[(path.LastIndexOf('.') + 1)..];
            // Required is left false here and set after all groups are known.
            groups.Add(new XRechnungGroup
            {
                Id = "BG-" + key[2..], Key = key, Path = path, Name = name, Cardinality = cardinality,
                Repeating = cardinality.EndsWith('n'), Description = description
            });
            // Every following T call attaches its term to this group until the next G, so the
            // order of calls in the static constructor defines the tree.
            currentGroup = path;
        }

        /// <summary>A term in the current group. type: A amount, P unit price amount, Q quantity, % percentage,
        /// D date, C code, I identifier, R document reference, B binary object, T text.</summary>
        static void T(string id, string name, string cardinality, char type, string description, string? example = null, string[]? options = null)
        {
            // Only the first hyphen is dropped: "BT-29-1" gives "BT29-1", and "BT-5" gives "BT5".
            // This assumes ids start with "BT-".
            var key = "BT" + id[3..];
            // At document level the term has no parent key; inside "BG25.BG29" the parent key is
            // "BG29".
            var parentKey = currentGroup.Length == 0 ? null : currentGroup[(currentGroup.LastIndexOf('.') + 1)..];
            // The one-character type code is expanded to the EN 16931 type name; any unlisted
            // character becomes "Text".
            fields.Add(new XRechnungField
            {
                Id = id, Key = key, Path = currentGroup.Length == 0 ? key : currentGroup + "." + key, Name = name,
                Type = type switch
                {
                    'A' => "Amount", 'P' => "Unit Price Amount", 'Q' => "Quantity", '%' => "Percentage", 'D' => "Date",
                    'C' => "Code", 'I' => "Identifier", 'R' => "Document Reference", 'B' => "Binary Object", _ => "Text"
                },
                Cardinality = cardinality, ParentKey = parentKey, Description = description, Example = example, Options = options
            });
        }

        /// <summary>
        /// Option lists are "code description" strings, the code before the first space; they are
        /// shared by every term that refers to them.
        /// </summary>
        static readonly string[] InvoiceTypes =
        {
            "326 Partial invoice", "380 Commercial invoice", "381 Credit note", "384 Corrected invoice",
            "389 Self-billed invoice", "875 Partial construction invoice", "876 Partial final construction invoice",
            "877 Final construction invoice"
        };
        /// <summary>
        /// Passed as options to BT-5 and BT-6.
        /// </summary>
        static readonly string[] Currencies =
        {
            "EUR Euro", "CHF Swiss franc", "GBP Pound sterling", "USD US dollar", "DKK Danish krone", "SEK Swedish krona",
            "NOK Norwegian krone", "PLN Polish złoty", "CZK Czech koruna", "HUF Hungarian forint", "JPY Yen"
        };
        /// <summary>
        /// Options for BT-8.
        /// </summary>
        static readonly string[] TaxPointCodes = { "3 Invoice document issue date", "35 Actual delivery date", "432 Paid to date" };
        /// <summary>
        /// Options for BT-21.
        /// </summary>
        static readonly string[] NoteSubjects =
        {
            "AAI General information", "AAK Price conditions", "ABL Legal information", "CUS Customs declaration information",
            "PMT Payment information", "REG Regulatory information", "SUR Supplier remarks", "TXD Tax declaration"
        };
        /// <summary>
        /// Shared by BT-34-1 and BT-49-1.
        /// </summary>
        static readonly string[] AddressSchemes =
        {
            "EM Electronic mail", "0204 Leitweg-ID", "9930 German VAT number", "0088 GS1 Global Location Number"
        };
        /// <summary>
        /// Options for BT-81.
        /// </summary>
        static readonly string[] PaymentMeans =
        {
            "10 In cash", "30 Credit transfer", "42 Payment to bank account", "48 Bank card", "49 Direct debit",
            "54 Credit card", "55 Debit card", "57 Standing agreement", "58 SEPA credit transfer", "59 SEPA direct debit",
            "97 Clearing between partners"
        };
        /// <summary>
        /// Shared by the VAT category terms BT-95, BT-102, BT-118 and BT-151.
        /// </summary>
        static readonly string[] VatCategories =
        {
            "S Standard rate", "Z Zero rated goods", "E Exempt from tax", "AE VAT Reverse charge",
            "K VAT exempt for EEA intra-community supply", "G Free export item, tax not charged",
            "O Services outside scope of tax", "L Canary Islands general indirect tax", "M Tax for production, services and importation in Ceuta and Melilla"
        };
        /// <summary>
        /// Shared by BT-130 and BT-150.
        /// </summary>
        static readonly string[] Units =
        {
            "C62 One (piece)", "H87 Piece", "HUR Hour", "DAY Day", "MON Month", "KGM Kilogram", "MTR Metre", "LTR Litre",
            "MTK Square metre", "KMT Kilometre", "SET Set", "XPP Package"
        };
        /// <summary>
        /// Shared by every country code term.
        /// </summary>
        static readonly string[] Countries =
        {
            "DE Germany", "AT Austria", "CH Switzerland", "FR France", "NL Netherlands", "BE Belgium", "LU Luxembourg",
            "IT Italy", "ES Spain", "PL Poland", "CZ Czechia", "DK Denmark", "SE Sweden", "GB United Kingdom", "US United States"
        };

        /// <summary>
        /// Runs once, before the first use of the class. The T and G calls must stay in this order,
        /// with document-level terms before the first G and each group's terms right after it. Once
        /// all are registered, the Required flags and NumericKeys are computed.
        /// </summary>
        static XRechnungCatalog()
        {
            // Document level
            T("BT-1", "Invoice number", "1..1", 'I', "A unique identification of the invoice, given by the seller.", "RE-2024-0815");
            // Type 'D', so Validate warns when the value does not parse as a date.
            T("BT-2", "Invoice issue date", "1..1", 'D', "The date when the invoice was issued.", "2024-06-20");
            T("BT-3", "Invoice type code", "1..1", 'C', "A code specifying the functional type of the invoice.", "380", InvoiceTypes);
            // Mandatory, yet Walk never checks it, since the builder supplies EUR when it is
            // empty.
            T("BT-5", "Invoice currency code", "1..1", 'C', "The currency in which all invoice amounts are given, except the VAT total in accounting currency. EUR when empty.", "EUR", Currencies);
            T("BT-6", "VAT accounting currency code", "0..1", 'C', "The currency used for VAT accounting and reporting purposes in the seller's country, if it differs.", "EUR", Currencies);
            T("BT-7", "Value added tax point date", "0..1", 'D', "The date when the VAT becomes accountable, if it is known and differs from the issue date.", "2024-06-20");
            T("BT-8", "Value added tax point date code", "0..1", 'C', "The code of the date when the VAT becomes accountable, if BT-7 is not given.", "35", TaxPointCodes);
            T("BT-9", "Payment due date", "0..1", 'D', "The date when the payment is due.", "2024-07-20");
            T("BT-10", "Buyer reference", "1..1", 'T', "An identifier assigned by the buyer for internal routing; for German public buyers the Leitweg-ID. Mandatory in XRechnung.", "04011000-12345-34");
            T("BT-11", "Project reference", "0..1", 'R', "The identification of the project the invoice refers to.", "PRJ-2024-17");
            T("BT-12", "Contract reference", "0..1", 'R', "The identification of a contract.", "V-2023-112");
            T("BT-13", "Purchase order reference", "0..1", 'R', "An identifier of a referenced purchase order, issued by the buyer.", "PO-4711");
            T("BT-14", "Sales order reference", "0..1", 'R', "An identifier of a referenced sales order, issued by the seller.", "SO-2024-33");
            T("BT-15", "Receiving advice reference", "0..1", 'R', "An identifier of a referenced receiving advice.", "WE-8812");
            T("BT-16", "Despatch advice reference", "0..1", 'R', "An identifier of a referenced despatch advice.", "LS-2024-551");
            T("BT-17", "Tender or lot reference", "0..1", 'R', "The identification of the call for tender or lot the invoice relates to.", "VG-2024-03");
            T("BT-18", "Invoiced object identifier", "0..1", 'I', "An identifier for an object on which the invoice is based, given by the seller (e.g. a subscription or meter number).", "ZN-998877");
            T("BT-18-1", "Invoiced object identifier scheme identifier", "0..1", 'C', "The identification scheme of the invoiced object identifier (UNTDID 1153).", "AWV");
            T("BT-19", "Buyer accounting reference", "0..1", 'T', "A textual value that specifies where to book the relevant data into the buyer's financial accounts.", "4711-0815");
            T("BT-20", "Payment terms", "0..1", 'T', "A textual description of the payment terms that apply to the amount due.", "Zahlbar innerhalb von 30 Tagen ohne Abzug.");

            // The first G call: from here on, terms belong to a group and no longer to the
            // document level.
            G("BG1", "INVOICE NOTE", "0..n", "Textual notes relevant to the invoice, with an optional subject.");
            T("BT-21", "Invoice note subject code", "0..1", 'C', "The subject of the following textual note.", "AAI", NoteSubjects);
            T("BT-22", "Invoice note", "1..1", 'T', "A textual note that gives unstructured information relevant to the invoice as a whole.", "Vielen Dank für Ihren Auftrag.");

            // Required by cardinality, but Walk skips this group entirely.
            G("BG2", "PROCESS CONTROL", "1..1", "Information about the business process and rules applicable to the invoice document; CYBEVO fills it from ProfileID and CustomizationID.");
            T("BT-23", "Business process type", "1..1", 'T', "Identifies the business process context in which the transaction appears. Mandatory in XRechnung.", "urn:fdc:peppol.eu:2017:poacc:billing:01:1.0");
            T("BT-24", "Specification identifier", "1..1", 'I', "An identification of the specification containing the total set of rules the invoice complies with.", XRechnungId);

            G("BG3", "PRECEDING INVOICE REFERENCE", "0..n", "A reference to one or more preceding invoices, e.g. for a credit note or a corrected invoice.");
            T("BT-25", "Preceding Invoice reference", "1..1", 'R', "The identification of an invoice that was previously sent by the seller.", "RE-2024-0712");
            T("BT-26", "Preceding Invoice issue date", "0..1", 'D', "The date when the preceding invoice was issued.", "2024-05-15");

            G("BG4", "SELLER", "1..1", "Information about the seller.");
            T("BT-27", "Seller name", "1..1", 'T', "The full formal name by which the seller is registered.", "Muster Beratung GmbH");
            T("BT-28", "Seller trading name", "0..1", 'T', "A name by which the seller is known, other than the seller name.", "Muster Consulting");
            // "0..n" at term level: the value may be a JSON array, and Walk checks each element.
            T("BT-29", "Seller identifier", "0..n", 'I', "An identification of the seller, e.g. a GLN or the buyer-assigned supplier number.", "4000001123452");
            T("BT-29-1", "Seller identifier scheme identifier", "0..1", 'C', "The identification scheme of the seller identifier (ISO 6523 ICD), e.g. 0088 for GLN.", "0088");
            T("BT-30", "Seller legal registration identifier", "0..1", 'I', "An identifier issued by an official registrar, e.g. the commercial register number.", "HRB 12345");
            T("BT-30-1", "Seller legal registration identifier scheme identifier", "0..1", 'C', "The identification scheme of the legal registration identifier.", "0002");
            T("BT-31", "Seller VAT identifier", "0..1", 'I', "The seller's VAT identifier, with the country prefix.", "DE123456789");
            T("BT-32", "Seller tax registration identifier", "0..1", 'I', "The local tax number of the seller (Steuernummer).", "201/113/40209");
            T("BT-33", "Seller additional legal information", "0..1", 'T', "Additional legal information relevant for the seller, e.g. share capital or managing directors.", "Geschäftsführer: Max Mustermann");
            T("BT-34", "Seller electronic address", "1..1", 'I', "The electronic address of the seller to which a response can be sent. Mandatory in XRechnung.", "rechnung@muster-beratung.de");
            T("BT-34-1", "Seller electronic address scheme identifier", "0..1", 'C', "The scheme of the seller electronic address (EM for e-mail).", "EM", AddressSchemes);

            // Nested path. Its terms get paths such as "BG4.BG5.BT35" and parent key "BG5".
            G("BG4.BG5", "SELLER POSTAL ADDRESS", "1..1", "The address of the seller.");
            T("BT-35", "Seller address line 1", "0..1", 'T', "The main address line, usually street and number.", "Hauptstraße 1");
            T("BT-36", "Seller address line 2", "0..1", 'T', "An additional address line.", "Gebäude B");
            T("BT-162", "Seller address line 3", "0..1", 'T', "A further additional address line.", "3. OG");
            T("BT-37", "Seller city", "1..1", 'T', "The common name of the city where the seller address is located. Mandatory in XRechnung.", "Berlin");
            T("BT-38", "Seller post code", "1..1", 'T', "The postal code of the seller address. Mandatory in XRechnung.", "10115");
            T("BT-39", "Seller country subdivision", "0..1", 'T', "The subdivision of a country, e.g. the federal state.", "Berlin");
            T("BT-40", "Seller country code", "1..1", 'C', "The ISO 3166-1 alpha-2 code of the seller's country.", "DE", Countries);

            G("BG4.BG6", "SELLER CONTACT", "1..1", "Contact information of the seller; mandatory in XRechnung.");
            T("BT-41", "Seller contact point", "1..1", 'T', "A contact point for the seller, such as a person or a department. Mandatory in XRechnung.", "Max Mustermann");
            T("BT-42", "Seller contact telephone number", "1..1", 'T', "A phone number for the contact point. Mandatory in XRechnung.", "+49 30 1234567");
            T("BT-43", "Seller contact email address", "1..1", 'T', "An e-mail address for the contact point. Mandatory in XRechnung.", "max.mustermann@muster-beratung.de");

            G("BG7", "BUYER", "1..1", "Information about the buyer.");
            T("BT-44", "Buyer name", "1..1", 'T', "The full name of the buyer.", "Stadtverwaltung Beispielstadt");
            T("BT-45", "Buyer trading name", "0..1", 'T', "A name by which the buyer is known, other than the buyer name.", "Bürgeramt");
            T("BT-46", "Buyer identifier", "0..1", 'I', "An identifier of the buyer, e.g. the customer number.", "K-10023");
            T("BT-46-1", "Buyer identifier scheme identifier", "0..1", 'C', "The identification scheme of the buyer identifier (ISO 6523 ICD).", "0088");
            T("BT-47", "Buyer legal registration identifier", "0..1", 'I', "An identifier issued by an official registrar for the buyer.", "HRB 98765");
            T("BT-47-1", "Buyer legal registration identifier scheme identifier", "0..1", 'C', "The identification scheme of the buyer legal registration identifier.", "0002");
            T("BT-48", "Buyer VAT identifier", "0..1", 'I', "The buyer's VAT identifier, with the country prefix.", "DE987654321");
            T("BT-49", "Buyer electronic address", "1..1", 'I', "The electronic address of the buyer to which the invoice is delivered; for German public buyers often the Leitweg-ID. Mandatory in XRechnung.", "04011000-12345-34");
            T("BT-49-1", "Buyer electronic address scheme identifier", "0..1", 'C', "The scheme of the buyer electronic address (0204 for a Leitweg-ID, EM for e-mail).", "0204", AddressSchemes);

            G("BG7.BG8", "BUYER POSTAL ADDRESS", "1..1", "The address of the buyer.");
            T("BT-50", "Buyer address line 1", "0..1", 'T', "The main address line, usually street and number.", "Rathausplatz 1");
            T("BT-51", "Buyer address line 2", "0..1", 'T', "An additional address line.", "Zimmer 101");
            T("BT-163", "Buyer address line 3", "0..1", 'T', "A further additional address line.", "Postfach 12");
            T("BT-52", "Buyer city", "1..1", 'T', "The common name of the city where the buyer address is located. Mandatory in XRechnung.", "Beispielstadt");
            T("BT-53", "Buyer post code", "1..1", 'T', "The postal code of the buyer address. Mandatory in XRechnung.", "12345");
            T("BT-54", "Buyer country subdivision", "0..1", 'T', "The subdivision of a country, e.g. the federal state.", "Bayern");
            T("BT-55", "Buyer country code", "1..1", 'C', "The ISO 3166-1 alpha-2 code of the buyer's country.", "DE", Countries);

            // An optional group inside a required one: when absent nothing inside it is reported,
            // and its own errors are prefixed "BG-9: ".
            G("BG7.BG9", "BUYER CONTACT", "0..1", "Contact information of the buyer.");
            T("BT-56", "Buyer contact point", "0..1", 'T', "A contact point for the buyer, such as a person or a department.", "Erika Beispiel");
            T("BT-57", "Buyer contact telephone number", "0..1", 'T', "A phone number for the contact point.", "+49 89 7654321");
            T("BT-58", "Buyer contact email address", "0..1", 'T', "An e-mail address for the contact point.", "einkauf@beispielstadt.de");

            G("BG10", "PAYEE", "0..1", "Information about the payee, when it is not the seller (e.g. a factoring company).");
            T("BT-59", "Payee name", "1..1", 'T', "The name of the payee.", "Factoring AG");
            T("BT-60", "Payee identifier", "0..1", 'I', "An identifier of the payee.", "4000001987658");
            T("BT-60-1", "Payee identifier scheme identifier", "0..1", 'C', "The identification scheme of the payee identifier (ISO 6523 ICD).", "0088");
            T("BT-61", "Payee legal registration identifier", "0..1", 'I', "An identifier issued by an official registrar for the payee.", "HRB 55555");
            T("BT-61-1", "Payee legal registration identifier scheme identifier", "0..1", 'C', "The identification scheme of the payee legal registration identifier.", "0002");

            G("BG11", "SELLER TAX REPRESENTATIVE PARTY", "0..1", "Information about the seller's tax representative.");
            T("BT-62", "Seller tax representative name", "1..1", 'T', "The full name of the seller's tax representative party.", "Steuervertretung GmbH");
            T("BT-63", "Seller tax representative VAT identifier", "1..1", 'I', "The VAT identifier of the seller's tax representative party.", "DE111222333");

            // Mandatory within optional BG11, so it is not Required, and its "1..1" terms, such as
            // BT-69, are flagged RequiredWithParent.
            G("BG11.BG12", "SELLER TAX REPRESENTATIVE POSTAL ADDRESS", "1..1", "The address of the seller's tax representative.");
            T("BT-64", "Tax representative address line 1", "0..1", 'T', "The main address line.", "Steuerweg 5");
            T("BT-65", "Tax representative address line 2", "0..1", 'T', "An additional address line.", "Haus 2");
            T("BT-164", "Tax representative address line 3", "0..1", 'T', "A further additional address line.", "Etage 4");
            T("BT-66", "Tax representative city", "0..1", 'T', "The city of the tax representative address.", "Hamburg");
            T("BT-67", "Tax representative post code", "0..1", 'T', "The postal code of the tax representative address.", "20095");
            T("BT-68", "Tax representative country subdivision", "0..1", 'T', "The subdivision of a country.", "Hamburg");
            T("BT-69", "Tax representative country code", "1..1", 'C', "The ISO 3166-1 alpha-2 code of the tax representative's country.", "DE", Countries);

            G("BG13", "DELIVERY INFORMATION", "0..1", "Information about where and when the goods and services invoiced are delivered.");
            T("BT-70", "Deliver to party name", "0..1", 'T', "The name of the party to which the goods and services are delivered.", "Bauhof Beispielstadt");
            T("BT-71", "Deliver to location identifier", "0..1", 'I', "An identifier of the location where the goods and services are delivered.", "4000001000005");
            T("BT-71-1", "Deliver to location identifier scheme identifier", "0..1", 'C', "The identification scheme of the deliver to location identifier (ISO 6523 ICD).", "0088");
            T("BT-72", "Actual delivery date", "0..1", 'D', "The date on which the delivery is made.", "2024-06-18");

            G("BG13.BG14", "INVOICING PERIOD", "0..1", "The period the invoice covers.");
            T("BT-73", "Invoicing period start date", "0..1", 'D', "The date when the invoicing period starts.", "2024-06-01");
            T("BT-74", "Invoicing period end date", "0..1", 'D', "The date when the invoicing period ends.", "2024-06-30");

            G("BG13.BG15", "DELIVER TO ADDRESS", "0..1", "The address to which the goods and services are delivered.");
            T("BT-75", "Deliver to address line 1", "0..1", 'T', "The main address line.", "Industriestraße 7");
            T("BT-76", "Deliver to address line 2", "0..1", 'T', "An additional address line.", "Tor 3");
            T("BT-165", "Deliver to address line 3", "0..1", 'T', "A further additional address line.", "Halle 2");
            T("BT-77", "Deliver to city", "0..1", 'T', "The city of the delivery address.", "Beispielstadt");
            T("BT-78", "Deliver to post code", "0..1", 'T', "The postal code of the delivery address.", "12345");
            T("BT-79", "Deliver to country subdivision", "0..1", 'T', "The subdivision of a country.", "Bayern");
            T("BT-80", "Deliver to country code", "1..1", 'C', "The ISO 3166-1 alpha-2 code of the delivery country.", "DE", Countries);

            // Mandatory single group: when absent, Walk walks it empty and reports BT-81 by name.
            G("BG16", "PAYMENT INSTRUCTIONS", "1..1", "How the payment is to be made; mandatory in XRechnung.");
            T("BT-81", "Payment means type code", "1..1", 'C', "The code of the means by which the amount is to be paid (UNTDID 4461).", "58", PaymentMeans);
            T("BT-82", "Payment means text", "0..1", 'T', "A text describing the payment means.", "SEPA-Überweisung");
            T("BT-83", "Remittance information", "0..1", 'T', "A value used to link the payment to the invoice (Verwendungszweck).", "RE-2024-0815");

            G("BG16.BG17", "CREDIT TRANSFER", "0..n", "Accounts to which a credit transfer is to be made.");
            T("BT-84", "Payment account identifier", "1..1", 'I', "The account to which payment should be made, an IBAN for SEPA payments.", "DE02120300000000202051");
            T("BT-84-1", "Payment account identifier scheme identifier", "0..1", 'C', "A proprietary identifier of the account, when it is no IBAN (written as the account's ProprietaryID).", "12345678");
            T("BT-85", "Payment account name", "0..1", 'T', "The name of the payment account holder.", "Muster Beratung GmbH");
            T("BT-86", "Payment service provider identifier", "0..1", 'I', "An identifier of the payment service provider, the BIC.", "BYLADEM1001");

            G("BG16.BG18", "PAYMENT CARD INFORMATION", "0..1", "Information about the card used for payment.");
            T("BT-87", "Payment card primary account number", "1..1", 'T', "The primary account number of the card; only the last 4 to 6 digits may be given.", "123456");
            T("BT-88", "Payment card holder name", "0..1", 'T', "The name of the card holder.", "Erika Beispiel");

            G("BG16.BG19", "DIRECT DEBIT", "0..1", "Information about a SEPA direct debit.");
            T("BT-89", "Mandate reference identifier", "0..1", 'I', "The identifier of the direct debit mandate.", "MANDAT-2024-01");
            T("BT-90", "Bank assigned creditor identifier", "0..1", 'I', "The creditor identifier of the seller or payee.", "DE98ZZZ09999999999");
            T("BT-91", "Debited account identifier", "0..1", 'I', "The account to be debited, an IBAN.", "DE75512108001245126199");

            G("BG20", "DOCUMENT LEVEL ALLOWANCES", "0..n", "Allowances that apply to the invoice as a whole.");
            T("BT-92", "Document level allowance amount", "1..1", 'A', "The amount of an allowance, without VAT.", "10.00");
            T("BT-93", "Document level allowance base amount", "0..1", 'A', "The base amount that may be used with the percentage to calculate the allowance.", "100.00");
            T("BT-94", "Document level allowance percentage", "0..1", '%', "The percentage that may be used with the base amount to calculate the allowance.", "10");
            T("BT-95", "Document level allowance VAT category code", "1..1", 'C', "The VAT category code of the allowance.", "S", VatCategories);
            T("BT-96", "Document level allowance VAT rate", "0..1", '%', "The VAT rate of the allowance, as a percentage.", "19");
            T("BT-97", "Document level allowance reason", "0..1", 'T', "The reason for the allowance, as text.", "Treuerabatt");
            T("BT-98", "Document level allowance reason code", "0..1", 'C', "The reason for the allowance, as a code (UNTDID 5189).", "95");

            G("BG21", "DOCUMENT LEVEL CHARGES", "0..n", "Charges that apply to the invoice as a whole.");
            T("BT-99", "Document level charge amount", "1..1", 'A', "The amount of a charge, without VAT.", "5.00");
            T("BT-100", "Document level charge base amount", "0..1", 'A', "The base amount that may be used with the percentage to calculate the charge.", "100.00");
            T("BT-101", "Document level charge percentage", "0..1", '%', "The percentage that may be used with the base amount to calculate the charge.", "5");
            T("BT-102", "Document level charge VAT category code", "1..1", 'C', "The VAT category code of the charge.", "S", VatCategories);
            T("BT-103", "Document level charge VAT rate", "0..1", '%', "The VAT rate of the charge, as a percentage.", "19");
            T("BT-104", "Document level charge reason", "0..1", 'T', "The reason for the charge, as text.", "Versandkosten");
            T("BT-105", "Document level charge reason code", "0..1", 'C', "The reason for the charge, as a code (UNTDID 7161).", "FC");

            // Rewritten by CalculateTotals apart from BT-111, BT-113 and BT-114, which it leaves
            // as given.
            G("BG22", "DOCUMENT TOTALS", "1..1", "The monetary totals of the invoice.");
            T("BT-106", "Sum of Invoice line net amount", "1..1", 'A', "The sum of all invoice line net amounts.", "887.50");
            T("BT-107", "Sum of allowances on document level", "0..1", 'A', "The sum of all document level allowances.", "10.00");
            T("BT-108", "Sum of charges on document level", "0..1", 'A', "The sum of all document level charges.", "5.00");
            T("BT-109", "Invoice total amount without VAT", "1..1", 'A', "Line net amounts minus allowances plus charges.", "887.50");
            T("BT-110", "Invoice total VAT amount", "0..1", 'A', "The total VAT amount of the invoice.", "164.13");
            T("BT-111", "Invoice total VAT amount in accounting currency", "0..1", 'A', "The VAT total in the VAT accounting currency (BT-6).", "164.13");
            T("BT-112", "Invoice total amount with VAT", "1..1", 'A', "The total amount without VAT plus the VAT total.", "1051.63");
            T("BT-113", "Paid amount", "0..1", 'A', "The sum of amounts that have been paid in advance.", "100.00");
            T("BT-114", "Rounding amount", "0..1", 'A', "The amount added to the total to round the amount due.", "0.01");
            T("BT-115", "Amount due for payment", "1..1", 'A', "The outstanding amount requested for payment: total with VAT minus paid amount plus rounding.", "1051.63");

            // Mandatory and repeating: when absent, Walk reports one error for the group.
            // CalculateTotals replaces it completely.
            G("BG23", "VAT BREAKDOWN", "1..n", "The VAT amounts per VAT category and rate.");
            T("BT-116", "VAT category taxable amount", "1..1", 'A', "The sum of all taxable amounts of this VAT category and rate.", "850.00");
            T("BT-117", "VAT category tax amount", "1..1", 'A', "The total VAT amount for this VAT category and rate.", "161.50");
            T("BT-118", "VAT category code", "1..1", 'C', "The VAT category code.", "S", VatCategories);
            T("BT-119", "VAT category rate", "0..1", '%', "The VAT rate as a percentage.", "19");
            T("BT-120", "VAT exemption reason text", "0..1", 'T', "A text stating the reason why the amount is exempted from VAT.", "Steuerfreie innergemeinschaftliche Lieferung");
            T("BT-121", "VAT exemption reason code", "0..1", 'C', "A code (VATEX) stating the reason why the amount is exempted from VAT.", "VATEX-EU-IC");

            G("BG24", "ADDITIONAL SUPPORTING DOCUMENTS", "0..n", "Documents that support the invoice, as a reference, a link or attached.");
            T("BT-122", "Supporting document reference", "1..1", 'R', "An identifier of the supporting document.", "Stundenzettel-06");
            T("BT-123", "Supporting document description", "0..1", 'T', "A description of the supporting document.", "Stundennachweis Juni");
            T("BT-124", "External document location", "0..1", 'T', "The URL where the document can be found.", "https://example.com/docs/stunden-06.pdf");
            T("BT-125", "Attached document", "0..1", 'B', "The document itself, base64 encoded.", "JVBERi0xLjcK...");
            T("BT-125-1", "Attached document Mime code", "0..1", 'C', "The MIME type of the attached document.", "application/pdf");
            T("BT-125-2", "Attached document Filename", "0..1", 'T', "The file name of the attached document.", "stunden-06.pdf");

            // Each line is validated separately with a "BG-25 #n: " prefix, and each line's BT-131
            // is recalculated.
            G("BG25", "INVOICE LINE", "1..n", "The invoice lines.");
            T("BT-126", "Invoice line identifier", "1..1", 'I', "A unique identifier of the line within the invoice.", "1");
            T("BT-127", "Invoice line note", "0..1", 'T', "A textual note that gives unstructured information relevant to the line.", "Leistungszeitraum Juni");
            T("BT-128", "Invoice line object identifier", "0..1", 'I', "An identifier for an object on which the line is based, given by the seller.", "ZN-998877");
            T("BT-128-1", "Invoice line object identifier scheme identifier", "0..1", 'C', "The identification scheme of the line object identifier (UNTDID 1153).", "AWV");
            T("BT-129", "Invoiced quantity", "1..1", 'Q', "The quantity of items (goods or services) charged in the line.", "10");
            T("BT-130", "Invoiced quantity unit of measure code", "1..1", 'C', "The unit of measure of the quantity (UN/ECE Rec 20).", "HUR", Units);
            T("BT-131", "Invoice line net amount", "1..1", 'A', "Quantity times net price divided by the base quantity, minus line allowances plus line charges.", "850.00");
            T("BT-132", "Referenced purchase order line reference", "0..1", 'R', "An identifier of a line of the purchase order (BT-13).", "3");
            T("BT-133", "Invoice line Buyer accounting reference", "0..1", 'T', "Where to book the line in the buyer's financial accounts.", "4711-0815");

            G("BG25.BG26", "INVOICE LINE PERIOD", "0..1", "The period the invoice line covers.");
            T("BT-134", "Invoice line period start date", "0..1", 'D', "The date when the line's period starts.", "2024-06-01");
            T("BT-135", "Invoice line period end date", "0..1", 'D', "The date when the line's period ends.", "2024-06-30");

            G("BG25.BG27", "INVOICE LINE ALLOWANCES", "0..n", "Allowances that apply to the invoice line.");
            T("BT-136", "Invoice line allowance amount", "1..1", 'A', "The amount of an allowance, without VAT.", "5.00");
            T("BT-137", "Invoice line allowance base amount", "0..1", 'A', "The base amount that may be used with the percentage to calculate the allowance.", "50.00");
            T("BT-138", "Invoice line allowance percentage", "0..1", '%', "The percentage that may be used with the base amount to calculate the allowance.", "10");
            T("BT-139", "Invoice line allowance reason", "0..1", 'T', "The reason for the allowance, as text.", "Mengenrabatt");
            T("BT-140", "Invoice line allowance reason code", "0..1", 'C', "The reason for the allowance, as a code (UNTDID 5189).", "95");

            G("BG25.BG28", "INVOICE LINE CHARGES", "0..n", "Charges that apply to the invoice line.");
            T("BT-141", "Invoice line charge amount", "1..1", 'A', "The amount of a charge, without VAT.", "2.50");
            T("BT-142", "Invoice line charge base amount", "0..1", 'A', "The base amount that may be used with the percentage to calculate the charge.", "50.00");
            T("BT-143", "Invoice line charge percentage", "0..1", '%', "The percentage that may be used with the base amount to calculate the charge.", "5");
            T("BT-144", "Invoice line charge reason", "0..1", 'T', "The reason for the charge, as text.", "Verpackung");
            T("BT-145", "Invoice line charge reason code", "0..1", 'C', "The reason for the charge, as a code (UNTDID 7161).", "ABL");

            G("BG25.BG29", "PRICE DETAILS", "1..1", "The price of the item in the line.");
            // Not reported missing when BT-148 is present, because CalculateTotals derives the net
            // price from it.
            T("BT-146", "Item net price", "1..1", 'P', "The price of an item, without VAT, after the price discount. Derived from BT-148 and BT-147 when empty.", "85.00");
            T("BT-147", "Item price discount", "0..1", 'P', "The discount subtracted from the gross price to give the net price.", "5.00");
            T("BT-148", "Item gross price", "0..1", 'P', "The unit price, without VAT, before the price discount.", "90.00");
            // CalculateTotals treats an empty or zero base quantity as 1.
            T("BT-149", "Item price base quantity", "0..1", 'Q', "The number of item units to which the price applies (1 when empty).", "1");
            T("BT-150", "Item price base quantity unit of measure code", "0..1", 'C', "The unit of measure of the base quantity.", "HUR", Units);

            G("BG25.BG30", "LINE VAT INFORMATION", "1..1", "The VAT of the item in the line.");
            T("BT-151", "Invoiced item VAT category code", "1..1", 'C', "The VAT category code of the invoiced item.", "S", VatCategories);
            T("BT-152", "Invoiced item VAT rate", "0..1", '%', "The VAT rate of the invoiced item, as a percentage.", "19");

            G("BG25.BG31", "ITEM INFORMATION", "1..1", "Information about the goods and services invoiced.");
            T("BT-153", "Item name", "1..1", 'T', "The name of the item.", "Beratungsleistung");
            T("BT-154", "Item description", "0..1", 'T', "A description of the item.", "IT-Beratung vor Ort");
            T("BT-155", "Item Seller's identifier", "0..1", 'I', "An identifier of the item assigned by the seller.", "ART-1001");
            T("BT-156", "Item Buyer's identifier", "0..1", 'I', "An identifier of the item assigned by the buyer.", "MAT-2002");
            T("BT-157", "Item standard identifier", "0..1", 'I', "An item identifier based on a registered scheme, e.g. a GTIN.", "4012345000009");
            T("BT-157-1", "Item standard identifier scheme identifier", "0..1", 'C', "The identification scheme of the item standard identifier (ISO 6523 ICD, 0160 for GTIN).", "0160");
            T("BT-158", "Item classification identifier", "0..n", 'I', "A code classifying the item by type or nature.", "72222000");
            T("BT-158-1", "Item classification identifier scheme identifier", "0..1", 'C', "The classification scheme (UNTDID 7143), e.g. STI for CPV.", "STI");
            T("BT-158-2", "Item classification identifier scheme version identifier", "0..1", 'C', "The version of the classification scheme.", "2008");
            T("BT-159", "Item country of origin", "0..1", 'C', "The ISO 3166-1 alpha-2 code of the country the item comes from.", "DE", Countries);

            // The deepest level: messages read like "BG-25 #1, BG-32 #2: ...", because the
            // non-repeating BG31 in between adds nothing to the prefix.
            G("BG25.BG31.BG32", "ITEM ATTRIBUTES", "0..n", "Properties of the goods and services invoiced.");
            T("BT-160", "Item attribute name", "1..1", 'T', "The name of the attribute or property of the item.", "Farbe");
            T("BT-161", "Item attribute value", "1..1", 'T', "The value of the attribute or property of the item.", "Blau");

            // Required: minimum 1 here and in every group above; RequiredWithParent: minimum 1 in a group that may be absent.
            var requiredGroups = new HashSet<string> { "" };
            // Groups are scanned in registration order, so each parent's Required flag is known
            // before its children.
            foreach (var g in groups)
            {
                // Required only if mandatory and the parent is the document level ("") or itself
                // Required: BG4.BG5 qualifies, BG13.BG15 does not.
                g.Required = MinOne(g.Cardinality) && requiredGroups.Contains(ParentPath(g.Path));
                // Required group paths become valid parents for the checks that follow.
                if (g.Required) requiredGroups.Add(g.Path);
            }
            // Terms are flagged only after every group's Required flag is final.
            foreach (var f in fields)
            {
                // Only the minimum is considered; the upper bound of the cardinality plays no
                // part.
                var min = MinOne(f.Cardinality);
                // BT-37 in Required BG4.BG5 is Required, while BT-80 in BG13.BG15 is not, since
                // BG13 is optional.
                f.Required = min && requiredGroups.Contains(ParentPath(f.Path));
                // A mandatory term whose parent chain includes an optional group, such as BT-80 or
                // BT-59.
                f.RequiredWithParent = min && !f.Required;
            }
            // Must come after all T calls, because terms registered later would be missing from
            // the set that ConvertDecimalCommaToPoint uses.
            NumericKeys = fields.Where(IsNumeric).Select(f => f.Key).ToHashSet(StringComparer.OrdinalIgnoreCase);
        }
    }
}
