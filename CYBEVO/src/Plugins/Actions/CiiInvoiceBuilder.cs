/*
 * Maps an invoice held as a JSON object, keyed by BT and BG codes, onto a UN/CEFACT Cross Industry
 * Invoice XML tree. Build wraps the root in the Bt view and passes it or its sub-objects to
 * section builders for the document context, the document header, the line items, and the header
 * agreement, delivery and settlement. Small helpers such as Text, Wrap, Amount and IdWithScheme
 * return null for missing or blank input, and LINQ to XML skips null children, so absent terms
 * produce no element. After the tree is built, a final pass prunes elements left without text.
 * Values the mapping has to choose itself are reported as strings in the caller's warnings list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace CYBEVO.Plugins.Actions
{
    /// <summary>
    /// Builds a UN/CEFACT Cross Industry Invoice (CII) D16B document — the EN 16931
    /// native serialisation of an invoice.
    /// No signing, no network: pure deterministic mapping from the invoice document.
    /// </summary>
    public static class CiiInvoiceBuilder
    {
        /// <summary>
        /// The four namespaces get fixed prefixes through xmlns attributes on the root element, so
        /// every descendant built with them is serialised under those prefixes and repeats no
        /// declarations.
        /// </summary>
        public static readonly XNamespace Rsm = "urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100";
        public static readonly XNamespace Ram = "urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100";
        public static readonly XNamespace Qdt = "urn:un:unece:uncefact:data:standard:QualifiedDataType:100";
        public static readonly XNamespace Udt = "urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100";

        /// <param name="invoice">The CYBEVO invoice document (JSON object).</param>
        /// <param name="customizationId">BT-24, e.g. urn:cen.eu:en16931:2017#compliant#urn:xeinkauf.de...</param>
        /// <param name="profileId">BT-23 business process, e.g. urn:fdc:peppol.eu:2017:poacc:billing:01:1.0</param>
        /// <param name="attachFiles">Files (PDF/PNG/JPG/CSV/XLSX/ODS) to embed as BG-24 attachments.</param>
        /// <param name="warnings">Receives actions the mapping had to invent (e.g. a scheme identifier).</param>
        public static XDocument Build(JObject invoice, string customizationId, string profileId, IEnumerable<string> attachFiles, IList<string> warnings)
        {
            // Bt never throws on missing keys, so every lookup below may return null or an empty
            // view and the helpers decide what to omit.
            var bt = new Bt(invoice);
            // With no BT5 the invoice currency falls back to EUR. The same value is also the
            // currencyID of the first TaxTotalAmount.
            var currency = bt.S("BT5") ?? "EUR";

            // Children are written in the order of the arguments, so line items come before the
            // header agreement, delivery and settlement. Keep this order when adding elements.
            var doc = new XElement(Rsm + "CrossIndustryInvoice",
                new XAttribute(XNamespace.Xmlns + "rsm", Rsm),
                new XAttribute(XNamespace.Xmlns + "ram", Ram),
                new XAttribute(XNamespace.Xmlns + "qdt", Qdt),
                new XAttribute(XNamespace.Xmlns + "udt", Udt),
                DocumentContext(bt, customizationId, profileId),
                ExchangedDocument(bt),
                new XElement(Rsm + "SupplyChainTradeTransaction",
                    bt.Array("BG25").Select(l => LineItem(new Bt(l), warnings)),
                    HeaderAgreement(bt, attachFiles, warnings),
                    HeaderDelivery(bt),
                    HeaderSettlement(bt, currency, warnings)));

            // Pruning runs once over the whole tree after construction, so the builders may emit
            // wrappers whose children all turned out empty.
            RemoveEmptyElements(doc);
            // The root is wrapped in a document with an explicit UTF-8 declaration that marks it
            // standalone.
            return new XDocument(new XDeclaration("1.0", "UTF-8", "yes"), doc);
        }

        /// <summary>The page's form: no attachments; <paramref name="suppressed"/> receives the warnings.</summary>
        public static XDocument Build(JObject invoice, string customizationId, string profileId, IList<string> suppressed)
            => Build(invoice, customizationId, profileId, Enumerable.Empty<string>(), suppressed);

        /// <summary>
        /// Both context parameters come out of Wrap, so one whose ID is null or blank disappears
        /// entirely instead of leaving an empty element.
        /// </summary>
        private static XElement DocumentContext(Bt bt, string customizationId, string profileId)
        {
            // A business process given in the invoice wins over the caller's profileId. BG2.BT23
            // is tried first, then a root-level BT23.
            var businessProcess = bt.S("BG2.BT23") ?? bt.S("BT23") ?? profileId;
            return new XElement(Rsm + "ExchangedDocumentContext",
                Wrap("BusinessProcessSpecifiedDocumentContextParameter", Text("ID", businessProcess)),
                Wrap("GuidelineSpecifiedDocumentContextParameter", Text("ID", customizationId)));
        }

        /// <summary>
        /// Writes the document ID, type code and issue date, then one IncludedNote for each object
        /// in BG1. A single BG1 object also counts as one note, because Bt.Array treats it as a
        /// one-element list.
        /// </summary>
        private static XElement ExchangedDocument(Bt bt)
            => new XElement(Rsm + "ExchangedDocument",
                Text("ID", bt.S("BT1")),
                Text("TypeCode", bt.S("BT3")),
                DateTime102("IssueDateTime", bt.S("BT2")),
                bt.Array("BG1").Select(n => new Bt(n)).Select(n =>
                    new XElement(Ram + "IncludedNote",
                        Text("Content", n.S("BT22")),
                        Text("SubjectCode", n.S("BT21")))));

        /// <summary>
        /// Builds the parties, the order, contract and supporting-document references, and the
        /// project reference. Each is dropped when its source terms are missing.
        /// </summary>
        private static XElement HeaderAgreement(Bt bt, IEnumerable<string> attachFiles, IList<string> warnings)
        {
            // Obj returns an empty view for a missing group, so seller, buyer and tax
            // representative lookups below simply yield null instead of needing guards.
            var seller = bt.Obj("BG4");
            var buyer = bt.Obj("BG7");
            var taxRep = bt.Obj("BG11");

            return new XElement(Ram + "ApplicableHeaderTradeAgreement",
                Text("BuyerReference", bt.S("BT10")),
                new XElement(Ram + "SellerTradeParty",
                    seller.S("BT29-1") == null ? seller.Strings("BT29").Select(id => Text("ID", id)) : null,
                    IdWithScheme("GlobalID", seller.S("BT29-1") != null ? seller.S("BT29") : null, seller.S("BT29-1")),
                    Text("Name", seller.S("BT27")),
                    Text("Description", seller.S("BT33")),
                    LegalOrganization(seller.S("BT30"), seller.S("BT30-1"), seller.S("BT28")),
                    Contact(seller.Obj("BG6"), "BT41", "BT42", "BT43"),
                    Address(seller.Obj("BG5"), "BT38", "BT35", "BT36", "BT162", "BT37", "BT40", "BT39"),
                    ElectronicAddress(seller.S("BT34"), seller.S("BT34-1"), "BT-34", warnings),
                    TaxRegistration(seller.S("BT31"), "VA"),
                    TaxRegistration(seller.S("BT32"), "FC")),
                new XElement(Ram + "BuyerTradeParty",
                    buyer.S("BT46-1") == null ? Text("ID", buyer.S("BT46")) : null,
                    IdWithScheme("GlobalID", buyer.S("BT46-1") != null ? buyer.S("BT46") : null, buyer.S("BT46-1")),
                    Text("Name", buyer.S("BT44")),
                    LegalOrganization(buyer.S("BT47"), buyer.S("BT47-1"), buyer.S("BT45")),
                    Contact(buyer.Obj("BG9"), "BT56", "BT57", "BT58"),
                    Address(buyer.Obj("BG8"), "BT53", "BT50", "BT51", "BT163", "BT52", "BT55", "BT54"),
                    ElectronicAddress(buyer.S("BT49"), buyer.S("BT49-1"), "BT-49", warnings),
                    TaxRegistration(buyer.S("BT48"), "VA")),
                taxRep.IsEmpty ? null :
                    new XElement(Ram + "SellerTaxRepresentativeTradeParty",
                        Text("Name", taxRep.S("BT62")),
                        Address(taxRep.Obj("BG12"), "BT67", "BT64", "BT65", "BT164", "BT66", "BT69", "BT68"),
                        TaxRegistration(taxRep.S("BT63"), "VA")),
                Wrap("SellerOrderReferencedDocument", Text("IssuerAssignedID", bt.S("BT14"))),
                Wrap("BuyerOrderReferencedDocument", Text("IssuerAssignedID", bt.S("BT13"))),
                Wrap("ContractReferencedDocument", Text("IssuerAssignedID", bt.S("BT12"))),
                bt.Array("BG24").Select(d => new Bt(d)).Select(SupportingDocument),
                (attachFiles ?? Enumerable.Empty<string>()).Where(File.Exists).Select(EmbeddedFile),
                bt.S("BT17") == null ? null :
                    new XElement(Ram + "AdditionalReferencedDocument",
                        Text("IssuerAssignedID", bt.S("BT17")),
                        Text("TypeCode", "50")),
                bt.S("BT18") == null ? null :
                    new XElement(Ram + "AdditionalReferencedDocument",
                        Text("IssuerAssignedID", bt.S("BT18")),
                        Text("TypeCode", "130"),
                        Text("ReferenceTypeCode", bt.S("BT18-1"))),
                // BT-11: ram:SpecifiedProcuringProject/ram:Name is mandatory when the element
                // is present; fall back to a fixed label when the project has no name of its own.
                Wrap("SpecifiedProcuringProject",
                    Text("ID", bt.S("BT11")),
                    Text("Name", bt.S("BT11") == null ? null : "Project")));
        }

        /// <summary>
        /// Writes one BG24 entry. BT125 content goes into AttachmentBinaryObject exactly as stored.
        /// With no BT125-1 the MIME code defaults to application/pdf. With no BT125-2 the filename
        /// is BT122 plus ".pdf", so BT122 "R-7" gives "R-7.pdf" and a missing BT122 gives
        /// "attachment.pdf".
        /// </summary>
        private static XElement SupportingDocument(Bt d)
        {
            var embedded = d.S("BT125");
            return new XElement(Ram + "AdditionalReferencedDocument",
                Text("IssuerAssignedID", d.S("BT122")),
                Text("URIID", d.S("BT124")),
                Text("TypeCode", "916"),
                Text("Name", d.S("BT123")),
                embedded == null ? null :
                    new XElement(Ram + "AttachmentBinaryObject",
                        new XAttribute("mimeCode", d.S("BT125-1") ?? "application/pdf"),
                        new XAttribute("filename", d.S("BT125-2") ?? ((d.S("BT122") ?? "attachment") + ".pdf")),
                        embedded));
        }

        /// <summary>
        /// Reads the whole file into memory and writes it Base64-encoded. The file name without
        /// extension becomes the ID, and the full file name becomes both the Name and the filename
        /// attribute. The caller has already dropped paths for which File.Exists is false.
        /// </summary>
        private static XElement EmbeddedFile(string path)
        {
            return new XElement(Ram + "AdditionalReferencedDocument",
                Text("IssuerAssignedID", Path.GetFileNameWithoutExtension(path)),
                Text("TypeCode", "916"),
                Text("Name", Path.GetFileName(path)),
                new XElement(Ram + "AttachmentBinaryObject",
                    new XAttribute("mimeCode", MimeFor(path)),
                    new XAttribute("filename", Path.GetFileName(path)),
                    Convert.ToBase64String(File.ReadAllBytes(path))));
        }

        /// <summary>
        /// The extension is lower-cased first, so ".JPG" and ".jpeg" both map to image/jpeg. Any
        /// extension not listed, or no extension, gives application/octet-stream.
        /// </summary>
        private static string MimeFor(string path)
        {
            return Path.GetExtension(path).ToLowerInvariant() switch
            {
                ".pdf" => "application/pdf",
                ".png" => "image/png",
                ".jpg" or ".jpeg" => "image/jpeg",
                ".csv" => "text/csv",
                ".xlsx" => "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                ".ods" => "application/vnd.oasis.opendocument.spreadsheet",
                _ => "application/octet-stream"
            };
        }

        /// <summary>
        /// The ShipTo party is written only when BG13 has properties. The delivery date and the
        /// advice references come from the root, so they can appear without it.
        /// </summary>
        private static XElement HeaderDelivery(Bt bt)
        {
            // A BT72 inside BG13 takes precedence over a root-level BT72.
            var deliver = bt.Obj("BG13");
            return new XElement(Ram + "ApplicableHeaderTradeDelivery",
                deliver.IsEmpty ? null :
                    new XElement(Ram + "ShipToTradeParty",
                        deliver.S("BT71-1") == null ? Text("ID", deliver.S("BT71")) : null,
                        IdWithScheme("GlobalID", deliver.S("BT71-1") != null ? deliver.S("BT71") : null, deliver.S("BT71-1")),
                        Text("Name", deliver.S("BT70")),
                        Address(deliver.Obj("BG15"), "BT78", "BT75", "BT76", "BT165", "BT77", "BT80", "BT79")),
                Wrap("ActualDeliverySupplyChainEvent",
                    DateTime102("OccurrenceDateTime", deliver.S("BT72") ?? bt.S("BT72"))),
                Wrap("DespatchAdviceReferencedDocument", Text("IssuerAssignedID", bt.S("BT16"))),
                Wrap("ReceivingAdviceReferencedDocument", Text("IssuerAssignedID", bt.S("BT15"))));
        }

        /// <summary>
        /// Builds the settlement block: the references, currencies, payee, payment means, VAT
        /// breakdown, billing period, document-level allowances and charges, payment terms, totals
        /// and the preceding invoice reference.
        /// </summary>
        private static XElement HeaderSettlement(Bt bt, string currency, IList<string> warnings)
        {
            var payee = bt.Obj("BG10");
            var totals = bt.Obj("BG22");
            // The invoicing period, remittance information and direct debit sit at BG13.BG14, BG16.BT83 and
            // BG16.BG19 in the catalogue; the root forms stay readable.
            var period = bt.Obj("BG14").IsEmpty ? bt.Obj("BG13.BG14") : bt.Obj("BG14");
            // Only the first BG16 entry serves as the fallback source for the creditor reference,
            // payment reference and mandate ID below. A missing BG16 gives an empty view.
            var means = new Bt(bt.Array("BG16").FirstOrDefault());

            // The list is materialised because it is both counted for the warning and read again
            // for the single InvoiceReferencedDocument.
            var preceding = bt.Array("BG3").Select(p => new Bt(p)).ToList();
            if (preceding.Count > 1)
            {
                warnings.Add("BG-3: CII D16B allows one preceding invoice reference; only the first is written.");
            }

            // The SelectMany expands each BG16 entry into one payment-means element per BG17
            // account. For example, two means with three and zero accounts give four elements.
            var paymentMeans = bt.Array("BG16").Select(m => new Bt(m)).SelectMany(m =>
            {
                var accounts = m.Array("BG17").Select(a => new Bt(a)).ToList();
                if (accounts.Count == 0)
                {
                    // A means with no accounts still yields one element without creditor account
                    // data, so its type code and card or mandate details are kept.
                    return new[] { PaymentMeans(m, null) };
                }
                return accounts.Select(a => PaymentMeans(m, a));
            });

            // CreditorReferenceID is looked up at root BT90, then root BG19.BT90, then the first
            // means' BG19.BT90. Only the first value found is written.
            return new XElement(Ram + "ApplicableHeaderTradeSettlement",
                Text("CreditorReferenceID", bt.S("BT90") ?? bt.S("BG19.BT90") ?? means.S("BG19.BT90")),
                Text("PaymentReference", bt.S("BT83") ?? means.S("BT83")),
                Text("TaxCurrencyCode", bt.S("BT6")),
                Text("InvoiceCurrencyCode", currency),
                payee.IsEmpty ? null :
                    new XElement(Ram + "PayeeTradeParty",
                        payee.S("BT60-1") == null ? Text("ID", payee.S("BT60")) : null,
                        IdWithScheme("GlobalID", payee.S("BT60-1") != null ? payee.S("BT60") : null, payee.S("BT60-1")),
                        Text("Name", payee.S("BT59")),
                        LegalOrganization(payee.S("BT61"), payee.S("BT61-1"), null)),
                paymentMeans,
                bt.Array("BG23").Select(v => new Bt(v)).Select(v => VatBreakdown(v, bt)),
                period.IsEmpty ? null :
                    new XElement(Ram + "BillingSpecifiedPeriod",
                        DateTime102("StartDateTime", period.S("BT73")),
                        DateTime102("EndDateTime", period.S("BT74"))),
                bt.Array("BG20").Select(a => new Bt(a)).Select(a =>
                    AllowanceCharge(a, false, "BT92", "BT93", "BT94", "BT95", "BT96", "BT97", "BT98")),
                bt.Array("BG21").Select(c => new Bt(c)).Select(c =>
                    AllowanceCharge(c, true, "BT99", "BT100", "BT101", "BT102", "BT103", "BT104", "BT105")),
                Wrap("SpecifiedTradePaymentTerms",
                    Text("Description", bt.S("BT20")),
                    DateTime102("DueDateDateTime", bt.S("BT9")),
                    Text("DirectDebitMandateID", bt.S("BT89") ?? bt.S("BG19.BT89") ?? means.S("BG19.BT89"))),
                new XElement(Ram + "SpecifiedTradeSettlementHeaderMonetarySummation",
                    Amount("LineTotalAmount", totals.D("BT106"), null),
                    Amount("ChargeTotalAmount", totals.D("BT108"), null),
                    Amount("AllowanceTotalAmount", totals.D("BT107"), null),
                    Amount("TaxBasisTotalAmount", totals.D("BT109"), null),
                    Amount("TaxTotalAmount", totals.D("BT110"), currency),
                    bt.S("BT6") == null ? null : Amount("TaxTotalAmount", totals.D("BT111"), bt.S("BT6")),
                    Amount("RoundingAmount", totals.D("BT114"), null),
                    Amount("GrandTotalAmount", totals.D("BT112"), null),
                    Amount("TotalPrepaidAmount", totals.D("BT113"), null),
                    Amount("DuePayableAmount", totals.D("BT115"), null)),
                preceding.Take(1).Select(p => new XElement(Ram + "InvoiceReferencedDocument",
                    Text("IssuerAssignedID", p.S("BT25")),
                    p.S("BT26") == null ? null :
                        new XElement(Ram + "FormattedIssueDateTime",
                            new XElement(Qdt + "DateTimeString",
                                new XAttribute("format", "102"),
                                Date102(p.S("BT26")))))),
                Wrap("ReceivableSpecifiedTradeAccountingAccount",
                    Text("ID", bt.S("BT19"))));
        }

        /// <summary>
        /// Builds one SpecifiedTradeSettlementPaymentMeans element. The account argument is null
        /// when the means has no BG17 entries, and then both creditor blocks are left out.
        /// </summary>
        private static XElement PaymentMeans(Bt m, Bt account)
        {
            var card = m.Obj("BG18");
            // The debtor IBAN is read from BG19.BT91 first and from BT91 on the means itself
            // second.
            var mandate = m.Obj("BG19");
            return new XElement(Ram + "SpecifiedTradeSettlementPaymentMeans",
                Text("TypeCode", m.S("BT81")),
                Text("Information", m.S("BT82")),
                card.IsEmpty ? null :
                    new XElement(Ram + "ApplicableTradeSettlementFinancialCard",
                        Text("ID", card.S("BT87")),
                        Text("CardholderName", card.S("BT88"))),
                Wrap("PayerPartyDebtorFinancialAccount", Text("IBANID", mandate.S("BT91") ?? m.S("BT91"))),
                account == null ? null :
                    Wrap("PayeePartyCreditorFinancialAccount",
                        Text("IBANID", account.S("BT84")),
                        Text("AccountName", account.S("BT85")),
                        Text("ProprietaryID", account.S("BT84-1"))),
                account == null ? null :
                    Wrap("PayeeSpecifiedCreditorFinancialInstitution", Text("BICID", account.S("BT86"))));
        }

        /// <summary>
        /// Builds one BG23 breakdown. The document's BT7 tax point date and BT8 due-date code are
        /// repeated in every breakdown because they live on the root, not on the BG23 entry.
        /// </summary>
        private static XElement VatBreakdown(Bt v, Bt doc)
            => new XElement(Ram + "ApplicableTradeTax",
                Amount("CalculatedAmount", v.D("BT117"), null),
                Text("TypeCode", "VAT"),
                Text("ExemptionReason", v.S("BT120")),
                Amount("BasisAmount", v.D("BT116"), null),
                Text("CategoryCode", v.S("BT118")),
                Text("ExemptionReasonCode", v.S("BT121")),
                doc.S("BT7") == null ? null :
                    new XElement(Ram + "TaxPointDate", new XElement(Udt + "DateString", new XAttribute("format", "102"), Date102(doc.S("BT7")))),
                Text("DueDateTypeCode", doc.S("BT8")),
                Percent("RateApplicablePercent", v.D("BT119")));

        /// <summary>
        /// Document-level allowance or charge. The key names are passed in so that the same builder
        /// serves BG20 (allowances, indicator false) and BG21 (charges, indicator true). Unlike the
        /// line variant, it also writes a CategoryTradeTax.
        /// </summary>
        private static XElement AllowanceCharge(Bt a, bool isCharge, string amountKey, string baseKey, string pctKey, string catKey, string rateKey, string reasonKey, string reasonCodeKey)
            => new XElement(Ram + "SpecifiedTradeAllowanceCharge",
                new XElement(Ram + "ChargeIndicator",
                    new XElement(Udt + "Indicator", isCharge ? "true" : "false")),
                Percent("CalculationPercent", a.D(pctKey)),
                Amount("BasisAmount", a.D(baseKey), null),
                Amount("ActualAmount", a.D(amountKey), null),
                Text("ReasonCode", a.S(reasonCodeKey)),
                Text("Reason", a.S(reasonKey)),
                new XElement(Ram + "CategoryTradeTax",
                    Text("TypeCode", "VAT"),
                    Text("CategoryCode", a.S(catKey)),
                    Percent("RateApplicablePercent", a.D(rateKey))));

        /// <summary>
        /// Builds one BG25 line. It covers the line's product, its gross and net prices, the billed
        /// quantity, the line VAT, the period, line-level allowances and charges, and the line
        /// total.
        /// </summary>
        private static XElement LineItem(Bt l, IList<string> warnings)
        {
            var price = l.Obj("BG29");
            var lineVat = l.Obj("BG30");
            var item = l.Obj("BG31");
            var period = l.Obj("BG26");

            // BT-146 (net price) absent: derive it from BT-148 (gross) minus BT-147
            // (discount), a missing discount counting as zero.
            var lineGross = price.D("BT148");
            var lineDiscount = price.D("BT147");
            decimal? lineNet = price.D("BT146") ??
                (lineGross.HasValue ? (decimal?)(lineGross.Value - lineDiscount.GetValueOrDefault()) : null);

            // Line items are built with their own Bt view, so every key below is read relative to
            // the line object, not the invoice root.
            return new XElement(Ram + "IncludedSupplyChainTradeLineItem",
                new XElement(Ram + "AssociatedDocumentLineDocument",
                    Text("LineID", l.S("BT126")),
                    Wrap("IncludedNote", Text("Content", l.S("BT127")))),
                new XElement(Ram + "SpecifiedTradeProduct",
                    IdWithScheme("GlobalID", item.S("BT157"), item.S("BT157-1") ?? "0160"),
                    Text("SellerAssignedID", item.S("BT155")),
                    Text("BuyerAssignedID", item.S("BT156")),
                    Text("Name", item.S("BT153")),
                    Text("Description", item.S("BT154")),
                    item.Array("BG32").Select(c => new Bt(c)).Select(c =>
                        new XElement(Ram + "ApplicableProductCharacteristic",
                            Text("Description", c.S("BT160")),
                            Text("Value", c.S("BT161")))),
                    item.Strings("BT158").Select(code =>
                        new XElement(Ram + "DesignatedProductClassification",
                            new XElement(Ram + "ClassCode",
                                new XAttribute("listID", item.S("BT158-1") ?? "TST"),
                                item.S("BT158-2") == null ? null : new XAttribute("listVersionID", item.S("BT158-2")),
                                code))),
                    Wrap("OriginTradeCountry", Text("ID", item.S("BT159")))),
                new XElement(Ram + "SpecifiedLineTradeAgreement",
                    Wrap("BuyerOrderReferencedDocument", Text("LineID", l.S("BT132"))),
                    lineGross == null ? null :
                        new XElement(Ram + "GrossPriceProductTradePrice",
                            Price("ChargeAmount", lineGross),
                            Quantity("BasisQuantity", price.D("BT149"), price.S("BT150")),
                            lineDiscount == null ? null :
                                new XElement(Ram + "AppliedTradeAllowanceCharge",
                                    new XElement(Ram + "ChargeIndicator",
                                        new XElement(Udt + "Indicator", "false")),
                                    Price("ActualAmount", lineDiscount))),
                    new XElement(Ram + "NetPriceProductTradePrice",
                        Price("ChargeAmount", lineNet),
                        Quantity("BasisQuantity", price.D("BT149"), price.S("BT150")))),
                new XElement(Ram + "SpecifiedLineTradeDelivery",
                    Quantity("BilledQuantity", l.D("BT129"), l.S("BT130"))),
                new XElement(Ram + "SpecifiedLineTradeSettlement",
                    new XElement(Ram + "ApplicableTradeTax",
                        Text("TypeCode", "VAT"),
                        Text("CategoryCode", lineVat.S("BT151")),
                        Percent("RateApplicablePercent", lineVat.D("BT152"))),
                    period.IsEmpty ? null :
                        new XElement(Ram + "BillingSpecifiedPeriod",
                            DateTime102("StartDateTime", period.S("BT134")),
                            DateTime102("EndDateTime", period.S("BT135"))),
                    l.Array("BG27").Select(a => new Bt(a)).Select(a =>
                        LineAllowanceCharge(a, false, "BT136", "BT137", "BT138", "BT139", "BT140")),
                    l.Array("BG28").Select(c => new Bt(c)).Select(c =>
                        LineAllowanceCharge(c, true, "BT141", "BT142", "BT143", "BT144", "BT145")),
                    new XElement(Ram + "SpecifiedTradeSettlementLineMonetarySummation",
                        Amount("LineTotalAmount", l.D("BT131"), null)),
                    l.S("BT128") == null ? null :
                        new XElement(Ram + "AdditionalReferencedDocument",
                            Text("IssuerAssignedID", l.S("BT128")),
                            Text("TypeCode", "130"),
                            Text("ReferenceTypeCode", l.S("BT128-1"))),
                    Wrap("ReceivableSpecifiedTradeAccountingAccount",
                        Text("ID", l.S("BT133")))));
        }

        /// <summary>
        /// Line-level counterpart of AllowanceCharge, used for BG27 and BG28. It writes no VAT
        /// category, because the line's VAT sits in its own ApplicableTradeTax.
        /// </summary>
        private static XElement LineAllowanceCharge(Bt a, bool isCharge, string amountKey, string baseKey, string pctKey, string reasonKey, string reasonCodeKey)
            => new XElement(Ram + "SpecifiedTradeAllowanceCharge",
                new XElement(Ram + "ChargeIndicator",
                    new XElement(Udt + "Indicator", isCharge ? "true" : "false")),
                Percent("CalculationPercent", a.D(pctKey)),
                Amount("BasisAmount", a.D(baseKey), null),
                Amount("ActualAmount", a.D(amountKey), null),
                Text("ReasonCode", a.S(reasonCodeKey)),
                Text("Reason", a.S(reasonKey)));

        /// <summary>
        /// The seven key names let one builder serve the seller, buyer, tax representative and
        /// ship-to addresses. An empty or missing group returns null, so no address element is
        /// written.
        /// </summary>
        private static XElement Address(Bt a, string postcode, string line1, string line2, string line3, string city, string country, string subdivision)
        {
            if (a.IsEmpty) return null;
            return new XElement(Ram + "PostalTradeAddress",
                Text("PostcodeCode", a.S(postcode)),
                Text("LineOne", a.S(line1)),
                Text("LineTwo", a.S(line2)),
                Text("LineThree", a.S(line3)),
                Text("CityName", a.S(city)),
                Text("CountryID", a.S(country)),
                Text("CountrySubDivisionName", a.S(subdivision)));
        }

        /// <summary>
        /// Phone and e-mail go through Wrap, so a contact with only a name produces just
        /// PersonName.
        /// </summary>
        private static XElement Contact(Bt c, string name, string phone, string email)
        {
            if (c.IsEmpty) return null;
            return new XElement(Ram + "DefinedTradeContact",
                Text("PersonName", c.S(name)),
                Wrap("TelephoneUniversalCommunication", Text("CompleteNumber", c.S(phone))),
                Wrap("EmailURIUniversalCommunication", Text("URIID", c.S(email))));
        }

        /// <summary>
        /// Returns null only when both the ID and the trading name are missing. A scheme alone does
        /// not create the element.
        /// </summary>
        private static XElement LegalOrganization(string id, string scheme, string tradingName)
        {
            if (id == null && tradingName == null) return null;
            return new XElement(Ram + "SpecifiedLegalOrganization",
                IdWithScheme("ID", id, scheme),
                Text("TradingBusinessName", tradingName));
        }

        private static XElement ElectronicAddress(string uri, string scheme, string term, IList<string> warnings)
        {
            // A null URI writes nothing and adds no warning. A blank but non-null URI still
            // reaches the output.
            if (uri == null) return null;
            if (scheme == null)
            {
                // EN 16931 data frequently carries an e-mail in BT-34/BT-49 with no scheme
                // identifier; CII requires schemeID, so the syntax gives the only safe guess.
                scheme = uri.Contains('@') ? "EM" : "0204";
                warnings.Add($"{term}: no scheme identifier given ({term}-1), assuming '{scheme}'.");
            }
            return new XElement(Ram + "URIUniversalCommunication",
                new XElement(Ram + "URIID", new XAttribute("schemeID", scheme), uri));
        }

        /// <summary>
        /// The scheme is fixed by the caller, which is why BT31 and BT32 on the seller produce two
        /// registrations with different schemeIDs.
        /// </summary>
        private static XElement TaxRegistration(string id, string scheme)
        {
            if (id == null) return null;
            return new XElement(Ram + "SpecifiedTaxRegistration",
                new XElement(Ram + "ID", new XAttribute("schemeID", scheme), id));
        }

        private static XElement Text(string name, string value)
        {
            // Blank and whitespace-only values are treated like null, and the kept value is
            // trimmed, so " 42 " is written as "42".
            if (string.IsNullOrWhiteSpace(value)) return null;
            return new XElement(Ram + name, value.Trim());
        }

        private static XElement IdWithScheme(string name, string value, string scheme)
        {
            // The schemeID attribute is added only when a scheme is given. Without a value, the
            // scheme is discarded too.
            if (string.IsNullOrWhiteSpace(value)) return null;
            return new XElement(Ram + name,
                scheme == null ? null : new XAttribute("schemeID", scheme),
                value.Trim());
        }

        /// <summary>
        /// Only null children are dropped here. A non-null but empty sequence still counts, and the
        /// resulting empty element is removed later by RemoveEmptyElements.
        /// </summary>
        private static XElement Wrap(string name, params object[] children)
        {
            var kept = children.Where(c => c != null).ToList();
            return kept.Count == 0 ? null : new XElement(Ram + name, kept);
        }

        /// <summary>
        /// Amounts are always written with exactly two decimals in invariant form, so 12.5 becomes
        /// "12.50". Prices, percentages and quantities use Trim instead.
        /// </summary>
        private static XElement Amount(string name, decimal? v, string currency = null)
        {
            if (v == null) return null;
            return new XElement(Ram + name,
                currency == null ? null : new XAttribute("currencyID", currency),
                v.Value.ToString("0.00", CultureInfo.InvariantCulture));
        }

        private static XElement Price(string name, decimal? v)
        {
            // BT-146 is a price: more than 2 decimals are legitimate
            // (e.g. 0.4189), so never round it to 2.
            if (v == null) return null;
            return new XElement(Ram + name, Trim(v.Value));
        }

        private static XElement Percent(string name, decimal? v)
        {
            // Percentages also legitimately carry more than 2 decimals,
            // so never round them to 2.
            if (v == null) return null;
            return new XElement(Ram + name, Trim(v.Value));
        }

        /// <summary>
        /// The unitCode attribute is written only when a unit is given. The quantity itself is
        /// formatted by Trim.
        /// </summary>
        private static XElement Quantity(string name, decimal? qty, string unit)
        {
            if (qty == null) return null;
            return new XElement(Ram + name, unit == null ? null : new XAttribute("unitCode", unit), Trim(qty.Value));
        }

        /// <summary>
        /// Wraps the date in a udt:DateTimeString with format 102. Its text comes from Date102.
        /// </summary>
        private static XElement DateTime102(string name, string date)
        {
            if (date == null) return null;
            return new XElement(Ram + name,
                new XElement(Udt + "DateTimeString", new XAttribute("format", "102"), Date102(date)));
        }

        /// <summary>
        /// Converts the accepted input forms to yyyyMMdd. For inputs carrying an offset, the date
        /// part is taken as written and is not shifted to another zone.
        /// </summary>
        private static string Date102(string date)
        {
            // Not reached from DateTime102, which returns early on null. The callers that write
            // TaxPointDate and the preceding invoice date check for null first as well.
            if (date == null) return "";
            var s = date.Trim();
            string[] formats = { "yyyy-MM-dd", "yyyyMMdd", "dd.MM.yyyy", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ssK" };
            // Exact formats are tried first, so dd.MM.yyyy is read day-first regardless of the
            // machine culture.
            if (DateTimeOffset.TryParseExact(s, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d))
            {
                return d.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            }
            // Any other text the invariant culture can read as a date is accepted as a fallback.
            if (DateTimeOffset.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
            {
                return d.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            }
            // Text that parses as no date is written unchanged (trimmed), so the element is still
            // emitted with the raw text.
            return s;
        }

        /// <summary>
        /// Rounds to four decimal places and drops trailing zeros: 19.000 gives "19" and 0.41894
        /// gives "0.4189". decimal.Round uses midpoint-to-even by default.
        /// </summary>
        private static string Trim(decimal v) => decimal.Round(v, 4).ToString("0.####", CultureInfo.InvariantCulture);

        /// <summary>
        /// Reads an amount, price, quantity or percentage. Text with a comma and no dot is read as
        /// de-DE first; otherwise the invariant culture is tried before de-DE, and NumberStyles.Any
        /// also admits signs, exponents, currency symbols and group separators. Text matching
        /// neither gives null.
        /// </summary>
        internal static decimal? ReadDecimal(string? s)
        {
            if (string.IsNullOrWhiteSpace(s)) return null;
            // A comma without a dot is taken as a decimal comma, so "12,5" reads as 12.5 and
            // "1,234" as 1.234, not 1234.
            if (s.Contains(',') && !s.Contains('.') && decimal.TryParse(s, NumberStyles.Any, CultureInfo.GetCultureInfo("de-DE"), out var v)) return v;
            // JSON numbers reach this method as invariant text through Bt.S, so they are parsed
            // here.
            if (decimal.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out v)) return v;
            if (decimal.TryParse(s, NumberStyles.Any, CultureInfo.GetCultureInfo("de-DE"), out v)) return v;
            return null;
        }

        /// <summary>
        /// Removes elements with no child elements and only whitespace text. Attributes do not
        /// count, so an element that carries only attributes is also removed.
        /// ApplicableHeaderTradeDelivery is kept even when it ends up with no children.
        /// </summary>
        private static void RemoveEmptyElements(XElement root)
        {
            // Removing leaves can empty their parents, so the scan repeats until a pass finds
            // nothing to remove.
            while (true)
            {
                // The matches are copied to a list before removal, because removing elements while
                // Descendants is still being enumerated would disturb the iteration.
                var empty = root.Descendants()
                    .Where(e => !e.HasElements && string.IsNullOrWhiteSpace(e.Value) && e.Name != Ram + "ApplicableHeaderTradeDelivery")
                    .ToList();
                if (empty.Count == 0) break;
                empty.ForEach(e => e.Remove());
            }
        }

        /// <summary>Null-tolerant view over the invoice JSON document.</summary>
        private sealed class Bt
        {
            private readonly JObject _raw;

            /// <summary>
            /// Any token that is not a JSON object, including null, arrays and plain values,
            /// becomes an empty view whose lookups all return null.
            /// </summary>
            public Bt(JToken raw) => _raw = raw as JObject;

            /// <summary>
            /// An object with no properties also counts as empty. The callers use this to skip
            /// whole party, period and card blocks.
            /// </summary>
            public bool IsEmpty => _raw == null || !_raw.HasValues;

            /// <summary>
            /// Paths go to SelectToken, so dotted keys such as BG19.BT90 reach into nested objects.
            /// </summary>
            public string S(string path)
            {
                // Objects and arrays are not values, so a path that points to one returns null
                // here, as does a JSON null.
                if (_raw?.SelectToken(path) is not JValue v || v.Type == JTokenType.Null) return null;
                // Numbers and booleans are turned into invariant text, so a JSON number 12.5 comes
                // back as "12.5" and ReadDecimal can parse it.
                return v.ToString(CultureInfo.InvariantCulture);
            }

            /// <summary>Text matching no reading gives null, so the element is dropped without a warning.</summary>
            public decimal? D(string path) => ReadDecimal(S(path));

            /// <summary>
            /// The result is always a Bt and never null, so chained lookups on a missing group are
            /// safe and just return nothing.
            /// </summary>
            public Bt Obj(string path) => new Bt(_raw?.SelectToken(path));

            public IEnumerable<JToken> Array(string path)
            {
                var t = _raw?.SelectToken(path);
                // Entries of the array that are not objects are skipped.
                if (t is JArray arr) return arr.Where(x => x is JObject);
                // A single object where a list is expected is treated as a one-element list.
                if (t is JObject o) return new[] { o };
                return Enumerable.Empty<JToken>();
            }

            public IEnumerable<string> Strings(string path)
            {
                // Each entry is converted to text and blank entries are skipped.
                if (_raw?.SelectToken(path) is JArray arr)
                    return arr.Select(x => x.ToString()).Where(x => !string.IsNullOrWhiteSpace(x));
                // A single value is returned as a one-element sequence, and anything else gives an
                // empty sequence.
                var s = S(path);
                return s == null ? Enumerable.Empty<string>() : new[] { s };
            }
        }
    }
}
