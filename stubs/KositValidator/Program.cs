// STAND-IN for the KoSIT validator command line (de.kosit:validator, "java -jar validator.jar"), used in tests here
// because neither Java nor the validator and its XRechnung configuration can be had. It takes the same command line
// that KositCommandLine.Arguments builds: JVM options and "-jar <jar>" (both skipped), "-s <scenarios>",
// "-r <repository>", "-o <output folder>", optional "-h" (also write an HTML report), then the input files. For each
// input it writes "<input name without .xml>-report.xml" in the KoSIT report format (VARL) and exits with the number
// of rejected inputs (-1 on bad arguments). The answer is computed from the XML it is given:
//   - not well-formed: no scenario matched, rejected;
//   - rsm:CrossIndustryInvoice whose GuidelineSpecifiedDocumentContextParameter/ID is the XRechnung 3.0 id or its
//     extension: scenario "XRechnung CII"; urn:cen.eu:en16931:2017: "EN 16931 CII"; anything else: no scenario;
//   - within a scenario one error per missing required element (EN 16931's core elements, XRechnung's additions
//     for the XRechnung scenario); accepted when there is none.
// It checks only the presence of those elements, not the full EN 16931 / XRechnung Schematron rules.
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Linq;

namespace KositStandIn;

/// <summary>
/// Main first reads the options and input paths. Then, for each input, Check loads the XML with
/// line numbers, picks a scenario from the guideline ID, and lets Rules add one Message for each
/// gap it finds. That single message list feeds the VARL report, the optional HTML page and the
/// rejected count that becomes the exit code.
/// </summary>
internal static class Program
{
    static readonly XNamespace Rep = "http://www.xoev.de/de/validator/varl/1";
    static readonly XNamespace S = "http://www.xoev.de/de/validator/framework/1/scenarios";
    static readonly XNamespace Rsm = "urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100";
    static readonly XNamespace Ram = "urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100";
    static readonly XNamespace Udt = "urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100";

    const string XRechnung = "urn:cen.eu:en16931:2017#compliant#urn:xeinkauf.de:kosit:xrechnung_3.0";
    const string XRechnungExtension = XRechnung + "#conformant#urn:xeinkauf.de:kosit:extension:xrechnung_3.0";
    const string En16931 = "urn:cen.eu:en16931:2017";

    static int Main(string[] args)
    {
        string? output = null, scenarios = null;
        bool html = false;
        var inputs = new List<string>();
        int i = 0;
        // JVM options and the jar.
        while (i < args.Length && (args[i].StartsWith("-X") || args[i].StartsWith("-D") || args[i] == "-jar"))
        {
            if (args[i] == "-jar") { if (++i >= args.Length) return Bad("-jar needs a file"); }
            i++;
        }
        for (; i < args.Length; i++)
        {
            switch (args[i])
            {
                // The scenarios path is only checked for presence and kept. The file is never
                // opened here, whereas the real validator loads its scenario definitions from it,
                // so a wrong or empty scenarios file still passes in this stub.
                case "-s": if (++i >= args.Length) return Bad("-s needs a file"); scenarios = args[i]; break;
                // The repository folder is skipped and never used here, whereas the real validator
                // resolves the scenario's schema and Schematron resources against it.
                case "-r": if (++i >= args.Length) return Bad("-r needs a folder"); break;
                case "-o": if (++i >= args.Length) return Bad("-o needs a folder"); output = args[i]; break;
                case "-h": html = true; break;
                default:
                    if (args[i].StartsWith('-')) return Bad("unknown option " + args[i]);
                    inputs.Add(args[i]);
                    break;
            }
        }
        if (scenarios == null) return Bad("no scenarios file (-s)");
        if (inputs.Count == 0) return Bad("no input files");
        output ??= Directory.GetCurrentDirectory();
        Directory.CreateDirectory(output);

        int rejected = 0;
        foreach (var input in inputs)
        {
            Console.WriteLine($"Processing {input}");
            var (report, accepted, messages) = Check(input);
            var name = Path.GetFileName(input);
            if (name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)) name = name[..^4];
            report.Save(Path.Combine(output, name + "-report.xml"));
            if (html) File.WriteAllText(Path.Combine(output, name + "-report.html"), Html(input, accepted, messages));
            Console.WriteLine($"{input}: {(accepted ? "Acceptable" : "Reject")} ({messages.Count} messages)");
            if (!accepted) rejected++;
        }
        Console.WriteLine($"Processed {inputs.Count} files, {rejected} rejected");
        return rejected;
    }

    static int Bad(string why)
    {
        Console.Error.WriteLine("Error: " + why);
        Console.Error.WriteLine("usage: java -jar validator.jar -s <scenarios.xml> [-r <repository>] [-o <folder>] [-h] <file>...");
        return -1;
    }

    record Message(string Code, string Text, int Line);

    static (XDocument Report, bool Accepted, List<Message> Messages) Check(string input)
    {
        var bytes = File.Exists(input) ? File.ReadAllBytes(input) : null;
        var messages = new List<Message>();
        XDocument? doc = null;
        if (bytes == null) messages.Add(new Message("XML", "File not found: " + input, 0));
        else
        {
            try
            {
                using var stream = new MemoryStream(bytes);
                doc = XDocument.Load(stream, LoadOptions.SetLineInfo);
            }
            catch (XmlException ex) { messages.Add(new Message("XML", ex.Message, ex.LineNumber)); }
        }

        string? scenario = null;
        // Only a CrossIndustryInvoice root can match a scenario in this stub. UBL invoices and
        // credit notes, which the real XRechnung configuration has scenarios for, always end in
        // noScenarioMatched and are rejected.
        if (doc?.Root is { } root && root.Name == Rsm + "CrossIndustryInvoice")
        {
            var id = root.Element(Rsm + "ExchangedDocumentContext")?.Element(Ram + "GuidelineSpecifiedDocumentContextParameter")?
                .Element(Ram + "ID")?.Value.Trim();
            scenario = id is XRechnung or XRechnungExtension ? "XRechnung CII" : id == En16931 ? "EN 16931 CII" : null;
            if (scenario != null) Rules(root, scenario == "XRechnung CII", messages);
        }

        bool accepted = scenario != null && messages.Count == 0;
        var stepMessages = messages.Select((m, n) => new XElement(Rep + "message",
            new XAttribute("id", $"val-sch.1.{n + 1}"), new XAttribute("code", m.Code), new XAttribute("level", "error"),
            new XAttribute("lineNumber", m.Line), m.Text));
        var report = new XDocument(new XElement(Rep + "report",
            new XAttribute(XNamespace.Xmlns + "rep", Rep), new XAttribute(XNamespace.Xmlns + "s", S),
            new XAttribute("valid", accepted ? "true" : "false"),
            new XElement(Rep + "engine", new XElement(Rep + "name", "KoSIT validator stand-in (CYBEVO tests)")),
            new XElement(Rep + "timestamp", DateTime.UtcNow.ToString("o")),
            new XElement(Rep + "documentIdentification",
                new XElement(Rep + "documentHash",
                    new XElement(Rep + "hashAlgorithm", "SHA-256"),
                    new XElement(Rep + "hashValue", bytes == null ? "" : Convert.ToBase64String(SHA256.HashData(bytes)))),
                new XElement(Rep + "documentReference", Path.GetFileName(input))),
            scenario == null
                ? new XElement(Rep + "noScenarioMatched",
                    new XElement(Rep + "validationStepResult", new XAttribute("id", "val-xml"), new XAttribute("valid", doc != null ? "true" : "false"), stepMessages))
                : new XElement(Rep + "scenarioMatched",
                    new XElement(S + "scenario", new XElement(S + "name", scenario)),
                    new XElement(Rep + "validationStepResult", new XAttribute("id", "val-xml"), new XAttribute("valid", "true")),
                    new XElement(Rep + "validationStepResult", new XAttribute("id", "val-sch.1"), new XAttribute("valid", messages.Count == 0 ? "true" : "false"), stepMessages)),
            new XElement(Rep + "assessment", new XElement(Rep + (accepted ? "accept" : "reject")))));
        return (report, accepted, messages);
    }

    /// <summary>One error per missing required element.</summary>
    static void Rules(XElement root, bool xrechnung, List<Message> messages)
    {
        void Need(XElement? parent, string code, string text, params XName[] path)
        {
            XElement? e = parent;
            foreach (var step in path) e = e?.Element(step);
            if (e == null || (!e.HasElements && string.IsNullOrWhiteSpace(e.Value)))
                messages.Add(new Message(code, $"{text} ({string.Join("/", path.Select(p => p.LocalName))} missing)", LineOf(parent ?? root)));
        }

        var exchanged = root.Element(Rsm + "ExchangedDocument");
        Need(root, "BR-02", "An Invoice shall have an Invoice number.", Rsm + "ExchangedDocument", Ram + "ID");
        Need(root, "BR-03", "An Invoice shall have an Invoice issue date.", Rsm + "ExchangedDocument", Ram + "IssueDateTime", Udt + "DateTimeString");
        Need(root, "BR-04", "An Invoice shall have an Invoice type code.", Rsm + "ExchangedDocument", Ram + "TypeCode");

        var transaction = root.Element(Rsm + "SupplyChainTradeTransaction");
        var agreement = transaction?.Element(Ram + "ApplicableHeaderTradeAgreement");
        var settlement = transaction?.Element(Ram + "ApplicableHeaderTradeSettlement");
        var seller = agreement?.Element(Ram + "SellerTradeParty");
        var buyer = agreement?.Element(Ram + "BuyerTradeParty");
        Need(settlement, "BR-05", "An Invoice shall have an Invoice currency code.", Ram + "InvoiceCurrencyCode");
        Need(agreement, "BR-06", "An Invoice shall contain the Seller name.", Ram + "SellerTradeParty", Ram + "Name");
        Need(agreement, "BR-07", "An Invoice shall contain the Buyer name.", Ram + "BuyerTradeParty", Ram + "Name");
        Need(agreement, "BR-09", "The Seller postal address shall contain a Seller country code.", Ram + "SellerTradeParty", Ram + "PostalTradeAddress", Ram + "CountryID");
        Need(agreement, "BR-11", "The Buyer postal address shall contain a Buyer country code.", Ram + "BuyerTradeParty", Ram + "PostalTradeAddress", Ram + "CountryID");

        var sums = Ram + "SpecifiedTradeSettlementHeaderMonetarySummation";
        Need(settlement, "BR-12", "An Invoice shall have the Sum of Invoice line net amount.", sums, Ram + "LineTotalAmount");
        Need(settlement, "BR-13", "An Invoice shall have the Invoice total amount without VAT.", sums, Ram + "TaxBasisTotalAmount");
        Need(settlement, "BR-14", "An Invoice shall have the Invoice total amount with VAT.", sums, Ram + "GrandTotalAmount");
        Need(settlement, "BR-15", "An Invoice shall have the Amount due for payment.", sums, Ram + "DuePayableAmount");

        var taxes = settlement?.Elements(Ram + "ApplicableTradeTax").ToList() ?? new();
        if (taxes.Count == 0)
            messages.Add(new Message("BR-CO-18", "An Invoice shall at least have one VAT breakdown group (ApplicableTradeTax missing).", LineOf(settlement ?? root)));
        foreach (var tax in taxes)
        {
            Need(tax, "BR-45", "Each VAT breakdown shall have a VAT category taxable amount.", Ram + "BasisAmount");
            Need(tax, "BR-46", "Each VAT breakdown shall have a VAT category tax amount.", Ram + "CalculatedAmount");
            Need(tax, "BR-47", "Each VAT breakdown shall be defined through a VAT category code.", Ram + "CategoryCode");
        }

        var lines = transaction?.Elements(Ram + "IncludedSupplyChainTradeLineItem").ToList() ?? new();
        if (lines.Count == 0)
            messages.Add(new Message("BR-16", "An Invoice shall have at least one Invoice line (IncludedSupplyChainTradeLineItem missing).", LineOf(transaction ?? root)));
        foreach (var line in lines)
        {
            Need(line, "BR-21", "Each Invoice line shall have an Invoice line identifier.", Ram + "AssociatedDocumentLineDocument", Ram + "LineID");
            Need(line, "BR-22", "Each Invoice line shall have an Invoiced quantity.", Ram + "SpecifiedLineTradeDelivery", Ram + "BilledQuantity");
            var quantity = line.Element(Ram + "SpecifiedLineTradeDelivery")?.Element(Ram + "BilledQuantity");
            if (quantity != null && string.IsNullOrWhiteSpace((string?)quantity.Attribute("unitCode")))
                messages.Add(new Message("BR-23", "An Invoice line shall have an Invoiced quantity unit of measure code (BilledQuantity/@unitCode missing).", LineOf(quantity)));
            Need(line, "BR-24", "Each Invoice line shall have an Invoice line net amount.", Ram + "SpecifiedLineTradeSettlement", Ram + "SpecifiedTradeSettlementLineMonetarySummation", Ram + "LineTotalAmount");
            Need(line, "BR-26", "Each Invoice line shall contain the Item net price.", Ram + "SpecifiedLineTradeAgreement", Ram + "NetPriceProductTradePrice", Ram + "ChargeAmount");
            Need(line, "BR-CO-4", "Each Invoice line shall be categorized with an Invoiced item VAT category code.", Ram + "SpecifiedLineTradeSettlement", Ram + "ApplicableTradeTax", Ram + "CategoryCode");
            Need(line, "BR-25", "Each Invoice line shall contain the Item name.", Ram + "SpecifiedTradeProduct", Ram + "Name");
        }

        if (!xrechnung) return;
        Need(agreement, "BR-DE-15", "The element Buyer reference (BT-10) shall be provided.", Ram + "BuyerReference");
        Need(seller, "PEPPOL-EN16931-R020", "Seller electronic address MUST be provided.", Ram + "URIUniversalCommunication", Ram + "URIID");
        Need(buyer, "PEPPOL-EN16931-R010", "Buyer electronic address MUST be provided.", Ram + "URIUniversalCommunication", Ram + "URIID");
        Need(seller, "BR-DE-3", "The element Seller city (BT-37) shall be provided.", Ram + "PostalTradeAddress", Ram + "CityName");
        Need(seller, "BR-DE-4", "The element Seller post code (BT-38) shall be provided.", Ram + "PostalTradeAddress", Ram + "PostcodeCode");
        Need(buyer, "BR-DE-8", "The element Buyer city (BT-52) shall be provided.", Ram + "PostalTradeAddress", Ram + "CityName");
        Need(buyer, "BR-DE-9", "The element Buyer post code (BT-53) shall be provided.", Ram + "PostalTradeAddress", Ram + "PostcodeCode");
        Need(seller, "BR-DE-2", "The group SELLER CONTACT (BG-6) shall be provided.", Ram + "DefinedTradeContact");
        Need(seller, "BR-DE-5", "The element Seller contact point (BT-41) shall be provided.", Ram + "DefinedTradeContact", Ram + "PersonName");
        Need(seller, "BR-DE-6", "The element Seller contact telephone number (BT-42) shall be provided.", Ram + "DefinedTradeContact", Ram + "TelephoneUniversalCommunication", Ram + "CompleteNumber");
        Need(seller, "BR-DE-7", "The element Seller contact email address (BT-43) shall be provided.", Ram + "DefinedTradeContact", Ram + "EmailURIUniversalCommunication", Ram + "URIID");
        Need(settlement, "BR-DE-1", "An Invoice shall contain information on PAYMENT INSTRUCTIONS (BG-16).", Ram + "SpecifiedTradeSettlementPaymentMeans", Ram + "TypeCode");
    }

    static int LineOf(XObject o) => o is IXmlLineInfo info && info.HasLineInfo() ? info.LineNumber : 0;

    static string Html(string input, bool accepted, List<Message> messages) =>
        "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Report " + Esc(Path.GetFileName(input)) + "</title></head><body>" +
        "<h1>" + Esc(Path.GetFileName(input)) + ": " + (accepted ? "accepted" : "rejected") + "</h1><ul>" +
        string.Concat(messages.Select(m => $"<li>{Esc(m.Code)} (line {m.Line}): {Esc(m.Text)}</li>")) +
        "</ul></body></html>";

    static string Esc(string s) => System.Net.WebUtility.HtmlEncode(s);
}
